using Autodesk.Revit.DB;

namespace RvtDwgAddon.Tasks
{
    /// <summary>
    /// Queue whose tasks the host hands to its worker, which asks for a task's data (GetTaskData,
    /// built then) while the task waits here; it queues as the in-process queue does.
    /// </summary>
    internal class TasksQueueOutOfProcess : TasksQueue
    {
        internal TasksQueueOutOfProcess(Document doc)
            : base(doc)
        {
        }
    }
}

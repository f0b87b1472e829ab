using Autodesk.Revit.DB;

namespace RvtDwgAddon.Tasks
{
    /// <summary>
    /// Queue whose tasks the host hands to its worker: each task's data is built when it is queued,
    /// so the worker can ask for it (GetTaskData) while the task waits here.
    /// </summary>
    internal class TasksQueueOutOfProcess : TasksQueue
    {
        internal TasksQueueOutOfProcess(Document doc)
            : base(doc)
        {
        }
    }
}

using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;
using System.Linq;

namespace RvtDwgAddon.Tasks
{
    /// <summary>
    /// The steel tasks of one document waiting to be run, in order. Tasks run in this process when
    /// the host is idle (SteelModelManager.Idling) or all at once (ExecuteAllTasks).
    /// </summary>
    internal class TasksQueue
    {
        private readonly List<IASTask> _tasks = new List<IASTask>();

        internal TasksQueue(Document doc)
        {
        }

        internal IEnumerable<IASTask> Tasks
        {
            get { return _tasks; }
        }

        internal bool Any()
        {
            return _tasks.Count > 0;
        }

        internal virtual void Enqueue(IASTask task)
        {
            if (task != null)
                _tasks.Add(task);
        }

        internal IASTask Peek()
        {
            return _tasks.FirstOrDefault();
        }

        internal IASTask Dequeue()
        {
            IASTask task = _tasks.FirstOrDefault();
            if (task != null)
                _tasks.RemoveAt(0);
            return task;
        }

        internal bool RemoveTask(IASTask task)
        {
            return _tasks.Remove(task);
        }

        internal IASTask GetTaskById(Guid id)
        {
            return _tasks.FirstOrDefault(t => t.HasId(id));
        }

        /// <summary>
        /// The task queued just before the one with this id; null for the first task or an unknown id.
        /// </summary>
        internal IASTask GetTaskBeforeId(Guid id)
        {
            int pos = _tasks.FindIndex(t => t.HasId(id));
            return pos > 0 ? _tasks[pos - 1] : null;
        }

        /// <summary>
        /// Looks for a pending display value of the parameter in the tasks not yet run, newest first.
        /// </summary>
        internal bool HasParamValueTask(Guid asUid, ElementId paramId, out ParameterValue pv)
        {
            pv = null;
            for (int i = _tasks.Count - 1; i >= 0; --i)
            {
                ChangesFromRvt cfr = _tasks[i] as ChangesFromRvt;
                if (cfr != null && !cfr.Executed && cfr.HasUiTrickParamValue(asUid, paramId, out pv))
                    return true;
            }
            return false;
        }

        internal bool HasAnyUiTrickTransformTask()
        {
            return _tasks.OfType<ChangesFromRvt>().Any(t => !t.Executed && t.HasAnyUiTrickTransform());
        }
    }
}

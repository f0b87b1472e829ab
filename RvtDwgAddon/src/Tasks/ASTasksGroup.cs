/*
 * Treats a list of tasks as one composite task. Adding a group copies that group's member tasks
 * into this list rather than nesting the group itself. Executed is true only when every member has
 * run, which includes an empty list, and setting it passes the value to each member. Execute runs
 * only the members not yet executed and then the base execution. HasId matches the group's own Id
 * or any member's.
 */
using System;
using System.Collections.Generic;

namespace RvtDwgAddon.Tasks
{
	// Class used to provide support for a group of tasks.
	internal class ASTasksGroup : ASTaskBase
	{
        public override bool Executed
        {
            get 
            {
                bool rslt = true;
                foreach (IASTask t in _tasks)
                {
                    if (!t.Executed)
                    {
                        rslt = false;
                        break;
                    }
                }
                return rslt;
            }
            set 
            {
                foreach (IASTask t in _tasks)
                {
                    t.Executed = value;
                }
            }
        }

        public List<IASTask> Tasks
        {
            get { return _tasks; }
            // The setter stores the given list reference itself, so later Add calls change the
            // caller's list.
            set { _tasks = value; }
        }

        internal void Add(IASTask newTask)
        {
            ASTasksGroup newGroup = newTask as ASTasksGroup;
            if (newGroup != null)
            {
                // if the new task is a group then store all its tasks instead:
                _tasks.AddRange(newGroup.Tasks);

            }
            else
            {
                // Store the task:
                _tasks.Add(newTask);
            }
        }


        public override IASTask Assimilate(IASTask other)
        {
            // Current implementation just adds the new task to the current group:
            Add(other);

            // Returning this group lets the caller keep it in place of the assimilated task.
            return this;
        }

        public override bool Execute(bool bPropagateChanges)
        {
            bool rslt = true;
            foreach (IASTask iTask in _tasks)
            {
                if (!iTask.Executed)
                {
                    // The call comes before the && so every pending task still runs after an
                    // earlier one returned false.
                    rslt = iTask.Execute(bPropagateChanges) && rslt;
                }
            }

            // Base execution runs even if a member failed: for members returning true then false,
            // the result stays false whatever the base returns.
            rslt = (base.Execute(bPropagateChanges)) && rslt;

            return rslt;
        }

        public override bool HasId(Guid id)
        {
            bool rslt = (Id.CompareTo(id) == 0);
            if (!rslt)
            {
                foreach (IASTask iTask in _tasks)
                {
                    if (iTask.HasId(id))
                    {
                        rslt = true;
                        break;
                    }
                }
            }
            return rslt;
        }

        List<IASTask> _tasks = new List<IASTask>();

    }
}

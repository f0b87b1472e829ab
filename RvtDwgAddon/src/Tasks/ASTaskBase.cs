using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;
using System.Linq;

namespace RvtDwgAddon.Tasks
{
    /// <summary>
    /// Base of the queued steel tasks: holds the state every IASTask carries (id, flags, closure,
    /// the results a worker sent back) and the Revit associations of the task's closure.
    /// </summary>
    internal abstract class ASTaskBase : IASTask, IDisposable
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public virtual Document Doc { get { return null; } }
        public virtual bool Executed { get; set; }
        public bool ChangesAppliedToRevit { get; set; }

        public byte[] Closure { get; set; }
        public virtual byte[] BinaryData { get; set; }
        public HashSet<Guid> Support { get; set; }

        public virtual string Description { get { return GetType().Name; } }
        public virtual string AdditionalInfo { get { return string.Empty; } }
        public SteelModelChanges ExecChanges { get; set; }
        public MemoryWarningsList ExecWarnings { get; set; }
        public ISet<ElementId> RvtIdsForWhichGraphicsIsAlreadyUpdated { get; set; }
        public string DefaultSteelMaterial { get; set; } = string.Empty;
        public ElementId DefaultSteelMaterialId { get; set; } = ElementId.InvalidElementId;

        /// <summary>
        /// The base step of every run: the task counts as executed from here on.
        /// </summary>
        public virtual bool Execute(bool bPropagateChanges)
        {
            Executed = true;
            return true;
        }

        public virtual bool ExecuteSync(bool bPropagateChanges)
        {
            return Execute(bPropagateChanges);
        }

        public virtual bool HasId(Guid id)
        {
            return Id == id;
        }

        /// <summary>
        /// Joins another task to this one: the two run as one group.
        /// </summary>
        public virtual IASTask Assimilate(IASTask other)
        {
            ASTasksGroup group = new ASTasksGroup();
            group.Add(this);
            group.Add(other);
            return group;
        }

        public virtual ISet<Guid> GetAffectedByUITrickElementIds()
        {
            return new HashSet<Guid>();
        }

        /// <summary>A task that ran reports its failures as warnings: it has no error text of its own.</summary>
        public virtual string GetErrorMessage()
        {
            return null;
        }

        public virtual string GetInfo()
        {
            return string.Format("Task {0}: {1}", Id, Description);
        }

        public virtual HashSet<Guid> BuildClosure(bool bBasicClosureOnly)
        {
            return new HashSet<Guid>();
        }

        public virtual void BuildTaskData()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

/*
 * Declares what a task tied to a Revit Document exposes: a Guid identity, execution and
 * applied-to-Revit flags, byte-array payloads, a default steel material, and calls that execute
 * it, build its closure and report text.
 */
using Autodesk.Revit.DB;

using System;
using System.Collections.Generic;

namespace RvtDwgAddon.Tasks
{
   internal interface IASTask
   {
      Guid Id { get; set; }
      Document Doc { get; }
      bool Executed { get; set; }
      bool ChangesAppliedToRevit { get; set; }

      /// <summary>
      /// Support, like the ElementId set below, is a set, so each Guid or ElementId is kept at most
      /// once.
      /// </summary>
      byte[] Closure { get; set; }
      byte[] BinaryData { get; set; }
      HashSet<Guid> Support { get; set; }

      string Description { get; }
      string AdditionalInfo { get; }
      SteelModelChanges ExecChanges { get; set; }
      MemoryWarningsList ExecWarnings { get; set; }
      ISet<ElementId> RvtIdsForWhichGraphicsIsAlreadyUpdated { get; set; }
      string DefaultSteelMaterial { get; set; }
      ElementId DefaultSteelMaterialId { get; set; }
      bool Execute(bool bPropagateChanges);
      bool ExecuteSync(bool bPropagateChanges);
      bool HasId(Guid id);
      ISet<Guid> GetAffectedByUITrickElementIds();
      string GetErrorMessage();
      string GetInfo();
      HashSet<Guid> BuildClosure(bool bBasicClosureOnly);
      void BuildTaskData();
   }
}

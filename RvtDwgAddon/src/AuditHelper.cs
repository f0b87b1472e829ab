using System;
using System.Diagnostics;
using System.Linq;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.CADAccess;
using AcadAdApi = Autodesk.AdvanceSteel.CADLink.Database;
using RvtAdApi = Autodesk.Revit.DB;
using RvtDwgAddon.Utils;
using static RvtDwgAddon.ElementSelection;
using static RvtDwgAddon.Utils.SteelModelUtilities;

namespace RvtDwgAddon
{
  /// <summary>
  /// Audits the link between the steel drawing objects and the Revit elements they map to.
  /// </summary>
  static class AuditHelper
  {
    /// <summary>
    /// Checks the current document against corruptions in the map.
    /// </summary>
    /// <param name="doc">The document.</param>
    /// <returns>True if everything is ok - otherwise false.</returns>
    internal static bool CheckCurrentModel(RvtAdApi.Document doc)
    {
      // Stays true when no attachment exists or a steel task is running, so those cases never
      // count as a failure.
      bool ret = true;
      try
      {
        //If no attached model the return true.
        //Revit CE is already in the project or the map was never created for this document
        //or if it hasn't been created by the current connection, the audit should proceed to document reset
        var attachments = SteelModelManager.Instance.GetAttachments(doc);
        if (attachments != null)
        {
          //If any steel task is in progress return true.
          if(IsAnyTaskInProgress(doc, true)) { return true; }

          Stopwatch timingStopWatch = null;
          timingStopWatch = Stopwatch.StartNew();
          //Assert there is no SteelTaskSecondaryData
          var isAssert = RvtAdApi.Steel.SteelModelManager.GetInstance().IsAnySteelTaskSecondaryData(doc);
          // This only asserts and leaves the result unchanged, so stray secondary data alone does
          // not fail the audit.
          if(isAssert)
          {
            SCAssert.Assert(false, "Audit: Found SteelTaskSecondaryData in Revit model when there's no steel task in progress!");
          }

          //Get the current Revit extension link
          RvtExtLink link = attachments.RevitLink;

          //Open a read-only transaction to ensure autosave is not triggered
          using (new FabricationReadOnlyTransaction(doc))
          {
            var asObjectIds = GetAllRelevantASElements(doc, true);
            var objCount = asObjectIds.Count();
            var revitElemCount = GetNumberOfRelevantRevitElements(doc, true);

            //Assert the the number of AS Objects is the same as the number of Revit Elements
            if (objCount != revitElemCount)
            {
              // A count mismatch skips the per-object loop, so only the count assertion is
              // reported.
              ret = false;
              SCAssert.Assert(false, "Audit: The relevant number of revit elements (" + revitElemCount.ToString()
                + ") differs from the number of objects (" + objCount.ToString() + ") in dwg!");
            }

            //Loop over the AS object ids in the document
            if (ret)
            {
              foreach (var objId in asObjectIds)
              {
                // Stops at the first missing counterpart, so at most one per-object assertion
                // fires per audit.
                if(!ret) { break; }

                //Get correspondent Revit element from the map
                var rvtElemId = link.GetRevitId(objId.Handle);
                // An object with no direct mapping may still be a subelement, so an invalid id is
                // not an error by itself.
                if (RvtAdApi.ElementId.InvalidElementId != rvtElemId)
                {
                  //If found assert
                  var rvtElem = doc.GetElement(rvtElemId);
                  if (rvtElem == null)
                  {
                    ret = false;
                    SCAssert.Assert(false, "Revit model extension error: This AS object id doesn't have a RVT element counterpart!!!");
                  }
                }
                else //We didn't find a corresponding revit element
                {
                  var rvtSubelem = GetRvtSubelementFromASObjHandle(doc, objId.Handle);
                  if (rvtSubelem == null)
                  {
                    ret = false;
                    SCAssert.Assert(false, "Revit model extension error: This AS object id doesn't have a RVT subelement counterpart!!!");
                  }
                }
              }
            }
          }
          // Not reached when an exception is thrown, so failed audits write no timing entry.
          timingStopWatch.Stop();
          ApplicationUtilities.WriteJournalComment($"Cyborg: Audit time: {timingStopWatch.ElapsedMilliseconds} milliseconds", true);
        }
      }
      catch(System.Exception ex)
      {
        // Any exception, including one from the counting or lookups, makes the audit report false.
        ret = false;
        SCAssert.Assert(false, "Revit model extension error: Revit model extension error: " + ex.Message);
      }

      return ret;
    }
  }
}

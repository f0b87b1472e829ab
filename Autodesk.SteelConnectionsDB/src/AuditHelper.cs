/*
 * Checks that the Advance Steel objects attached to a Revit document match their Revit
 * counterparts, and returns false when they don't. If no steel model is attached or a steel task
 * is in progress, it returns true without comparing anything. Otherwise, inside a read-only
 * fabrication transaction, it compares object counts first, then looks up each object's handle for
 * a Revit element or subelement. Mismatches and exceptions are reported through SCAssert, and the
 * audit time is written to the journal.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.Revit.DB;
using Autodesk.SteelConnectionsDB.Utils;

namespace Autodesk.SteelConnectionsDB
{
    internal static class AuditHelper
    {
        /// <summary>
        /// Returns false on a count mismatch, a missing counterpart or any exception; returns true
        /// in every other case.
        /// </summary>
        internal static bool CheckCurrentModel(Autodesk.Revit.DB.Document doc)
        {
            bool bOk = true;
            try
            {
                SteelAttDocument steelModel = SteelModelManager.Instance.GetAttachments(doc);
                if (null == steelModel)
                    return bOk;

                // While a task runs, the audit is skipped and the method reports success.
                if (SteelModelUtilities.IsAnyTaskInProgress(doc, true))
                    return true;

                Stopwatch sw = null;
                sw = Stopwatch.StartNew();

                // Leftover secondary task data is only asserted on and does not make the result
                // false.
                if (Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().IsAnySteelTaskSecondaryData(doc))
                {
                    SCAssert.Assert(false, "Audit: Found SteelTaskSecondaryData in Revit model when there's no steel task in progress!");
                }

                var revitLink = steelModel.RevitLink;
                using (var roScope = new FabricationReadOnlyTransaction(doc))
                {
                    var filter = SteelDwgServices.GetFilterForRvtUserRelevantObjects();
                    filter.AppendRejectedClass(FilerObject.eObjectType.kHsmBearingViewingObject);  // filtered out from the comparison

                    var dwgIdsArr = ElementSelection.GetASElements(doc, filter, true);

                    int numDwgIds = dwgIdsArr.Count();
                    int numRvtIdsNominal = ElementSelection.GetNumberOfRelevantRevitElements(doc, true);
                    // For example, 10 dwg objects against 9 relevant Revit elements sets bOk to
                    // false, and the per-object loop below is then skipped.
                    if (numDwgIds != numRvtIdsNominal)
                    {
                        bOk = false;
                        SCAssert.Assert(false, "Audit: The relevant number of revit elements (" + numRvtIdsNominal + ") differs from the number of objects (" + numDwgIds + ") in dwg!");
                    }

                    if (bOk)
                    {
                        foreach (var id in dwgIdsArr)
                        {
                            // The loop stops at the first failure, so at most one per-object
                            // assert fires per audit.
                            if (!bOk)
                                break;

                            // An invalid id here means the handle has no direct element mapping.
                            var revitId = revitLink.GetRevitId(id.Handle);
                            if (ElementId.InvalidElementId != revitId)
                            {
                                var fromId = doc.GetElement(revitId);
                                if (null == fromId)
                                {
                                    bOk = false;
                                    SCAssert.Assert(false, "This AS object id doesn't have a RVT element counterpart!!!");
                                }
                            }
                            else
                            {
                                // this has to be a face reference if there's no element id for it
                                var fromSubid = SteelModelUtilities.GetRvtSubelementFromASObjHandle(doc, id.Handle);
                                if (null == fromSubid)
                                {
                                    bOk = false;
                                    SCAssert.Assert(false, "This AS object id doesn't have a RVT subelement counterpart!!!");
                                }
                            }
                        }
                    }
                }

                sw.Stop();
                // Because the catch block jumps past these lines, the timing is journaled only
                // when no exception occurs.
                ApplicationUtilities.WriteJournalComment(string.Format("Cyborg: Audit time: {0} milliseconds", sw.ElapsedMilliseconds), true);
            }
            catch (Exception e)
            {
                // An exception anywhere, including inside the transaction, counts as a failed
                // audit.
                bOk = false;
                SCAssert.Assert(false, e);
            }
            return bOk;
        }
    }
}

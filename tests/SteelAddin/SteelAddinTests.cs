/*
 * Drives the steel add-in through the host's document life cycle and checks what it leaves behind.
 * The tests cover registration on startup and its removal on shutdown, a fabricated beam surviving
 * save, close and reopen, and the link-open flag across nested links. They also cover nesting of
 * failure gatekeepers and copying a connection together with its members. Each test inherits a
 * session whose constructor has already run the add-in's startup, and steel objects are read
 * inside read-only fabrication transactions, keyed by the external id the host stores on each
 * element.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RvtDwgAddon;
using Xunit;
using Document = Autodesk.Revit.DB.Document;
using GeomObjectType = Autodesk.Revit.DB.Steel.GeomObjectType;
using SteelElementProperties = Autodesk.Revit.DB.Steel.SteelElementProperties;

namespace Tests.SteelAddin
{
    /// <summary>The add-in's user interface, as far as the steel add-in calls it.</summary>
    internal class UserInterface : IUIProxy
    {
        public void DocStatusChanged(EventArgs e) { }

        public void DisplayWarning(string strTitle, string strWarning, string strAdditionalInfo = "") { }

        /// <summary>
        /// Answers false for any document.
        /// </summary>
        public bool IsInSketchMode(Document doc) => false;
    }

    /// <summary>The steel add-in started by the stand-in host, as the example starts it.</summary>
    [Collection("Steel kernel")]
    public class SteelAddinTests : SteelSession
    {
        /// <summary>
        /// Closes the active document before deleting the file it was opened from, then checks that
        /// no add-in assertion was journalled, since Assertions scans every journal line of the
        /// host.
        /// </summary>
        private void CloseModel(string model)
        {
            _host.CloseDocument();
            File.Delete(model);
            Assert.Empty(Assertions());
        }

        /// <summary>The steel uids of the connection's joint's inputs.</summary>
        private static IEnumerable<Guid> JointInputs(Document doc, ElementId connection)
        {
            // The connection's external id is its joint's uid. ToList runs the lazy Select before
            // the read-only transaction is disposed; returning the bare query would enumerate it
            // after the transaction ended.
            using (new FabricationReadOnlyTransaction(doc))
                return Assert.IsType<Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject>(SteelModelManager.Instance.GetASObject(doc, SteelElementProperties.GetExternalId(doc, connection)))
                    .InputObjects.Select(o => o.GetUniqueId()).ToList();
        }

        [Fact]
        public void OnStartup_RegistersWithTheHost_AndOnShutdownTakesItBack()
        {
            // With startup already done by the session constructor and a document open, the
            // updater, the connection types and the hole-type choices must all be present.
            _host.NewDocument();
            Assert.True(UpdaterRegistry.IsUpdaterRegistered(SteelModelDynamicUpdater.UpdaterId));
            Assert.NotEmpty(_host.GetConnectionTypes(ElementId.InvalidElementId));
            Assert.NotEmpty(_host.GetSteelParameterChoices(Autodesk.Revit.DB.Steel.SteelElementParamType.ParamHoleType, new List<ElementId>()));

            // After shutdown the same three queries must come back empty.
            Assert.Equal(ExternalDBApplicationResult.Succeeded, _addIn.OnShutdown(_host.ControlledApplication));
            Assert.False(UpdaterRegistry.IsUpdaterRegistered(SteelModelDynamicUpdater.UpdaterId));
            Assert.Empty(_host.GetConnectionTypes(ElementId.InvalidElementId));
            Assert.Empty(_host.GetSteelParameterChoices(Autodesk.Revit.DB.Steel.SteelElementParamType.ParamHoleType, new List<ElementId>()));
            // Starting again leaves the add-in running, so the session's Dispose, which calls
            // OnShutdown, shuts down a started add-in.
            Assert.Equal(ExternalDBApplicationResult.Succeeded, _addIn.OnStartup(_host.ControlledApplication));
        }

        [Fact]
        public void OpenSaveClose_KeepsTheSteelModelWithTheDocument()
        {
            // The model has beam 3 from (0,0,13) to (20,0,13) in feet; Fabricate must report
            // exactly that element.
            string model = NewModel();
            Document doc = _host.OpenDocument(model).Document;
            Assert.Equal(new[] { new ElementId(3) }, _host.Fabricate(new List<ElementId> { new ElementId(3) }));
            Guid beam = SteelElementProperties.GetExternalId(doc, new ElementId(3));

            _host.SaveActiveDocument(model);
            _host.CloseDocument();
            // Once the document is closed, the steel model manager must hold no attachments for
            // it.
            Assert.Null(SteelModelManager.Instance.GetAttachments(doc));

            // Reopening must give beam 3 the same uid and a length of 20 × 304.8 = 6096 mm, to six
            // decimals.
            Document reopened = _host.OpenDocument(model).Document;
            Assert.Equal(beam, SteelElementProperties.GetExternalId(reopened, new ElementId(3)));
            using (new FabricationReadOnlyTransaction(reopened))
                Assert.Equal(20 * 304.8, Assert.IsType<StraightBeam>(SteelModelManager.Instance.GetASObject(reopened, beam)).SysLength, 6);
            CloseModel(model);
        }

        [Fact]
        public void NestedLinkedDocuments_KeepTheLinkOpenUntilTheOutermostIsOpened()
        {
            // The inner file is empty; the outer one holds one link instance named by the inner
            // file's name, so loading the outer link also opens the inner one.
            string inner = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"), outer = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            File.WriteAllText(inner, @"{ ""elements"": [] }");
            File.WriteAllText(outer, @"{ ""elements"": [ { ""id"": 1, ""class"": ""RevitLinkInstance"", ""name"": """ + Path.GetFileName(inner) + @""" } ] }");
            var duringLinkOpen = new List<bool>();
            _host.ControlledApplication.LinkedResourceOpened += (sender, e) => duringLinkOpen.Add(SteelModelSyncState.DuringLinkProjectOpen);
            try
            {
                _host.NewDocument();
                _host.LoadLink(outer);
                // One event per linked file: the flag is still set at the first and cleared by the
                // last, once the outermost link is open.
                Assert.Equal(new[] { true, false }, duringLinkOpen);
            }
            finally
            {
                // Deleted even if an assertion fails; the journal check comes after cleanup.
                File.Delete(inner);
                File.Delete(outer);
            }
            Assert.Empty(Assertions());
        }

        [Fact]
        public void NestedFailureGatekeepers_StopCachingFailuresOnceBothEnd()
        {
            Document doc = OpenModel();
            using (var transaction = new Autodesk.Revit.DB.Transaction(doc, "Warnings"))
            {
                transaction.Start();
                // Disposing the inner gatekeeper must leave caching enabled; only the end of the
                // outer one turns it off.
                using (new RvtExtWarnings.LazyFailureGatekeeper(doc))
                using (new RvtExtWarnings.LazyFailureGatekeeper(doc))
                {
                    Assert.True(RvtExtWarnings.LazyFailureGatekeeper.IsEnabled());
                }
                Assert.False(RvtExtWarnings.LazyFailureGatekeeper.IsEnabled());
                // Rolled back so the document keeps nothing from the test.
                transaction.RollBack();
            }
        }

        [Fact]
        public void CopiedConnection_WithItsMembers_JoinsTheCopies()
        {
            ElementId connection = Connect(out Document doc).Id;
            Dictionary<ElementId, ElementId> copies;
            using (var transaction = new Autodesk.Revit.DB.Transaction(doc, "Copy"))
            {
                transaction.Start();
                var originals = new List<ElementId> { new ElementId(2), new ElementId(3), connection };
                // Pairs each original with the id at the same position in the result; the
                // dictionary relies on that order.
                copies = originals.Zip(ElementTransformUtils.CopyElements(doc, originals, new XYZ(30, 0, 0)), (from, to) => new { from, to }).ToDictionary(p => p.from, p => p.to);
                transaction.Commit();
            }

            var copy = (Autodesk.Revit.DB.Structure.StructuralConnectionHandler)doc.GetElement(copies[connection]);
            // The copy must join the copied members, and its joint's inputs must be their uids;
            // both uid lists are sorted so they compare as sets.
            Assert.Equal(new[] { copies[new ElementId(2)], copies[new ElementId(3)] }, copy.GetConnectedElementIds());
            Assert.Equal(copy.GetConnectedElementIds().Select(id => SteelElementProperties.GetExternalId(doc, id)).OrderBy(u => u), JointInputs(doc, copy.Id).OrderBy(u => u));
            // The original joint must still take members 2 and 3 as inputs.
            Assert.Equal(new[] { 2, 3 }.Select(id => SteelElementProperties.GetExternalId(doc, new ElementId(id))).OrderBy(u => u), JointInputs(doc, connection).OrderBy(u => u));
            Assert.Empty(Assertions());
        }
    }
}

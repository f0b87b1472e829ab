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

        public bool IsInSketchMode(Document doc) => false;
    }

    /// <summary>The steel add-in started by the stand-in host, as the example starts it.</summary>
    [Collection("Steel kernel")]
    public class SteelAddinTests : SteelSession
    {
        /// <summary>The user's model opened, its column and beam given steel and connected (a connection type of the provider's list); the connection.</summary>
        private ElementId OpenConnected(string model)
        {
            _host.OpenDocument(model);
            ElementId[] members = { new ElementId(1), new ElementId(3) };
            Assert.Equal(members, _host.Fabricate(members));
            ElementId connection = _host.Connect(_host.GetConnectionTypes(ElementId.InvalidElementId).First().ConnectionTypeGuid, members).Id;
            Assert.NotEqual(Guid.Empty, SteelElementProperties.GetExternalId(_host.ActiveUIDocument.Document, connection));
            return connection;
        }

        private void CloseModel(string model)
        {
            _host.CloseDocument();
            File.Delete(model);
            Assert.Empty(Assertions());
        }

        /// <summary>The steel uids of the connection's joint's inputs.</summary>
        private static IEnumerable<Guid> JointInputs(Document doc, ElementId connection)
        {
            using (new FabricationReadOnlyTransaction(doc))
                return Assert.IsType<Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject>(SteelModelManager.Instance.GetASObject(doc, SteelElementProperties.GetExternalId(doc, connection)))
                    .InputObjects.Select(o => o.GetUniqueId()).ToList();
        }

        [Fact]
        public void OnStartup_RegistersWithTheHost_AndOnShutdownTakesItBack()
        {
            _host.NewDocument();
            Assert.True(UpdaterRegistry.IsUpdaterRegistered(SteelModelDynamicUpdater.UpdaterId));
            Assert.NotEmpty(_host.GetConnectionTypes(ElementId.InvalidElementId));
            Assert.NotEmpty(_host.GetSteelParameterChoices(Autodesk.Revit.DB.Steel.SteelElementParamType.ParamHoleType, new List<ElementId>()));

            Assert.Equal(ExternalDBApplicationResult.Succeeded, _addIn.OnShutdown(_host.ControlledApplication));
            Assert.False(UpdaterRegistry.IsUpdaterRegistered(SteelModelDynamicUpdater.UpdaterId));
            Assert.Empty(_host.GetConnectionTypes(ElementId.InvalidElementId));
            Assert.Empty(_host.GetSteelParameterChoices(Autodesk.Revit.DB.Steel.SteelElementParamType.ParamHoleType, new List<ElementId>()));
            Assert.Equal(ExternalDBApplicationResult.Succeeded, _addIn.OnStartup(_host.ControlledApplication));
        }

        [Fact]
        public void OpenSaveClose_KeepsTheSteelModelWithTheDocument()
        {
            string model = NewModel();
            Document doc = _host.OpenDocument(model).Document;
            Assert.Equal(new[] { new ElementId(3) }, _host.Fabricate(new List<ElementId> { new ElementId(3) }));
            Guid beam = SteelElementProperties.GetExternalId(doc, new ElementId(3));

            _host.SaveActiveDocument(model);
            _host.CloseDocument();
            Assert.Null(SteelModelManager.Instance.GetAttachments(doc));

            Document reopened = _host.OpenDocument(model).Document;
            Assert.Equal(beam, SteelElementProperties.GetExternalId(reopened, new ElementId(3)));
            using (new FabricationReadOnlyTransaction(reopened))
                Assert.Equal(20 * 304.8, Assert.IsType<StraightBeam>(SteelModelManager.Instance.GetASObject(reopened, beam)).SysLength, 6);
            CloseModel(model);
        }

        [Fact]
        public void NestedLinkedDocuments_KeepTheLinkOpenUntilTheOutermostIsOpened()
        {
            string inner = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"), outer = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            File.WriteAllText(inner, @"{ ""elements"": [] }");
            File.WriteAllText(outer, @"{ ""elements"": [ { ""id"": 1, ""class"": ""RevitLinkInstance"", ""name"": """ + Path.GetFileName(inner) + @""" } ] }");
            var duringLinkOpen = new List<bool>();
            _host.ControlledApplication.LinkedResourceOpened += (sender, e) => duringLinkOpen.Add(SteelModelSyncState.DuringLinkProjectOpen);
            try
            {
                _host.NewDocument();
                _host.LoadLink(outer);
                Assert.Equal(new[] { true, false }, duringLinkOpen);
            }
            finally
            {
                File.Delete(inner);
                File.Delete(outer);
            }
            Assert.Empty(Assertions());
        }

        [Fact]
        public void CopiedConnection_WithItsMembers_JoinsTheCopies()
        {
            string model = NewModel();
            ElementId connection = OpenConnected(model);
            Document doc = _host.ActiveUIDocument.Document;
            Dictionary<ElementId, ElementId> copies;
            using (var transaction = new Autodesk.Revit.DB.Transaction(doc, "Copy"))
            {
                transaction.Start();
                var originals = new List<ElementId> { new ElementId(1), new ElementId(3), connection };
                copies = originals.Zip(ElementTransformUtils.CopyElements(doc, originals, new XYZ(30, 0, 0)), (from, to) => new { from, to }).ToDictionary(p => p.from, p => p.to);
                transaction.Commit();
            }

            var copy = (Autodesk.Revit.DB.Structure.StructuralConnectionHandler)doc.GetElement(copies[connection]);
            Assert.Equal(new[] { copies[new ElementId(1)], copies[new ElementId(3)] }, copy.GetConnectedElementIds());
            Assert.Equal(copy.GetConnectedElementIds().Select(id => SteelElementProperties.GetExternalId(doc, id)).OrderBy(u => u), JointInputs(doc, copy.Id).OrderBy(u => u));
            Assert.Equal(new[] { 1, 3 }.Select(id => SteelElementProperties.GetExternalId(doc, new ElementId(id))).OrderBy(u => u), JointInputs(doc, connection).OrderBy(u => u));
            CloseModel(model);
        }

        [Fact]
        public void Undo_DropsTheTaskQueuedInTheUndoneTransaction()
        {
            Document doc = _host.NewDocument().Document;
            ElementId plate = _host.Sketch(GeomObjectType.GEOM_BODY, null, new List<ElementId>(), new List<XYZ> { XYZ.Zero, new XYZ(1, 0, 0), new XYZ(1, 1, 0), new XYZ(0, 1, 0) }, out int key);
            SteelModelManager.Instance.UIProxy = new UserInterface();
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);

            // The user's change of the plate: as its transaction ends, the change becomes a queued task.
            Assert.True(_host.SetSteelParameter(plate, BuiltInParameter.STEEL_ELEM_PLATE_LENGTH, "2"));
            Assert.Single(att.Tasks.Tasks);

            Assert.True(_host.Undo());
            Assert.Empty(att.Tasks.Tasks);
        }
    }
}

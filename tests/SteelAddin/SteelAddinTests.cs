using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RvtDwgAddon;
using Xunit;
using AsDocument = Autodesk.AdvanceSteel.DocumentManagement.Document;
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
    public class SteelAddinTests : IDisposable
    {
        private const BindingFlags HostInternal = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;

        private readonly UIApplication _host = new UIApplication(new ControlledApplication("2022", LanguageType.English_USA));
        private readonly Main _addIn = new Main();

        // The steel session's document and its database, given back when the test ends.
        private readonly AsDocument _session = DocumentManager.GetCurrentDocument();
        private readonly Autodesk.AdvanceSteel.CADLink.Database.Database _sessionDb = DocumentManager.GetCurrentDocument().CurrentCADDatabase;

        public SteelAddinTests()
        {
            Assert.Equal(ExternalDBApplicationResult.Succeeded, _addIn.OnStartup(_host.ControlledApplication));
        }

        public void Dispose()
        {
            SteelModelManager.Instance.UIProxy = null;
            _addIn.OnShutdown(_host.ControlledApplication);
            DocumentManager.SetCurrentDocument(_session);
            _session.CurrentCADDatabase = _sessionDb;
        }

        /// <summary>A value the stand-in host keeps to itself.</summary>
        private static object Host(object target, Type type, string property) => type.GetProperty(property, HostInternal).GetValue(target);

        /// <summary>Raises one of the host application's events, as the host does.</summary>
        private void Raise(string name, params object[] args) =>
            typeof(ControlledApplication).GetMethod("Raise" + name, HostInternal).Invoke(_host.ControlledApplication, args);

        /// <summary>The add-in's failed assertions, as written to the host's journal.</summary>
        private IEnumerable<string> Assertions() => _host.ControlledApplication.JournalLines.Where(line => line.Contains("Assertion failed"));

        /// <summary>A user's model of a column and a beam on it with their types, in a new file.</summary>
        private static string NewModel()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            File.WriteAllText(path, @"{ ""elements"": [
                { ""id"": 1, ""class"": ""FamilyInstance"", ""category"": ""OST_StructuralColumns"", ""name"": ""C1"", ""typeId"": 3, ""location"": [0, 0, 0, 0] },
                { ""id"": 2, ""class"": ""FamilyInstance"", ""category"": ""OST_StructuralFraming"", ""name"": ""B1"", ""typeId"": 4, ""curve"": [[0, 0, 13], [20, 0, 13]] },
                { ""id"": 3, ""class"": ""FamilySymbol"", ""category"": ""OST_StructuralColumns"", ""name"": ""HEA 200"", ""familyName"": ""HEA"", ""parameters"": { ""b"": 0.656, ""h"": 0.623 } },
                { ""id"": 4, ""class"": ""FamilySymbol"", ""category"": ""OST_StructuralFraming"", ""name"": ""IPE 300"", ""familyName"": ""IPE"", ""parameters"": { ""b"": 0.492, ""h"": 0.984 } } ] }");
            return path;
        }

        /// <summary>The user's model opened, its column and beam given steel and connected (a connection type of the provider's list); the connection.</summary>
        private ElementId OpenConnected(string model)
        {
            _host.OpenDocument(model);
            ElementId[] members = { new ElementId(1), new ElementId(2) };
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
            var steelHost = Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance();
            Type providers = typeof(Autodesk.Revit.DB.Structure.StructuralConnectionsProviderRegistry);

            Assert.True(UpdaterRegistry.IsUpdaterRegistered(SteelModelDynamicUpdater.UpdaterId));
            Assert.IsType<StructuralConnectionsProvider>(Host(null, providers, "Provider"));
            Assert.NotNull(Host(steelHost, steelHost.GetType(), "Callback"));
            Assert.Same(SteelModelLibrary.Instance, Host(steelHost, steelHost.GetType(), "Library"));

            Assert.Equal(ExternalDBApplicationResult.Succeeded, _addIn.OnShutdown(_host.ControlledApplication));
            Assert.False(UpdaterRegistry.IsUpdaterRegistered(SteelModelDynamicUpdater.UpdaterId));
            Assert.Null(Host(null, providers, "Provider"));
            Assert.Null(Host(steelHost, steelHost.GetType(), "Library"));
            Assert.Equal(ExternalDBApplicationResult.Succeeded, _addIn.OnStartup(_host.ControlledApplication));
        }

        [Fact]
        public void OpenSaveClose_KeepsTheSteelModelWithTheDocument()
        {
            string model = NewModel();
            Document doc = _host.OpenDocument(model).Document;
            Assert.Equal(new[] { new ElementId(2) }, _host.Fabricate(new List<ElementId> { new ElementId(2) }));
            Guid beam = SteelElementProperties.GetExternalId(doc, new ElementId(2));

            _host.SaveActiveDocument(model);
            _host.CloseDocument();
            Assert.Null(SteelModelManager.Instance.GetAttachments(doc));

            Document reopened = _host.OpenDocument(model).Document;
            Assert.Equal(beam, SteelElementProperties.GetExternalId(reopened, new ElementId(2)));
            using (new FabricationReadOnlyTransaction(reopened))
                Assert.Equal(20 * 304.8, Assert.IsType<StraightBeam>(SteelModelManager.Instance.GetASObject(reopened, beam)).SysLength, 6);
            CloseModel(model);
        }

        [Fact]
        public void ClosedDocument_MustBeTheOneThatWasClosing()
        {
            Document first = _host.NewDocument().Document;
            _host.CloseDocument();
            Assert.Empty(Assertions());

            Document second = _host.NewDocument().Document;
            Raise("DocumentClosing", second);
            Raise("DocumentClosed", first.DocumentId);
            Assert.Single(Assertions(), line => line.Contains("documents closing events order"));
        }

        [Fact]
        public void NestedLinkedDocuments_KeepTheLinkOpenUntilTheOutermostIsOpened()
        {
            _host.NewDocument();
            Raise("LinkedResourceOpening", "outer.rvt");
            Raise("LinkedResourceOpening", "inner.rvt");
            Raise("LinkedResourceOpened", new Document());
            Assert.True(SteelModelSyncState.DuringLinkProjectOpen);
            Raise("LinkedResourceOpened", new Document());
            Assert.False(SteelModelSyncState.DuringLinkProjectOpen);
            Assert.Empty(Assertions());
        }

        [Fact]
        public void DeletingAMember_TakesItsConnection()
        {
            string model = NewModel();
            ElementId connection = OpenConnected(model);
            Document doc = _host.ActiveUIDocument.Document;
            Guid joint = SteelElementProperties.GetExternalId(doc, connection);

            Assert.Equal(new[] { new ElementId(2), connection }, _host.DeleteElements(new List<ElementId> { new ElementId(2) }));
            Assert.False(SteelModelManager.Instance.ObjectExists(doc, joint));
            Assert.NotEqual(Guid.Empty, SteelElementProperties.GetExternalId(doc, new ElementId(1)));
            CloseModel(model);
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
                var originals = new List<ElementId> { new ElementId(1), new ElementId(2), connection };
                copies = originals.Zip(ElementTransformUtils.CopyElements(doc, originals, new XYZ(30, 0, 0)), (from, to) => new { from, to }).ToDictionary(p => p.from, p => p.to);
                transaction.Commit();
            }

            var copy = (Autodesk.Revit.DB.Structure.StructuralConnectionHandler)doc.GetElement(copies[connection]);
            Assert.Equal(new[] { copies[new ElementId(1)], copies[new ElementId(2)] }, copy.GetConnectedElementIds());
            Assert.Equal(copy.GetConnectedElementIds().Select(id => SteelElementProperties.GetExternalId(doc, id)).OrderBy(u => u), JointInputs(doc, copy.Id).OrderBy(u => u));
            Assert.Equal(new[] { 1, 2 }.Select(id => SteelElementProperties.GetExternalId(doc, new ElementId(id))).OrderBy(u => u), JointInputs(doc, connection).OrderBy(u => u));
            CloseModel(model);
        }

        [Fact]
        public void Synchronize_BringsTheOtherUsersElementsInWithTheirSteel_AndTheCentralModelKeepsBoth()
        {
            string central = NewModel();
            string mine = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json"), theirs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            var square = new List<XYZ> { XYZ.Zero, new XYZ(1, 0, 0), new XYZ(1, 1, 0), new XYZ(0, 1, 0) };
            try
            {
                _host.OpenDocument(central);
                _host.MakeCentral();
                _host.SaveActiveDocument(central);
                _host.CloseDocument();

                // This user's local copy, made before another user's plate is synchronized.
                _host.OpenLocal(central, mine);
                _host.CloseDocument();
                Document doc = _host.OpenLocal(central, theirs).Document;
                ElementId theirPlate = _host.Sketch(GeomObjectType.GEOM_BODY, null, new List<ElementId>(), square, out int key);
                Guid theirUid = SteelElementProperties.GetExternalId(doc, theirPlate);
                _host.SynchronizeWithCentral();
                _host.CloseDocument();

                // This user's plate takes the same id; the synchronization brings their plate in with its steel, and gives this user's a new id.
                doc = _host.OpenLocal(central, mine).Document;
                ElementId myPlate = _host.Sketch(GeomObjectType.GEOM_BODY, null, new List<ElementId>(), square, out key);
                Assert.Equal(theirPlate, myPlate);
                Guid myUid = SteelElementProperties.GetExternalId(doc, myPlate);
                _host.SynchronizeWithCentral();
                Assert.Equal(theirUid, SteelElementProperties.GetExternalId(doc, theirPlate));
                ElementId moved = SteelElementProperties.GetRevitId(doc, myUid);
                Assert.NotEqual(theirPlate, moved);
                foreach (Guid uid in new[] { theirUid, myUid })
                    Assert.True(SteelModelManager.Instance.ObjectExists(doc, uid));
                _host.CloseDocument();

                Document merged = Document.Load(central);
                Assert.Equal(theirUid, SteelElementProperties.GetExternalId(merged, theirPlate));
                Assert.Equal(myUid, SteelElementProperties.GetExternalId(merged, moved));
                Assert.NotNull(merged.GetElement(new ElementId(2)));
            }
            finally
            {
                foreach (string path in new[] { central, mine, theirs })
                    File.Delete(path);
            }
            Assert.Empty(Assertions());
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

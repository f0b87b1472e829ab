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
        private IEnumerable<string> Assertions() =>
            ((List<string>)typeof(ControlledApplication).GetField("Journal", HostInternal).GetValue(_host.ControlledApplication)).Where(line => line.Contains("Assertion failed"));

        /// <summary>A beam written to the document's steel model through the add-in's transaction.</summary>
        private static StraightBeam NewBeam(Document doc)
        {
            using (var transaction = new FabricationTransaction(doc, false, "Beam"))
            {
                StraightBeam beam = new StraightBeam("HEA 200", new Point3d(0, 0, 0), new Point3d(0, 0, 3000), Vector3d.kXAxis);
                beam.WriteToDb();
                beam.Angle = 0.5;
                transaction.Commit();
                return beam;
            }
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
            Document doc = _host.NewDocument().Document;
            string handle = NewBeam(doc).Handle;

            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            _host.SaveActiveDocument(path);
            _host.CloseDocument();
            Assert.Null(SteelModelManager.Instance.GetAttachments(doc));

            Document reopened = _host.OpenDocument(path).Document;
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(reopened);
            att.ASDoc.CurrentDatabase = att.Db;
            StraightBeam found = Assert.IsType<StraightBeam>(DatabaseManager.Open(att.Db.getFilerObjectIdFromHandle(handle)));
            Assert.Equal(0.5, found.Angle);
            Assert.Equal(3000, found.SysLength, 9);
            _host.CloseDocument();
            File.Delete(path);
            Assert.Empty(Assertions());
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
        public void Undo_DropsTheTaskQueuedInTheUndoneTransaction()
        {
            Document doc = _host.NewDocument().Document;
            Guid beamUid = NewBeam(doc).GetUniqueId();
            SteelModelManager.Instance.UIProxy = new UserInterface();
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);

            // A change to the beam in a host transaction: as it ends, the change becomes a queued task.
            using (var transaction = new Autodesk.Revit.DB.Transaction(doc, "Change"))
            {
                transaction.Start();
                Assert.True(att.RevitChanges.RegisterChange(new ChangeInfo_BasicChange(SteelElementChangeType.kPropChanged, beamUid)));
                transaction.Commit();
            }
            Assert.Single(att.Tasks.Tasks);

            Assert.True(_host.Undo());
            Assert.Empty(att.Tasks.Tasks);
        }
    }
}

using System;
using System.IO;
using System.Reflection;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;
using AsDocument = Autodesk.AdvanceSteel.DocumentManagement.Document;
using Document = Autodesk.Revit.DB.Document;

namespace Tests.SteelAddin
{
    /// <summary>The steel add-in started by the stand-in host, as the example starts it.</summary>
    [Collection("Steel kernel")]
    public class SteelAddinTests : IDisposable
    {
        private const BindingFlags Internal = BindingFlags.Instance | BindingFlags.NonPublic;

        private static readonly Assembly AddIn = typeof(RvtDwgAddon.Main).Assembly;

        private readonly UIApplication _host = new UIApplication(new ControlledApplication("2022", LanguageType.English_USA));
        private readonly RvtDwgAddon.Main _addIn = new RvtDwgAddon.Main();

        // The steel session's document and its database, given back when the test ends.
        private readonly AsDocument _session = DocumentManager.GetCurrentDocument();
        private readonly Autodesk.AdvanceSteel.CADLink.Database.Database _sessionDb = DocumentManager.GetCurrentDocument().CurrentCADDatabase;

        public SteelAddinTests()
        {
            Assert.Equal(ExternalDBApplicationResult.Succeeded, _addIn.OnStartup(_host.ControlledApplication));
        }

        public void Dispose()
        {
            _addIn.OnShutdown(_host.ControlledApplication);
            DocumentManager.SetCurrentDocument(_session);
            _session.CurrentCADDatabase = _sessionDb;
        }

        private static object Manager => AddIn.GetType("RvtDwgAddon.SteelModelManager").GetProperty("Instance", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);

        private static object Call(string method, params object[] args) =>
            Manager.GetType().GetMethod(method, Internal, null, Array.ConvertAll(args, a => a.GetType()), null).Invoke(Manager, args);

        private static object Attachments(Document doc) => Call("GetAttachments", doc);

        private static T Get<T>(object o, string property) => (T)o.GetType().GetProperty(property, Internal).GetValue(o);

        /// <summary>The attached model of the document, made current in the steel session.</summary>
        private static AsDocument SteelModel(Document doc)
        {
            object att = Attachments(doc);
            AsDocument asDoc = Get<AsDocument>(att, "ASDoc");
            asDoc.CurrentDatabase = Get<OpenDatabase>(att, "Db");
            return asDoc;
        }

        /// <summary>The add-in's failed assertions, as written to the host's journal.</summary>
        private System.Collections.Generic.IEnumerable<string> Assertions() =>
            System.Linq.Enumerable.Where((System.Collections.Generic.List<string>)typeof(ControlledApplication).GetField("Journal", Internal).GetValue(_host.ControlledApplication),
                line => line.Contains("Assertion failed"));

        [Fact]
        public void OpenSaveClose_KeepsTheSteelModelWithTheDocument()
        {
            Document doc = _host.NewDocument().Document;
            string handle;
            using (var transaction = new RvtDwgAddon.FabricationTransaction(doc, false, "Beam"))
            {
                StraightBeam beam = new StraightBeam("HEA 200", new Point3d(0, 0, 0), new Point3d(0, 0, 3000), Vector3d.kXAxis);
                beam.WriteToDb();
                beam.Angle = 0.5;
                handle = beam.Handle;
                transaction.Commit();
            }

            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            _host.SaveActiveDocument(path);
            _host.CloseDocument();
            Assert.Null(Attachments(doc));

            Document reopened = _host.OpenDocument(path).Document;
            AsDocument model = SteelModel(reopened);
            using (OpenDatabase db = model.CurrentDatabase)
            {
                StraightBeam found = Assert.IsType<StraightBeam>(DatabaseManager.Open(db.getFilerObjectIdFromHandle(handle)));
                Assert.Equal(0.5, found.Angle);
                Assert.Equal(3000, found.SysLength, 9);
            }
            _host.CloseDocument();
            Assert.Empty(Assertions());
        }
    }
}

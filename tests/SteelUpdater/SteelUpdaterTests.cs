using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using RvtDwgAddon;
using Xunit;
using AsDocument = Autodesk.AdvanceSteel.DocumentManagement.Document;
using Document = Autodesk.Revit.DB.Document;
using SteelModelManager = RvtDwgAddon.SteelModelManager;

namespace Tests.SteelUpdater
{
    /// <summary>The steel add-in's updater and connections provider, as the stand-in host runs them.</summary>
    [Collection("Steel kernel")]
    public class SteelUpdaterTests : IDisposable
    {
        private const BindingFlags HostInternal = BindingFlags.Static | BindingFlags.NonPublic;
        private static readonly Guid BasePlate = new Guid("1f2e992b-d6e4-4be7-b370-41763f47dfff");
        private static readonly Guid EndPlate = new Guid("b1e94e56-9690-49a4-a986-9af42681fd06");

        private readonly UIApplication _host = new UIApplication(new ControlledApplication("2022", LanguageType.English_USA));
        private readonly Main _addIn = new Main();
        private readonly AsDocument _session = DocumentManager.GetCurrentDocument();
        private readonly Autodesk.AdvanceSteel.CADLink.Database.Database _sessionDb = DocumentManager.GetCurrentDocument().CurrentCADDatabase;

        public SteelUpdaterTests()
        {
            Assert.Equal(ExternalDBApplicationResult.Succeeded, _addIn.OnStartup(_host.ControlledApplication));
        }

        public void Dispose()
        {
            _addIn.OnShutdown(_host.ControlledApplication);
            DocumentManager.SetCurrentDocument(_session);
            _session.CurrentCADDatabase = _sessionDb;
        }

        /// <summary>What the host asks the registered connections provider (the host keeps these calls to itself).</summary>
        private static object AskProvider(string request, Document doc, object argument) =>
            typeof(StructuralConnectionsProviderRegistry).GetMethod(request, HostInternal).Invoke(null, new[] { doc, argument });

        /// <summary>A user point, as the steel engine makes one for a joint (its constructor is the kernel's).</summary>
        private static unsafe UserDefinedPoint NewUserPoint()
        {
            object native = typeof(FilerObject).Assembly.GetType("ObjectsApiEntry").GetMethod("NewFilerObject")
                .Invoke(null, new object[] { (int)FilerObject.eObjectType.kUserDefinedPoint });
            var create = (Func<IntPtr, FilerObject>)typeof(FilerObject).GetMethod("Creator", HostInternal).Invoke(null, new object[] { typeof(UserDefinedPoint) });
            return (UserDefinedPoint)create((IntPtr)Pointer.Unbox(native));
        }

        /// <summary>A host element standing for the steel object.</summary>
        private static T StandFor<T>(T element, FilerObject steel) where T : Element
        {
            SteelElementProperties.AddToElement(element, steel.GetUniqueId(), false);
            return element;
        }

        [Fact]
        public void DeletingACustomJoint_TheUpdaterDeletesTheElementsOfItsUserPoints()
        {
            Document doc = _host.NewDocument().Document;
            Assert.True(SteelModelManager.Instance.CreateAttachedModel(doc));
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            att.ASDoc.CurrentDatabase = att.Db;
            UserAutoConstructionObject joint;
            UserDefinedPoint point;
            using (var steel = new FabricationTransaction(doc, false, "Joint"))
            {
                StraightBeam beam = new StraightBeam("HEA 200", new Point3d(0, 0, 0), new Point3d(0, 0, 3000), Vector3d.kXAxis);
                beam.WriteToDb();
                point = NewUserPoint();
                point.WriteToDb();
                joint = new UserAutoConstructionObject("baseplate", new Dictionary<FilerObject, Point3d> { { beam, new Point3d() }, { point, new Point3d() } });
                joint.WriteToDb();
                steel.Commit();
            }
            Element connection, pointElement;
            using (var transaction = new Autodesk.Revit.DB.Transaction(doc, "Connection"))
            {
                transaction.Start();
                connection = StandFor(StructuralConnectionHandler.Create(doc, new List<ElementId>(), ElementId.InvalidElementId), joint);
                pointElement = StandFor(doc.AddElement(new Element()), point);
                transaction.Commit();
            }

            using (var transaction = new Autodesk.Revit.DB.Transaction(doc, "Delete"))
            {
                transaction.Start();
                doc.Delete(connection.Id);
                Assert.NotNull(doc.GetElement(pointElement.Id));
                transaction.Commit();
            }
            Assert.Null(doc.GetElement(pointElement.Id));
        }

        [Fact]
        public void ConnectionsProvider_OffersThePalettesTypes_WithTheirInfoAndCodeCheckStatus()
        {
            Document doc = _host.NewDocument().Document;

            var types = (IList<Guid>)AskProvider("GetAvailableConnectionTypes", doc, ElementId.InvalidElementId);
            Assert.Equal(new[] { BasePlate, EndPlate }, types.OrderBy(t => t == EndPlate));

            var basePlate = (StructuralConnectionTypeInfoData)AskProvider("GetTypeInfo", doc, BasePlate);
            Assert.Equal("Base plate", basePlate.Name);
            Assert.Equal("A plate at the foot of a column, anchored to the footing", basePlate.Description);
            Assert.Equal("Base plates", basePlate.ConnectionGroup);
            Assert.Equal((int)BuiltInCategory.OST_StructConnections, basePlate.CategoryId.IntegerValue);
            Assert.Equal(ConnectedElementOrder.OrderByConnectors, basePlate.Order);
            Assert.True(basePlate.CodeChecking);

            var endPlate = (StructuralConnectionTypeInfoData)AskProvider("GetTypeInfo", doc, EndPlate);
            Assert.Equal((int)BuiltInCategory.OST_StructuralFraming, endPlate.CategoryId.IntegerValue);
            Assert.False(endPlate.CodeChecking);

            Assert.Equal(true, AskProvider("GetTypeCodeCheckingStatus", doc, BasePlate));
            Assert.Equal(false, AskProvider("GetTypeCodeCheckingStatus", doc, EndPlate));
        }
    }
}

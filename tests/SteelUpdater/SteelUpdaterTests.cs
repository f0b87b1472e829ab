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

        /// <summary>The add-in's failed assertions, as written to the host's journal.</summary>
        private IEnumerable<string> Assertions() =>
            ((List<string>)typeof(ControlledApplication).GetField("Journal", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(_host.ControlledApplication))
                .Where(line => line.Contains("Assertion failed"));

        /// <summary>A user point, as the steel engine makes one for a joint (its constructor is the kernel's).</summary>
        private static unsafe UserDefinedPoint NewUserPoint()
        {
            object native = typeof(FilerObject).Assembly.GetType("ObjectsApiEntry").GetMethod("NewFilerObject")
                .Invoke(null, new object[] { (int)FilerObject.eObjectType.kUserDefinedPoint });
            var create = (Func<IntPtr, FilerObject>)typeof(FilerObject).GetMethod("Creator", HostInternal).Invoke(null, new object[] { typeof(UserDefinedPoint) });
            return (UserDefinedPoint)create((IntPtr)Pointer.Unbox(native));
        }

        /// <summary>A new document with its steel model, the session's steel document working on it.</summary>
        private Document NewSteelDocument(bool workshared = false)
        {
            Document doc = _host.NewDocument().Document;
            typeof(Document).GetProperty("IsWorkshared").SetValue(doc, workshared);
            Assert.True(SteelModelManager.Instance.CreateAttachedModel(doc));
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            att.ASDoc.CurrentDatabase = att.Db;
            return doc;
        }

        /// <summary>
        /// A custom joint on a beam, driven by a user point, written through the add-in's transaction
        /// (which gives the joint and the point their host elements); the beam stands for a host element.
        /// </summary>
        private static (ElementId connection, ElementId point, ElementId beam) NewJoint(Document doc)
        {
            StraightBeam beam = new StraightBeam("HEA 200", new Point3d(0, 0, 0), new Point3d(0, 0, 3000), Vector3d.kXAxis);
            UserDefinedPoint point = NewUserPoint();
            UserAutoConstructionObject joint;
            using (var transaction = new FabricationTransaction(doc, false, "Joint"))
            {
                beam.WriteToDb();
                point.WriteToDb();
                joint = new UserAutoConstructionObject("baseplate", new Dictionary<FilerObject, Point3d> { { beam, new Point3d() }, { point, new Point3d(0, 0, 3000) } });
                joint.WriteToDb();
                transaction.Commit();
            }
            using (var transaction = new Autodesk.Revit.DB.Transaction(doc, "Beam"))
            {
                transaction.Start();
                Element beamElement = doc.AddElement(new Element());
                SteelElementProperties.AddToElement(beamElement, beam.GetUniqueId(), false);
                transaction.Commit();
            }
            return (SteelElementProperties.GetRevitId(doc, joint.GetUniqueId()), SteelElementProperties.GetRevitId(doc, point.GetUniqueId()),
                SteelElementProperties.GetRevitId(doc, beam.GetUniqueId()));
        }

        /// <summary>The user deletes the element in a host transaction.</summary>
        private static void Delete(Document doc, ElementId id)
        {
            using (var transaction = new Autodesk.Revit.DB.Transaction(doc, "Delete"))
            {
                transaction.Start();
                doc.Delete(id);
                transaction.Commit();
            }
        }

        private static ISet<ElementId> ElementsToCheckout(Document doc)
        {
            SteelModelManager.Instance.ExtModelCallback.GetElementsToCheckout(doc, out ISet<ElementId> ids);
            return ids;
        }

        [Fact]
        public void DeletingACustomJoint_TheUpdaterDeletesTheElementsOfItsUserPoints()
        {
            Document doc = NewSteelDocument();
            var joint = NewJoint(doc);
            Assert.NotNull(doc.GetElement(joint.point));

            Delete(doc, joint.connection);
            Assert.Null(doc.GetElement(joint.point));
            Assert.NotNull(doc.GetElement(joint.beam));
            Assert.Empty(ElementsToCheckout(doc));
        }

        [Fact]
        public void WhileSynchronizingWithCentral_TheUpdaterDeletesNothing()
        {
            Document doc = NewSteelDocument();
            var joint = NewJoint(doc);
            SteelModelSyncState.Instance(doc).DuringSTC = true;

            Delete(doc, joint.connection);
            Assert.NotNull(doc.GetElement(joint.point));
        }

        [Fact]
        public void InAWorksharedDocument_TheDeletedJointsClosureIsToBeCheckedOut_Once()
        {
            Document doc = NewSteelDocument(workshared: true);
            var joint = NewJoint(doc);

            Delete(doc, joint.connection);
            Assert.Null(doc.GetElement(joint.point));
            Assert.Equal(new[] { joint.point, joint.beam }.OrderBy(id => id.IntegerValue), ElementsToCheckout(doc).OrderBy(id => id.IntegerValue));
            Assert.Empty(ElementsToCheckout(doc));
        }

        [Fact]
        public void InAWorksharedDocument_AConnectionAboutToBeCreatedMarksItsMembersForCheckout()
        {
            Document doc = NewSteelDocument(workshared: true);
            StraightBeam beam = new StraightBeam("HEA 200", new Point3d(0, 0, 0), new Point3d(0, 0, 3000), Vector3d.kXAxis);
            using (var transaction = new FabricationTransaction(doc, false, "Beam"))
            {
                beam.WriteToDb();
                transaction.Commit();
            }
            // The add-in gave the beam its host element as the transaction ended.
            ElementId beamElement = SteelElementProperties.GetRevitId(doc, beam.GetUniqueId());

            // As the callback announces a connection it creates on the beam.
            SteelModelDynamicUpdater.FabricationElementWillBeCreated(doc, GeomObjectType.GEOM_JOINT, new[] { beam.GetUniqueId() });
            Assert.Equal(new[] { beamElement }, ElementsToCheckout(doc));
            Assert.Empty(Assertions());
        }

        [Fact]
        public void ConnectionsProvider_OffersThePalettesTypes_WithTheirInfoAndCodeCheckStatus()
        {
            Document doc = _host.NewDocument().Document;
            var types = _host.GetConnectionTypes(ElementId.InvalidElementId).OrderBy(t => t.ConnectionTypeGuid == EndPlate).ToList();
            Assert.Equal(new[] { BasePlate, EndPlate }, types.Select(t => t.ConnectionTypeGuid));

            StructuralConnectionTypeInfoData basePlate = types[0], endPlate = types[1];
            Assert.Equal("Base plate", basePlate.Name);
            Assert.Equal("A plate at the foot of a column, anchored to the footing", basePlate.Description);
            Assert.Equal("Base plates", basePlate.ConnectionGroup);
            Assert.Equal((int)BuiltInCategory.OST_StructConnections, basePlate.CategoryId.IntegerValue);
            Assert.Equal(ConnectedElementOrder.OrderByConnectors, basePlate.Order);
            Assert.True(basePlate.CodeChecking);

            Assert.Equal((int)BuiltInCategory.OST_StructuralFraming, endPlate.CategoryId.IntegerValue);
            Assert.False(endPlate.CodeChecking);

            Assert.Equal(true, AskProvider("GetTypeCodeCheckingStatus", doc, BasePlate));
            Assert.Equal(false, AskProvider("GetTypeCodeCheckingStatus", doc, EndPlate));
        }

        [Fact]
        public void ConnectionsProvider_RefusesUnknownTypesAndElementsThatAreNoConnection_AcceptsAnEmptyTypeUnfilled()
        {
            Document doc = NewSteelDocument();
            var joint = NewJoint(doc);

            Assert.Null(AskProvider("GetTypeInfo", doc, Guid.NewGuid()));
            Assert.Null(AskProvider("GetTypeCodeCheckingStatus", doc, Guid.NewGuid()));
            Assert.Null(AskProvider("GetAvailableConnectionTypes", doc, joint.beam));
            Assert.Empty((IList<Guid>)AskProvider("GetAvailableConnectionTypes", doc, joint.connection));

            var empty = (StructuralConnectionTypeInfoData)AskProvider("GetTypeInfo", doc, Guid.Empty);
            Assert.Null(empty.Name);
            Assert.Equal(ElementId.InvalidElementId, empty.CategoryId);
        }
    }
}

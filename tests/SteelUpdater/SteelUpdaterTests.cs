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

        /// <summary>The user's model with its beam given steel, the session's steel document working on its steel model.</summary>
        private Document NewSteelDocument(bool workshared = false)
        {
            Document doc = Tests.SteelCallback.SteelCallbackTests.OpenModel(_host);
            if (workshared)
                doc.EnableWorksharing("Shared Levels and Grids", "Workset1");
            Assert.Equal(new[] { new ElementId(3) }, _host.Fabricate(new List<ElementId> { new ElementId(3) }));
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            att.ASDoc.CurrentDatabase = att.Db;
            return doc;
        }

        /// <summary>
        /// A custom joint on the user's beam (element 3), driven by a user point, written through the
        /// add-in's transaction (which gives the joint and the point their host elements).
        /// </summary>
        private static (ElementId connection, ElementId point, ElementId beam) NewJoint(Document doc)
        {
            ElementId beamId = new ElementId(3);
            UserDefinedPoint point = NewUserPoint();
            UserAutoConstructionObject joint;
            using (var transaction = new FabricationTransaction(doc, false, "Joint"))
            {
                FilerObject beam = SteelModelManager.Instance.GetASObject(doc, SteelElementProperties.GetExternalId(doc, beamId));
                point.WriteToDb();
                joint = new UserAutoConstructionObject("baseplate", new Dictionary<FilerObject, Point3d> { { beam, new Point3d() }, { point, new Point3d(0, 0, 3000) } });
                joint.WriteToDb();
                transaction.Commit();
            }
            return (SteelElementProperties.GetRevitId(doc, joint.GetUniqueId()), SteelElementProperties.GetRevitId(doc, point.GetUniqueId()), beamId);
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
            Document doc = Tests.SteelCallback.SteelCallbackTests.OpenModel(_host);
            doc.EnableWorksharing("Shared Levels and Grids", "Workset1");

            _host.Connect(EndPlate, new List<ElementId> { new ElementId(2), new ElementId(3) });
            Assert.Equal(new[] { 2, 3 }, ElementsToCheckout(doc).Select(id => id.IntegerValue).OrderBy(id => id));
            Assert.Empty(Assertions());
        }

        [Fact]
        public void ConnectionsProvider_OffersThePalettesTypes_WithTheirInfoAndCodeCheckStatus()
        {
            Tests.SteelCallback.SteelCallbackTests.OpenModel(_host);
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

            // A connection's status is its type's, as the provider answers.
            Assert.True(_host.GetCodeCheckingStatus(_host.Connect(BasePlate, new List<ElementId> { new ElementId(1) }).Id));
            Assert.False(_host.GetCodeCheckingStatus(_host.Connect(EndPlate, new List<ElementId> { new ElementId(2), new ElementId(3) }).Id));
        }

        [Fact]
        public void ConnectionsProvider_OffersNoTypesForAnElementThatIsNoConnection_AndKnowsNoStatusOfAnUnknownType()
        {
            Document doc = NewSteelDocument();
            var joint = NewJoint(doc);

            Assert.Empty(_host.GetConnectionTypes(joint.beam));
            Assert.Empty(_host.GetConnectionTypes(joint.connection));

            StructuralConnectionHandler other;
            using (var transaction = new Autodesk.Revit.DB.Transaction(doc, "Connection"))
            {
                transaction.Start();
                var type = StructuralConnectionHandlerType.Create(doc, "Other", Guid.NewGuid(), "Other", new ElementId(BuiltInCategory.OST_StructConnections));
                other = StructuralConnectionHandler.Create(doc, new List<ElementId> { joint.beam }, type.Id);
                transaction.Commit();
            }
            Assert.Null(_host.GetCodeCheckingStatus(other.Id));
        }
    }
}

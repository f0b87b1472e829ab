using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AdvanceSteel.DocumentManagement;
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

namespace Tests.SteelCallback
{
    /// <summary>The host's calls to the steel add-in's callback (job 10), with both started as the example starts them.</summary>
    [Collection("Steel kernel")]
    public class SteelCallbackTests : IDisposable
    {
        private const BindingFlags HostInternal = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic;

        private readonly UIApplication _host = new UIApplication(new ControlledApplication("2022", LanguageType.English_USA));
        private readonly Main _addIn = new Main();
        private readonly AsDocument _session = DocumentManager.GetCurrentDocument();
        private readonly Autodesk.AdvanceSteel.CADLink.Database.Database _sessionDb = DocumentManager.GetCurrentDocument().CurrentCADDatabase;

        public SteelCallbackTests()
        {
            Assert.Equal(ExternalDBApplicationResult.Succeeded, _addIn.OnStartup(_host.ControlledApplication));
        }

        public void Dispose()
        {
            _addIn.OnShutdown(_host.ControlledApplication);
            DocumentManager.SetCurrentDocument(_session);
            _session.CurrentCADDatabase = _sessionDb;
        }

        /// <summary>The callback the add-in registered with the host.</summary>
        private ISteelModelCallback Callback
        {
            get
            {
                var steelHost = Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance();
                return (ISteelModelCallback)steelHost.GetType().GetProperty("Callback", HostInternal).GetValue(steelHost);
            }
        }

        /// <summary>The add-in's failed assertions, as written to the host's journal.</summary>
        private IEnumerable<string> Assertions() =>
            ((List<string>)typeof(ControlledApplication).GetField("Journal", HostInternal).GetValue(_host.ControlledApplication)).Where(line => line.Contains("Assertion failed"));

        /// <summary>A square of the given side (feet) from the origin, in the XY plane.</summary>
        private static CurveLoop Square(double size)
        {
            var corners = new[] { XYZ.Zero, new XYZ(size, 0, 0), new XYZ(size, size, 0), new XYZ(0, size, 0) };
            return CurveLoop.Create(corners.Select((c, i) => (Curve)Line.CreateBound(c, corners[(i + 1) % 4])).ToList());
        }

        /// <summary>A host beam standing for a steel beam from start to end (millimetres).</summary>
        private static FamilyInstance NewBeam(Document doc, Autodesk.AdvanceSteel.Geometry.Point3d start, Autodesk.AdvanceSteel.Geometry.Point3d end)
        {
            Guid uid;
            using (var transaction = new FabricationTransaction(doc, false, "Beam", true))
            {
                var beam = new Autodesk.AdvanceSteel.Modelling.StraightBeam("HEA 200", start, end, Autodesk.AdvanceSteel.Geometry.Vector3d.kXAxis);
                beam.WriteToDb();
                uid = beam.GetUniqueId();
                transaction.Commit();
            }
            FamilyInstance element = doc.Create.NewFamilyInstance(Line.CreateBound(new XYZ(start.x, start.y, start.z) / 304.8, new XYZ(end.x, end.y, end.z) / 304.8), new FamilySymbol(), null, StructuralType.Beam);
            SteelElementProperties.AddToElement(element, uid, false);
            return element;
        }

        /// <summary>What the host does when the user sketches a plate: a steel proxy element, then the callback with its contour.</summary>
        private bool SketchPlate(Document doc, ref ElementId id, CurveLoop contour)
        {
            using (var transaction = new Transaction(doc, "Plate"))
            {
                transaction.Start();
                if (id == null)
                    id = SteelProxyElement.Create(doc, GeomObjectType.GEOM_BODY).Id;
                bool created = Callback.CreateExternalElement(doc, id, GeomObjectType.GEOM_BODY, new List<CurveLoop> { contour }, new List<Reference>(), XYZ.BasisZ, out int key);
                transaction.Commit();
                return created;
            }
        }

        /// <summary>The plate's outer contour's vertices (millimetres), read from the steel model.</summary>
        private static List<Autodesk.AdvanceSteel.Geometry.Point3d> Contour(Document doc, ElementId id)
        {
            using (new FabricationReadOnlyTransaction(doc))
            {
                var plate = Assert.IsType<Autodesk.AdvanceSteel.Modelling.Plate>(SteelModelManager.Instance.GetASObject(doc, SteelElementProperties.GetExternalId(doc, id)));
                return plate.GetOuterContour(new Autodesk.AdvanceSteel.Geometry.Matrix3d(), false, false, Autodesk.AdvanceSteel.Modeler.BodyContext.eBodyContext.kData).Vertices.ToList();
            }
        }

        [Fact]
        public void SketchedPlate_IsMadeInTheSteelModel_AndASecondSketchChangesItsContour()
        {
            Document doc = _host.NewDocument().Document;
            ElementId id = null;
            Assert.True(SketchPlate(doc, ref id, Square(1)));
            Guid uid = SteelElementProperties.GetExternalId(doc, id);
            Assert.NotEqual(Guid.Empty, uid);
            Assert.Equal(304.8, Contour(doc, id).Max(p => p.x), 6);

            Assert.True(SketchPlate(doc, ref id, Square(2)));
            Assert.Equal(uid, SteelElementProperties.GetExternalId(doc, id));
            Assert.Equal(609.6, Contour(doc, id).Max(p => p.y), 6);
            Assert.Empty(Assertions());
        }

        [Fact]
        public void SavedDocument_KeepsTheSketchedPlateInItsSteelModel()
        {
            Document doc = _host.NewDocument().Document;
            ElementId id = null;
            Assert.True(SketchPlate(doc, ref id, Square(1)));
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            try
            {
                _host.SaveActiveDocument(path);
                Assert.True(SteelModelInfo.Instance(doc).GetExtModelDataHash(SteelModelFlavour.Latest, out Guid hash));
                _host.CloseDocument();

                Document reopened = _host.OpenDocument(path).Document;
                Assert.Equal(304.8, Contour(reopened, id).Max(p => p.x), 6);
                _host.CloseDocument();
            }
            finally
            {
                File.Delete(path);
            }
            Assert.Empty(Assertions());
        }

        /// <summary>What the host does when the user connects members with a connection type: the handler, then the callback.</summary>
        private StructuralConnectionHandler Connect(Document doc, string rule, out bool created)
        {
            using (var transaction = new Transaction(doc, "Connection"))
            {
                transaction.Start();
                var column = NewBeam(doc, new Autodesk.AdvanceSteel.Geometry.Point3d(0, 0, 0), new Autodesk.AdvanceSteel.Geometry.Point3d(0, 0, 3000));
                var beam = NewBeam(doc, new Autodesk.AdvanceSteel.Geometry.Point3d(0, 0, 3000), new Autodesk.AdvanceSteel.Geometry.Point3d(5000, 0, 3000));
                var type = StructuralConnectionHandlerType.Create(doc, rule, Guid.NewGuid(), rule, new ElementId(BuiltInCategory.OST_StructConnections));
                var connection = StructuralConnectionHandler.Create(doc, new List<ElementId> { column.Id, beam.Id }, type.Id);
                created = Callback.CreateExternalElement(doc, connection.Id, GeomObjectType.GEOM_JOINT, new List<XYZ>(), new List<Guid>());
                transaction.Commit();
                return connection;
            }
        }

        /// <summary>The connection's joint in the steel model.</summary>
        private static Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject Joint(Document doc, ElementId id)
        {
            using (new FabricationReadOnlyTransaction(doc))
                return Assert.IsType<Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject>(SteelModelManager.Instance.GetASObject(doc, SteelElementProperties.GetExternalId(doc, id)));
        }

        [Fact]
        public void ConnectedMembers_GetAJointOfTheConnectionsRule_OverTheirSteelBeams()
        {
            Document doc = _host.NewDocument().Document;
            StructuralConnectionHandler connection = Connect(doc, "Shear plate", out bool created);
            Assert.True(created);
            var joint = Joint(doc, connection.Id);
            using (new FabricationReadOnlyTransaction(doc))
            {
                Assert.Equal("Shear plate", joint.NewRuleTypeRunName);
                Assert.Equal(connection.GetConnectedElementIds().Select(id => SteelElementProperties.GetExternalId(doc, id)), joint.InputObjects.Select(o => o.GetUniqueId()));
            }
            Assert.Empty(Assertions());
        }

        [Fact]
        public void ConnectionTypeChanged_RebuildsTheJointWithTheNewRule_UnderItsUid()
        {
            Document doc = _host.NewDocument().Document;
            StructuralConnectionHandler connection = Connect(doc, "Shear plate", out bool created);
            Guid uid = SteelElementProperties.GetExternalId(doc, connection.Id);
            using (var transaction = new Transaction(doc, "Type"))
            {
                transaction.Start();
                var type = StructuralConnectionHandlerType.Create(doc, "Clip angle", Guid.NewGuid(), "Clip angle", new ElementId(BuiltInCategory.OST_StructConnections));
                connection.ChangeTypeId(type.Id);
                Assert.True(Callback.ConnectionTypeOrInputChanged(doc, connection.Id, true));
                transaction.Commit();
            }
            Assert.Equal(uid, SteelElementProperties.GetExternalId(doc, connection.Id));
            var joint = Joint(doc, connection.Id);
            using (new FabricationReadOnlyTransaction(doc))
            {
                Assert.Equal("Clip angle", joint.NewRuleTypeRunName);
                Assert.Equal(2, joint.InputObjects.Count());
            }
            Assert.Empty(Assertions());
        }

        [Fact]
        public void UndoAndRedo_TakeTheSketchedPlateOutOfTheSteelModel_AndBringItBack()
        {
            Document doc = _host.NewDocument().Document;
            ElementId id = null;
            Assert.True(SketchPlate(doc, ref id, Square(1)));
            Guid uid = SteelElementProperties.GetExternalId(doc, id);

            Assert.True(_host.Undo());
            using (new FabricationReadOnlyTransaction(doc))
                Assert.Null(SteelModelManager.Instance.GetASObject(doc, uid));

            Assert.True(_host.Redo());
            Assert.Equal(uid, SteelElementProperties.GetExternalId(doc, id));
            Assert.Equal(304.8, Contour(doc, id).Max(p => p.x), 6);
            Assert.Empty(Assertions());
        }

        [Fact]
        public void CopiedPlate_GetsASteelPlateOfItsOwn()
        {
            Document doc = _host.NewDocument().Document;
            ElementId id = null;
            Assert.True(SketchPlate(doc, ref id, Square(1)));
            ElementId copy;
            using (var transaction = new Transaction(doc, "Copy"))
            {
                transaction.Start();
                copy = Assert.Single(ElementTransformUtils.CopyElements(doc, new List<ElementId> { id }, XYZ.Zero));
                transaction.Commit();
            }
            Guid uid = SteelElementProperties.GetExternalId(doc, id), copyUid = SteelElementProperties.GetExternalId(doc, copy);
            Assert.NotEqual(Guid.Empty, copyUid);
            Assert.NotEqual(uid, copyUid);
            Assert.Equal(304.8, Contour(doc, copy).Max(p => p.x), 6);
            Assert.Equal(304.8, Contour(doc, id).Max(p => p.x), 6);
            Assert.Empty(Assertions());
        }

        [Fact]
        public void Synchronize_ChecksTheSteelChangesIn_AsTheCentralModelsNextIncrement()
        {
            Document doc = _host.NewDocument().Document;
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            try
            {
                doc.EnableWorksharing("Shared Levels and Grids", "Workset1");
                _host.SaveActiveDocument(path);
                ElementId id = null;
                Assert.True(SketchPlate(doc, ref id, Square(1)));
                _host.SynchronizeWithCentral();

                SteelModelInfo info = SteelModelInfo.Instance(doc);
                Assert.Equal(1, info.GetExtModelChangesIncrementsCount());
                Assert.Equal(0, info.GetExtModelLocalChangesIncrementSize());
                int size = info.GetExtModelChangesIncrementSize(0);
                IntPtr buffer = System.Runtime.InteropServices.Marshal.AllocHGlobal(size);
                try
                {
                    Assert.True(info.GetExtModelChangesIncrement(0, buffer, size));
                    byte[] bytes = new byte[size];
                    System.Runtime.InteropServices.Marshal.Copy(buffer, bytes, 0, size);
                    Assert.Contains(SteelElementProperties.GetExternalId(doc, id), new SteelModelChangesIncrement(bytes).NewItems);
                }
                finally
                {
                    System.Runtime.InteropServices.Marshal.FreeHGlobal(buffer);
                }
                _host.CloseDocument();
            }
            finally
            {
                File.Delete(path);
            }
            Assert.Empty(Assertions());
        }

        [Fact]
        public void Plate_NeedsAContourAndAnElement()
        {
            Document doc = _host.NewDocument().Document;
            using (var transaction = new Transaction(doc, "Plate"))
            {
                transaction.Start();
                ElementId id = SteelProxyElement.Create(doc, GeomObjectType.GEOM_BODY).Id;
                Assert.False(Callback.CreateExternalElement(doc, id, GeomObjectType.GEOM_BODY, new List<CurveLoop>(), new List<Reference>(), XYZ.BasisZ, out int key));
                Assert.Equal(-1, key);
                Assert.False(Callback.CreateExternalElement(doc, ElementId.InvalidElementId, GeomObjectType.GEOM_BODY, new List<CurveLoop> { Square(1) }, new List<Reference>(), XYZ.BasisZ, out key));
                Assert.Equal(Guid.Empty, SteelElementProperties.GetExternalId(doc, id));
                transaction.Commit();
            }
        }

        [Fact]
        public void Connection_OfAMemberWithoutSteel_GetsNoJoint()
        {
            Document doc = _host.NewDocument().Document;
            using (var transaction = new Transaction(doc, "Connection"))
            {
                transaction.Start();
                var beam = NewBeam(doc, new Autodesk.AdvanceSteel.Geometry.Point3d(0, 0, 0), new Autodesk.AdvanceSteel.Geometry.Point3d(5000, 0, 0));
                var plain = doc.Create.NewFamilyInstance(XYZ.Zero, new FamilySymbol(), null, StructuralType.Column);
                var type = StructuralConnectionHandlerType.Create(doc, "Shear plate", Guid.NewGuid(), "Shear plate", new ElementId(BuiltInCategory.OST_StructConnections));
                var connection = StructuralConnectionHandler.Create(doc, new List<ElementId> { beam.Id, plain.Id }, type.Id);
                Assert.False(Callback.CreateExternalElement(doc, connection.Id, GeomObjectType.GEOM_JOINT, new List<XYZ>(), new List<Guid>()));
                Assert.Equal(Guid.Empty, SteelElementProperties.GetExternalId(doc, connection.Id));
                transaction.Commit();
            }
        }

        [Fact]
        public void ConnectionTypeWithoutSteelRule_TakesTheJointAway()
        {
            Document doc = _host.NewDocument().Document;
            StructuralConnectionHandler connection = Connect(doc, "Shear plate", out bool created);
            Guid uid = SteelElementProperties.GetExternalId(doc, connection.Id);
            using (var transaction = new Transaction(doc, "Type"))
            {
                transaction.Start();
                connection.ChangeTypeId(StructuralConnectionHandlerType.CreateDefaultStructuralConnectionHandlerType(doc));
                Assert.True(Callback.ConnectionTypeOrInputChanged(doc, connection.Id, true));
                transaction.Commit();
            }
            Assert.Equal(Guid.Empty, SteelElementProperties.GetExternalId(doc, connection.Id));
            Assert.False(SteelModelManager.Instance.ObjectExists(doc, uid));
            Assert.Empty(Assertions());
        }

        [Fact]
        public void Synchronize_ReloadsTheSteelChangesOthersCheckedIn()
        {
            string central = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            string mine = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rvt"), theirs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            try
            {
                Document doc = _host.NewDocument().Document;
                doc.EnableWorksharing("Shared Levels and Grids", "Workset1");
                _host.SaveActiveDocument(central);
                _host.CloseDocument();
                File.Copy(central, mine);

                // Another user's local copy: a plate, checked in.
                doc = _host.OpenLocal(central, theirs).Document;
                ElementId id = null;
                Assert.True(SketchPlate(doc, ref id, Square(1)));
                Guid uid = SteelElementProperties.GetExternalId(doc, id);
                _host.SynchronizeWithCentral();
                _host.CloseDocument();

                // This user's local copy, made before: the synchronization brings the plate in.
                doc = _host.OpenLocal(central, mine).Document;
                using (new FabricationReadOnlyTransaction(doc))
                    Assert.Null(SteelModelManager.Instance.GetASObject(doc, uid));
                _host.SynchronizeWithCentral();
                Assert.Equal(1, SteelModelInfo.Instance(doc).GetExtModelChangesIncrementsCount());
                using (new FabricationReadOnlyTransaction(doc))
                    Assert.IsType<Autodesk.AdvanceSteel.Modelling.Plate>(SteelModelManager.Instance.GetASObject(doc, uid));
                _host.CloseDocument();
            }
            finally
            {
                foreach (string path in new[] { central, mine, theirs })
                    File.Delete(path);
            }
            Assert.Empty(Assertions());
        }

        [Fact]
        public void OverridingTheTypesParameters_GivesTheTypeTheJointsParameters()
        {
            Document doc = _host.NewDocument().Document;
            StructuralConnectionHandler connection = Connect(doc, "Shear plate", out bool created);
            var type = (StructuralConnectionHandlerType)doc.GetElement(connection.GetTypeId());
            Assert.Equal(0, type.GetDetailedParametersBufferSize());
            using (var transaction = new Transaction(doc, "Override"))
            {
                transaction.Start();
                connection.OverrideTypeParams = true;
                Assert.True(Callback.ConnectionOverrideParametersChanged(doc, connection.Id));
                transaction.Commit();
            }
            Assert.True(((StructuralConnectionHandlerType)doc.GetElement(connection.GetTypeId())).GetDetailedParametersBufferSize() > 0);
            Assert.Empty(Assertions());
        }
    }
}

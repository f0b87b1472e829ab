/*
 * Exercises the add-in's callback as the host calls it for sketched plates and bolt patterns,
 * connections, fabrication, undo and redo, copying, worksharing synchronization and
 * connection-type edits, then reads the result back from the steel model. Lengths go in as feet
 * and come back from the steel model in millimetres, so one foot reads as 304.8. Each steel read
 * happens inside a read-only fabrication transaction, keyed by the external id the host keeps on
 * the element, and most tests end by checking that no add-in assertion reached the host's journal.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using RvtDwgAddon;
using Xunit;
using Document = Autodesk.Revit.DB.Document;
using SteelModelManager = RvtDwgAddon.SteelModelManager;

namespace Tests.SteelCallback
{
    /// <summary>The host's calls to the steel add-in's callback, with both started as the example starts them.</summary>
    [Collection("Steel kernel")]
    public class SteelCallbackTests : Tests.SteelAddin.SteelSession
    {
        /// <summary>The corners of a square of the given side (feet) from the origin, in the XY plane.</summary>
        private static List<XYZ> Square(double size) => new List<XYZ> { XYZ.Zero, new XYZ(size, 0, 0), new XYZ(size, size, 0), new XYZ(0, size, 0) };

        /// <summary>The user sketches a plate, new (id null) or editing its outline; the plate's element.</summary>
        private ElementId SketchPlate(ElementId id, List<XYZ> outline) =>
            _host.Sketch(GeomObjectType.GEOM_BODY, id, new List<ElementId>(), outline, out int key);

        /// <summary>The plate's outer contour's vertices (millimetres), read from the steel model.</summary>
        private static List<Autodesk.AdvanceSteel.Geometry.Point3d> Contour(Document doc, ElementId id)
        {
            // The vertices are copied into a list before the read-only transaction is disposed.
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
            // A new 1 ft square plate must get an element id and a non-empty steel uid, and its
            // contour must reach 304.8 mm in x.
            ElementId id = SketchPlate(null, Square(1));
            Assert.NotNull(id);
            Guid uid = SteelElementProperties.GetExternalId(doc, id);
            Assert.NotEqual(Guid.Empty, uid);
            Assert.Equal(304.8, Contour(doc, id).Max(p => p.x), 6);

            // Sketching again with the same id edits that element: id and uid stay, and the 2 ft
            // square reaches 2 × 304.8 = 609.6 mm in y.
            Assert.Equal(id, SketchPlate(id, Square(2)));
            Assert.Equal(uid, SteelElementProperties.GetExternalId(doc, id));
            Assert.Equal(609.6, Contour(doc, id).Max(p => p.y), 6);
            Assert.Empty(Assertions());
        }

        /// <summary>The connection's joint in the steel model.</summary>
        private static Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject Joint(Document doc, ElementId id)
        {
            // Only the lookup is guarded here; callers open their own read-only transaction before
            // reading the joint's properties.
            using (new FabricationReadOnlyTransaction(doc))
                return Assert.IsType<Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject>(SteelModelManager.Instance.GetASObject(doc, SteelElementProperties.GetExternalId(doc, id)));
        }

        [Fact]
        public void ConnectedMembers_GetAJointOfTheConnectionsRule_OverTheirSteelBeams()
        {
            StructuralConnectionHandler connection = Connect(out Document doc);
            var joint = Joint(doc, connection.Id);
            using (new FabricationReadOnlyTransaction(doc))
            {
                // The rule must be the end plate that Connect uses, and the inputs must be the
                // members' uids in the connection's own order, since this comparison is not
                // sorted.
                Assert.Equal("End plate", joint.NewRuleTypeRunName);
                Assert.Equal(connection.GetConnectedElementIds().Select(id => SteelElementProperties.GetExternalId(doc, id)), joint.InputObjects.Select(o => o.GetUniqueId()));
            }
            Assert.Empty(Assertions());
        }

        [Fact]
        public void ConnectionTypeChanged_RebuildsTheJointWithTheNewRule_UnderItsUid()
        {
            StructuralConnectionHandler connection = Connect(out Document doc);
            Guid uid = SteelElementProperties.GetExternalId(doc, connection.Id);
            // Switching to the base-plate type must succeed while the connection keeps its uid;
            // the joint then runs the base-plate rule with both members still as inputs.
            Assert.True(_host.ChangeConnectionType(connection.Id, BasePlate));
            Assert.Equal(uid, SteelElementProperties.GetExternalId(doc, connection.Id));
            var joint = Joint(doc, connection.Id);
            using (new FabricationReadOnlyTransaction(doc))
            {
                Assert.Equal("Base plate", joint.NewRuleTypeRunName);
                Assert.Equal(2, joint.InputObjects.Count());
            }
            Assert.Empty(Assertions());
        }

        [Fact]
        public void Fabricate_GivesTheUsersColumnsAndBeamSteelBeams_AlongTheirAxes()
        {
            Document doc = OpenModel();
            var members = new List<ElementId> { new ElementId(1), new ElementId(2), new ElementId(3) };
            // All three members must be reported. Column 2 stands between levels at elevations 0
            // and 13, so its axis rises 13 × 304.8 = 3962.4 mm; beam 3 runs 20 ft along x, 6096
            // mm.
            Assert.Equal(members, _host.Fabricate(members));
            using (new FabricationReadOnlyTransaction(doc))
            {
                var column = Assert.IsAssignableFrom<Autodesk.AdvanceSteel.Modelling.Beam>(SteelModelManager.Instance.GetASObject(doc, SteelElementProperties.GetExternalId(doc, members[1])));
                Assert.Equal(13 * 304.8, column.GetPointAtEnd().z - column.GetPointAtStart().z, 6);
                var beam = Assert.IsAssignableFrom<Autodesk.AdvanceSteel.Modelling.Beam>(SteelModelManager.Instance.GetASObject(doc, SteelElementProperties.GetExternalId(doc, members[2])));
                Assert.Equal(20 * 304.8, beam.GetPointAtEnd().x - beam.GetPointAtStart().x, 6);
            }
            Assert.Empty(Assertions());
        }

        [Fact]
        public void UndoAndRedo_TakeTheSketchedPlateOutOfTheSteelModel_AndBringItBack()
        {
            Document doc = _host.NewDocument().Document;
            ElementId id = SketchPlate(null, Square(1));
            Assert.NotNull(id);
            Guid uid = SteelElementProperties.GetExternalId(doc, id);

            // Undo must remove the plate's steel object, so its uid finds nothing; redo must
            // restore the same uid on the same element with the 1 ft contour.
            Assert.True(_host.Undo());
            using (new FabricationReadOnlyTransaction(doc))
                Assert.Null(SteelModelManager.Instance.GetASObject(doc, uid));

            Assert.True(_host.Redo());
            Assert.Equal(uid, SteelElementProperties.GetExternalId(doc, id));
            Assert.Equal(304.8, Contour(doc, id).Max(p => p.x), 6);
            Assert.Empty(Assertions());
        }

        [Fact]
        public void CopiedPlate_GetsASteelPlateOfItsOwn_AndACopiedBoltPatternJoinsThePlateItWasOn()
        {
            Document doc = _host.NewDocument().Document;
            ElementId id = SketchPlate(null, Square(1));
            Assert.NotNull(id);
            // A bolt pattern sketched as a parametric object on the plate, with a half-foot square
            // outline.
            ElementId bolts = _host.Sketch(GeomObjectType.GEOM_PARAMETRIC, null, new List<ElementId> { id }, Square(0.5), out int key);
            // Copies one element in place in its own transaction and checks that exactly one
            // element was added, so copying brings along nothing else.
            ElementId Copy(ElementId original)
            {
                int count = doc.Elements.Count();
                using (var transaction = new Transaction(doc, "Copy"))
                {
                    transaction.Start();
                    ElementId copied = Assert.Single(ElementTransformUtils.CopyElements(doc, new List<ElementId> { original }, XYZ.Zero));
                    transaction.Commit();
                    Assert.Equal(count + 1, doc.Elements.Count());
                    return copied;
                }
            }
            ElementId copy = Copy(id);
            Guid uid = SteelElementProperties.GetExternalId(doc, id), copyUid = SteelElementProperties.GetExternalId(doc, copy);
            // The copied plate must get its own non-empty uid, different from the original's,
            // while both keep the 1 ft contour.
            Assert.NotEqual(Guid.Empty, copyUid);
            Assert.NotEqual(uid, copyUid);
            Assert.Equal(304.8, Contour(doc, copy).Max(p => p.x), 6);
            Assert.Equal(304.8, Contour(doc, id).Max(p => p.x), 6);

            ElementId boltsCopy = Copy(bolts);
            using (new FabricationReadOnlyTransaction(doc))
            {
                // The copied pattern must be joined to exactly one object, and that object must be
                // the original plate its source was on, not the plate copy.
                var pattern = (Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement)SteelModelManager.Instance.GetASObject(doc, SteelElementProperties.GetExternalId(doc, boltsCopy));
                pattern.GetConnectedElements(out IEnumerable<Autodesk.AdvanceSteel.CADLink.Database.ObjectId> joined);
                Assert.Equal(uid, Autodesk.AdvanceSteel.CADAccess.DatabaseManager.Open(Assert.Single(joined)).GetUniqueId());
            }
            Assert.Empty(Assertions());
        }

        [Fact]
        public void Synchronize_ChecksTheSteelChangesIn_AsTheCentralModelsNextIncrement()
        {
            Document doc = _host.NewDocument().Document;
            // The central model's path, deleted in the finally even when the test fails.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            try
            {
                // Worksharing is enabled and the central file saved before the plate is sketched,
                // so the plate is a change to hand over when synchronizing.
                doc.EnableWorksharing("Shared Levels and Grids", "Workset1");
                _host.SaveActiveDocument(path);
                ElementId id = SketchPlate(null, Square(1));
                Assert.NotNull(id);
                _host.SynchronizeWithCentral();

                // After one synchronization the central model holds one changes increment and no
                // local changes are left.
                SteelModelInfo info = SteelModelInfo.Instance(doc);
                Assert.Equal(1, info.GetExtModelChangesIncrementsCount());
                Assert.Equal(0, info.GetExtModelLocalChangesIncrementSize());
                int size = info.GetExtModelChangesIncrementSize(0);
                // The increment is copied out through unmanaged memory of exactly its reported
                // size, freed in the finally, then parsed; its new items must include the plate's
                // uid.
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
                // Closed while the file still exists, before the finally deletes it.
                _host.CloseDocument();
            }
            finally
            {
                File.Delete(path);
            }
            Assert.Empty(Assertions());
        }

        [Fact]
        public void Plate_NeedsAContour()
        {
            Document doc = _host.NewDocument().Document;
            // A single point is no contour: Sketch must return a null id with key -1 and leave no
            // steel proxy element in the document.
            Assert.Null(_host.Sketch(GeomObjectType.GEOM_BODY, null, new List<ElementId>(), new List<XYZ> { XYZ.Zero }, out int key));
            Assert.Equal(-1, key);
            Assert.Empty(doc.Elements.OfType<SteelProxyElement>());
        }

        [Fact]
        public void Connection_OfAnElementThatCannotCarrySteel_GetsNoJoint()
        {
            Document doc = OpenModel();
            // Beam 3 joined to generic box 4: the connection element is still created, but its
            // external id stays empty, so no joint exists.
            StructuralConnectionHandler connection = _host.Connect(EndPlate, new List<ElementId> { new ElementId(3), new ElementId(4) });
            Assert.NotNull(doc.GetElement(connection.Id));
            Assert.Equal(Guid.Empty, SteelElementProperties.GetExternalId(doc, connection.Id));
        }

        [Fact]
        public void ConnectionTypeWithoutSteelRule_TakesTheJointAway()
        {
            StructuralConnectionHandler connection = Connect(out Document doc);
            Guid uid = SteelElementProperties.GetExternalId(doc, connection.Id);
            // Setting no type must succeed, clear the connection's uid and remove the former joint
            // from the steel model.
            Assert.True(_host.ChangeConnectionType(connection.Id, null));
            Assert.Equal(Guid.Empty, SteelElementProperties.GetExternalId(doc, connection.Id));
            Assert.False(SteelModelManager.Instance.ObjectExists(doc, uid));
            Assert.Empty(Assertions());
        }

        [Fact]
        public void OverridingTheTypesParameters_GivesTheTypeTheJointsParameters()
        {
            StructuralConnectionHandler connection = Connect(out Document doc);
            var type = (StructuralConnectionHandlerType)doc.GetElement(connection.GetTypeId());
            // Before overriding, the connection type carries no detailed parameters; after
            // overriding, the type, looked up again by id, must hold a non-empty buffer.
            Assert.Equal(0, type.GetDetailedParametersBufferSize());
            Assert.True(_host.OverrideConnectionTypeParameters(connection.Id, true));
            Assert.True(((StructuralConnectionHandlerType)doc.GetElement(connection.GetTypeId())).GetDetailedParametersBufferSize() > 0);
            Assert.Empty(Assertions());
        }
    }
}

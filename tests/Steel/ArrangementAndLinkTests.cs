/*
 * Exercises hole and element arrangements, the building-structure manager, and node links between
 * steel objects. Tests that write to the database do so inside a DocumentAccess scope on the
 * current document. The arranger and effort tests build objects without writing them. The shared
 * "Steel kernel" collection keeps xUnit from running these tests in parallel with those of the
 * other classes in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.Arrangement;
using Autodesk.AdvanceSteel.BuildingStructure;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Contours;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.StructuralAnalysis;
using Xunit;

namespace Tests.Steel
{
    [Collection("Steel kernel")]
    public class ArrangementAndLinkTests
    {
        private static Plate NewPlate()
        {
            // A 300 by 200 plate lying in the XY plane at the origin.
            return new Plate(new Plane(new Point3d(), Vector3d.kZAxis), new Point3d(), 300, 200);
        }

        [Fact]
        public void HolesArrangedInAPlate()
        {
            using (new DocumentAccess(DocumentManager.GetCurrentDocument()))
            {
                Plate plate = NewPlate();
                plate.WriteToDb();
                // An area of 100 by 50 with spacings 50 and 25 gives 100/50+1 = 3 columns and
                // 50/25+1 = 3 rows, the nine elements checked below.
                BoundedRectArranger area = new BoundedRectArranger(100, 50) { Dx = 50, Dy = 25 };

                // The matrix moves the pattern to (10, 20, 0), the centre that GetPatternCenter
                // reads back.
                ConnectionHolePlate holes = new ConnectionHolePlate(plate, new Matrix3d().SetToTranslation(new Vector3d(10, 20, 0)));
                holes.Arranger = area;
                holes.Hole = new Hole(24);
                // The holes run through the whole thickness of the plate.
                holes.Depth = plate.Thickness;

                Assert.Equal(9, holes.Arranger.NumberOfElements);
                Assert.Equal(24, holes.Hole.Diameter);
                Assert.Equal(plate.Handle, holes.GetPlate().Handle);
                Assert.True(holes.GetPatternCenter().IsEqualTo(new Point3d(10, 20, 0)));
                // The fifth hole of three by three is in the middle of the area.
                Polyline3d outline;
                // The fourth argument picks the element by zero-based index. Index 4, the fifth
                // hole, has its outline's first vertex at (50, 25), the middle of the area. A
                // diameter of 24 gives radius 12 and area 144π.
                Assert.True(holes.Hole.GetPolygon(out outline, area, 0.1, 4));
                Assert.True(outline.Vertices[0].IsEqualTo(new Point3d(50, 25, 0)));
                Assert.Equal(Math.PI * 144, outline.Area, 9);
                // Index 9 is past the last of the nine holes, so no outline is made.
                Assert.False(holes.Hole.GetPolygon(out outline, area, 0.1, 9));
            }
        }

        [Fact]
        public void ArrangersCount()
        {
            BoundedRectArranger area = new BoundedRectArranger(100, 50);
            CircleArranger circle = new CircleArranger(new Matrix2d(), 40, 6);

            // Without spacings an area holds one element; with them, as many as fit.
            Assert.Equal(1, area.NumberOfElements);
            // With Dx 30 the width of 100 holds 3 whole spacings, so 4 columns; Dy 50 fits once
            // into 50, so 2 rows; 4 × 2 = 8.
            area.Dx = 30;
            area.Dy = 50;
            Assert.Equal(4, area.Nx);
            Assert.Equal(2, area.Ny);
            Assert.Equal(8, area.NumberOfElements);
            Assert.Equal(Arranger.eArrangerType.kBounded, area.Type);
            Assert.Equal(6, circle.NumberOfElements);
            // Six elements on a circle lie 2π/6 = π/3 apart, the angle from element 0 to element
            // 1.
            Assert.Equal(Math.PI / 3, circle.GetAngleTo(1), 9);
            Assert.Equal(40, circle.Radius);
            Assert.False(circle.IsSameWith(area));
            // A copy counts as the same arrangement; the rectangular area does not.
            Assert.True(circle.IsSameWith(circle.GetCopy()));
        }

        [Fact]
        public void BuildingStructureOfTheDatabase()
        {
            using (new DocumentAccess(DocumentManager.GetCurrentDocument()))
            using (Document doc = DocumentManager.GetCurrentDocument())
            {
                Plate plate = NewPlate();

                BuildingStructureManager manager = BuildingStructureManager.getBuildingStructureManager();
                // The plate is not written by hand here; LinkObject puts it in the database, as
                // its non-empty handle shows.
                BuildingStructureManager.LinkObject(plate, doc.CurrentDatabase);

                // One manager per database; linking writes the object to the database.
                Assert.Equal(manager.Handle, BuildingStructureManager.getBuildingStructureManager().Handle);
                Assert.NotEqual(string.Empty, plate.Handle);
                Assert.Contains(plate.Handle, manager.Drivens.Select(id => id.Handle));
                Assert.Equal(FilerObject.eObjectType.kBuildingStructureManager, manager.Type());
            }
        }

        [Fact]
        public void NodeAndDriverLinks()
        {
            using (new DocumentAccess(DocumentManager.GetCurrentDocument()))
            {
                StraightBeam column = new StraightBeam("HEA 200", new Point3d(), new Point3d(0, 0, 3000), Vector3d.kXAxis);
                column.WriteToDb();
                Plate plate = NewPlate();
                plate.WriteToDb();
                // The joint takes the column as its only input, paired with the origin point.
                UserAutoConstructionObject joint = new UserAutoConstructionObject("Base plate", new Dictionary<FilerObject, Point3d> { { column, new Point3d() } });
                joint.WriteToDb();

                // The joint leads to its adjacent node and the node leads back to the same joint,
                // as the next two asserts check.
                Node node = Node.GetAdjacentNode(joint);

                Assert.Equal(new[] { column.Handle }, joint.InputObjects.Select(o => o.Handle));
                Assert.Equal(joint.Handle, Node.GetAdjacentAutoConstructionObject(node).Handle);
                Assert.Equal(node.Handle, Node.GetAdjacentNode(joint).Handle);
                // AddDriver returns 1 when the link is made and 0 when the link is already there;
                // the plate then lists the node among its drivens.
                Assert.Equal(1, node.AddDriver(plate.GetObjectId()));
                Assert.Equal(0, node.AddDriver(plate.GetObjectId()));
                Assert.Contains(node.Handle, plate.Drivens.Select(id => id.Handle));
                Assert.Equal(1, node.RemoveDriver(plate.GetObjectId()));
                Assert.Empty(node.Drivers);

                List<string> updates = new List<string>();
                UserAutoConstructionObject.UpdatedEvent began = (db, id) => updates.Add("began " + id.Handle);
                UserAutoConstructionObject.UpdatedEvent updated = (db, id) => updates.Add("updated " + id.Handle);
                // The update events are static, so the handlers are removed right after the update
                // to keep them out of other tests.
                UserAutoConstructionObject.BeginUpdate += began;
                UserAutoConstructionObject.Updated += updated;
                joint.UpdateDrivenConstruction();
                UserAutoConstructionObject.BeginUpdate -= began;
                UserAutoConstructionObject.Updated -= updated;
                Assert.Equal(new[] { "began " + joint.Handle, "updated " + joint.Handle }, updates);

                // Given the plate with 1 and the column with 2, the inputs read back as column
                // then plate.
                joint.SetInputObjects(new FilerObject[] { plate, column }, new[] { 1, 2 });
                Assert.Equal(new[] { column.Handle, plate.Handle }, joint.InputObjects.Select(o => o.Handle));
                // One object with two indices still leaves two inputs.
                joint.SetInputObjects(new FilerObject[] { plate }, new[] { 1, 2 });
                Assert.Equal(2, joint.InputObjects.Count());
            }
        }
    
        [Fact]
        public void NodeKeepsEffortsPerElementEnd()
        {
            // No DocumentAccess scope is opened; nothing here is written to the database.
            UserAutoConstructionObject joint = new UserAutoConstructionObject("Base plate", new Dictionary<FilerObject, Point3d>());
            Node node = Node.GetAdjacentNode(joint);
            NodeElemKey start = new NodeElemKey { ElementIndex = 0, ElementEnd = Node.eNodeElemEnd.StartNode };
            NodeElemKey unset = new NodeElemKey();

            // A key with an element index and an end takes efforts, and repeats add more, giving
            // two below; a default key takes none and returns 0.
            Assert.Equal(1, node.AddEffort(start, new Effort()));
            Assert.Equal(1, node.AddEffort(start, new Effort()));
            Assert.Equal(0, node.AddEffort(unset, new Effort()));

            Assert.Equal(2, node.GetEffortLength(start));
            Assert.Equal(2, node.GetElementInfo(start).Count);
            // RemoveEffort takes an effort index: index 0 exists and returns 1, index 5 does not
            // and returns 0, leaving one effort.
            Assert.Equal(1, node.RemoveEffort(start, 0));
            Assert.Equal(0, node.RemoveEffort(start, 5));
            Assert.Equal(1, node.GetEffortLength(start));
            Assert.Null(node.GetElementInfo(unset));

            // Adding the same joint twice keeps only one relation.
            node.AddJointRelation(joint);
            node.AddJointRelation(joint);
            Assert.Equal(1, node.JointRelationLength);
            Assert.Equal(1, node.RemoveJointRelation(joint));
            Assert.Equal(0, node.JointRelationLength);
        }
    }
}

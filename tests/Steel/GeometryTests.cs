/*
 * Checks the 2D and 3D geometry types against values worked out by hand. It covers lines, arcs
 * from three points or a bulge, and polylines: their length, area, validity, projection, segments
 * and transforms. Doubles are compared to nine decimals and points with IsEqualTo.
 */
using System;
using Autodesk.AdvanceSteel.Geometry;
using Xunit;

namespace Tests.Steel
{
    [Collection("Steel kernel")]
    public class GeometryTests
    {
        [Fact]
        public void LineThroughTwoPoints()
        {
            Line3d line = new Line3d().Set(new Point3d(1, 2, 3), new Point3d(1, 2, 13));

            Assert.True(line.PointOnLine.IsEqualTo(new Point3d(1, 2, 3)));
            // (1,2,3) to (1,2,13) differs by (0,0,10), which normalises to the Z axis.
            Assert.True(line.Direction.IsEqualTo(Vector3d.kZAxis, new Tol()));
        }

        [Fact]
        public void ArcThroughThreePoints()
        {
            // Going from (1,0) over (0,1) to (-1,0) runs counter-clockwise over half the unit
            // circle, an angle of π.
            CircArc2d arc = new CircArc2d().Set(new Point2d(1, 0), new Point2d(0, 1), new Point2d(-1, 0));

            Assert.Equal(0, arc.Center.DistanceTo(new Point2d(0, 0)), 9);
            Assert.Equal(1, arc.Radius, 9);
            Assert.Equal(Math.PI, arc.IncludedAngle, 9);
            Assert.False(arc.IsClockWise);
            Assert.Equal(CircArc2d.ArcType.SimpleArc, arc.Type);
            // The same points the other way round give the same arc run clockwise.
            Assert.True(new CircArc2d().Set(new Point2d(-1, 0), new Point2d(0, 1), new Point2d(1, 0)).IsClockWise);
        }

        [Fact]
        public void ArcThroughPointsInALineIsBad()
        {
            // Three points on one line define no circle.
            CircArc2d arc = new CircArc2d().Set(new Point2d(0, 0), new Point2d(1, 1), new Point2d(2, 2));

            Assert.Equal(CircArc2d.ArcType.BadArc, arc.Type);
        }

        [Fact]
        public void ArcFromBulge()
        {
            // A bulge of 1 is a half circle.
            CircArc2d arc = new CircArc2d().Set(new Point2d(0, 0), new Point2d(2, 0), 1.0);

            // Half a circle over the chord (0,0)–(2,0) has that chord as its diameter: radius 1,
            // centre (1,0), angle π.
            Assert.Equal(1, arc.Radius, 9);
            Assert.Equal(0, arc.Center.DistanceTo(new Point2d(1, 0)), 9);
            Assert.Equal(Math.PI, arc.IncludedAngle, 9);
        }

        [Fact]
        public void PolylineLengthAndArea()
        {
            Point3d[] rectangle = { new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 20, 0), new Point3d(0, 20, 0) };

            Polyline3d closed = new Polyline3d(rectangle, null, true, true);
            Polyline3d open = new Polyline3d(rectangle, null, false, true);

            // The third constructor argument closes the polyline. Closed, the length is
            // 10+20+10+20 = 60 and the area 10 × 20 = 200. Open, the closing side is left out:
            // 10+20+10 = 40.
            Assert.Equal(60, closed.Length, 9);
            Assert.Equal(200, closed.Area, 9);
            Assert.Equal(40, open.Length, 9);
            Assert.True(closed.IsValid);
            Assert.True(closed.Normal.IsParallelTo(Vector3d.kZAxis));
        }

        [Fact]
        public void CircleGivenByItsCentre()
        {
            // A single vertex marked as a circle centre with radius 5 makes the whole circle: area
            // 25π, circumference 10π.
            VertexInfo centre = new VertexInfo(VertexInfo.VertexInfoType.AsVertCircCenter, 5, new Point3d(), Vector3d.kZAxis);
            Polyline3d circle = new Polyline3d(new[] { new Point3d() }, new[] { centre }, true, true);

            Assert.Equal(Math.PI * 25, circle.Area, 9);
            Assert.Equal(Math.PI * 10, circle.Length, 9);
            Assert.Equal(VertexInfo.VertexInfoType.AsVertCircCenter, circle.VertexInformation[0].Type);
        }

        [Fact]
        public void TooFewVerticesAreNotValid()
        {
            // Two vertices are too few; Validity is a set of flags, so the LessVertices bit is
            // masked out before comparing.
            Polyline3d segment = new Polyline3d(new[] { new Point3d(), new Point3d(1, 0, 0) }, null, false, true);

            Assert.False(segment.IsValid);
            Assert.Equal(Polyline3d.eValidity.LessVertices, segment.Validity & Polyline3d.eValidity.LessVertices);
        }

        [Fact]
        public void ProjectionOntoAPlane()
        {
            Polyline3d poly = new Polyline3d(new[] { new Point3d(0, 0, 5), new Point3d(10, 0, 5), new Point3d(10, 10, 7) }, null, true, true);

            // Projecting along Z onto the plane z = 0 moves each point straight down, leaving the
            // triangle (0,0), (10,0), (10,10) with area 10 × 10 / 2 = 50.
            poly.Project(new Plane(new Point3d(), Vector3d.kZAxis), Vector3d.kZAxis);

            foreach (Point3d p in poly.Vertices)
                Assert.Equal(0, p.z, 9);
            Assert.Equal(50, poly.Area, 9);
            // Along a slanted direction each point also moves sideways.
            Polyline3d slanted = new Polyline3d(new[] { new Point3d(0, 0, 5) }, null, false, false);
            // From (0,0,5) along (1,0,-1) the plane is reached after 5 steps, so x also grows by
            // 5, giving (5,0,0).
            slanted.Project(new Plane(new Point3d(), Vector3d.kZAxis), new Vector3d(1, 0, -1));
            Assert.True(slanted.Vertices[0].IsEqualTo(new Point3d(5, 0, 0), new Tol(1e-9, 1e-9)));
        }

        [Fact]
        public void SegmentsOfAPolyline()
        {
            Polyline3d poly = new Polyline3d(new[] { new Point3d(0, 0, 0), new Point3d(3, 4, 0), new Point3d(3, 0, 0) }, null, true, true);

            // Curve 1 runs from vertex 1 to vertex 2, from (3,4) to (3,0), a length of 4.
            LineSeg3d seg = Assert.IsType<LineSeg3d>(poly.GetCurveAt(1));

            Assert.True(seg.StartPoint.IsEqualTo(new Point3d(3, 4, 0)));
            Assert.True(seg.EndPoint.IsEqualTo(new Point3d(3, 0, 0)));
            Assert.Equal(4, seg.GetLength(), 9);
            // The closing segment runs back to the first vertex; there is no fourth.
            Assert.Equal(3, poly.GetCurveAt(2).GetLength(), 9);
            // Index 3 is past the three segments of a closed polyline with three vertices, so null
            // comes back.
            Assert.Null(poly.GetCurveAt(3));
        }

        [Fact]
        public void TransformAndExpand()
        {
            Polyline3d square = new Polyline3d(new[] { new Point3d(0, 0, 0), new Point3d(10, 0, 0), new Point3d(10, 10, 0), new Point3d(0, 10, 0) }, null, true, true);
            Matrix3d move = new Matrix3d().SetToTranslation(new Vector3d(5, 5, 5));

            // The move lifts every vertex to z = 5; expanding by 1 pushes each side out, turning
            // 10 × 10 into 12 × 12 = 144.
            square.TransformBy(move);
            square.Expand(1);

            Assert.Equal(144, square.Area, 9);
            Assert.Equal(5, square.Vertices[0].z, 9);
        }
    }
}

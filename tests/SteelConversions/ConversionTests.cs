using System;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.Revit.DB;
using RvtDwgAddon;
using Xunit;

namespace Tests.SteelConversions
{
    /// <summary>The steel add-in's conversions between the host's curves (feet) and the steel layer's polylines (millimetres).</summary>
    [Collection("Steel kernel")]
    public class ConversionTests
    {
        /// <summary>A circle of radius 1 ft about the origin in the XY plane, sketched as the host gives it: two half arcs.</summary>
        private static CurveArray Circle() => new[]
        {
            (Curve)Arc.Create(new XYZ(1, 0, 0), new XYZ(-1, 0, 0), new XYZ(0, 1, 0)),
            Arc.Create(new XYZ(-1, 0, 0), new XYZ(1, 0, 0), new XYZ(0, -1, 0))
        }.ToCurveArray();

        [Fact]
        public void SketchedCircleAndHalfDisc_KeepTheirArcs()
        {
            // A circle is its centre with the circle's radius: what the callback's circular bolt, anchor and hole patterns read.
            Polyline3d circle = Circle().ToPolyline(true);
            Assert.Equal(1, circle.VertexCount);
            VertexInfo centre = Assert.Single(circle.VertexInformation);
            Assert.Equal(VertexInfo.VertexInfoType.AsVertCircCenter, centre.Type);
            Assert.Equal(304.8, centre.Radius, 6);
            Assert.Equal(0.0, centre.Center.DistanceTo(new Point3d(0, 0, 0)), 6);
            Assert.Equal(Math.PI * 304.8 * 304.8, circle.Area, 3);

            // A half disc: the line's start, then the arc's start holding the arc's radius, centre and turning sense.
            Polyline3d halfDisc = new[]
            {
                (Curve)Line.CreateBound(new XYZ(-1, 0, 0), new XYZ(1, 0, 0)),
                Arc.Create(new XYZ(1, 0, 0), new XYZ(-1, 0, 0), new XYZ(0, 1, 0))
            }.ToCurveArray().ToPolyline(true);
            Assert.Equal(2, halfDisc.VertexCount);
            VertexInfo[] infos = halfDisc.VertexInformation;
            Assert.Equal(VertexInfo.VertexInfoType.AsVertStraight, infos[0].Type);
            Assert.Equal(VertexInfo.VertexInfoType.AsVertArc, infos[1].Type);
            Assert.Equal(304.8, infos[1].Radius, 6);
            Assert.Equal(1.0, infos[1].Normal.z, 6);
            Assert.Equal(1.0, halfDisc.Normal.z, 6);
            Assert.Equal(Math.PI / 2 * 304.8 * 304.8, halfDisc.Area, 3);
        }
    }
}

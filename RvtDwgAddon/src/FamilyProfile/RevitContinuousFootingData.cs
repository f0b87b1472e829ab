/*
 * Turns a Revit wall foundation into a BeamData record for a continuous footing. The constructor
 * reads width and thickness, computes the axis end points and normal, picks a section name and
 * fills the record that GetObjectData returns. computePoints prefers the hosting wall's location
 * curve, projected onto a plane taken from the wall's bottom face or, failing that, the footing's
 * top face. Without a wall, it turns the outline of the footing's top face into a polyline and
 * hands it to computeSectionPoints, which finds the rectangle's middle line and aligns it with the
 * footing's analytical curve. Any exception during this geometry work is swallowed, leaving the
 * default points and normal.
 */
using System;
using System.Linq;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.Revit.DB;
using RvtASGeomConversions;
using Plane = Autodesk.AdvanceSteel.Geometry.Plane;

namespace RvtDwgAddon.FamilyProfile
{
    internal class RevitContinuousFootingData : IFamilyProfileDataProvider
    {
        #region Private members
        /// <summary>
        /// Stays null when the element is null, the element is not a WallFoundation, or the
        /// document is null.
        /// </summary>
        private BeamData _data;
        #endregion

        public RevitContinuousFootingData(Element element, Document doc)
        {
            if (element == null || doc == null || !(element is WallFoundation))
            {
                return;
            }

            var footing = (WallFoundation)element;
            // The type may be missing. Width then stays zero, and the section name is built from
            // the dimensions.
            var et = ((WallFoundation)element).Document.GetElement(footing.GetTypeId()) as WallFoundationType;

            double dWidth = 0;
            double dHeight = 0;

            Parameter param = null;

            if (et != null)
            {
                param = et.get_Parameter(BuiltInParameter.STRUCTURAL_FOUNDATION_WIDTH); // width
                dWidth = ParameterUtils.GetParameterValue<double>(param);
            }

            // Thickness is read from the instance and used as the height; a missing parameter
            // leaves it at zero.
            param = footing.get_Parameter(BuiltInParameter.STRUCTURAL_FOUNDATION_THICKNESS);// thickness
            if (param != null)
            {
                dHeight = param.AsDouble();
            }

            // 3. compute points
            Point3d startPoint, endPoint;
            Vector3d beamNormal;
            // The thickness is passed to computePoints, which hands it on to computeSectionPoints
            // to compare against the outline's edge lengths.
            computePoints(footing, dHeight, out startPoint, out endPoint, out beamNormal);

            // determine the profile
            string fullSectionName = "";

            // A type name takes precedence over a generated name. The fallback uses millimetre
            // values, e.g. a height giving 300 and a width giving 600 yield R300x600.
            if (et != null)
            {
                fullSectionName = et.Name;
            }
            else
            {
                fullSectionName = "R" + dHeight.ScaleToMM() + "x" + dWidth.ScaleToMM();
            }

            // 4. set BeamData
            _data = new BeamData();
            // Empty class and size strings are passed, so the profile type is determined from the
            // document and element alone.
            _data.ProfType = ASCreator.GetProfType(doc, element, "", "");
            _data.ObjectType = ObjectData.StructuralObjectType.FootingContinuous;
            // Points are scaled to millimetres here; the normal is a direction and is not scaled.
            _data.StartPoint = startPoint.ScaleToMM();
            _data.EndPoint = endPoint.ScaleToMM();
            _data.Normal = beamNormal;
            _data.FullSectionName = fullSectionName;
            ElementId matId;
            _data.Material = HelperMethods.GetMaterial(footing, doc, false, out matId);

            _data.IsConcreteObject = true;
        }

        public ObjectData GetObjectData()
        {
            return _data;
        }

        /// <summary>
        /// All outputs start as defaults, so every exit, including the caught exception, returns
        /// defined values.
        /// </summary>
        private void computePoints(WallFoundation footing, double dWidth, out Point3d startPoint, out Point3d endPoint, out Vector3d beamNormal)
        {
            startPoint = new Point3d();
            endPoint = new Point3d();
            beamNormal = new Vector3d();

            try
            {
                Options gOpt = new Options();
                gOpt.ComputeReferences = true;
                GeometryElement geomElem = footing.get_Geometry(gOpt);
                // Only the first solid of the geometry is used. With no solid or no top face, the
                // defaults stay.
                Solid fSolid = geomElem.OfType<Solid>().FirstOrDefault();
                if (fSolid != null)
                {
                    PlanarFace tFace = HelperMethods.GetPlanarFace(fSolid, true); // top face

                    if (tFace != null)
                    {
                        bool bComputed = false;
                        // A hosting wall takes precedence; bComputed records that, so the outline
                        // fallback below is skipped.
                        Wall wall = footing.Document.GetElement(footing.WallId) as Wall;
                        if (wall != null)
                        {
                            bComputed = true;
                            LocationCurve locCrv = wall.Location as LocationCurve;
                            startPoint = locCrv.Curve.GetCurveEndPoint(0).ToPoint();
                            endPoint = locCrv.Curve.GetCurveEndPoint(1).ToPoint();

                            // beam normal
                            Plane beamWorkPlane = new Plane();

                            // retrieve the first solid from wall
                            GeometryElement geomElemWalll = wall.get_Geometry(gOpt);
                            Solid wSolid = geomElemWalll.OfType<Solid>().FirstOrDefault();

                            bool bNormalFound = false;
                            if (wSolid != null)
                            {
                                PlanarFace wFace = HelperMethods.GetPlanarFace(wSolid, false); // bottom face
                                if (wFace != null)
                                {
                                    // get plane normal
                                    var uvBox = wFace.GetBoundingBox();
                                    // The normal is sampled at the middle of the face's UV
                                    // bounding box; for example, bounds from (0,0) to (4,2) give
                                    // the point (2,1).
                                    UV uvMiddle = uvBox.Min + 0.5 * (uvBox.Max - uvBox.Min);
                                    XYZ normal = wFace.ComputeNormal(uvMiddle);
                                    beamWorkPlane = new Plane(wFace.Origin.ToPoint(), normal.ToVector());
                                    bNormalFound = true;
                                }
                            }

                            // fail proof from footing
                            if (!bNormalFound)
                            {
                                // get plane normal
                                var uvBox = tFace.GetBoundingBox();
                                UV uvMiddle = uvBox.Min + 0.5 * (uvBox.Max - uvBox.Min);
                                XYZ normal = tFace.ComputeNormal(uvMiddle);
                                beamWorkPlane = new Plane(tFace.Origin.ToPoint(), normal.ToVector());
                            }

                            // Both wall end points are projected onto the chosen plane so the axis
                            // lies in it, and that plane's normal becomes the beam normal.
                            startPoint = startPoint.OrthoProject(beamWorkPlane);
                            endPoint = endPoint.OrthoProject(beamWorkPlane);

                            beamNormal = beamWorkPlane.Normal;
                        }

                        // compute footing shape
                        if (!bComputed)
                        {
                            // Only the first edge loop of the top face is used as the footing
                            // outline.
                            if (tFace.EdgeLoops.Size > 0)
                            {
                                EdgeArray edgeArray = tFace.EdgeLoops[0];
                                CurveArray curveArray = new CurveArray();
                                foreach (Edge edge in edgeArray)
                                {
                                    curveArray.Append(edge.AsCurve());
                                }
                                Polyline3d poly = curveArray.ToPolyline(false).ScaleToFeet();
                                computeSectionPoints(poly, footing, dWidth, ref startPoint, ref endPoint);
                                beamNormal = poly.Normal;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Treats the first four vertices as the rectangle of the footing and needs at least four.
        /// It decides which pair of opposite edges is the short side by comparing the first two
        /// edge lengths with dWidth, then aims start and end at the middles of those sides. The
        /// analytical curve afterwards replaces or reorders these points.
        /// </summary>
        private void computeSectionPoints(Polyline3d poly, WallFoundation footing, double dWidth, ref Point3d startPoint, ref Point3d endPoint)
        {
            if (poly.Vertices.Length >= 4)
            {
                Point3d pnt1 = poly.Vertices[0];
                Point3d pnt2 = poly.Vertices[1];
                Point3d pnt3 = poly.Vertices[2];
                Point3d pnt4 = poly.Vertices[3];
                Vector3d vec1 = new Vector3d();
                Vector3d vec2 = new Vector3d();

                double dist1 = pnt1.DistanceTo(pnt2);
                double dist2 = pnt2.DistanceTo(pnt3);

                bool bFirst = true;
                // Example with dWidth 2: edges of 2 then 10 keep bFirst, so edges 1-2 and 3-4 are
                // the short sides, while edges of 10 then 2 clear it. If neither edge matches
                // within 0.0001, the shorter one is taken as the width side.
                if (!HelperMethods.ISEQUAL(dist1, dWidth, 0.0001))
                {
                    if (!HelperMethods.ISEQUAL(dist2, dWidth, 0.0001))
                    {
                        if (dist1 > dist2)
                            bFirst = false;
                    }
                    else
                        bFirst = false;
                }

                if (bFirst)
                {
                    vec1 = (pnt1.Subtract(pnt2)).Normalize();
                    vec2 = (pnt4.Subtract(pnt3)).Normalize();
                    startPoint = pnt2;
                    endPoint = pnt3;
                }
                else
                {
                    vec1 = (pnt3.Subtract(pnt2)).Normalize();
                    vec2 = (pnt4.Subtract(pnt1)).Normalize();
                    startPoint = pnt2;
                    endPoint = pnt1;
                }

                // Both direction vectors run along the short sides from the chosen corners, and
                // scaling them to half the width makes them reach the middle of each side.
                vec1 *= dWidth / 2;
                vec2 *= dWidth / 2;
                startPoint.Add(vec1);
                endPoint.Add(vec2);
            }

            // get line direction (or arc center) from the AnalyticalModel
            var curve = footing.GetAnalyticalCurve();

            // Without an analytical curve, the points taken from the outline stay as they are.
            if (curve != null)
            {
                if (curve is Arc)
                {
                    // The arc is rebuilt through the analytical curve's two ends and its
                    // normalized midpoint at parameter 0.5.
                    var arc = new CircArc3d(
                      curve.GetCurveEndPoint(0).ToPoint(),
                      curve.Evaluate(.5D, true).ToPoint(),
                      curve.GetCurveEndPoint(1).ToPoint());
                    Point3d pointOnContour = ((Arc)curve).Center.ToPoint();

                    // When the distance from the analytical arc's center to the computed start
                    // point differs from the arc radius by more than 0.0001, that distance becomes
                    // the radius before the arc's start and end points are read.
                    double dOutterRad = pointOnContour.DistanceTo(startPoint);
                    if (!HelperMethods.ISEQUAL(dOutterRad, arc.Radius, 0.0001))
                    {
                        arc.Radius = dOutterRad;
                    }

                    startPoint = arc.StartPoint;
                    endPoint = arc.EndPoint;
                }
                else
                {
                    Vector3d lineDir = startPoint.Subtract(endPoint);

                    /* correct the start and end so the analytical model is on the sector side
                     * calculate the other side using footing normal as a rect side normal
                     * project all on section plane*/
                    Vector3d newDir = lineDir.CrossProduct(poly.Normal);
                    Plane planeAt1 = new Plane(startPoint, newDir);

                    Point3d lineStart = curve.GetCurveEndPoint(0).ToPoint().OrthoProject(planeAt1);
                    Point3d lineEnd = curve.GetCurveEndPoint(1).ToPoint().OrthoProject(planeAt1);

                    Vector3d curveDir = lineStart.Subtract(lineEnd);
                    // The projected analytical ends are ordered to run the same way as the
                    // outline's start-to-end direction; if they point the opposite way, they are
                    // swapped.
                    if (lineDir.IsCodirectionalTo(curveDir))
                    {
                        startPoint = lineStart;
                        endPoint = lineEnd;
                    }
                    else
                    {
                        startPoint = lineEnd;
                        endPoint = lineStart;
                    }
                }
            }
        }
    }
}

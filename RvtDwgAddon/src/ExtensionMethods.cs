using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using RvtASGeomConversions;
using RvtDwgAddon.FamilyProfile;
using Polyline3d = Autodesk.AdvanceSteel.Geometry.Polyline3d;
using ASPoint3d = Autodesk.AdvanceSteel.Geometry.Point3d;
using ASVertexInfo = Autodesk.AdvanceSteel.Geometry.VertexInfo;

namespace RvtDwgAddon
{
    /// <summary>
    /// Conveniences over the host's elements and geometry: the steel data of an element, the kind
    /// of a framing element, and curves as the steel layer's polylines (millimetres) and back.
    /// </summary>
    internal static class ExtensionMethods
    {
        /// <summary>The add-in's strings follow the host's language.</summary>
        internal static void SetLanguageDependentData(ControlledApplication application)
        {
            string culture;
            switch (application.Language)
            {
                case LanguageType.German: culture = "de-DE"; break;
                case LanguageType.French: culture = "fr-FR"; break;
                case LanguageType.Spanish: culture = "es-ES"; break;
                case LanguageType.Italian: culture = "it-IT"; break;
                default: culture = "en-US"; break;
            }
            Properties.Resources.Culture = new CultureInfo(culture);
        }

        /// <summary>
        /// What the steel model needs of a structural element: beams and braces, columns and wall
        /// foundations have it; other elements have none (null).
        /// </summary>
        internal static ObjectData GetObjectData(this Element element, Document doc)
        {
            FamilyInstance instance = element as FamilyInstance;
            if (instance != null)
            {
                if (instance.IsBeam())
                    return new RevitBeamProfileData(instance, doc, 0.0).GetObjectData();
                if (instance.IsColumn())
                    return new RevitColumnProfileData(instance, doc, 0.0).GetObjectData();
                return null;
            }
            if (element is WallFoundation)
                return new RevitContinuousFootingData(element, doc).GetObjectData();
            return null;
        }

        internal static bool IsBeam(this FamilyInstance element) =>
            element.StructuralType == StructuralType.Beam || element.StructuralType == StructuralType.Brace;

        internal static bool IsColumn(this FamilyInstance element) => element.StructuralType == StructuralType.Column;

        internal static bool IsConcreteBeam(this FamilyInstance element) => element.IsBeam() && ElementSelection.IsConcreteObject(element);

        internal static bool IsConcreteColumn(this FamilyInstance element) => element.IsColumn() && ElementSelection.IsConcreteObject(element);

        /// <summary>An element whose steel object was unfolded (made a plain element of its own).</summary>
        internal static bool IsUnfolded(this Element element) =>
            Autodesk.Revit.DB.Steel.SteelElementProperties.GetSteelElementProperties(element)?.IsDetachedFromFamily ?? false;

        internal static IEnumerable<T> GetElementsFromModel<T>(this Document doc) where T : Element =>
            new FilteredElementCollector(doc).OfClass(typeof(T)).Cast<T>();

        internal static XYZ GetCurveEndPoint(this Curve curve, int index) => curve.GetEndPoint(index);

        /// <summary>
        /// The curves as a polyline in millimetres (each curve's start point, then the last end
        /// point when the curves do not close and no closed contour is asked for); an arc's start vertex holds its radius, centre and
        /// normal. Arcs of one circle that close on themselves give the circle: its centre as the
        /// one vertex.
        /// </summary>
        internal static Polyline3d ToPolyline(this CurveArray curves, bool bCloseContour = true)
        {
            Polyline3d polyline = new Polyline3d();
            List<Curve> list = curves.ToList();
            Arc first = list.OfType<Arc>().FirstOrDefault();
            if (first != null && list.Count > 0 && list.All(c => c is Arc arc && arc.Center.IsAlmostEqualTo(first.Center) && arc.Normal.IsAlmostEqualTo(first.Normal)
                && Math.Abs(arc.Radius - first.Radius) < 1e-9) && list[list.Count - 1].GetEndPoint(1).IsAlmostEqualTo(list[0].GetEndPoint(0)))
            {
                ASPoint3d center = first.Center.ToPoint().ScaleToMM();
                polyline.Append(center);
                polyline.SetVertexInfoAt(0, new ASVertexInfo(ASVertexInfo.VertexInfoType.AsVertCircCenter, first.Radius.ScaleToMM(), center, first.Normal.ToVector()));
            }
            else
            {
                foreach (Curve curve in list)
                {
                    polyline.Append(curve.GetEndPoint(0).ToPoint().ScaleToMM());
                    if (curve is Arc arc)
                        polyline.SetVertexInfoAt(polyline.VertexCount - 1, new ASVertexInfo(ASVertexInfo.VertexInfoType.AsVertArc, arc.Radius.ScaleToMM(), arc.Center.ToPoint().ScaleToMM(), arc.Normal.ToVector()));
                }
                if (list.Count > 0 && !list[list.Count - 1].GetEndPoint(1).IsAlmostEqualTo(list[0].GetEndPoint(0)) && !bCloseContour)
                    polyline.Append(list[list.Count - 1].GetEndPoint(1).ToPoint().ScaleToMM());
            }
            // Fewer than three vertices give no normal of their own: the arc's turns the same way.
            if (first != null && polyline.VertexCount < 3)
                polyline.Normal = first.Normal.ToVector();
            return polyline;
        }

        internal static CurveArray ToCurveArray(this IEnumerable<Curve> curves)
        {
            CurveArray array = new CurveArray();
            foreach (Curve curve in curves)
                array.Append(curve);
            return array;
        }

        /// <summary>A closed polyline (millimetres) as a loop of lines in feet.</summary>
        internal static CurveLoop ToCurveLoop(this Polyline3d polyline)
        {
            ASPoint3d[] vertices = polyline.Vertices;
            CurveLoop loop = new CurveLoop();
            for (int i = 0; i < vertices.Length; ++i)
            {
                XYZ a = vertices[i].ScaleToFeet().ToXYZ();
                XYZ b = vertices[(i + 1) % vertices.Length].ScaleToFeet().ToXYZ();
                if (!a.IsAlmostEqualTo(b))
                    loop.Append(Line.CreateBound(a, b));
            }
            return loop;
        }
    }
}

// Stand-in for more of the host API the steel add-in calls: failures, units, curves and faces, structural connection handlers and types, materials and their assets, and the host's utilities.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public enum FailureSeverity { None, Warning, Error, DocumentCorruption }

    /// <summary>A failure the add-in defines; the host keeps nothing of it.</summary>
    public partial class FailureDefinition
    {
        public static FailureDefinition CreateFailureDefinition(FailureDefinitionId id, FailureSeverity severity, string message) => new FailureDefinition();
    }

    public static partial class BuiltInFailures
    {
        public static partial class SteelElementFailures
        {
            public static FailureDefinitionId SteelElementTaskNotFinished { get; } = new FailureDefinitionId(new Guid("5c8a5d3e-2b8f-4a53-9a43-6e8a4a6d0b01"));
        }

        public static partial class StructuralCustomConnectionFailures
        {
            public static FailureDefinitionId StructuralCustomConnectionComponentsRelationship { get; } = new FailureDefinitionId(new Guid("5c8a5d3e-2b8f-4a53-9a43-6e8a4a6d0b03"));
        }
    }

    public partial class Document
    {
        /// <summary>A failure posted to the document; the stand-in host shows none.</summary>
        public FailureMessageKey PostFailure(FailureMessage message) => new FailureMessageKey();

        /// <summary>
        /// Always false in this stub; in Revit this is true when the document is opened read-only.
        /// </summary>
        public bool IsReadOnly => false;

        /// <summary>
        /// This stub returns the first view among the document's elements, or null if there is
        /// none; Revit returns the view active in the user interface.
        /// </summary>
        public View ActiveView => Elements.OfType<View>().FirstOrDefault();

        public Creation.Document Create => new Creation.Document(this);

        /// <summary>Deletes the elements (in a transaction); returns the ids deleted. The steel add-in is told of deleted steel elements.</summary>
        public ICollection<ElementId> Delete(ICollection<ElementId> ids)
        {
            AssertModifiable();
            Dictionary<ElementId, Guid> steel = ids.Distinct().ToDictionary(id => id, id => Steel.SteelElementProperties.GetExternalId(this, id));
            List<ElementId> deleted = new List<ElementId>();
            foreach (ElementId id in ids.ToList())
            {
                if (_elements.Remove(id.IntegerValue))
                    deleted.Add(id);
            }
            Steel.SteelModelManager.GetInstance().SteelElementsDeleted(this, deleted.Where(id => steel[id] != Guid.Empty).ToList(), steel);
            return deleted;
        }

        public ICollection<ElementId> Delete(ElementId id) => Delete(new List<ElementId> { id });

        /// <summary>The element with that unique id.</summary>
        public Element GetElement(string uniqueId) => Elements.FirstOrDefault(e => e.UniqueId == uniqueId);
    }

    public partial class FailureMessageKey
    {
    }

    public partial class ElementId
    {
        public ElementId(BuiltInParameter parameter) : this((int)parameter) { }
    }

    public partial class FilteredElementCollector
    {
        /// <summary>The elements visible in the view: all of the document's in this host.</summary>
        public FilteredElementCollector(Document document, ElementId viewId) : this(document)
        {
        }

        public FilteredElementCollector(Document document, ICollection<ElementId> ids) : this(document)
        {
            HashSet<ElementId> set = new HashSet<ElementId>(ids);
            WherePasses(new IdSetFilter(set));
        }

        private class IdSetFilter : ElementFilter
        {
            private readonly HashSet<ElementId> _ids;
            public IdSetFilter(HashSet<ElementId> ids) { _ids = ids; }
            public override bool PassesFilter(Element element) => element != null && _ids.Contains(element.Id);
        }
    }

    public partial class Parameter
    {
        /// <summary>
        /// In this stub the id comes from the hash of the definition name, so it need not match
        /// Revit, which gives the id of the parameter's own element (negative for built-in
        /// parameters).
        /// </summary>
        public ElementId Id => new ElementId(Definition.Name.GetHashCode());
        /// <summary>
        /// Always false in this stub; Revit reports parameters that cannot be set as read-only.
        /// </summary>
        public bool IsReadOnly => false;
    }

    public partial class Element
    {
        /// <summary>
        /// Always invalid in this stub; Revit gives the id of the group holding the element.
        /// </summary>
        public ElementId GroupId => ElementId.InvalidElementId;

        /// <summary>
        /// Reads only the structural material parameter and ignores returnPaintMaterials; Revit
        /// collects the materials of the element's geometry, or its paint materials when asked.
        /// </summary>
        public ICollection<ElementId> GetMaterialIds(bool returnPaintMaterials)
        {
            ElementId id = LookupParameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM.ToString())?.AsElementId();
            return id != null && id != ElementId.InvalidElementId ? new List<ElementId> { id } : new List<ElementId>();
        }

        /// <summary>
        /// The view is ignored and the box spans only the location point or the curve's end points,
        /// not the element's geometry as in Revit.
        /// </summary>
        public BoundingBoxXYZ get_BoundingBox(View view)
        {
            XYZ p = (Location as LocationPoint)?.Point ?? ((Location as LocationCurve)?.Curve.GetEndPoint(0));
            XYZ q = (Location as LocationCurve)?.Curve.GetEndPoint(1) ?? p;
            if (p == null)
                return null;
            return new BoundingBoxXYZ
            {
                Min = new XYZ(Math.Min(p.X, q.X), Math.Min(p.Y, q.Y), Math.Min(p.Z, q.Z)),
                Max = new XYZ(Math.Max(p.X, q.X), Math.Max(p.Y, q.Y), Math.Max(p.Z, q.Z))
            };
        }

        /// <summary>
        /// Always null in this stub; Revit returns the geometry object the reference points to.
        /// </summary>
        public GeometryObject GetGeometryObjectFromReference(Reference reference) => null;

        /// <summary>The element's subelements: one to each that the steel add-in's proxy of its steel object names (none without steel).</summary>
        public IList<Subelement> GetSubelements()
        {
            IList<Guid> ids, parents;
            IList<int> keys = new List<int>();
            SteelElement?.GetSubelementsIds(out ids, out keys, out parents);
            return keys.Select(key => new Subelement { Element = this }).ToList<Subelement>();
        }

        /// <summary>
        /// Always null in this stub, unlike Revit, which returns the element's analytical model
        /// where it has one.
        /// </summary>
        public AnalyticalModel GetAnalyticalModel() => null;
    }

    public partial class Subelement
    {
        public Element Element { get; internal set; }
    }

    public partial class AnalyticalModel : Element
    {
        /// <summary>
        /// Always empty in this stub; Revit returns the model's analytical curves of that type.
        /// </summary>
        public IList<Curve> GetCurves(AnalyticalCurveType type) => new List<Curve>();
    }

    public partial class AnalyticalModelSurface : AnalyticalModel
    {
        public IList<CurveLoop> GetLoops(AnalyticalLoopType type) => new List<CurveLoop>();
    }

    public enum AnalyticalCurveType { RawCurves, ActiveCurves, ApproximatedCurves, RigidLinkHead, RigidLinkTail }
    public enum AnalyticalLoopType { All, External, Internal, Boundary }

    public partial class BoundingBoxXYZ
    {
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
        public Transform Transform { get; set; } = Transform.Identity;
    }

    public partial class BoundingBoxUV
    {
        public BoundingBoxUV(double minU, double minV, double maxU, double maxV) { Min = new UV(minU, minV); Max = new UV(maxU, maxV); }
        public UV Min { get; }
        public UV Max { get; }
    }

    public partial class Location
    {
    }

    public partial class LocationCurve : Location
    {
        public LocationCurve(Curve curve) { Curve = curve; }
        public Curve Curve { get; set; }
    }

    public partial class LocationPoint
    {
        /// <summary>Rotates the point around the axis (a line) by angle (radians).</summary>
        public bool Rotate(Line axis, double angle)
        {
            Point = Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin).OfPoint(Point);
            Rotation += angle;
            return true;
        }
    }

    public partial class Arc : Curve
    {
        private readonly XYZ _start, _end, _onCurve;

        private Arc(XYZ start, XYZ end, XYZ pointOnArc) { _start = start; _end = end; _onCurve = pointOnArc; }

        /// <summary>The arc from start to end through a point on it.</summary>
        public static Arc Create(XYZ start, XYZ end, XYZ pointOnArc) => new Arc(start, end, pointOnArc);

        public override XYZ GetEndPoint(int index) => index == 0 ? _start : _end;

        public XYZ Center
        {
            get
            {
                XYZ a = _start, b = _onCurve, c = _end;
                XYZ ab = b - a, ac = c - a, n = ab.CrossProduct(ac);
                double d = 2 * n.DotProduct(n);
                if (d < 1e-12)
                    return (a + c) / 2;
                return a + (n.CrossProduct(ab) * ac.DotProduct(ac) + ac.CrossProduct(n) * ab.DotProduct(ab)) / d;
            }
        }

        public double Radius => Center.DistanceTo(_start);

        /// <summary>The normal of the arc's plane; the arc turns counterclockwise about it.</summary>
        public XYZ Normal => (_onCurve - _start).CrossProduct(_end - _onCurve).Normalize();

        /// <summary>The angle the arc turns through from its start to its end (radians, up to a full turn).</summary>
        private double Sweep
        {
            get
            {
                XYZ a = _start - Center, b = _end - Center;
                double sweep = Math.Atan2(a.CrossProduct(b).DotProduct(Normal), a.DotProduct(b));
                return sweep <= 1e-12 ? sweep + 2 * Math.PI : sweep;
            }
        }

        public override double Length => Radius * Sweep;

        /// <summary>The point along the arc at a parameter; normalized runs 0 (start) to 1 (end).</summary>
        public override XYZ Evaluate(double parameter, bool normalized)
        {
            XYZ a = _start - Center;
            double angle = (normalized ? parameter : (Length > 0 ? parameter / Length : 0)) * Sweep;
            return Center + a * Math.Cos(angle) + Normal.CrossProduct(a) * Math.Sin(angle);
        }

        public override Curve CreateTransformed(Transform transform) => new Arc(transform.OfPoint(_start), transform.OfPoint(_end), transform.OfPoint(_onCurve));
    }

    public abstract partial class Curve
    {
        /// <summary>The point at a parameter; normalized runs 0 (start) to 1 (end).</summary>
        public virtual XYZ Evaluate(double parameter, bool normalized)
        {
            XYZ a = GetEndPoint(0), b = GetEndPoint(1);
            double t = normalized ? parameter : (Length > 0 ? parameter / Length : 0);
            return a + (b - a) * t;
        }

        /// <summary>
        /// Arc does not override this, so reversing an arc gives a straight line between its end
        /// points; Revit's reversed curve keeps the curve's type.
        /// </summary>
        public virtual Curve CreateReversed() => Line.CreateBound(GetEndPoint(1), GetEndPoint(0));
    }

    public partial class CurveLoop
    {
        public CurveLoopIterator GetCurveLoopIterator() => new CurveLoopIterator(this.ToList());

        /// <summary>The plane of a flat loop: through its first point, normal from its first two edges.</summary>
        public Plane GetPlane()
        {
            List<XYZ> points = this.Select(c => c.GetEndPoint(0)).ToList();
            if (points.Count < 3)
                return null;
            XYZ normal = (points[1] - points[0]).CrossProduct(points[2] - points[0]);
            return Plane.CreateByNormalAndOrigin(normal, points[0]);
        }
    }

    public partial class CurveLoopIterator : IEnumerator<Curve>
    {
        private readonly List<Curve> _curves;
        private int _index = -1;
        internal CurveLoopIterator(List<Curve> curves) { _curves = curves; }
        public Curve Current => _curves[_index];
        object IEnumerator.Current => Current;
        public bool MoveNext() => ++_index < _curves.Count;
        public void Reset() { _index = -1; }
        public void Dispose() { }
    }

    public partial class Edge : GeometryObject
    {
        internal Curve Curve { get; set; }
        public Curve AsCurve() => Curve;
    }

    public partial class EdgeArray : ApiArray<Edge>
    {
    }

    public partial class EdgeArrayArray : ApiArray<EdgeArray>
    {
        [System.Runtime.CompilerServices.IndexerName("Loops")]
        public EdgeArray this[int index] => Items[index];
    }

    public partial class FaceArray : List<Face>
    {
        public int Size => Count;
    }

    public abstract partial class Face
    {
        public EdgeArrayArray EdgeLoops { get; } = new EdgeArrayArray();
        /// <summary>
        /// Always a zero box in this stub; Revit returns the face's UV extents.
        /// </summary>
        public BoundingBoxUV GetBoundingBox() => new BoundingBoxUV(0, 0, 0, 0);
    }

    public partial class Solid
    {
        public FaceArray Faces { get; } = new FaceArray();
        public EdgeArray Edges { get; } = new EdgeArray();
        /// <summary>
        /// Always a zero box in this stub; Revit returns the solid's extents.
        /// </summary>
        public BoundingBoxXYZ GetBoundingBox() => new BoundingBoxXYZ { Min = XYZ.Zero, Max = XYZ.Zero };
    }

    public partial class FamilyInstance
    {
        public bool IsSlantedColumn { get; set; }
        /// <summary>
        /// Always false in this stub; Revit reports true when joins or cuts have changed the
        /// instance's geometry.
        /// </summary>
        public bool HasModifiedGeometry() => false;
        /// <summary>
        /// Always empty in this stub; Revit returns the ids of elements that depend on the
        /// instance.
        /// </summary>
        public ICollection<ElementId> GetDependentElements(ElementFilter filter) => new List<ElementId>();
        /// <summary>
        /// Changes nothing and returns false; Revit flips the instance's facing and returns whether
        /// it succeeded.
        /// </summary>
        public bool flipFacing() => false;
    }

    public partial class Family : Element
    {
        public Autodesk.Revit.DB.Structure.StructuralSections.StructuralSectionShape StructuralSectionShape { get; set; }
    }

    public partial class FamilySymbol
    {
        public Family Family { get; set; }
        public bool CanHaveStructuralSection() => true;
    }

    public partial class FloorType : ElementType
    {
    }

    public partial class Floor
    {
        public FloorType FloorType { get; set; }
    }

    public partial class WallType : ElementType
    {
        public double Width { get; set; }
    }

    public partial class Wall
    {
        public WallType WallType { get; set; }
    }

    public partial class WallFoundationType : ElementType
    {
        public double Width { get; set; }
    }

    public partial class WallFoundation
    {
        public Curve GetAnalyticalCurve() => (Location as LocationCurve)?.Curve;
    }

    public partial class Opening
    {
        /// <summary>
        /// Always empty in this stub; Revit returns the opening's boundary curves.
        /// </summary>
        public CurveArray BoundaryCurves { get; } = new CurveArray();
    }

    public partial class Outline
    {
        public bool IsEmpty => MinimumPoint.X > MaximumPoint.X || MinimumPoint.Y > MaximumPoint.Y || MinimumPoint.Z > MaximumPoint.Z;
    }

    public enum ElementReferenceType { REFERENCE_TYPE_NONE, REFERENCE_TYPE_LINEAR, REFERENCE_TYPE_SURFACE, REFERENCE_TYPE_FOREIGN, REFERENCE_TYPE_INSTANCE, REFERENCE_TYPE_CUT_EDGE, REFERENCE_TYPE_MESH, REFERENCE_TYPE_SUBELEMENT }

    public partial class Reference
    {
        public ElementReferenceType ElementReferenceType { get; internal set; } = ElementReferenceType.REFERENCE_TYPE_NONE;
    }

    public abstract partial class ParameterValue
    {
        public ParameterValue Copy() => (ParameterValue)MemberwiseClone();
    }

    public enum StructuralAssetClass { Undefined, Basic, Generic, Metal, Concrete, Wood, Liquid, Gas, Plastic }

    public partial class StructuralAsset
    {
        public StructuralAssetClass StructuralAssetClass { get; set; }
        public double Density { get; set; }
        public double MinimumTensileStrength { get; set; }
        public double MinimumYieldStress { get; set; }
        public XYZ YoungModulus { get; set; } = XYZ.Zero;
    }

    public partial class PropertySetElement : Element
    {
        internal StructuralAsset Asset { get; set; } = new StructuralAsset();
        public StructuralAsset GetStructuralAsset() => Asset;
    }

    public partial class Material
    {
        public ElementId StructuralAssetId { get; set; } = ElementId.InvalidElementId;
    }

    public enum DisplayUnitType { DUT_MILLIMETERS, DUT_KILOGRAMS_MASS, DUT_KILOGRAMS_PER_CUBIC_METER, DUT_NEWTONS_PER_SQUARE_MILLIMETER }

    public enum UnitType { UT_Length }

    /// <summary>Conversions from the host's internal units (feet, kilograms, pascals) to display units.</summary>
    public static partial class UnitUtils
    {
        public static double ConvertFromInternalUnits(double value, DisplayUnitType unit)
        {
            switch (unit)
            {
                case DisplayUnitType.DUT_MILLIMETERS: return value * 304.8;
                case DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER: return value / (0.3048 * 0.3048 * 0.3048);
                case DisplayUnitType.DUT_NEWTONS_PER_SQUARE_MILLIMETER: return value / (304.8 * 304.8) / 0.3048;
                default: return value;
            }
        }

        public static double ConvertToInternalUnits(double value, DisplayUnitType unit)
        {
            double one = ConvertFromInternalUnits(1.0, unit);
            return one == 0 ? value : value / one;
        }
    }

    /// <summary>Lengths as the document shows them: millimetres.</summary>
    public static partial class UnitFormatUtils
    {
        /// <summary>
        /// The units argument and forEditing are ignored; Revit formats by the document's unit
        /// settings rather than always in millimetres with the invariant culture.
        /// </summary>
        public static string Format(Units units, UnitType unitType, double value, bool maxAccuracy, bool forEditing)
        {
            double shown = unitType == UnitType.UT_Length ? value * 304.8 : value;
            return shown.ToString(maxAccuracy ? "0.########" : "0.##", System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Only a bare number is accepted here; Revit also parses text that carries unit symbols.
        /// </summary>
        public static bool TryParse(Units units, UnitType unitType, string text, out double value)
        {
            bool ok = double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out value);
            if (ok && unitType == UnitType.UT_Length)
                value /= 304.8;
            return ok;
        }
    }

    public enum ShellLayerType { Exterior, Interior }

    public static partial class HostObjectUtils
    {
        /// <summary>
        /// Both methods return empty lists in this stub; Revit returns references to the host's
        /// faces.
        /// </summary>
        public static IList<Reference> GetBottomFaces(HostObject host) => new List<Reference>();
        public static IList<Reference> GetSideFaces(HostObject host, ShellLayerType side) => new List<Reference>();
    }

    public static partial class ElementTransformUtils
    {
        /// <summary>
        /// Only point locations move, and mirrorCopies is ignored; Revit also mirrors elements
        /// placed by curves and makes mirrored copies when mirrorCopies is true.
        /// </summary>
        public static void MirrorElements(Document document, ICollection<ElementId> ids, Plane plane, bool mirrorCopies)
        {
            XYZ n = plane.Normal;
            Func<XYZ, XYZ> reflect = v => v - n * (2 * v.DotProduct(n));
            foreach (ElementId id in ids)
            {
                Element element = document.GetElement(id);
                if (element?.Location is LocationPoint point)
                    point.Point = plane.Origin + reflect(point.Point - plane.Origin);
                if (element is FamilyInstance fi)
                    fi.Mirrored = !fi.Mirrored;
            }
        }
    }

    /// <summary>Progress of the host's background work; no background calculation runs in this host.</summary>
    public static partial class WorkerProgressNotifier
    {
        public static bool IsCalculationCancelled() => false;
        public static void MarkProgress() { }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Structure;

    /// <summary>The host's element creation in a document.</summary>
    public partial class Document
    {
        private readonly Autodesk.Revit.DB.Document _document;
        internal Document(Autodesk.Revit.DB.Document document) { _document = document; }

        /// <summary>
        /// The level is ignored in both overloads; Revit places the new instance on the given
        /// level.
        /// </summary>
        public FamilyInstance NewFamilyInstance(XYZ location, FamilySymbol symbol, Level level, StructuralType type) =>
            _document.AddElement(new FamilyInstance { Symbol = symbol, StructuralType = type, Location = new LocationPoint(location, 0), Category = FamilyInstance.CategoryOf(type, symbol) });

        public FamilyInstance NewFamilyInstance(Curve curve, FamilySymbol symbol, Level level, StructuralType type) =>
            _document.AddElement(new FamilyInstance { Symbol = symbol, StructuralType = type, Location = new LocationCurve(curve), Category = FamilyInstance.CategoryOf(type, symbol) });
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum YZJustificationOption { Uniform, Independent }
    public enum SlantedOrVerticalColumnType { CT_Vertical, CT_Angle, CT_EndPoint }
    public enum ConnectedElementOrder { OrderByConnectors, OrderBySelection }

    /// <summary>How a framing element's section sits on its analytical curve.</summary>
    public partial class StructuralElementDefinitionData
    {
        public Curve Curve { get; set; }
        public Curve CenterCurve { get; set; }
        public bool IsMirrored { get; set; }
        public XYZ Normal { get; set; } = XYZ.BasisZ;
        public double YOffset { get; set; }
        public double ZOffset { get; set; }
        public YJustification YJust { get; set; } = YJustification.Center;
        public ZJustification ZJust { get; set; } = ZJustification.Center;
        public double StartShortening { get; set; }
        public double EndShortening { get; set; }
    }

    public enum StructuralElementDefinitionErrors { OK, NotSupported, InvalidInput }

    public static partial class StructuralSectionUtils
    {
        /// <summary>A framing element's definition: along its location curve, centred.</summary>
        public static StructuralElementDefinitionErrors GetStructuralElementDefinitionData(Document document, ElementId id, out StructuralElementDefinitionData data)
        {
            data = null;
            Curve curve = (document.GetElement(id)?.Location as LocationCurve)?.Curve;
            if (curve == null)
                return StructuralElementDefinitionErrors.NotSupported;
            data = new StructuralElementDefinitionData { Curve = curve, CenterCurve = curve };
            return StructuralElementDefinitionErrors.OK;
        }
    }

    public partial class StructuralConnectionsProviderData
    {
        public ElementId ConnectionId { get; set; } = ElementId.InvalidElementId;
    }
}

namespace Autodesk.Revit.DB.ExternalService
{
    public static partial class ExternalServices
    {
        public static partial class BuiltInExternalServices
        {
            public static ExternalServiceId FramingProfileService { get; } = new ExternalServiceId(new Guid("6a5a1f2b-98d0-4f5b-b2a9-2b8ad1d8f601"));
        }
    }
}

namespace Autodesk.Revit.Exceptions
{
    public partial class BackgroundTaskCancelledException : ApplicationException
    {
        public BackgroundTaskCancelledException(string message) : base(message) { }
    }
}

// Stand-in for the host API's building elements the steel add-in reads (family instances, walls, floors, footings, levels, materials, links), its updater registry and its structural connections services.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        public Parameter get_Parameter(BuiltInParameter parameter) => LookupParameter(parameter.ToString()) ?? SteelParameter(parameter);
        public bool IsValidObject => Document == null || Document.GetElement(Id) == this;
        public string UniqueId => Document != null ? Document.DocumentId.ToString("x8") + "-" + Id.IntegerValue.ToString("x8") : string.Empty;

        public static ChangeType GetChangeTypeAny() => ChangeType.Any;
        public static ChangeType GetChangeTypeElementAddition() => ChangeType.ElementAddition;
        public static ChangeType GetChangeTypeElementDeletion() => ChangeType.ElementDeletion;
    }

    public partial class Options
    {
        public bool ComputeReferences { get; set; }
        public bool IncludeNonVisibleObjects { get; set; }
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Medium;
    }

    public enum ViewDetailLevel { Undefined, Coarse, Medium, Fine }

    public partial class Level : Element
    {
        public double Elevation { get; set; }
        /// <summary>
        /// In this stub this always equals Elevation; in Revit it is measured from the project base
        /// point, whatever the level type's elevation base.
        /// </summary>
        public double ProjectElevation => Elevation;
    }

    public partial class Material : Element
    {
    }

    public partial class FamilySymbol : ElementType
    {
        public string FamilyName { get; set; } = string.Empty;
        /// <summary>
        /// In this stub every symbol starts active; in Revit a type that no instance uses can be
        /// inactive and must be activated before it is placed.
        /// </summary>
        public bool IsActive { get; private set; } = true;
        public void Activate() { IsActive = true; }
    }

    public partial class FamilyInstance : Element
    {
        private FamilySymbol _symbol;

        /// <summary>The instance's type: the document's element of its type id (the type it was given when that is no element).</summary>
        public FamilySymbol Symbol
        {
            get => Document?.GetElement(TypeId) as FamilySymbol ?? _symbol;
            set { _symbol = value; TypeId = value?.Id ?? ElementId.InvalidElementId; }
        }

        /// <summary>A structural column or beam by its category.</summary>
        internal static StructuralType StructuralTypeOf(Category category) =>
            category?.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns ? StructuralType.Column
            : category?.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming ? StructuralType.Beam : StructuralType.NonStructural;

        /// <summary>The category of a structural column or beam (framing and braces); that of the type otherwise.</summary>
        internal static Category CategoryOf(StructuralType type, FamilySymbol symbol) =>
            type == StructuralType.Column ? new Category(BuiltInCategory.OST_StructuralColumns)
            : type == StructuralType.Beam || type == StructuralType.Brace ? new Category(BuiltInCategory.OST_StructuralFraming) : symbol?.Category;
        public StructuralType StructuralType { get; set; }
        public StructuralMaterialType StructuralMaterialType { get; set; }
        public bool Mirrored { get; set; }
        /// <summary>
        /// This stub always gives false; in Revit it is true for an instance whose family lets its
        /// facing be flipped.
        /// </summary>
        public bool CanFlipFacing => false;

        public Transform GetTotalTransform() => GetTransform();

        /// <summary>The instance's placement: at its point location, turned about the vertical by its rotation; the identity for other locations.</summary>
        public Transform GetTransform()
        {
            if (!(Location is LocationPoint point))
                return Transform.Identity;
            Transform placement = Transform.CreateRotation(XYZ.BasisZ, point.Rotation);
            placement.Origin = point.Point;
            return placement;
        }
        /// <summary>
        /// In this stub this is the same geometry get_Geometry gives; Revit returns the instance's
        /// geometry as it was before joins, cuts, coping and other changes.
        /// </summary>
        public GeometryElement GetOriginalGeometry(Options options) => get_Geometry(options);
        /// <summary>
        /// This stub always gives an empty list; in Revit it holds the elements that cope a beam or
        /// column.
        /// </summary>
        public ICollection<ElementId> GetCopingIds() => new List<ElementId>();
    }

    public partial class HostObject : Element
    {
    }

    public partial class Wall : HostObject
    {
        public double Width { get; set; }
        public XYZ Orientation { get; set; } = XYZ.BasisY;
    }

    public partial class Floor : HostObject
    {
    }

    public partial class Opening : Element
    {
    }

    public partial class WallFoundation : Element
    {
        public ElementId WallId { get; set; } = ElementId.InvalidElementId;
    }

    /// <summary>A document's display units.</summary>
    public partial class Units
    {
        public Units(UnitSystem system) { System = system; }
        public UnitSystem System { get; }
    }

    public enum UnitSystem { Metric, Imperial }

    public partial class Document
    {
        /// <summary>
        /// This stub always gives metric units, whatever the document; Revit gives the units the
        /// document is set to.
        /// </summary>
        public Units GetUnits() => new Units(UnitSystem.Metric);
        /// <summary>
        /// This stub always gives false; in Revit it is true for a model kept in the cloud.
        /// </summary>
        public bool IsModelInCloud => false;
    }

    public partial class RevitLinkInstance : Element
    {
        internal Document LinkDocument { get; set; }
        public Document GetLinkDocument() => LinkDocument;
        /// <summary>
        /// This stub always gives the identity; in Revit it is the placement of the linked model in
        /// the host document.
        /// </summary>
        public Transform GetTotalTransform() => Transform.Identity;
    }

    public abstract partial class Face : GeometryObject
    {
        public abstract XYZ ComputeNormal(UV point);
        public double Area { get; internal set; }
    }

    public partial class PlanarFace : Face
    {
        public XYZ Origin { get; internal set; } = XYZ.Zero;
        public XYZ FaceNormal { get; internal set; } = XYZ.BasisZ;
        public override XYZ ComputeNormal(UV point) => FaceNormal;
    }

    public partial class UV
    {
        public UV(double u, double v) { U = u; V = v; }
        public static UV operator -(UV a, UV b) => new UV(a.U - b.U, a.V - b.V);
        public static UV operator +(UV a, UV b) => new UV(a.U + b.U, a.V + b.V);
        public static UV operator *(double f, UV a) => new UV(a.U * f, a.V * f);
        public static UV operator *(UV a, double f) => new UV(a.U * f, a.V * f);
        public double GetLength() => Math.Sqrt(U * U + V * V);
        public double U { get; }
        public double V { get; }
    }

    /// <summary>What the host API's arrays (of curves, of edges, and arrays of those) have in common: appended to, read by index, enumerated.</summary>
    public abstract partial class ApiArray<T> : IEnumerable<T>
    {
        protected readonly List<T> Items = new List<T>();
        public void Append(T item) => Items.Add(item);
        public int Size => Items.Count;
        public T get_Item(int index) => Items[index];
        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class CurveArray : ApiArray<Curve>
    {
        public bool IsEmpty => Items.Count == 0;
        [System.Runtime.CompilerServices.IndexerName("Curves")]
        public Curve this[int index] => Items[index];
        public void Clear() => Items.Clear();
    }

    public partial class CurveArrArray : ApiArray<CurveArray>
    {
    }

    public partial class ElementMulticategoryFilter : ElementFilter
    {
        private readonly HashSet<int> _categories;
        public ElementMulticategoryFilter(ICollection<BuiltInCategory> categories) { _categories = new HashSet<int>(categories.Select(c => (int)c)); }
        public override bool PassesFilter(Element element) => element?.Category != null && _categories.Contains(element.Category.Id.IntegerValue);
    }

    public partial class ElementMulticlassFilter : ElementFilter
    {
        private readonly List<Type> _types;
        public ElementMulticlassFilter(IList<Type> types) { _types = types.ToList(); }
        public override bool PassesFilter(Element element) => element != null && _types.Any(t => t.IsInstanceOfType(element));
    }

    public partial class LogicalAndFilter : ElementFilter
    {
        private readonly List<ElementFilter> _filters;
        public LogicalAndFilter(IList<ElementFilter> filters) { _filters = filters.ToList(); }
        public LogicalAndFilter(ElementFilter a, ElementFilter b) { _filters = new List<ElementFilter> { a, b }; }
        public override bool PassesFilter(Element element) => _filters.All(f => f.PassesFilter(element));
    }

    public partial class ElementIsElementTypeFilter : ElementFilter
    {
        private readonly bool _inverted;
        public ElementIsElementTypeFilter(bool inverted) { _inverted = inverted; }
        public override bool PassesFilter(Element element) => (element is ElementType) != _inverted;
    }

    public partial class Outline
    {
        public Outline(XYZ min, XYZ max) { MinimumPoint = min; MaximumPoint = max; }
        public XYZ MinimumPoint { get; }
        public XYZ MaximumPoint { get; }
    }

    public partial class BoundingBoxIntersectsFilter : ElementFilter
    {
        private readonly Outline _outline;
        public BoundingBoxIntersectsFilter(Outline outline) { _outline = outline; }
        public override bool PassesFilter(Element element)
        {
            // In this stub only an element whose point location lies inside the outline passes;
            // Revit tests whether the element's bounding box meets the outline, so curve-based
            // elements can pass too.
            XYZ p = (element?.Location as LocationPoint)?.Point;
            return p != null && p.X >= _outline.MinimumPoint.X && p.Y >= _outline.MinimumPoint.Y && p.Z >= _outline.MinimumPoint.Z
                && p.X <= _outline.MaximumPoint.X && p.Y <= _outline.MaximumPoint.Y && p.Z <= _outline.MaximumPoint.Z;
        }
    }

    /// <summary>The kinds of change an updater's trigger reacts to.</summary>
    public partial class ChangeType
    {
        [Flags]
        internal enum Kind { None = 0, Any = 1, ElementAddition = 2, ElementDeletion = 4, Geometry = 8, Parameter = 16 }

        private ChangeType(Kind kind) { Kinds = kind; }
        internal Kind Kinds { get; }

        internal static readonly ChangeType Any = new ChangeType(Kind.Any);
        internal static readonly ChangeType ElementAddition = new ChangeType(Kind.ElementAddition);
        internal static readonly ChangeType ElementDeletion = new ChangeType(Kind.ElementDeletion);
        internal static readonly ChangeType Geometry = new ChangeType(Kind.Geometry);
        internal static readonly ChangeType Parameter = new ChangeType(Kind.Parameter);

        public static ChangeType ConcatenateChangeTypes(ChangeType a, ChangeType b) => new ChangeType(a.Kinds | b.Kinds);
    }

    public enum ChangePriority
    {
        Annotations,
        DetailComponents,
        FloorsRoofsStructuralWalls,
        FreeStandingComponents,
        GridsLevelsReferencePlanes,
        MassingAndSite,
        Rooms,
        RoofsFloors,
        Structure,
        Views
    }

    public partial class UpdaterId
    {
        /// <summary>
        /// The add-in id is dropped here, so ids with the same GUID are equal whatever their
        /// add-ins; Revit keeps both and compares both.
        /// </summary>
        public UpdaterId(AddInId addInId, Guid guid) { Guid = guid; }
        public Guid Guid { get; }
        public override bool Equals(object obj) => obj is UpdaterId o && o.Guid == Guid;
        public override int GetHashCode() => Guid.GetHashCode();
    }

    /// <summary>What a transaction changed, handed to an updater whose trigger it matched.</summary>
    public partial class UpdaterData
    {
        private readonly Document _document;
        internal UpdaterData(Document document) { _document = document; }
        public Document GetDocument() => _document;
    }

    public interface IUpdater
    {
        void Execute(UpdaterData data);
        string GetAdditionalInformation();
        ChangePriority GetChangePriority();
        UpdaterId GetUpdaterId();
        string GetUpdaterName();
    }

    /// <summary>The updaters the host runs when a transaction changes elements their triggers name.</summary>
    public static partial class UpdaterRegistry
    {
        internal class Registration
        {
            internal IUpdater Updater;
            internal readonly List<KeyValuePair<ElementFilter, ChangeType>> Triggers = new List<KeyValuePair<ElementFilter, ChangeType>>();
        }

        internal static readonly Dictionary<UpdaterId, Registration> Updaters = new Dictionary<UpdaterId, Registration>();

        public static void RegisterUpdater(IUpdater updater)
        {
            if (Updaters.ContainsKey(updater.GetUpdaterId()))
                throw new ArgumentException("The updater is already registered.");
            Updaters[updater.GetUpdaterId()] = new Registration { Updater = updater };
        }

        public static void UnregisterUpdater(UpdaterId id) => Updaters.Remove(id);

        public static bool IsUpdaterRegistered(UpdaterId id) => Updaters.ContainsKey(id);

        public static void AddTrigger(UpdaterId id, ElementFilter filter, ChangeType change)
        {
            Updaters[id].Triggers.Add(new KeyValuePair<ElementFilter, ChangeType>(filter, change));
        }

        /// <summary>The host's run of the updaters after a transaction: each whose trigger matches a changed element.</summary>
        internal static void Run(Document document, ICollection<ElementId> added, ICollection<ElementId> modified, ICollection<ElementId> deleted)
        {
            foreach (Registration registration in Updaters.Values.ToList())
            {
                // Here any added or modified element that passes a trigger's filter fires it
                // whatever change type the trigger names, and any deletion fires a trigger naming
                // deletion or any change whatever its filter; Revit also checks the change type.
                bool triggered = registration.Triggers.Any(t =>
                    added.Concat(modified).Any(id => t.Key.PassesFilter(document.GetElement(id)))
                    || ((t.Value.Kinds & (ChangeType.Kind.ElementDeletion | ChangeType.Kind.Any)) != 0 && deleted.Count > 0));
                if (triggered)
                    registration.Updater.Execute(new UpdaterData(document));
            }
        }
    }

    public static partial class WorksharingUtils
    {
        /// <summary>An element of a workshared document is the user's once checked out; every element of another document is.</summary>
        public static CheckoutStatus GetCheckoutStatus(Document document, ElementId elementId) =>
            !document.IsWorkshared || document.CheckedOutElementIds.Contains(elementId) ? CheckoutStatus.OwnedByCurrentUser : CheckoutStatus.NotOwned;
    }

    public enum CheckoutStatus
    {
        OwnedByCurrentUser,
        /// <summary>
        /// GetCheckoutStatus in this stub never gives this value, which Revit gives for an element
        /// that another user owns.
        /// </summary>
        OwnedByOtherUser,
        NotOwned
    }
}

namespace Autodesk.Revit.DB.Structure
{
    public enum StructuralType { NonStructural, Beam, Brace, Column, Footing, UnknownFraming }

    public enum StructuralMaterialType { Undefined, Steel, Concrete, PrecastConcrete, Wood, Other, Aluminum }

    public enum YJustification { Left, Center, Origin, Right }

    public enum ZJustification { Top, Center, Origin, Bottom }

    public enum SteelElementRegenChangeType
    {
        OriginalDetecting,
        ParentOfAJointWasDeleted,
        SchemaUpdate
    }

    /// <summary>The connection types a provider offers, as the host asks for them.</summary>
    public partial class StructuralConnectionsProviderData
    {
        internal StructuralConnectionsProviderData(Document document) { Document = document; }
        public Document Document { get; }
        internal readonly List<Guid> ConnectionTypeGuids = new List<Guid>();
        public void AddConnectionTypeGuid(Guid guid) => ConnectionTypeGuids.Add(guid);
    }

    /// <summary>One connection type's description, filled by the provider.</summary>
    public partial class StructuralConnectionTypeInfoData
    {
        internal StructuralConnectionTypeInfoData(Document document, Guid connectionTypeGuid) { Document = document; ConnectionTypeGuid = connectionTypeGuid; }
        public Document Document { get; }
        public Guid ConnectionTypeGuid { get; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ConnectionGroup { get; set; }
        public int ConnectionId { get; set; }
        public ElementId CategoryId { get; set; } = ElementId.InvalidElementId;
        public ConnectedElementOrder Order { get; set; }
        public bool CodeChecking { get; set; }
        /// <summary>The type's preview images; the stand-in host shows none.</summary>
        public void SetPreviewImage(object image) { }
        public void SetDetailedPreviewImage(object image) { }
    }

    public interface IStructuralConnectionsProvider
    {
        bool GetAvailableConnectionTypes(StructuralConnectionsProviderData data);
        bool GetTypeInfo(StructuralConnectionTypeInfoData data);
        bool GetTypeCodeCheckingStatus(StructuralConnectionTypeInfoData data);
    }

    public static partial class StructuralConnectionsProviderRegistry
    {
        internal static IStructuralConnectionsProvider Provider { get; private set; }

        public static void RegisterConnectionsProvider(IStructuralConnectionsProvider provider) => Provider = provider;

        public static void UnregisterConnectionsProvider() => Provider = null;
    }
}

namespace Autodesk.Revit.DB.Structure.StructuralSections
{
    public enum StructuralSectionShape { NotDefined, IWideFlange, RectangleHSS, PipeStandard, Channel, LAngle, WideFlange, Tee, Tube }
}

namespace Autodesk.Revit.DB.ExternalService
{
    public partial class ExternalServiceId
    {
        public ExternalServiceId(Guid guid) { Guid = guid; }
        public Guid Guid { get; }
    }
}

namespace Autodesk.Revit.DB
{
    public partial class LogicalOrFilter
    {
        public LogicalOrFilter(ElementFilter a, ElementFilter b) : this(new List<ElementFilter> { a, b }) { }
    }
}

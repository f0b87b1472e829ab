// Stand-in for the host API's element model (ids, categories, elements, parameters, locations, references).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum BuiltInCategory
    {
        INVALID = -1,
        OST_StructuralColumns = -2000100,
        OST_StructuralFraming = -2000101,
        OST_StructuralFoundation = -2000102,
        OST_StructConnections = -2000103,
        OST_GenericModel = -2000104,
        OST_Floors = -2000032,
        OST_Walls = -2000011,
    }

    public partial class ElementId : IEquatable<ElementId>
    {
        public static readonly ElementId InvalidElementId = new ElementId(-1);

        public ElementId(int id) { IntegerValue = id; }
        public ElementId(BuiltInCategory category) : this((int)category) { }

        public int IntegerValue { get; }

        public bool Equals(ElementId other) => !(other is null) && other.IntegerValue == IntegerValue;
        public override bool Equals(object obj) => Equals(obj as ElementId);
        public override int GetHashCode() => IntegerValue;
        public override string ToString() => IntegerValue.ToString();
        public static bool operator ==(ElementId a, ElementId b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(ElementId a, ElementId b) => !(a == b);
    }

    public partial class Category
    {
        /// <summary>
        /// The name is the enum member's name (for example OST_Walls), not the localized display
        /// name that Revit gives.
        /// </summary>
        internal Category(BuiltInCategory category) { Id = new ElementId(category); Name = category.ToString(); }

        public ElementId Id { get; }
        public string Name { get; }
    }

    public partial class Definition
    {
        internal Definition(string name) { Name = name; }
        public string Name { get; }
    }

    public enum StorageType { None, Integer, Double, String, ElementId }

    /// <summary>A named value of an element; what a setter stores a getter returns.</summary>
    public partial class Parameter
    {
        internal Parameter(Element element, string name, object value) { Element = element; Definition = new Definition(name); Value = value; }

        public Element Element { get; }
        public Definition Definition { get; }
        internal object Value { get; set; }

        public StorageType StorageType => Value is double ? StorageType.Double : Value is int ? StorageType.Integer
            : Value is ElementId ? StorageType.ElementId : Value is string ? StorageType.String : StorageType.None;

        public double AsDouble() => Value is double d ? d : Value is int i ? i : 0.0;
        public int AsInteger() => Value is int i ? i : 0;
        public string AsString() => Value as string;
        public ElementId AsElementId() => Value as ElementId ?? ElementId.InvalidElementId;
        /// <summary>
        /// The raw value is written in invariant culture with no units, whereas Revit formats it in
        /// the document's display units.
        /// </summary>
        public string AsValueString() => Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);

        public bool Set(double value) => Store(value);
        public bool Set(int value) => Store(value);
        public bool Set(string value) => Store(value);
        public bool Set(ElementId value) => Store(value);

        private bool Store(object value)
        {
            if (SteelElement != null)
                return SetSteelValue(value);
            Element.Document?.AssertModifiable();
            // Any type can replace the value, so StorageType follows the last value set, whereas
            // Revit fixes a parameter's storage type by its definition.
            Value = value;
            return true;
        }
    }

    public partial class Location
    {
    }

    public partial class LocationPoint : Location
    {
        public LocationPoint(XYZ point, double rotation) { Point = point; Rotation = rotation; }
        public XYZ Point { get; set; }
        public double Rotation { get; internal set; }
    }

    public partial class Element
    {
        private readonly List<Parameter> _parameters = new List<Parameter>();
        internal readonly Dictionary<Guid, ExtensibleStorage.Entity> Entities = new Dictionary<Guid, ExtensibleStorage.Entity>();

        /// <summary>
        /// Revit's Element has no public constructor, whereas elements can be created freely in
        /// this stub.
        /// </summary>
        public Element() { }

        public Document Document { get; internal set; }
        public ElementId Id { get; internal set; } = ElementId.InvalidElementId;
        public string Name { get; set; }
        public Category Category { get; internal set; }
        public Location Location { get; set; }
        internal ElementId TypeId { get; set; } = ElementId.InvalidElementId;

        public IList<Parameter> Parameters => _parameters;

        public ElementId GetTypeId() => TypeId;

        public Parameter LookupParameter(string name) => _parameters.FirstOrDefault(p => p.Definition.Name == name);

        /// <summary>Sets a parameter's value, adding the parameter when the element has none of that name.</summary>
        internal Parameter SetParameterValue(string name, object value)
        {
            var parameter = LookupParameter(name);
            if (parameter == null)
            {
                parameter = new Parameter(this, name, value);
                _parameters.Add(parameter);
            }
            parameter.Value = value;
            return parameter;
        }

        public IList<Guid> GetEntitySchemaGuids() => Entities.Keys.ToList();

        public ExtensibleStorage.Entity GetEntity(ExtensibleStorage.Schema schema)
        {
            return schema != null && Entities.TryGetValue(schema.GUID, out var entity) ? entity : new ExtensibleStorage.Entity();
        }
    }

    public partial class ElementType : Element
    {
    }

    public partial class Reference
    {
        public Reference(Element element) { ElementId = element.Id; }
        public ElementId ElementId { get; }
    }

    public partial class ElementSet : IEnumerable<Element>
    {
        private readonly List<Element> _items = new List<Element>();
        public void Insert(Element element) => _items.Add(element);
        public int Size => _items.Count;
        public IEnumerator<Element> GetEnumerator() => _items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public partial class XYZ
    {
        public static readonly XYZ Zero = new XYZ(0, 0, 0);
        public static readonly XYZ BasisZ = new XYZ(0, 0, 1);

        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }

        public override string ToString() => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0}, {1}, {2})", X, Y, Z);
    }
}

namespace Autodesk.Revit.DB
{
    public partial class View : Element
    {
    }
}

// Stand-in for the host's document: elements kept in memory, loaded from and saved to a small JSON file; transactions.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB.ExtensibleStorage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        private readonly SortedDictionary<int, Element> _elements = new SortedDictionary<int, Element>();
        private int _nextId = 1;

        public Document(string pathName = "")
        {
            PathName = pathName ?? string.Empty;
        }

        public string PathName { get; private set; }
        public string Title => string.IsNullOrEmpty(PathName) ? "Untitled" : Path.GetFileNameWithoutExtension(PathName);
        public bool IsModifiable => ActiveTransaction != null;
        internal Transaction ActiveTransaction { get; set; }

        public IEnumerable<Element> Elements => _elements.Values;

        public Element GetElement(ElementId id) => id != null && _elements.TryGetValue(id.IntegerValue, out var element) ? element : null;
        public Element GetElement(Reference reference) => reference == null ? null : GetElement(reference.ElementId);

        /// <summary>Adds an element to the document and gives it the next free id.</summary>
        public T AddElement<T>(T element) where T : Element
        {
            AssertModifiable();
            element.Document = this;
            element.Id = new ElementId(_nextId++);
            _elements[element.Id.IntegerValue] = element;
            return element;
        }

        /// <summary>
        /// Regenerate does nothing in this stub, unlike Revit, where it brings the model's geometry
        /// and dependent values up to date after changes made in a transaction.
        /// </summary>
        public void Regenerate() { }

        internal void AssertModifiable()
        {
            if (!IsModifiable)
            {
                throw new Exceptions.ModificationOutsideTransactionException("The document is modified outside a transaction.");
            }
        }

        /// <summary>
        /// Reads a document from its JSON file: {"elements": [{"id", "class", "category", "name",
        /// "typeId", "familyName", "elevation", "location": [x, y, z, rotation] or "curve": [[x, y, z], [x, y, z]],
        /// "structuralAssetId", "density", "parameters": {...}, "entities": {"guid": {...}}}]}. A family
        /// instance of the structural columns' or framing category is a column or a beam. A material names
        /// its structural asset, a property set element with the density (kilograms per cubic foot).
        /// </summary>
        public static Document Load(string path)
        {
            var document = new Document(Path.GetFullPath(path));
            var root = JObject.Parse(File.ReadAllText(path));
            document.Read(root);
            document.ReadWorksharing(root);
            return document;
        }

        public void SaveAs(string path)
        {
            // This stub writes the JSON file even while a transaction is open and silently
            // overwrites an existing file, unlike Revit, whose SaveAs(string) refuses while the
            // document is modifiable and throws when the file already exists.
            File.WriteAllText(path, WriteWorksharing(Write(), path).ToString(Formatting.Indented));
            PathName = Path.GetFullPath(path);
        }

        internal void Read(JObject root)
        {
            var document = this;
            _elements.Clear();
            foreach (JObject item in root["elements"] ?? new JArray())
            {
                var element = CreateElement((string)item["class"]);
                element.Document = document;
                element.Id = new ElementId((int)item["id"]);
                element.Name = (string)item["name"];
                if (item["category"] != null)
                {
                    element.Category = new Category((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), (string)item["category"]));
                }
                element.TypeId = new ElementId((int?)item["typeId"] ?? -1);
                if (item["location"] is JArray location)
                {
                    var v = location.Select(t => (double)t).ToArray();
                    element.Location = new LocationPoint(new XYZ(v[0], v[1], v[2]), v.Length > 3 ? v[3] : 0.0);
                }
                if (item["curve"] is JArray curve)
                {
                    var ends = curve.Select(p => new XYZ((double)p[0], (double)p[1], (double)p[2])).ToArray();
                    element.Location = new LocationCurve(Line.CreateBound(ends[0], ends[1]));
                }
                if (element is FamilySymbol symbol)
                    symbol.FamilyName = (string)item["familyName"] ?? string.Empty;
                if (element is Level level)
                    level.Elevation = (double?)item["elevation"] ?? 0.0;
                if (element is Material material)
                    material.StructuralAssetId = new ElementId((int?)item["structuralAssetId"] ?? -1);
                if (element is PropertySetElement asset)
                    asset.Asset.Density = (double?)item["density"] ?? 0.0;
                if (element is FamilyInstance instance)
                    instance.StructuralType = FamilyInstance.StructuralTypeOf(element.Category);
                foreach (var parameter in (item["parameters"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                {
                    element.SetParameterValue(parameter.Name, FromJson(parameter.Value));
                }
                foreach (var stored in (item["entities"] as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                {
                    var schema = Schema.Lookup(new Guid(stored.Name)) ?? new Schema(new Guid(stored.Name), stored.Name);
                    var entity = new Entity(schema);
                    foreach (var field in ((JObject)stored.Value).Properties())
                    {
                        entity.Values[field.Name] = FromJson(field.Value);
                    }
                    element.Entities[schema.GUID] = entity;
                }
                document._elements[element.Id.IntegerValue] = element;
                document._nextId = Math.Max(document._nextId, element.Id.IntegerValue + 1);
            }
        }

        internal JObject Write()
        {
            var elements = new JArray();
            foreach (var element in _elements.Values)
            {
                var item = new JObject { ["id"] = element.Id.IntegerValue, ["class"] = element.GetType().Name, ["name"] = element.Name };
                if (element.Category != null) item["category"] = ((BuiltInCategory)element.Category.Id.IntegerValue).ToString();
                if (element.TypeId != ElementId.InvalidElementId) item["typeId"] = element.TypeId.IntegerValue;
                if (element.Location is LocationPoint point) item["location"] = new JArray(point.Point.X, point.Point.Y, point.Point.Z, point.Rotation);
                if (element.Location is LocationCurve curve)
                    item["curve"] = new JArray(new[] { 0, 1 }.Select(i => curve.Curve.GetEndPoint(i)).Select(p => new JArray(p.X, p.Y, p.Z)));
                if (element is FamilySymbol symbol) item["familyName"] = symbol.FamilyName;
                if (element is Level level) item["elevation"] = level.Elevation;
                if (element is Material material) item["structuralAssetId"] = material.StructuralAssetId.IntegerValue;
                if (element is PropertySetElement asset) item["density"] = asset.Asset.Density;
                if (element.Parameters.Count > 0) item["parameters"] = new JObject(element.Parameters.Select(p => new JProperty(p.Definition.Name, ToJson(p.Value))));
                if (element.Entities.Count > 0)
                {
                    item["entities"] = new JObject(element.Entities.Select(e =>
                        new JProperty(e.Key.ToString(), new JObject(e.Value.Values.Select(f => new JProperty(f.Key, ToJson(f.Value)))))));
                }
                elements.Add(item);
            }
            return new JObject { ["elements"] = elements };
        }

        private static Element CreateElement(string className)
        {
            switch (className)
            {
                case nameof(Structure.StructuralConnectionHandler): return new Structure.StructuralConnectionHandler();
                case nameof(Structure.StructuralConnectionHandlerType): return new Structure.StructuralConnectionHandlerType();
                case nameof(DataStorage): return new DataStorage();
                case nameof(Steel.SteelProxyElement): return new Steel.SteelProxyElement();
                case nameof(ElementType): return new ElementType();
                case nameof(FamilySymbol): return new FamilySymbol();
                case nameof(FamilyInstance): return new FamilyInstance();
                case nameof(Level): return new Level();
                case nameof(Material): return new Material();
                case nameof(PropertySetElement): return new PropertySetElement();
                case nameof(RevitLinkInstance): return new RevitLinkInstance();
                default: return new Element();
            }
        }

        private static object FromJson(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Integer: return (int)token;
                case JTokenType.Float: return (double)token;
                case JTokenType.Object: return new ElementId((int)token["elementId"]);
                default: return (string)token;
            }
        }

        private static JToken ToJson(object value)
        {
            return value is ElementId id ? new JObject { ["elementId"] = id.IntegerValue } : JToken.FromObject(value ?? string.Empty);
        }
    }

    public enum TransactionStatus { Uninitialized, Started, Committed, RolledBack, Pending, Proceed }

    public partial class Transaction : IDisposable
    {
        private readonly Document _document;
        private JObject _before;

        public Transaction(Document document) { _document = document; }
        public Transaction(Document document, string name) : this(document) { Name = name; }

        public string Name { get; private set; }
        public TransactionStatus Status { get; private set; } = TransactionStatus.Uninitialized;

        /// <summary>
        /// When no name was given, this stub starts the transaction with a null name, unlike Revit,
        /// which throws when the transaction has no name.
        /// </summary>
        public TransactionStatus Start() => Start(Name);

        public TransactionStatus Start(string name)
        {
            if (_document.ActiveTransaction != null)
            {
                throw new Exceptions.InvalidOperationException("A transaction is already open.");
            }
            Name = name;
            _before = _document.Write();
            _document.ActiveTransaction = this;
            return Status = TransactionStatus.Started;
        }

        /// <summary>
        /// Commit here always ends as Committed and runs no failure processing, unlike Revit, where
        /// failures posted during the transaction can make Commit roll back or return another
        /// status.
        /// </summary>
        public TransactionStatus Commit() => End(TransactionStatus.Committed);
        public TransactionStatus RollBack() => End(TransactionStatus.RolledBack);

        private TransactionStatus End(TransactionStatus status)
        {
            if (Status != TransactionStatus.Started)
            {
                throw new Exceptions.InvalidOperationException("The transaction is not started.");
            }
            if (status == TransactionStatus.Committed)
            {
                _document.RunUpdaters(_before);
                _document.CheckOutSteelChanges();
            }
            _document.ActiveTransaction = null;
            if (status == TransactionStatus.RolledBack)
            {
                _document.Read(_before);
            }
            _document.TransactionEnded(Name, _before, status);
            return Status = status;
        }

        public void Dispose()
        {
            if (Status == TransactionStatus.Started)
            {
                RollBack();
            }
        }
    }
}

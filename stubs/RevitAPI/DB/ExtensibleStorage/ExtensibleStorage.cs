// Stand-in for the host API's extensible storage: schemas, their fields, entities stored on elements.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    public partial class Field
    {
        internal Field(Schema schema, string name) { Schema = schema; FieldName = name; }
        public Schema Schema { get; }
        public string FieldName { get; }
    }

    /// <summary>Schemas known to the session: built through <see cref="Schema(Guid, string, string[])"/> or met on a loaded element.</summary>
    public partial class Schema
    {
        private static readonly Dictionary<Guid, Schema> Registry = new Dictionary<Guid, Schema>();
        private readonly List<Field> _fields = new List<Field>();

        public Schema(Guid guid, string name, params string[] fieldNames)
        {
            GUID = guid;
            SchemaName = name;
            _fields.AddRange(fieldNames.Select(f => new Field(this, f)));
            lock (Registry) { Registry[guid] = this; }
        }

        public Guid GUID { get; }
        public string SchemaName { get; }

        public IList<Field> ListFields() => _fields.ToList();

        public static Schema Lookup(Guid guid) { lock (Registry) { return Registry.TryGetValue(guid, out var schema) ? schema : null; } }
        public static IList<Schema> ListSchemas() { lock (Registry) { return Registry.Values.ToList(); } }
    }

    public partial class Entity
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public Entity() { }
        public Entity(Schema schema) { Schema = schema; }

        public Schema Schema { get; }
        public bool IsValid() => Schema != null;

        /// <summary>
        /// In this stub a field name that holds no value, or holds a value of another type, gives
        /// default(T), unlike Revit, which throws for a field not in the schema or a type that does
        /// not match.
        /// </summary>
        public T Get<T>(string fieldName) => Values.TryGetValue(fieldName, out var value) && value is T t ? t : default(T);
        public void Set<T>(string fieldName, T value) => Values[fieldName] = value;
    }

    public partial class DataStorage : Element
    {
    }
}

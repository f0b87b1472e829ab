// Stand-in for the CAD database API the steel kernel is built on (databases, object ids, transactions, drawing interfaces): a plain in-memory database the steel add-in's calls run against.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>Base of the objects that wrap a native object.</summary>
    public class DisposableWrapper : IDisposable
    {
        /// <summary>
        /// Disposing does nothing here, whereas in AutoCAD disposing a wrapper releases or closes
        /// the native object it wraps.
        /// </summary>
        public virtual void Dispose() { }
    }

    public static class RuntimeSystem
    {
        /// <summary>Starts the CAD runtime: the stand-in has nothing to start.</summary>
        public static void Main(string[] args) { }
    }
}

namespace Autodesk.AutoCAD.Geometry
{
    public struct Point3d
    {
        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
        public static Point3d Origin => new Point3d(0, 0, 0);
    }

    public struct Vector3d
    {
        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; }
        public double Y { get; }
        public double Z { get; }
    }

    /// <summary>An affine transform as a row-major 4x4 matrix.</summary>
    public struct Matrix3d
    {
        private readonly double[] _m;
        private Matrix3d(double[] m) { _m = m; }
        public static Matrix3d Identity => new Matrix3d(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });
    }

    public class Plane
    {
    }

    public class Point3dCollection : List<Point3d>
    {
    }
}

namespace Autodesk.AutoCAD.Colors
{
    public class Color
    {
    }

    public struct EntityColor
    {
        public EntityColor(byte red, byte green, byte blue) { Red = red; Green = green; Blue = blue; }
        public byte Red { get; }
        public byte Green { get; }
        public byte Blue { get; }
    }

    public struct Transparency
    {
        public Transparency(byte alpha) { Alpha = alpha; }
        public byte Alpha { get; }
    }
}

namespace Autodesk.AutoCAD.DatabaseServices
{
    using Autodesk.AutoCAD.Geometry;

    public enum OpenMode { ForRead, ForWrite, ForNotify }
    public enum DwgVersion { Current, Newest }
    public enum DuplicateRecordCloning { NotApplicable, Ignore, Replace, Xref, MangleName }
    public enum LineWeight { ByLayer = -1, ByBlock = -2, ByLineWeightDefault = -3, LineWeight000 = 0 }

    public struct PlotStyleDescriptor
    {
    }

    public struct Handle
    {
        public Handle(long value) { Value = value; }
        public long Value { get; }
        public override string ToString() => Value.ToString("X");
    }

    /// <summary>An object's id: its database and handle.</summary>
    public struct ObjectId : IEquatable<ObjectId>
    {
        public ObjectId(IntPtr oldId) { OldIdPtr = oldId; }
        public ObjectId(long oldId) : this(new IntPtr(oldId)) { }
        public IntPtr OldIdPtr { get; }
        public static ObjectId Null => new ObjectId(IntPtr.Zero);
        public bool IsNull => OldIdPtr == IntPtr.Zero;
        public bool IsValid => !IsNull && Database.Find(this) != null;
        public Handle Handle => new Handle(OldIdPtr.ToInt64());
        public Database Database => Database.OwnerOf(this);
        /// <summary>
        /// The open mode is ignored, and nothing is opened or locked, so the same instance comes
        /// back for read or write; AutoCAD opens the object in the given mode and throws when that
        /// open fails.
        /// </summary>
        public DBObject Open(OpenMode mode) => Database.Find(this);
        public bool Equals(ObjectId other) => other.OldIdPtr == OldIdPtr;
        public override bool Equals(object obj) => obj is ObjectId o && Equals(o);
        public override int GetHashCode() => OldIdPtr.GetHashCode();
        public static bool operator ==(ObjectId a, ObjectId b) => a.Equals(b);
        public static bool operator !=(ObjectId a, ObjectId b) => !a.Equals(b);
    }

    public class ObjectIdCollection : IEnumerable
    {
        private readonly List<ObjectId> _ids = new List<ObjectId>();
        public ObjectIdCollection() { }
        public int Add(ObjectId id) { _ids.Add(id); return _ids.Count - 1; }
        public int Count => _ids.Count;
        public ObjectId this[int index] => _ids[index];
        public IEnumerator GetEnumerator() => _ids.GetEnumerator();
    }

    public class DBObject : Runtime.DisposableWrapper
    {
        public ObjectId ObjectId { get; internal set; }
        public Handle Handle => ObjectId.Handle;
        public Database Database => ObjectId.Database;
    }

    public class Entity : DBObject
    {
        /// <summary>Draws the entity; a plain entity has no geometry of its own.</summary>
        public virtual bool WorldDraw(GraphicsInterface.WorldDraw wd) => true;
    }

    public class BlockTableRecord : DBObject
    {
        public const string ModelSpace = "*Model_Space";
    }

    public class BlockTable : DBObject
    {
        internal readonly Dictionary<string, ObjectId> Records = new Dictionary<string, ObjectId>();
        public ObjectId this[string name] => Records[name];
        public bool Has(string name) => Records.ContainsKey(name);
    }

    public class IdPair
    {
        public IdPair(ObjectId key, ObjectId value, bool isCloned) { Key = key; Value = value; }
        public ObjectId Key { get; }
        public ObjectId Value { get; }
    }

    /// <summary>Old id to new id of the objects a clone copied.</summary>
    public class IdMapping : Runtime.DisposableWrapper, IEnumerable
    {
        private readonly Dictionary<ObjectId, IdPair> _pairs = new Dictionary<ObjectId, IdPair>();
        public void Add(IdPair pair) => _pairs[pair.Key] = pair;
        public bool Contains(ObjectId key) => _pairs.ContainsKey(key);
        public IdPair this[ObjectId key] => _pairs[key];
        public IEnumerator GetEnumerator() => _pairs.Values.GetEnumerator();
    }

    public class Transaction : Runtime.DisposableWrapper
    {
        private readonly Database _db;
        internal Transaction(Database db) { _db = db; }
        /// <summary>
        /// The open mode is ignored, and an id found in no live database gives null, where
        /// AutoCAD's GetObject throws.
        /// </summary>
        public DBObject GetObject(ObjectId id, OpenMode mode) => _db.Find(id) ?? Database.FindAnywhere(id);
    }

    public class TransactionManager
    {
        private readonly Database _db;
        internal TransactionManager(Database db) { _db = db; }
        /// <summary>
        /// These transactions have no commit or abort, so changes take effect at once and nothing
        /// is rolled back as it would be in AutoCAD.
        /// </summary>
        public Transaction StartTransaction() => new Transaction(_db);
        public Transaction StartOpenCloseTransaction() => new Transaction(_db);
    }

    /// <summary>
    /// A drawing database: its objects by id, over a steel database.
    /// </summary>
    public class Database : Runtime.DisposableWrapper
    {
        /// <summary>
        /// Handles come from one counter shared by every database in the process, whereas AutoCAD
        /// gives each database its own handle seed.
        /// </summary>
        private static long s_nextHandle = 0x100;
        private static readonly List<WeakReference<Database>> s_databases = new List<WeakReference<Database>>();

        private readonly Dictionary<ObjectId, DBObject> _objects = new Dictionary<ObjectId, DBObject>();

        /// <summary>The drawing over the steel database (the steel objects live in it).</summary>
        private Database(Autodesk.AdvanceSteel.CADLink.Database.Database steel)
        {
            Steel = steel;
            s_databases.Add(new WeakReference<Database>(this));
            BlockTable table = new BlockTable();
            BlockTableId = Add(table);
            table.Records[BlockTableRecord.ModelSpace] = Add(new BlockTableRecord());
            TransactionManager = new TransactionManager(this);
        }

        /// <summary>The steel database of the drawing.</summary>
        internal Autodesk.AdvanceSteel.CADLink.Database.Database Steel { get; }

        /// <summary>The drawing over the steel database.</summary>
        internal static Database Of(Autodesk.AdvanceSteel.CADLink.Database.Database steel)
        {
            foreach (WeakReference<Database> reference in s_databases)
                if (reference.TryGetTarget(out Database db) && db.Steel.UnmanagedObject == steel.UnmanagedObject)
                    return db;
            return new Database(steel);
        }
        public ObjectId BlockTableId { get; }
        public TransactionManager TransactionManager { get; }

        /// <summary>Adds an object and gives it the next free handle.</summary>
        public ObjectId Add(DBObject obj)
        {
            ObjectId id = new ObjectId(new IntPtr(s_nextHandle++));
            obj.ObjectId = id;
            _objects[id] = obj;
            return id;
        }

        internal DBObject Find(ObjectId id) => _objects.TryGetValue(id, out DBObject obj) ? obj : null;

        internal static Database OwnerOf(ObjectId id)
        {
            foreach (WeakReference<Database> reference in s_databases)
            {
                if (reference.TryGetTarget(out Database db) && db._objects.ContainsKey(id))
                    return db;
            }
            return null;
        }

        internal static DBObject FindAnywhere(ObjectId id) => OwnerOf(id)?.Find(id);

        public ObjectId GetObjectId(bool createIfNotFound, Handle handle, int identifier)
        {
            // Both createIfNotFound and identifier are ignored, so an unknown handle always gives
            // ObjectId.Null; in AutoCAD, createIfNotFound asks for an id to be made for that
            // handle.
            ObjectId id = new ObjectId(new IntPtr(handle.Value));
            return _objects.ContainsKey(id) ? id : ObjectId.Null;
        }

        /// <summary>A new database with a copy of this one's objects.</summary>
        public Database Wblock()
        {
            // The copy holds the same object instances under the same ids, not copies of them as
            // AutoCAD's Wblock makes, so a change through either database shows in both.
            Database copy = new Database(Steel.Wblock(null));
            foreach (var pair in _objects.Where(p => !(p.Value is BlockTable) && !(p.Value is BlockTableRecord)))
                copy._objects[pair.Key] = pair.Value;
            return copy;
        }

        public Database Wblock(ObjectIdCollection ids, Point3d basePoint)
        {
            // The base point is ignored, whereas AutoCAD uses it as the new drawing's insertion
            // base; the listed objects also keep their ids rather than getting new ones.
            Database copy = new Database(Steel.Wblock(ids.Cast<ObjectId>().Select(id => id.OldIdPtr.ToInt64())));
            foreach (ObjectId id in ids)
            {
                DBObject obj = Find(id);
                if (obj != null)
                    copy._objects[id] = obj;
            }
            return copy;
        }

        public void Insert(Matrix3d transform, Database source, bool preserveSourceDatabase)
        {
            // The transform and preserveSourceDatabase are ignored, so objects keep their place,
            // whereas AutoCAD transforms what it inserts.
            Steel.Insert(source.Steel);
            foreach (var pair in source._objects.Where(p => !(p.Value is BlockTable) && !(p.Value is BlockTableRecord)))
                _objects[pair.Key] = pair.Value;
        }

        public void WblockCloneObjects(ObjectIdCollection ids, ObjectId ownerId, IdMapping mapping, DuplicateRecordCloning cloning, bool deferTranslation)
        {
            // Each object is re-added under a new id, which overwrites its own ObjectId, instead
            // of being copied; cloning and deferTranslation are ignored, and unknown ids get an
            // empty object, where AutoCAD clones each object into the owner.
            Database target = OwnerOf(ownerId) ?? this;
            foreach (ObjectId id in ids)
                mapping.Add(new IdPair(id, target.Add(Find(id) ?? new DBObject()), true));
        }

        public void DeepCloneObjects(ObjectIdCollection ids, ObjectId ownerId, IdMapping mapping, bool deferTranslation)
        {
            WblockCloneObjects(ids, ownerId, mapping, DuplicateRecordCloning.Ignore, deferTranslation);
        }

        /// <summary>Writes the drawing file: its steel objects.</summary>
        public void SaveAs(string fileName, DwgVersion version)
        {
            // The version is ignored, whereas AutoCAD writes the file in the requested DWG
            // version.
            Steel.SaveAs(fileName);
        }

    }

    /// <summary>The working drawing is the one over the current steel document's database.</summary>
    public static class HostApplicationServices
    {
        public static Database WorkingDatabase
        {
            get
            {
                Autodesk.AdvanceSteel.CADLink.Database.Database steel = Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.GetCurrentDatabase();
                return steel == null ? null : Database.Of(steel);
            }
            set { Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.GetCurrentDocument().CurrentCADDatabase = value.Steel; }
        }
    }

    public static class SymbolUtilityServices
    {
        public static ObjectId GetBlockModelSpaceId(Database db)
        {
            BlockTable table = db.TransactionManager.StartTransaction().GetObject(db.BlockTableId, OpenMode.ForRead) as BlockTable;
            return table[BlockTableRecord.ModelSpace];
        }
    }
}

namespace Autodesk.AutoCAD.GraphicsInterface
{
    using Autodesk.AutoCAD.DatabaseServices;
    using Autodesk.AutoCAD.Geometry;

    public enum FillType { FillAlways = 1, FillNever = 2 }
    public enum ShadowFlags { ShadowsCastAndReceive = 0, ShadowsDoesNotCast = 1, ShadowsDoesNotReceive = 2, ShadowsIgnore = 3 }

    public class Fill
    {
    }

    public class Mapper
    {
    }

    /// <summary>What a drawing pass draws for: its database and output kind.</summary>
    public abstract class Context : Runtime.DisposableWrapper
    {
        public abstract Database Database { get; }
        public abstract bool IsBoundaryClipping { get; }
        public abstract bool IsPlotGeneration { get; }
        public abstract bool IsPostScriptOut { get; }
    }

    /// <summary>The properties the next drawn primitives get.</summary>
    public abstract class SubEntityTraits : Runtime.DisposableWrapper
    {
        public abstract short Color { get; set; }
        public abstract int DrawFlags { get; set; }
        public abstract Fill Fill { get; set; }
        public abstract FillType FillType { get; set; }
        public abstract ObjectId Layer { get; set; }
        public abstract ObjectId LineType { get; set; }
        public abstract double LineTypeScale { get; set; }
        public abstract LineWeight LineWeight { get; set; }
        public abstract Mapper Mapper { get; set; }
        public abstract ObjectId Material { get; set; }
        public abstract PlotStyleDescriptor PlotStyleDescriptor { get; set; }
        public abstract bool Sectionable { get; set; }
        public abstract bool SelectionOnlyGeometry { get; set; }
        public abstract ShadowFlags ShadowFlags { get; set; }
        public abstract double Thickness { get; set; }
        public abstract void SetSelectionMarker(IntPtr markerId);
        public abstract Colors.Transparency Transparency { get; set; }
        public abstract Colors.EntityColor TrueColor { get; set; }
        public abstract ObjectId VisualStyle { get; set; }
    }

    /// <summary>The primitives an entity draws.</summary>
    public abstract class WorldGeometry : Runtime.DisposableWrapper
    {
        public abstract bool Polyline(Point3dCollection points, Vector3d normal, IntPtr subEntityMarker);
        public abstract bool Polygon(Point3dCollection points);
    }

    /// <summary>One drawing pass of an entity.</summary>
    public abstract class WorldDraw : Runtime.DisposableWrapper
    {
        public abstract WorldGeometry Geometry { get; }
        public abstract Context Context { get; }
        public abstract SubEntityTraits SubEntityTraits { get; }
    }
}

/*
 * Holds the data of a structural element and turns it into bytes and back. SaveTo writes three
 * base fields, then the subclass's fields through the virtual Write. SetFrom reads the same fields
 * in the same order through the virtual Read, starting at an offset and moving it past what it
 * read, so records can be read one after another from one buffer. Only field values are written,
 * not the kind of object or ObjectType, so SetFrom must be called on the same subclass that saved.
 * Subclasses add their fields and their own IsDataValid checks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Profiles;

namespace RvtDwgAddon.FamilyProfile
{
    /// <summary>
    /// What the steel model needs to know of a Revit structural element (read by the profile data
    /// providers, stored in object changes). SaveTo/SetFrom give its byte layout; SetFrom reads
    /// exactly what SaveTo wrote.
    /// </summary>
    internal class ObjectData : IDisposable
    {
        internal enum StructuralObjectType
        {
            Beam,
            ConcreteBeam,
            FootingContinuous,
            FootingIsolated,
            Slab,
            Wall,
            Plate
        }

        internal StructuralObjectType ObjectType { get; set; }
        /// <summary>
        /// A null Material is saved as "", because BinaryWriter.Write(string) throws on null.
        /// </summary>
        internal string Material { get; set; } = "";
        internal bool IsConcreteObject { get; set; }
        internal bool IsDetachedFromFamily { get; set; }

        /// <summary>
        /// The passed array is replaced by a new one, whatever it held before. Strings go as a
        /// length prefix plus UTF-16 bytes, so SetFrom must use the same encoding.
        /// </summary>
        internal void SaveTo(ref byte[] data)
        {
            using (MemoryStream ms = new MemoryStream())
            using (BinaryWriter writer = new BinaryWriter(ms, Encoding.Unicode))
            {
                writer.Write(Material ?? "");
                writer.Write(IsConcreteObject);
                writer.Write(IsDetachedFromFamily);
                // The subclass fields follow the base fields; Read must take them in this order.
                Write(writer);
                writer.Flush();
                // Flush first so every buffered byte is in the stream before it is copied out.
                data = ms.ToArray();
            }
        }

        internal void SetFrom(byte[] buff, ref int nIdx)
        {
            // The stream covers the buffer from nIdx to its end; reading past that end throws.
            using (MemoryStream ms = new MemoryStream(buff, nIdx, buff.Length - nIdx))
            using (BinaryReader reader = new BinaryReader(ms, Encoding.Unicode))
            {
                Material = reader.ReadString();
                IsConcreteObject = reader.ReadBoolean();
                IsDetachedFromFamily = reader.ReadBoolean();
                Read(reader);
                // Position counts the bytes consumed from nIdx; with nIdx 10 and a 40-byte record,
                // nIdx becomes 50, where the next record starts.
                nIdx += (int)ms.Position;
            }
        }

        /// <summary>
        /// Whether the steel model can take the data; failures lists why not (or what is doubtful).
        /// Data of an unknown kind of element is not supported.
        /// </summary>
        internal virtual bool IsDataValid(out List<Autodesk.Revit.DB.FailureDefinitionId> failures)
        {
            // The base class has no data of its own to check and always rejects.
            failures = new List<Autodesk.Revit.DB.FailureDefinitionId> { RvtExtWarnings.InputElementNotSupported };
            return false;
        }

        /// <summary>
        /// The base adds nothing after the shared fields, so its bytes hold only Material and the
        /// two flags.
        /// </summary>
        protected virtual void Write(BinaryWriter writer)
        {
        }

        protected virtual void Read(BinaryReader reader)
        {
        }

        /// <summary>
        /// A point takes 24 bytes: x, y, z as doubles, read back in that order by ReadPoint.
        /// </summary>
        protected static void Write(BinaryWriter writer, Point3d pt)
        {
            writer.Write(pt.x);
            writer.Write(pt.y);
            writer.Write(pt.z);
        }

        protected static Point3d ReadPoint(BinaryReader reader)
        {
            double x = reader.ReadDouble();
            double y = reader.ReadDouble();
            double z = reader.ReadDouble();
            return new Point3d(x, y, z);
        }

        protected static void Write(BinaryWriter writer, Vector3d v)
        {
            writer.Write(v.x);
            writer.Write(v.y);
            writer.Write(v.z);
        }

        protected static Vector3d ReadVector(BinaryReader reader)
        {
            double x = reader.ReadDouble();
            double y = reader.ReadDouble();
            double z = reader.ReadDouble();
            return new Vector3d(x, y, z);
        }

        /// <summary>
        /// Nothing to release here; PlanarObjectData overrides this to dispose its contour.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// A beam, column or continuous footing: its axis (mm), section, reference axis and cut-backs.
    /// </summary>
    internal class BeamData : ObjectData
    {
        internal ProfileType ProfType { get; set; }
        internal string FullSectionName { get; set; } = "";
        internal string SectionClass { get; set; } = "";
        internal string SectionSize { get; set; } = "";
        internal bool IsMirrored { get; set; }
        internal bool IsColumn { get; set; }
        internal Vector3d Normal { get; set; } = new Vector3d(0, 0, 1);
        internal int RefAxis { get; set; }
        internal Point3d StartPoint { get; set; } = new Point3d(0, 0, 0);
        internal Point3d EndPoint { get; set; } = new Point3d(0, 0, 0);
        internal double OffsetOnY { get; set; }
        internal double OffsetOnZ { get; set; }
        internal double StartCutBack { get; set; }
        internal double EndCutBack { get; set; }

        /// <summary>
        /// A beam needs distinct end points, and a steel beam a known section.
        /// </summary>
        internal override bool IsDataValid(out List<Autodesk.Revit.DB.FailureDefinitionId> failures)
        {
            failures = new List<Autodesk.Revit.DB.FailureDefinitionId>();
            // The tolerance is in the points' units (mm), so ends closer than a millionth of a
            // millimetre count as overlapping.
            if (StartPoint.DistanceTo(EndPoint) < 1e-6)
                failures.Add(RvtExtWarnings.StartEndPointsOverlap_Error);
            // A concrete member may have no catalogue section; both failures can be reported
            // together.
            if (ProfType == null && !IsConcreteObject)
                failures.Add(RvtExtWarnings.InputElementShapeNotRecognized);
            return failures.Count == 0;
        }

        /// <summary>
        /// Moves the end points back out by the cut-backs, to the ends of the uncut beam.
        /// </summary>
        internal void RemoveCutBacks()
        {
            // Start (0,0,0), end (1000,0,0), cut-backs 50 and 30: the direction is (1,0,0), the
            // start becomes (-50,0,0) and the end (1030,0,0).
            Vector3d dir = EndPoint - StartPoint;
            // A zero-length axis has no direction; points and cut-backs stay as they are.
            if (dir.Length < 1e-9)
                return;
            dir = dir.Normalize();
            StartPoint = StartPoint - dir * StartCutBack;
            EndPoint = EndPoint + dir * EndCutBack;
            // Zeroing the cut-backs keeps a second call from lengthening the beam again.
            StartCutBack = 0;
            EndCutBack = 0;
        }

        /// <summary>
        /// Layout: three strings, two booleans, the normal (24 bytes), an Int32, two points, then
        /// four doubles.
        /// </summary>
        protected override void Write(BinaryWriter writer)
        {
            writer.Write(FullSectionName ?? "");
            writer.Write(SectionClass ?? "");
            writer.Write(SectionSize ?? "");
            writer.Write(IsMirrored);
            writer.Write(IsColumn);
            Write(writer, Normal);
            writer.Write(RefAxis);
            Write(writer, StartPoint);
            Write(writer, EndPoint);
            writer.Write(OffsetOnY);
            writer.Write(OffsetOnZ);
            writer.Write(StartCutBack);
            writer.Write(EndCutBack);
        }

        protected override void Read(BinaryReader reader)
        {
            FullSectionName = reader.ReadString();
            SectionClass = reader.ReadString();
            SectionSize = reader.ReadString();
            IsMirrored = reader.ReadBoolean();
            IsColumn = reader.ReadBoolean();
            Normal = ReadVector(reader);
            RefAxis = reader.ReadInt32();
            StartPoint = ReadPoint(reader);
            EndPoint = ReadPoint(reader);
            OffsetOnY = reader.ReadDouble();
            OffsetOnZ = reader.ReadDouble();
            StartCutBack = reader.ReadDouble();
            EndCutBack = reader.ReadDouble();
            // The section object itself is not in the bytes; it is looked up again in the
            // catalogue by name, and an empty name leaves ProfType unchanged.
            if (!string.IsNullOrEmpty(FullSectionName))
                ProfType = ProfilesManager.GetProfileType(new ProfileName(FullSectionName));
        }
    }

    /// <summary>
    /// An isolated footing: a box of Length x Width x Height (mm) standing on Origin.
    /// </summary>
    internal class FootingIsolatedData : ObjectData
    {
        internal Point3d Origin { get; set; } = new Point3d(0, 0, 0);
        internal double Length { get; set; }
        internal double Width { get; set; }
        internal double Height { get; set; }

        internal override bool IsDataValid(out List<Autodesk.Revit.DB.FailureDefinitionId> failures)
        {
            failures = new List<Autodesk.Revit.DB.FailureDefinitionId>();
            // Any dimension that is zero or negative makes the footing incomplete.
            if (Length <= 0 || Width <= 0 || Height <= 0)
                failures.Add(RvtExtWarnings.InputElementIncompleteDefinition);
            return failures.Count == 0;
        }

        protected override void Write(BinaryWriter writer)
        {
            Write(writer, Origin);
            writer.Write(Length);
            writer.Write(Width);
            writer.Write(Height);
        }

        protected override void Read(BinaryReader reader)
        {
            Origin = ReadPoint(reader);
            Length = reader.ReadDouble();
            Width = reader.ReadDouble();
            Height = reader.ReadDouble();
        }
    }

    /// <summary>
    /// A slab, wall or plate: its outline (mm) and thickness.
    /// </summary>
    internal class PlanarObjectData : ObjectData
    {
        internal Polyline3d Contour { get; set; }
        internal double Thickness { get; set; }

        internal override bool IsDataValid(out List<Autodesk.Revit.DB.FailureDefinitionId> failures)
        {
            failures = new List<Autodesk.Revit.DB.FailureDefinitionId>();
            // An outline needs at least three vertices and the slab a positive thickness.
            if (Contour == null || Contour.VertexCount < 3 || Thickness <= 0)
                failures.Add(RvtExtWarnings.InputElementIncompleteDefinition);
            return failures.Count == 0;
        }

        protected override void Write(BinaryWriter writer)
        {
            writer.Write(Thickness);
            // A missing contour is written as zero vertices; Read then gives an empty polyline
            // rather than null, which IsDataValid still rejects.
            Point3d[] vertices = Contour != null ? Contour.Vertices : new Point3d[0];
            writer.Write(vertices.Length);
            foreach (Point3d pt in vertices)
                Write(writer, pt);
        }

        protected override void Read(BinaryReader reader)
        {
            Thickness = reader.ReadDouble();
            int count = reader.ReadInt32();
            // Only vertex positions are stored, so any vertex info on the saved contour does not
            // come back.
            Contour = new Polyline3d();
            for (int i = 0; i < count; ++i)
                Contour.Append(ReadPoint(reader));
        }

        protected override void Dispose(bool disposing)
        {
            // The contour is disposed only on an explicit Dispose; the reference is dropped in
            // either case.
            if (disposing && Contour != null)
                Contour.Dispose();
            Contour = null;
        }
    }
}

// Stand-in for the steel kernel's automatic connection engine: descriptors of the members a connection may join (zones, axis, section), and the engine's matching of connection types to members.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Autodesk.AdvanceSteel.ASSettings;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Geometry
{
    /// <summary>An axis-aligned box around points.</summary>
    public class Extents
    {
        public bool IsValid => MinPoint != null;

        public Point3d MinPoint { get; private set; }
        public Point3d MaxPoint { get; private set; }

        public void Extend(Point3d pt)
        {
            if (MinPoint == null)
            {
                MinPoint = new Point3d(pt);
                MaxPoint = new Point3d(pt);
                return;
            }
            MinPoint = new Point3d(Math.Min(MinPoint.x, pt.x), Math.Min(MinPoint.y, pt.y), Math.Min(MinPoint.z, pt.z));
            MaxPoint = new Point3d(Math.Max(MaxPoint.x, pt.x), Math.Max(MaxPoint.y, pt.y), Math.Max(MaxPoint.z, pt.z));
        }

        public void Inflate(double size)
        {
            if (MinPoint == null)
                return;
            MinPoint = new Point3d(MinPoint.x - size, MinPoint.y - size, MinPoint.z - size);
            MaxPoint = new Point3d(MaxPoint.x + size, MaxPoint.y + size, MaxPoint.z + size);
        }

        public void TransformBy(Matrix3d mat)
        {
            if (MinPoint == null)
                return;
            Point3d a = MinPoint.TransformBy(mat), b = MaxPoint.TransformBy(mat);
            MinPoint = null;
            Extend(a);
            Extend(b);
        }

        public bool Intersects(Extents other) =>
            MinPoint != null && other.MinPoint != null
            && MinPoint.x <= other.MaxPoint.x && other.MinPoint.x <= MaxPoint.x
            && MinPoint.y <= other.MaxPoint.y && other.MinPoint.y <= MaxPoint.y
            && MinPoint.z <= other.MaxPoint.z && other.MinPoint.z <= MaxPoint.z;
    }
}

namespace Autodesk.AdvanceSteel.AutoConnection
{
    public class ConnectionZone
    {
        public enum ZoneId { kBeamStartConnection, kBeamEndConnection, kMidConnection, kSurfaceConnection, kPotentialConnection }

        public ConnectionZone(AutoConnectionDescriptor owner) { Owner = owner; }
        public AutoConnectionDescriptor Owner { get; }
        public ZoneId Key { get; set; }
        public double Limits { get; set; }
        public Extents GeomExtents { get; set; }
    }

    public class ConnectionZoneNode : ConnectionZone
    {
        public ConnectionZoneNode(AutoConnectionDescriptor owner) : base(owner) { }
    }

    public class ConnectionZoneVolume : ConnectionZone
    {
        public ConnectionZoneVolume(AutoConnectionDescriptor owner) : base(owner) { }
    }

    /// <summary>What the engine knows of a member: kind, role, section, axis or outline, and its zones.</summary>
    public class AutoConnectionDescriptor
    {
        internal readonly List<ConnectionZone> Zones = new List<ConnectionZone>();

        public FilerObject.eObjectType ObjectType { get; set; }
        public string ModelRole { get; set; } = string.Empty;
        public string SectionName { get; set; } = string.Empty;
        public string SectionClass { get; set; } = string.Empty;
        public string DSTVType { get; set; } = string.Empty;
        public double AngleForWebTest { get; set; }
        public Matrix3d CS { get; set; }
        public string ExternalId { get; set; } = string.Empty;
        public LineSeg3d Line { get; private set; }
        public Polyline3d Polyline { get; private set; }

        public void SetLine(LineSeg3d line) => Line = line;
        public void SetPolyline(Polyline3d polyline) => Polyline = polyline;
        public void SetBodyZone(ConnectionZone body) { Zones.RemoveAll(z => z.Key == body.Key); Zones.Add(body); }
        public void SetAllZones(ConnectionZone start, ConnectionZone end, ConnectionZone body)
        {
            Zones.Clear();
            Zones.Add(start);
            Zones.Add(end);
            Zones.Add(body);
        }
    }

    public class BeamAutoConnectionDescriptor : AutoConnectionDescriptor { }
    public class ConcreteBeamAutoConnectionDescriptor : AutoConnectionDescriptor { }
    public class SurfaceElemAutoConnectionDescriptor : AutoConnectionDescriptor { }

    /// <summary>
    /// The engine: members meet where their zones intersect. The connection types that fit a set of
    /// members, and the member sets a connection could be copied to, follow from that.
    /// </summary>
    public static class AutoConnectionUtilities
    {
        /// <summary>
        /// The connection types registered with the engine, with the member count each joins: those
        /// of the palette data in the steel data folder (SteelConnectionsData.xml; an item's Members,
        /// 2 when it gives none).
        /// </summary>
        public static readonly Dictionary<string, int> ConnectionTypes = PaletteTypes();

        private static Dictionary<string, int> PaletteTypes()
        {
            Dictionary<string, int> types = new Dictionary<string, int>();
            string file = Path.Combine(ASSettingsHandler.Instance.GetValue(ASSettingsUtils.ASSettingsPath_MachineEnvironment, "DataPath", "").ToString(), "SteelConnectionsData.xml");
            if (!File.Exists(file))
                return types;
            XmlDocument palette = new XmlDocument();
            palette.Load(file);
            foreach (XmlElement item in palette.GetElementsByTagName("PaletteItem"))
                if (item["Command"] != null)
                    types[item["Command"].InnerText] = int.TryParse(item["Members"]?.InnerText, out int members) ? members : 2;
            return types;
        }

        private static bool Meet(AutoConnectionDescriptor a, AutoConnectionDescriptor b) =>
            a.Zones.Any(za => za.GeomExtents != null && b.Zones.Any(zb => zb.GeomExtents != null && za.GeomExtents.Intersects(zb.GeomExtents)));

        /// <summary>The types that join this many members, when every member meets another (one member meets none).</summary>
        public static string[] ApplyFiltering(AutoConnectionDescriptor[] descriptors)
        {
            if (descriptors.Length == 0 || (descriptors.Length > 1 && descriptors.Any(d => !descriptors.Any(o => o != d && Meet(d, o)))))
                return new string[0];
            return ConnectionTypes.Where(t => t.Value == descriptors.Length).Select(t => t.Key).ToArray();
        }

        /// <summary>
        /// The other member pairs of the model that meet like the connection's: their external ids
        /// and meeting points.
        /// </summary>
        public static bool PropagateJoint(Autodesk.AdvanceSteel.ConstructionTypes.AutoConstructionObject joint, AutoConnectionDescriptor[] descriptors,
            out string[][] externalIds, out Point3d[][] points)
        {
            List<string[]> ids = new List<string[]>();
            List<Point3d[]> pts = new List<Point3d[]>();
            for (int i = 0; i < descriptors.Length; ++i)
            {
                for (int j = i + 1; j < descriptors.Length; ++j)
                {
                    if (!Meet(descriptors[i], descriptors[j]))
                        continue;
                    ids.Add(new[] { descriptors[i].ExternalId, descriptors[j].ExternalId });
                    Extents e = descriptors[i].Zones.First(z => z.GeomExtents != null).GeomExtents;
                    pts.Add(new[] { e.MinPoint, e.MaxPoint });
                }
            }
            externalIds = ids.ToArray();
            points = pts.ToArray();
            return ids.Count > 0;
        }
    }
}

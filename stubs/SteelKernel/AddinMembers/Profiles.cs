// Stand-in for the steel kernel's profile catalogue: section types by name, their geometric data, and the dynamic (user-made) profiles a model carries.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Profiles
{
    public class ProfileName
    {
        public ProfileName(string fullName) { FullName = fullName ?? string.Empty; }
        public string FullName { get; }
    }

    public class DSTVValues
    {
        public string DSTVType { get; set; } = "I";
    }

    /// <summary>
    /// A section: its class and size (the name is "class#@§@#size" for steel sections), height and
    /// width (mm), and whether it was made by the user (dynamic).
    /// </summary>
    public class ProfileType : IDisposable
    {
        public enum eProfType { ASStandardProf, ASESProf, ASDynamicProf }

        public enum eRefAxis { kAuxOrig, kUpperLeft, kUpperSys, kUpperRight, kMidLeft, kSysSys, kMidRight, kLowerLeft, kLowerSys, kLowerRight }

        public enum eCommonData { kHeight, kWidth, kLeft, kRight, kTop, kBottom, kWebThickness, kFlangeThickness }

        private readonly Dictionary<eCommonData, double> _data = new Dictionary<eCommonData, double>();

        public ProfileType(string internalName, eProfType type, double height, double width)
        {
            InternalName = internalName ?? string.Empty;
            Type = type;
            _data[eCommonData.kHeight] = height;
            _data[eCommonData.kWidth] = width;
            _data[eCommonData.kLeft] = width / 2;
            _data[eCommonData.kRight] = width / 2;
            _data[eCommonData.kTop] = height / 2;
            _data[eCommonData.kBottom] = height / 2;
            Area = height * width;
        }

        /// <summary>The section's area (mm2): the profile table's, or that of the height by width box.</summary>
        internal double Area { get; set; }

        public string InternalName { get; }
        public eProfType Type { get; }
        public bool IsDynamic => Type == eProfType.ASDynamicProf;

        public double GetGeometricalData(eCommonData what) => _data.TryGetValue(what, out double v) ? v : 0.0;

        /// <summary>The section's box around its system point (y across, z up).</summary>
        public void GetGeomExtents(out Point3d min, out Point3d max)
        {
            min = new Point3d(0, -GetGeometricalData(eCommonData.kLeft), -GetGeometricalData(eCommonData.kBottom));
            max = new Point3d(0, GetGeometricalData(eCommonData.kRight), GetGeometricalData(eCommonData.kTop));
        }

        /// <summary>The offset of a reference axis from the section's system point.</summary>
        public void GetRefOffset(eRefAxis axis, out Vector3d offset)
        {
            double y = 0, z = 0;
            string name = axis.ToString();
            if (name.Contains("Left")) y = GetGeometricalData(eCommonData.kLeft);
            if (name.Contains("Right")) y = -GetGeometricalData(eCommonData.kRight);
            if (name.Contains("Upper")) z = -GetGeometricalData(eCommonData.kTop);
            if (name.Contains("Lower")) z = GetGeometricalData(eCommonData.kBottom);
            offset = new Vector3d(0, y, z);
        }

        public void GetSectionClass(out string sectionClass, out string sectionName)
        {
            string[] parts = InternalName.Split(new[] { "#@§@#" }, StringSplitOptions.None);
            sectionClass = parts[0];
            sectionName = parts.Length > 1 ? parts[1] : string.Empty;
        }

        public DSTVValues GetDSTVValues() => new DSTVValues();

        /// <summary>Writes the section: name, kind, height, width.</summary>
        public void SaveTo(MemoryStream ms)
        {
            using (BinaryWriter writer = new BinaryWriter(ms, Encoding.UTF8, true))
            {
                writer.Write(InternalName);
                writer.Write((int)Type);
                writer.Write(GetGeometricalData(eCommonData.kHeight));
                writer.Write(GetGeometricalData(eCommonData.kWidth));
            }
        }

        public static ProfileType LoadFrom(MemoryStream ms, out int bytesRead)
        {
            long start = ms.Position;
            using (BinaryReader reader = new BinaryReader(ms, Encoding.UTF8, true))
            {
                string name = reader.ReadString();
                eProfType type = (eProfType)reader.ReadInt32();
                double height = reader.ReadDouble();
                double width = reader.ReadDouble();
                bytesRead = (int)(ms.Position - start);
                return new ProfileType(name, type, height, width);
            }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The profiles known to the kernel, by name: those registered, and the steel sections of the
    /// profile tables the steel database ships, by internal name ("HEA#@§@#HEA200", the section also
    /// by its standard name, "HEA#@§@#HEA 200") or by standard name alone ("HEA 200"). An unknown
    /// name has none.
    /// </summary>
    public static class ProfilesManager
    {
        private static readonly Dictionary<string, ProfileType> s_profiles = new Dictionary<string, ProfileType>();

        public static ProfileType GetProfileType(ProfileName name)
        {
            if (name == null)
                return null;
            if (!s_profiles.TryGetValue(name.FullName, out ProfileType profile) && (profile = FromTables(name.FullName)) != null)
                s_profiles[name.FullName] = profile;
            return profile;
        }

        /// <summary>The section of the profile tables with the name, under its internal name; null when none has it.</summary>
        private static ProfileType FromTables(string name)
        {
            AstorProfiles tables = AstorProfiles.Instance;
            string[] parts = name.Split(new[] { "#@§@#" }, StringSplitOptions.None);
            DataTable classes = tables.getProfileMasterTable();
            foreach (DataRow sectionClass in classes == null ? new DataRow[0] : classes.Select())
            {
                string classKey = sectionClass["TypeNameText"].ToString(), table = sectionClass["TableName"].ToString();
                if (parts.Length == 2 && classKey != parts[0])
                    continue;
                string section = (parts.Length == 2 ? parts[1] : name).Replace("'", "''");
                DataRow row = tables.getSectionsTable(table)?.Select("SectionName = '" + section + "' OR StandardName = '" + section + "'").FirstOrDefault();
                if (row != null)
                    return new ProfileType(classKey + "#@§@#" + row["SectionName"], ProfileType.eProfType.ASStandardProf, Convert.ToDouble(row["h = Height"]), Convert.ToDouble(row["b = Width"]))
                    {
                        Area = Convert.ToDouble(row["A = Sectional Area"]),
                    };
            }
            return null;
        }

        public static void RegisterDynamic(ProfileType profile)
        {
            if (profile != null)
                s_profiles[profile.InternalName] = profile;
        }
    }
}

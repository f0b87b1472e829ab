using System;
using System.Linq;

using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.Revit.DB;
using RvtASGeomConversions;

namespace RvtDwgAddon.FamilyProfile
{
    /// <summary>
    /// Makes the steel model's beam of a Revit framing element from its object data, and keeps it
    /// up to date: section, system line, reference axis offsets and cut-backs.
    /// </summary>
    internal static class ASCreator
    {
        private const string SectionSeparator = "#@§@#";

        /// <summary>
        /// The section of the element: the steel section "class#@§@#size" when the catalogue has it;
        /// otherwise (concrete members, unknown sections) a dynamic section of the family type's
        /// width and height, registered under the type's name.
        /// </summary>
        internal static ProfileType GetProfType(Document doc, Element element, string asClass, string asSize)
        {
            string name = string.IsNullOrEmpty(asSize) ? asClass : asClass + SectionSeparator + asSize;
            ProfileType profile = string.IsNullOrEmpty(name) ? null : ProfilesManager.GetProfileType(new ProfileName(name));
            if (profile != null)
                return profile;

            Element type = doc.GetElement(element.GetTypeId());
            double width = Dimension(type, "b", "Width"), height = Dimension(type, "h", "Height");
            if (width <= 0 || height <= 0)
                return null;
            string dynamicName = string.IsNullOrEmpty(name) ? (type?.Name ?? element.Id.ToString()) : name;
            profile = new ProfileType(dynamicName, ProfileType.eProfType.ASDynamicProf, height.ScaleToMM(), width.ScaleToMM());
            ProfilesManager.RegisterDynamic(profile);
            return profile;
        }

        private static double Dimension(Element type, params string[] names)
        {
            Parameter parameter = type == null ? null : names.Select(n => type.LookupParameter(n)).FirstOrDefault(p => p != null);
            return parameter != null ? parameter.AsDouble() : 0.0;
        }

        /// <summary>A new steel beam from the data, written to the steel model; its id (null when it cannot be made).</summary>
        internal static ObjectId Create(Document doc, BeamData data)
        {
            if (data == null || data.ProfType == null)
                return new ObjectId();
            StraightBeam beam = new StraightBeam(data.ProfType.InternalName, data.StartPoint, data.EndPoint, data.Normal);
            Apply(beam, data);
            beam.WriteToDb();
            return beam.GetObjectId();
        }

        /// <summary>The beam follows the data: system line, offsets and cut-backs.</summary>
        internal static void Update(Document doc, ObjectData objectData, Beam beam)
        {
            BeamData data = objectData as BeamData;
            if (data == null || beam == null)
                return;
            beam.SetSysStart(data.StartPoint);
            beam.SetSysEnd(data.EndPoint);
            Apply(beam, data);
        }

        private static void Apply(Beam beam, BeamData data)
        {
            beam.Offsets = new Vector2d(data.OffsetOnY, data.OffsetOnZ);
            beam.SetLengthOffset(data.StartCutBack, data.EndCutBack);
        }
    }
}

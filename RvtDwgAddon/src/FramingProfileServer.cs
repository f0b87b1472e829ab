/*
 * Checks, for Revit's framing profile service, whether a framing element carries usable beam
 * section data. FramingProfileUpdate looks up the element, reads its object data and rejects
 * non-beam or incomplete entries. The other methods name the server and tie it to the built-in
 * service.
 */
using System;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.ExternalService;

namespace RvtDwgAddon
{
    class FramingProfileServer : IFramingProfileServer
    {
        public bool FramingProfileUpdate(FramingProfileServiceData data)
        {
            // Invalid input fails without setting ErrorCode, so the caller sees only the false
            // result.
            if (data == null || data.Document == null || data.FramingElementId == ElementId.InvalidElementId)
            {
                return false;
            }

            Element element = data.Document.GetElement(data.FramingElementId);
            // Elements that are missing or are not family instances skip every check and count as
            // success.
            if (element != null && element is FamilyInstance)
            {
                FamilyInstance fi = (FamilyInstance)element;
                FamilyProfile.ObjectData od = fi.GetObjectData(data.Document);

                if (od == null || od.ObjectType != FamilyProfile.ObjectData.StructuralObjectType.Beam)
                {
                    data.ErrorCode = 1; // Default is 0 for success, 1 for missing data
                    return false;
                }     

                FamilyProfile.BeamData beamData = od as FamilyProfile.BeamData;
                // A beam needs both a section class and a section size; an empty value in either
                // fails.
                if (String.IsNullOrEmpty(beamData.SectionClass) ||
                     String.IsNullOrEmpty(beamData.SectionSize))
                {
                    data.ErrorCode = 1; // Default is 0 for success, 1 for missing data
                    return false;
                }
            }

            return true;
        }

        public string GetDescription()
        {
            return "FramingProfileServer";
        }

        public string GetName()
        {
            return "FramingProfileServer";
        }

        public Guid GetServerId()
        {
            return m_serverGuid;
        }

        public ExternalServiceId GetServiceId()
        {
            return ExternalServices.BuiltInExternalServices.FramingProfileService;
        }

        public string GetVendorId()
        {
            return "ADSK";
        }

        /// <summary>
        /// Fixed identifier that GetServerId returns on every call.
        /// </summary>
        private Guid m_serverGuid = new Guid("54E490CD-8809-4DBB-84DD-DC0BC6CB1712");
    }
}

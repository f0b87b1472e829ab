/*
 * Builds the BeamData record for a Revit column instance in the same way as the beam version. The
 * constructor does all the work and GetObjectData returns the result, or null when the element or
 * document was null. The section class and size come from the catalog mapping or the family and
 * type names for steel, or from the concrete width and height. Placement uses the definition
 * data's center curve when available, and otherwise the column's end points. In both paths
 * IsColumn is set, the Y and Z offsets are zero and the reference axis is a fixed value.
 */
using System;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Structure.StructuralSections;
using Autodesk.Revit.DB.Steel;
using RvtASGeomConversions;
using DBS = Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;

namespace RvtDwgAddon.FamilyProfile
{
    internal class RevitColumnProfileData : IFamilyProfileDataProvider
    {
        #region Private members
        private BeamData _data;
        #endregion

        public RevitColumnProfileData(FamilyInstance element, Document doc, double optAngle)
        {
            if (element == null || doc == null)
            {
                return;
            }

            //check if concrete
            var isConcrete = element.IsConcreteColumn();

            var asClass = string.Empty;
            var asSize = string.Empty;

            // Steel sections use the catalog class and size when the catalog assignment resolves,
            // and fall back to the family and type names. Concrete sections become R followed by
            // width x height.
            if (!isConcrete)
            {
                // construct section class and size
                bool isCatalogFamily = false;
                Parameter p = element.Symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_CATALOG_ASSIGNMENT);
                if (p != null && !String.IsNullOrEmpty(p.AsString()))
                {
                    isCatalogFamily = DBS.AstorProfiles.Instance.GetASProfile(element.Symbol.Family.StructuralFamilyNameKey, p.AsString(), out asClass, out asSize);
                }
                if (!isCatalogFamily)
                {
                    asClass = element.Symbol.FamilyName;
                    asSize = element.Symbol.Name;
                }

                _data = new BeamData();
                _data.ProfType = ASCreator.GetProfType(doc, element, asClass, asSize);
                // For steel, class and size are joined with a fixed separator; for concrete they
                // are concatenated directly, e.g. R with 0.98x1.64 gives R0.98x1.64.
                _data.FullSectionName = asClass + "#@§@#" + asSize;
                ElementId matId;
                _data.Material = HelperMethods.GetMaterial(element, doc, true, out matId);
                _data.ObjectType = ObjectData.StructuralObjectType.Beam;
            }
            else
            {
                // construct section class and size
                double width, height;
                HelperMethods.GetConcreteSectionInformation(element, out width, out height);
                asClass = "R";
                asSize = width.ToString() + "x" + height.ToString();

                _data = new BeamData();
                _data.ProfType = ASCreator.GetProfType(doc, element, asClass, asSize);
                _data.FullSectionName = asClass + asSize;
                ElementId matId;
                _data.Material = HelperMethods.GetMaterial(element, doc, false, out matId);
                _data.ObjectType = ObjectData.StructuralObjectType.ConcreteBeam;
            }

            SteelElementProperties steelProps = SteelElementProperties.GetSteelElementProperties(element);
            if (steelProps != null)
            {
                _data.IsDetachedFromFamily = steelProps.IsDetachedFromFamily;
            }

            //concrete maybe is treated special (if not using dynamic section)
            _data.IsConcreteObject = ElementSelection.IsConcreteObject(element);

            // Unlike the beam, optAngle plays no part in this path: the normal comes from the
            // definition data and the reference axis is the fixed value 9.
            StructuralElementDefinitionData defData = UseDynamicProfiles.GetStructuralElementDefinitionData(doc, element.Id);
            if (defData != null)
            {

                _data.IsMirrored = defData.IsMirrored;
                _data.Normal = defData.Normal.ToVector();
                _data.RefAxis = 9; // customized ASCreator.RefAxis

                // The end points come from the center curve, and the offsets are held at zero.
                _data.StartPoint = defData.CenterCurve.GetEndPoint(0).ToPoint().ScaleToMM();
                _data.EndPoint = defData.CenterCurve.GetEndPoint(1).ToPoint().ScaleToMM();

                _data.OffsetOnY = 0;
                _data.OffsetOnZ = 0;

                _data.IsColumn = true;
                _data.StartCutBack = (defData.StartShortening).ScaleToMM();
                _data.EndCutBack = (defData.EndShortening).ScaleToMM();

                _data.SectionClass = asClass;
                _data.SectionSize = asSize;
            }
            else
            {
                XYZ startPoint, endPoint;
                HelperMethods.GetEndPoints(element, doc, out startPoint, out endPoint);

                double cutBack1 = 0;
                double cutBack2 = 0;

                // Only slanted columns read cutbacks; other columns keep zero at both ends.
                if (element.IsSlantedColumn)
                {
                    // from end to start
                    // Base (or Bottom) Cutback
                    Parameter par = element.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_END_EXTENSION);
                    // The end extension feeds StartCutBack and the base extension feeds
                    // EndCutBack. Neither value is negated, unlike the beam's extensions.
                    cutBack1 = ParameterUtils.GetParameterValue<double>(par); // in feet
                    // Top Cutback
                    par = element.get_Parameter(BuiltInParameter.STRUCTURAL_COLUMN_BASE_EXTENSION);
                    cutBack2 = ParameterUtils.GetParameterValue<double>(par); // in feet
                }
                // rotate the normal
                _data.IsMirrored = element.Mirrored;
                // The normal is derived from optAngle converted to radians, so in this path the
                // column's rotation reaches the Advance Steel side through the normal, while the
                // reference axis stays the fixed value 4.
                _data.Normal = (HelperMethods.GetNormalFromAngle(element, doc, GeometryConversion.ToRadians(optAngle))).ToVector();
                _data.RefAxis = 4; // customized ASCreator.RefAxis

                _data.StartPoint = startPoint.ToPoint().ScaleToMM();
                _data.EndPoint = endPoint.ToPoint().ScaleToMM();

                _data.OffsetOnY = 0;
                _data.OffsetOnZ = 0;

                _data.IsColumn = true;
                _data.StartCutBack = cutBack1.ScaleToMM();
                _data.EndCutBack = cutBack2.ScaleToMM();

                _data.SectionClass = asClass;
                _data.SectionSize = asSize;
            }
        }

        public ObjectData GetObjectData()
        {
            return _data;
        }
    }
}

/*
 * Builds the BeamData record that describes one Revit framing instance for the Advance Steel side,
 * with the constructor doing all the work and GetObjectData only handing back the result. It first
 * derives a section class and size, either from the catalog mapping or from the family and type
 * names for steel, or from the concrete width and height. It then sets the profile type, material
 * and object type. Placement comes from the structural element definition data when it exists, and
 * otherwise from the instance's location and justification parameters, with lengths converted by
 * ScaleToMM. Only the parameter path calls ApplyJustificationOffsets, which must run after
 * OffsetOnY and OffsetOnZ are filled because it adds to them.
 */
using System;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Structure.StructuralSections;
using Autodesk.Revit.DB.Steel;
using RvtASGeomConversions;
using DBS = Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;

namespace RvtDwgAddon.FamilyProfile
{
    /// <summary>
    /// Implements IFamilyProfileDataProvider, so callers reach the beam description only through
    /// GetObjectData.
    /// </summary>
    internal class RevitBeamProfileData : IFamilyProfileDataProvider
    {
        #region Private members
        /// <summary>
        /// The constructor fills this once. It stays null when the element or document is null, so
        /// GetObjectData then returns null.
        /// </summary>
        private BeamData _data;
        #endregion

        public RevitBeamProfileData(FamilyInstance element, Document doc, double optAngle)
        {
            if (element == null || doc == null)
            {
                return;
            }

            //check if concrete
            var isConcrete = element.IsConcreteBeam();

            var asClass = string.Empty;
            var asSize = string.Empty;

            if (!isConcrete)
            {
                // construct section class and size
                bool isCatalogFamily = false;
                Parameter p = element.Symbol.get_Parameter(BuiltInParameter.STEEL_ELEM_CATALOG_ASSIGNMENT);
                // The catalog lookup is tried only when the type carries a non-empty catalog
                // assignment. If the lookup fails or is skipped, the family and type names serve
                // as class and size.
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
                // Class and size are joined with a fixed separator. ApplyJustificationOffsets
                // later looks up the Advance Steel profile by this full name.
                _data.FullSectionName = asClass + "#@§@#" + asSize;
                ElementId matId;
                // Steel passes true here and the concrete branch passes false. The material id
                // returned through the out value is not used.
                _data.Material = HelperMethods.GetMaterial(element, doc, true, out matId);
                _data.ObjectType = ObjectData.StructuralObjectType.Beam;
            }
            else
            {
                // construct section class and size
                double width, height;
                HelperMethods.GetConcreteSectionInformation(element, out width, out height);
                asClass = "R";
                // Width and height use the default ToString, so for example 0.98 and 1.64 give the
                // size 0.98x1.64 and, below, the full name R0.98x1.64 with no separator.
                asSize = width.ToString() + "x" + height.ToString();
                _data = new BeamData();
                _data.ProfType = ASCreator.GetProfType(doc, element, asClass, asSize);
                _data.FullSectionName = asClass + asSize;
                ElementId matId;
                _data.Material = HelperMethods.GetMaterial(element, doc, false, out matId);
                _data.ObjectType = ObjectData.StructuralObjectType.ConcreteBeam;
            }

            // Detachment is copied only when steel properties exist for the element; otherwise the
            // field keeps its default.
            SteelElementProperties steelProps = SteelElementProperties.GetSteelElementProperties(element);
            if (steelProps != null)
            {
                _data.IsDetachedFromFamily = steelProps.IsDetachedFromFamily;
            }

            //concrete maybe is treated special (if not using dynamic section)
            _data.IsConcreteObject = ElementSelection.IsConcreteObject(element);

            // When available, the definition data already holds the curve, justifications, offsets
            // and shortenings, so the parameter reads in the else branch serve only as the
            // fallback.
            StructuralElementDefinitionData defData = UseDynamicProfiles.GetStructuralElementDefinitionData(doc, element.Id);
            if (defData != null)
            {
                GeomRefAxis rAxis = HelperMethods.ConvertToGeomRefAxis(defData.IsMirrored, defData.YJust, defData.ZJust);
                // The reference axis is rotated only when optAngle is 90, 180 or 270 within
                // 0.0001. Any other angle, such as 45, leaves the axis as derived from mirroring
                // and justification.
                if (HelperMethods.ISEQUAL(optAngle, 90, 0.0001) || HelperMethods.ISEQUAL(optAngle, 180, 0.0001) ||
                    HelperMethods.ISEQUAL(optAngle, 270, 0.0001))
                {
                    HelperMethods.RotateReferenceAxis(optAngle, ref rAxis);
                }

                _data.IsMirrored = defData.IsMirrored;
                _data.Normal = defData.Normal.ToVector();
                _data.RefAxis = (int)rAxis;

                // Curve end points 0 and 1 become start and end, converted to Advance Steel points
                // and scaled to millimetres.
                _data.StartPoint = defData.Curve.GetEndPoint(0).ToPoint().ScaleToMM();
                _data.EndPoint = defData.Curve.GetEndPoint(1).ToPoint().ScaleToMM();

                _data.OffsetOnY = (defData.YOffset).ScaleToMM();
                _data.OffsetOnZ = (defData.ZOffset).ScaleToMM();

                _data.IsColumn = false;
                // Shortening values map straight to the cutbacks at each end.
                _data.StartCutBack = (defData.StartShortening).ScaleToMM();
                _data.EndCutBack = (defData.EndShortening).ScaleToMM();

                _data.SectionClass = asClass;
                _data.SectionSize = asSize;
            }
            else
            {
                XYZ startPoint, endPoint;
                HelperMethods.GetEndPoints(element, doc, out startPoint, out endPoint);

                double startCutBack = 0;
                double endCutBack = 0;

                // An extension lengthens the beam while a cutback shortens it, so the value is
                // negated: an extension of 0.5 gives a cutback of -0.5 before scaling. A read-only
                // extension parameter leaves that cutback at zero.
                Parameter par = element.get_Parameter(BuiltInParameter.START_EXTENSION);
                if (!par.IsReadOnly)
                {
                    startCutBack = -ParameterUtils.GetParameterValue<double>(par);
                }

                par = element.get_Parameter(BuiltInParameter.END_EXTENSION);
                if (!par.IsReadOnly)
                {
                    endCutBack = -ParameterUtils.GetParameterValue<double>(par);
                }

                par = element.get_Parameter(BuiltInParameter.YZ_JUSTIFICATION);
                YZJustificationOption justAxes = (YZJustificationOption)ParameterUtils.GetParameterValue<int>(par);

                double offsetOnY = 0;
                double offsetOnZ = 0;
                YJustification yJust;
                ZJustification zJust;
                // With independent justification, the start-end parameters are read. Otherwise the
                // shared Y and Z justification and offset parameters apply to the whole beam.
                if (justAxes == YZJustificationOption.Independent)
                {
                    par = element.get_Parameter(BuiltInParameter.START_Y_JUSTIFICATION);
                    yJust = (YJustification)ParameterUtils.GetParameterValue<int>(par);

                    par = element.get_Parameter(BuiltInParameter.START_Z_JUSTIFICATION);
                    zJust = (ZJustification)ParameterUtils.GetParameterValue<int>(par);

                    par = element.get_Parameter(BuiltInParameter.START_Y_OFFSET_VALUE);  // in feet
                    offsetOnY = ParameterUtils.GetParameterValue<double>(par);

                    par = element.get_Parameter(BuiltInParameter.START_Z_OFFSET_VALUE);  // in feet
                    offsetOnZ = ParameterUtils.GetParameterValue<double>(par);
                }
                else
                {
                    par = element.get_Parameter(BuiltInParameter.Y_JUSTIFICATION);
                    yJust = (YJustification)ParameterUtils.GetParameterValue<int>(par);

                    par = element.get_Parameter(BuiltInParameter.Z_JUSTIFICATION);
                    zJust = (ZJustification)ParameterUtils.GetParameterValue<int>(par);

                    par = element.get_Parameter(BuiltInParameter.Y_OFFSET_VALUE);  // in feet
                    offsetOnY = ParameterUtils.GetParameterValue<double>(par);

                    par = element.get_Parameter(BuiltInParameter.Z_OFFSET_VALUE);  // in feet
                    offsetOnZ = ParameterUtils.GetParameterValue<double>(par);
                }

                // Only the Y offset changes sign before conversion; the Z offset is used as read.
                offsetOnY *= -1;

                GeomRefAxis rAxis = HelperMethods.ConvertToGeomRefAxis(element.Mirrored, yJust, zJust);
                if (HelperMethods.ISEQUAL(optAngle, 90, 0.0001) || HelperMethods.ISEQUAL(optAngle, 180, 0.0001) ||
                    HelperMethods.ISEQUAL(optAngle, 270, 0.0001))
                {
                    HelperMethods.RotateReferenceAxis(optAngle, ref rAxis);
                }

                _data.IsMirrored = element.Mirrored;
                // rotate the normal
                _data.Normal = (HelperMethods.GetNormalFromAngle(element, doc, GeometryConversion.ToRadians(optAngle))).ToVector();

                _data.RefAxis = (int)rAxis;

                _data.StartPoint = startPoint.ToPoint().ScaleToMM();
                _data.EndPoint = endPoint.ToPoint().ScaleToMM();

                _data.OffsetOnY = offsetOnY.ScaleToMM();
                _data.OffsetOnZ = offsetOnZ.ScaleToMM();

                _data.IsColumn = false;
                _data.StartCutBack = startCutBack.ScaleToMM();
                _data.EndCutBack = endCutBack.ScaleToMM();

                _data.SectionClass = asClass;
                _data.SectionSize = asSize;

                // This runs last because it adjusts the offsets already stored in _data.
                ApplyJustificationOffsets(yJust, zJust);
            }
        }

        public ObjectData GetObjectData()
        {
            return _data;
        }

        /// <summary>
        /// Shifts a stored offset only when exactly one of the two justifications is center, using
        /// the Advance Steel profile found by FullSectionName. ASESProf profiles, and names that
        /// resolve to no profile, are left unchanged.
        /// </summary>
        private void ApplyJustificationOffsets(YJustification yJust, ZJustification zJust)
        {
            /*
             * Apply offset if only one of the justifications is different from center so the other parts are aligned correctly
             */
            if ((yJust == YJustification.Center && zJust != ZJustification.Center) ||
                (zJust == ZJustification.Center && yJust != YJustification.Center))
            {
                var asProfType = ProfilesManager.GetProfileType(new ProfileName(_data.FullSectionName));

                if (asProfType != null && asProfType.Type != ProfileType.eProfType.ASESProf)
                {
                    Vector3d vecOffset;
                    Point3d lowerLeftp;
                    Point3d upperRightp;
                    asProfType.GetRefOffset(ProfileType.eRefAxis.kAuxOrig, out vecOffset);
                    asProfType.GetGeomExtents(out lowerLeftp, out upperRightp);

                    // The shift is half the extent along an axis minus the reference offset on
                    // that axis. For example, extents from x -50 to 50 and a reference offset x of
                    // 10 give 100 / 2 - 10 = 40.
                    double offsetOnY = (upperRightp.x - lowerLeftp.x) / 2 - vecOffset.x;
                    double offsetOnZ = (upperRightp.y - lowerLeftp.y) / 2 - vecOffset.y;

                    if (yJust == YJustification.Center && zJust != ZJustification.Center)
                    {
                        // For a mirrored beam, the Y shift is applied in the opposite direction.
                        if (_data.IsMirrored)
                            _data.OffsetOnY -= offsetOnY;
                        else
                            _data.OffsetOnY += offsetOnY;
                    }
                    else if (zJust == ZJustification.Center && yJust != YJustification.Center)
                    {
                        // The Z shift has no mirrored case.
                        _data.OffsetOnZ += offsetOnZ;
                    }
                }
            }
        }
    }
}

/*
 * Turns an Advance Steel beam into a Revit structural element, either by creating a new element or
 * by rewriting an existing family instance. Creation makes a steel proxy element when the beam is
 * driven by a user auto construction object. Otherwise it gets or creates a family symbol through
 * SymbolsManager, activates it and places a family instance. Creating and updating run the same
 * sequence: read the beam's start coordinate system and end points, order column ends bottom to
 * top, convert to feet, build a line or arc, and assign levels. They then set the bend angle,
 * justifications with offsets, mirroring and structural usage. The angle and mirror state are
 * computed against the BeamData that GetObjectData reports for the placed element, so they can
 * only be set after placement and after any regeneration.
 */
namespace RvtDwgAddon.FamilyProfile
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Autodesk.AdvanceSteel.CADAccess;
    using Autodesk.AdvanceSteel.CADLink.Database;
    using Autodesk.AdvanceSteel.ConstructionTypes;
    using Autodesk.AdvanceSteel.Geometry;
    using Autodesk.AdvanceSteel.Modelling;
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Structure;

    using RvtASGeomConversions;

    using Beam = Autodesk.AdvanceSteel.Modelling.Beam;
    using Curve = Autodesk.Revit.DB.Curve;
    using Level = Autodesk.Revit.DB.Level;
    using Point3d = Autodesk.AdvanceSteel.Geometry.Point3d;
    using Tol = Autodesk.AdvanceSteel.Geometry.Tol;
    using Vector3d = Autodesk.AdvanceSteel.Geometry.Vector3d;
    using Element = Autodesk.Revit.DB.Element;
    using Line = Autodesk.Revit.DB.Line;

    /// <summary>
    /// This class contains methods for creation of Revit elements
    /// </summary>
    internal static class RvtCreator
    {
        /// <summary>
        /// Creates an instance of Revit element by the given beam
        /// </summary>
        /// <param name="doc">Revit document</param>
        /// <param name="beam">Advance beam</param>
        /// <returns> New instance of an element </returns>
        internal static Autodesk.Revit.DB.Element CreateBeam(Autodesk.Revit.DB.Document doc, Beam beam)
        {
            // Stays null when no proxy is made and the symbol lookup yields nothing that is a
            // FamilySymbol, so callers get null back in that case.
            Autodesk.Revit.DB.Element element = null;

            // A proxy is used only when a driving passive construction object exists and it is a
            // UserAutoConstructionObject; every other beam takes the family-symbol path.
            bool createSteelProxyElement = beam.HasDrivingPassiveConstructionObject
                                           && beam.DrivingPassiveConstructionObject is UserAutoConstructionObject;

            if (createSteelProxyElement)
            {
                // The proxy is created with the Beam geometry type; no curve, level or parameter
                // is set on it here.
                element = Autodesk.Revit.DB.Steel.SteelProxyElement.Create(doc, Autodesk.Revit.DB.Steel.GeomObjectType.Beam);
            }
            else
            {
                var symbolElement = SymbolsManager.GetOrCreateSymbol(doc, beam);
                // The type check also rejects non-null symbol elements of other types, which leave
                // element null.
                if (symbolElement != null && symbolElement is FamilySymbol)
                {
                    FamilySymbol symbol = symbolElement as FamilySymbol;
                    // An inactive symbol is activated before an instance is placed from it.
                    if (!symbol.IsActive)
                    {
                        symbol.Activate();
                    }

                    element = CreateFamilyInstance(beam, doc, symbol);
                }
            }

            return element;
        }

        /// <summary>
        /// Updates Revit element by the given beam
        /// </summary>
        /// <param name="doc"> Revit document </param>
        /// <param name="element"> Revit element </param>
        /// <param name="beam">Advance beam</param>
        /// <param name="symbolId">Revit symbol Id</param>
        internal static void UpdateBeam(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.FamilyInstance element, Beam beam, out ElementId symbolId)
        {
            // Set first so that every early return reports InvalidElementId.
            symbolId = ElementId.InvalidElementId;

            if (doc == null || element == null || beam == null)
            {
                return;
            }

            // The symbol is fetched or created for the beam's current profile, but the instance's
            // type is not changed here; only the symbol's id goes back through symbolId.
            var symbolElement = SymbolsManager.GetOrCreateSymbol(doc, beam);
            if (symbolElement != null && symbolElement is FamilySymbol)
            {
                symbolId = symbolElement.Id;
                // The existing instance is rewritten only when a FamilySymbol was obtained.
                UpdateFamilyInstance(beam, doc, element);
            }
        }

        /// <summary>
        /// Create new FamilyInstance
        /// </summary>
        /// <param name="beam"> AdvanceSteel beam </param>
        /// <param name="doc"> Revit document </param>
        /// <param name="symbol"> FamilySymbol </param>
        /// <returns>New instance of an element</returns>
        private static FamilyInstance CreateFamilyInstance(Beam beam, Document doc, FamilySymbol symbol)
        {
            // A beam is treated as a column when its Role string contains "Column"; the match is
            // case-sensitive.
            bool isColumn = beam.Role.Contains("Column");
            bool isMirrored = beam.IsCrossSectionMirrored;
            Point3d startPoint = beam.GetPointAtStart();
            Point3d endPoint = beam.GetPointAtEnd();

            Point3d beamOrigin;
            Vector3d xDir;
            Vector3d yDir;
            Vector3d normalVector;
            // Of this coordinate system, only xDir and normalVector are used later, for the bend
            // angle and the mirror plane.
            beam.PhysCSStart.GetCoordSystem(out beamOrigin, out xDir, out yDir, out normalVector);

            double startOffset = 0;
            double endOffset = 0;
            beam.GetLengthOffset(out startOffset, out endOffset);

            XYZ rvtStartPoint;
            XYZ rvtEndPoint;
            YJustification yJustification;
            ZJustification zJustification;
            Curve curve;
            Level level;
            FamilyInstance element;

            if (isColumn)
            {
                Vector3d dummy;
                // For columns, the end points are replaced by the origins of the physical
                // coordinate systems at each end; the single dummy variable absorbs the three
                // unwanted axes.
                beam.PhysCSStart.GetCoordSystem(out startPoint, out dummy, out dummy, out dummy);
                beam.PhysCSEnd.GetCoordSystem(out endPoint, out dummy, out dummy, out dummy);
                // Columns are ordered bottom to top. When the start lies higher, the points and
                // length offsets are swapped together and the mirror flag is inverted to account
                // for the reversed direction. Example: start z 3000, end z 0 becomes start z 0,
                // end z 3000, and a false flag becomes true.
                if (startPoint.z > endPoint.z)
                {
                    isMirrored = !isMirrored;
                    HelperMethods.SwapValues(ref startOffset, ref endOffset);
                    HelperMethods.SwapValues(ref startPoint, ref endPoint);
                }
            }

            // Advance Steel coordinates are scaled to feet before conversion to XYZ, because the
            // Revit API works in feet internally.
            rvtStartPoint = startPoint.ScaleToFeet().ToXYZ();
            rvtEndPoint = endPoint.ScaleToFeet().ToXYZ();
            // Justifications come from the flag after any column swap, so a swapped column gets
            // justifications for the inverted mirror state.
            HelperMethods.ConvertRefAxis2Justification(isMirrored, (GeomRefAxis)beam.RefAxis, out yJustification, out zJustification);
            curve = null;
            if (beam is BentBeam || beam is ConcreteBentBeam)
            {
                // Bent beams, steel or concrete, get an arc through the two ends with the beam's
                // CenterPoint passed as the third point.
                curve = Arc.Create(rvtStartPoint, rvtEndPoint, beam.CenterPoint.ScaleToFeet().ToXYZ());
            }
            else
            {
                // Line.CreateBound throws when the ends are closer than Revit's short-curve
                // tolerance.
                curve = Line.CreateBound(rvtStartPoint, rvtEndPoint);
            }

            // The first level returned by the helper is used for placement; with no level in the
            // model this is null.
            level = doc.GetElementsFromModel<Level>().FirstOrDefault();
            element = null;
            if (isColumn)
            {
                // Columns are placed at the start point and then switched to end-point slanted
                // mode. This lets their location be driven by a curve, and the full line or arc is
                // assigned only if the location then is a LocationCurve.
                element = doc.Create.NewFamilyInstance(rvtStartPoint, symbol, level, StructuralType.Column);
                var param = element.get_Parameter(BuiltInParameter.SLANTED_COLUMN_TYPE_PARAM);
                param.SetParameterValue((int)SlantedOrVerticalColumnType.CT_EndPoint);
                if (element.Location != null && element.Location is LocationCurve && curve != null)
                {
                    (element.Location as LocationCurve).Curve = curve;
                }

                SetStructuralColumnLevels(element, rvtStartPoint, rvtEndPoint);
            }
            else
            {
                // Framing is placed directly along the curve.
                element = doc.Create.NewFamilyInstance(curve, symbol, level, StructuralType.Beam);
                SetStructuralFramingLevels(element, rvtStartPoint, rvtEndPoint);
            }

            // For profiles that SymbolsManager reports as dynamic, the document is regenerated so
            // that the element is up to date before its data is read below.
            if (SymbolsManager.IsPSDynamic(beam.GetProfType().Type))
            {
                doc.Regenerate();
            }

            // adjust to Beam's material before making other modifications
            ElementId materialId = Autodesk.Revit.DB.Steel.SteelElementProperties.GetRevitMaterialId(doc, beam.Material);
            // When the beam's material has no Revit counterpart, the external model callback
            // supplies a default beam material instead.
            if (materialId == ElementId.InvalidElementId)
            {
                materialId = SteelModelManager.Instance.ExtModelCallback.GetDefaultMaterialId(
                    doc,
                    Autodesk.Revit.DB.Steel.GeomObjectType.Beam);
            }

            Parameter param2 = element.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);
            param2.SetParameterValue(materialId);

            double angle = 0;
            // If the object data is not BeamData, the angle stays 0, the mirror flag keeps its
            // earlier value, and a warning about fabrication data is posted on the element.
            BeamData data = element.GetObjectData(doc) as BeamData;
            if (data != null)
            {
                // The bend angle is the angle from the beam's start normal to the normal Revit
                // reports, measured around the negated x direction.
                angle = normalVector.GetAngleTo(data.Normal, xDir.Negate());
                // XOR means mirroring is applied only when the beam's state differs from the
                // element's. For example, beam mirrored and element already mirrored gives false,
                // so nothing is flipped. This replaces the column-swap toggle set earlier.
                isMirrored = beam.IsCrossSectionMirrored ^ data.IsMirrored;
            }
            else
            {
                RvtExtWarnings.PostWarning(doc, element.Id, RvtExtWarnings.FabricationDataMayBeIncorrect);
            }

            // Angles within 1e-5 of a full turn either way are snapped to 0. For example, 6.28318
            // exceeds 2π − 1e-5 ≈ 6.2831753 and becomes 0.
            var twoPI = 2 * Math.PI;
            if (angle > (twoPI - 1E-05))
            {
                angle = 0;
            }
            else if (angle < (-twoPI + 1E-05))
            {
                angle = 0;
            }

            // Rotation comes first and justification second. Mirroring comes last, and for columns
            // it moves the whole element about a plane through the start point.
            SetAngle(rvtStartPoint, rvtEndPoint, element, angle);
            // The beam's x offset is negated and written as the Y offset, and its y offset is
            // written unchanged as the Z offset, both in feet.
            SetJustifications(element, yJustification, zJustification, beam.Offsets.x.ScaleToFeet() * -1, beam.Offsets.y.ScaleToFeet());
            SetMirror(doc, isMirrored, rvtStartPoint, rvtEndPoint, element, normalVector);

            // Structural usage is written last from the beam's StructuralMember value.
            Parameter param3 = element.get_Parameter(BuiltInParameter.INSTANCE_STRUCT_USAGE_PARAM);
            param3.SetParameterValue(beam.StructuralMember);

            return element;
        }

        /// <summary>
        /// Updates the given instance of the element by the given beam
        /// </summary>
        /// <param name="beam"> Advance Steel beam </param>
        /// <param name="doc"> Revit document </param>
        /// <param name="element"> family instance </param>
        private static void UpdateFamilyInstance(Beam beam, Document doc, FamilyInstance element)
        {
            // Preparation repeats CreateFamilyInstance step for step; keep both in step so created
            // and updated elements end up with the same geometry.
            bool isColumn = beam.Role.Contains("Column");
            bool isMirrored = beam.IsCrossSectionMirrored;
            Point3d startPoint = beam.GetPointAtStart();
            Point3d endPoint = beam.GetPointAtEnd();

            Point3d beamOrigin;
            Vector3d xDir;
            Vector3d yDir;
            Vector3d normalVector;
            beam.PhysCSStart.GetCoordSystem(out beamOrigin, out xDir, out yDir, out normalVector);

            double startOffset = 0;
            double endOffset = 0;
            beam.GetLengthOffset(out startOffset, out endOffset);

            XYZ rvtStartPoint;
            XYZ rvtEndPoint;
            YJustification yJustification;
            ZJustification zJustification;
            Curve curve;

            if (isColumn)
            {
                Vector3d dummy;
                beam.PhysCSStart.GetCoordSystem(out startPoint, out dummy, out dummy, out dummy);
                beam.PhysCSEnd.GetCoordSystem(out endPoint, out dummy, out dummy, out dummy);
                if (startPoint.z > endPoint.z)
                {
                    isMirrored = !isMirrored;
                    HelperMethods.SwapValues(ref startOffset, ref endOffset);
                    HelperMethods.SwapValues(ref startPoint, ref endPoint);
                }
            }

            rvtStartPoint = startPoint.ScaleToFeet().ToXYZ();
            rvtEndPoint = endPoint.ScaleToFeet().ToXYZ();
            HelperMethods.ConvertRefAxis2Justification(isMirrored, (GeomRefAxis)beam.RefAxis, out yJustification, out zJustification);
            curve = null;
            if (beam is BentBeam || beam is ConcreteBentBeam)
            {
                curve = Arc.Create(rvtStartPoint, rvtEndPoint, beam.CenterPoint.ScaleToFeet().ToXYZ());
            }
            else
            {
                curve = Line.CreateBound(rvtStartPoint, rvtEndPoint);
            }

            // Levels are assigned before the location curve is replaced.
            if (isColumn)
            {
                SetStructuralColumnLevels(element, rvtStartPoint, rvtEndPoint);
            }
            else
            {
                SetStructuralFramingLevels(element, rvtStartPoint, rvtEndPoint);
            }

            LocationCurve locCurve = element.Location as LocationCurve;

            // The freshly built line or arc replaces the existing location curve; the instance
            // keeps its current type.
            if (element.Location != null && element.Location is LocationCurve && curve != null)
            {
                (element.Location as LocationCurve).Curve = curve;
            }

            double angle = 0;
            BeamData data = element.GetObjectData(doc) as BeamData;
            if (data != null)
            {
                angle = normalVector.GetAngleTo(data.Normal, xDir.Negate());
                // Only for unfolded straight beams that are not columns and run upward along Z: x
                // within 1e-8 of parallel to Z and start below end. For these the angle is reduced
                // by π, so a computed π/2 becomes −π/2.
                if (beam is UnfoldedStraightBeam && !isColumn)
                {
                    bool isVertical = xDir.IsParallelTo(Vector3d.kZAxis, new Tol(1E-8, 1E-8)) && (rvtStartPoint.Z < rvtEndPoint.Z);
                    if (isVertical)
                    {
                        angle -= Math.PI;
                    }
                }

                // Same XOR rule as in creation; it overrides the column-swap toggle.
                isMirrored = beam.IsCrossSectionMirrored ^ data.IsMirrored;
            }
            else
            {
                RvtExtWarnings.PostWarning(doc, element.Id, RvtExtWarnings.FabricationDataMayBeIncorrect);
            }

            // Same near-full-turn snap to 0 as in creation.
            var twoPI = 2 * Math.PI;
            if (angle > (twoPI - 1E-05))
            {
                angle = 0;
            }
            else if (angle < (-twoPI + 1E-05))
            {
                angle = 0;
            }

            SetAngle(rvtStartPoint, rvtEndPoint, element, angle);
            SetJustifications(element, yJustification, zJustification, beam.Offsets.x.ScaleToFeet() * -1, beam.Offsets.y.ScaleToFeet());
            SetMirror(doc, isMirrored, rvtStartPoint, rvtEndPoint, element, normalVector);

            Parameter param3 = element.get_Parameter(BuiltInParameter.INSTANCE_STRUCT_USAGE_PARAM);
            param3.SetParameterValue(beam.StructuralMember);
        }

        /// <summary>
        /// Sets a mirror applied to an element independently on access to data
        /// </summary>
        /// <param name="doc"> a Revit document </param>
        /// <param name="isMirrored"> a logical value whether the element is mirrored. </param>
        /// <param name="rvtStartPoint"> a start point </param>
        /// <param name="rvtEndPoint"> a end point </param>
        /// <param name="element"> an element </param>
        /// <param name="zAxis"> a z axis </param>
        private static void SetMirror(Document doc, bool isMirrored, XYZ rvtStartPoint, XYZ rvtEndPoint, FamilyInstance element, Vector3d zAxis)
        {
            // Nothing happens when the flag is false, so an element that is already mirrored is
            // never un-mirrored here.
            if (isMirrored)
            {
                if (element.IsColumn())
                {
                    // The plane passes through the start point. Its normal is the cross product of
                    // the end-to-start direction and the beam's normal, so the plane contains both
                    // the column axis and that normal. With mirrorCopies false, the element itself
                    // is moved rather than copied.
                    var mirrorPlane = Autodesk.Revit.DB.Plane.CreateByNormalAndOrigin(rvtStartPoint.Subtract(rvtEndPoint).CrossProduct(zAxis.ToXYZ()), rvtStartPoint);
                    ElementTransformUtils.MirrorElements(doc, new List<ElementId>() { element.Id }, mirrorPlane, false);
                }
                else
                {
                    // Framing is flipped with flipFacing only where Revit allows it; otherwise no
                    // mirroring is applied.
                    if (isMirrored && element.CanFlipFacing)
                    {
                        element.flipFacing();
                    }
                }
            }
        }

        /// <summary>
        /// Sets an angle of rotation of an element
        /// </summary>
        /// <param name="rvtStartPoint"> a start point </param>
        /// <param name="rvtEndPoint"> a end point </param>
        /// <param name="element"> family instance  </param>
        /// <param name="rvtAngle"> an angle value to set </param>
        private static void SetAngle(XYZ rvtStartPoint, XYZ rvtEndPoint, FamilyInstance element, double rvtAngle)
        {
            Parameter param = null;

            // Beams and slanted columns take the angle directly as the cross-section rotation
            // parameter; vertical columns with a point location are rotated about their axis
            // instead.
            if (element.IsBeam() || element.IsSlantedColumn)
            {
                param = element.get_Parameter(BuiltInParameter.STRUCTURAL_BEND_DIR_ANGLE);
                param.SetParameterValue(rvtAngle);
            }
            else if (element.Location != null && element.Location is LocationPoint)
            {
                LocationPoint locPoint = element.Location as LocationPoint;
                Line rotationAxe = Line.CreateBound(rvtStartPoint, rvtEndPoint);
                if (rotationAxe != null)
                {
                    // The rotation step is the target, the negated angle, minus the current
                    // rotation, taken modulo 2π; C# % keeps the dividend's sign. Example: angle
                    // 0.5 and current rotation 0.2 give a rotation of −0.7.
                    locPoint.Rotate(rotationAxe, (rvtAngle * -1 - locPoint.Rotation) % (2 * Math.PI));
                }
            }
        }

        /// <summary>
        /// Sets justifications and offsets for cross-section axes relative to the third axis for an element
        /// </summary>
        /// <param name="element"> a family instance </param>
        /// <param name="yJust"> a justification value for olong Y axis </param>
        /// <param name="zJust"> a justification value for olong Z axis </param>
        /// <param name="offsetOnY"> offset value for olong Y axis </param>
        /// <param name="offsetOnZ"> offset value for olong Z axis </param>
        private static void SetJustifications(FamilyInstance element, YJustification yJust, ZJustification zJust, double offsetOnY, double offsetOnZ)
        {
            // Only framing gets justifications; columns return unchanged.
            if (element == null || !element.IsBeam())
            {
                return;
            }

            Parameter param = null;

            param = element.get_Parameter(BuiltInParameter.YZ_JUSTIFICATION);
            // Uniform is set first so that the single Y and Z justification values apply to both
            // ends.
            param.SetParameterValue((int)YZJustificationOption.Uniform);

            param = element.get_Parameter(BuiltInParameter.Y_JUSTIFICATION);
            param.SetParameterValue((int)yJust);

            param = element.get_Parameter(BuiltInParameter.Z_JUSTIFICATION);
            param.SetParameterValue((int)zJust);

            // Offsets arrive already in feet and signed by the caller.
            param = element.get_Parameter(BuiltInParameter.Y_OFFSET_VALUE);
            param.SetParameterValue(offsetOnY);

            param = element.get_Parameter(BuiltInParameter.Z_OFFSET_VALUE);
            param.SetParameterValue(offsetOnZ);
        }

        /// <summary>
        /// Sets bottom and top level values for framing
        /// </summary>
        /// <param name="element"> a framing instance </param>
        /// <param name="startPoint"> a start point </param>
        /// <param name="endPoint"> end point </param>
        private static void SetStructuralFramingLevels(FamilyInstance element, XYZ startPoint, XYZ endPoint)
        {
            if (element == null || startPoint == null || endPoint == null || !element.IsBeam())
            {
                return;
            }

            Autodesk.Revit.DB.Element level = null;

            if (level != null)
            {
                Parameter param = element.get_Parameter(BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM);
                if (param != null)
                {
                    param.SetParameterValue(level.Id);
                    double offset = 0;

                    // End elevations are stored relative to the reference level. Example: start Z
                    // of 12 ft over a level at 10 ft gives 2 ft.
                    offset = startPoint.Z - (level as Autodesk.Revit.DB.Level).ProjectElevation;

                    var bottomLevelParam = element.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END0_ELEVATION);
                    bottomLevelParam.SetParameterValue(offset);

                    offset = endPoint.Z - (level as Autodesk.Revit.DB.Level).ProjectElevation;

                    var topLevelParam = element.get_Parameter(BuiltInParameter.STRUCTURAL_BEAM_END1_ELEVATION);
                    topLevelParam.SetParameterValue(offset);
                }
            }
        }

        /// <summary>
        /// Sets bottom and top level values for column
        /// </summary>
        /// <param name="element"> a column instance </param>
        /// <param name="startPoint"> a start point </param>
        /// <param name="endPoint"> end point </param>
        private static void SetStructuralColumnLevels(FamilyInstance element, XYZ startPoint, XYZ endPoint)
        {
            if (element == null || startPoint == null || endPoint == null || !element.IsColumn())
            {
                return;
            }

            double offset = 0;
            Parameter param = null;

            Element level = null;
            if (level != null)
            {
                param = element.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                if (param != null)
                {
                    param.SetParameterValue(level.Id);
                    // The base offset is the start Z minus the level's elevation. The top offset
                    // below uses the end Z, which after the callers' swap is the higher end.
                    offset = startPoint.Z - (level as Autodesk.Revit.DB.Level).ProjectElevation;

                    param = element.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM);
                    param.SetParameterValue(offset);
                }
            }

            level = null;
            if (level != null)
            {
                param = element.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
                if (param != null)
                {
                    param.SetParameterValue(level.Id);
                    offset = endPoint.Z - (level as Autodesk.Revit.DB.Level).ProjectElevation;

                    param = element.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM);
                    param.SetParameterValue(offset);
                }
            }
        }
    }
}

/*
 * Turns one Advance Steel object into Revit geometry for a fine representation and, for some
 * parts, a medium one, and returns the generation history Revit should keep. GetGraphics switches
 * the steel modeler type for the duration of the call. It clears the shared RevitModeler solid
 * tags, then asks atomic elements for their body lists inside RevitHistoryHandler scopes and
 * relinquishes each Revit-backed body into a Revit solid. Welds get three crossing lines instead.
 * When no fine geometry comes out, it falls back to GetDrawGraphics, which world-draws the
 * object's AutoCAD representation entity. AxesGraphicsGeneration builds one axis line per bolt,
 * connector or hole position, keyed by indices from getOrderedPtsOnAxis and
 * getExtraKeyForPointInOrderedPtsOnAxis, plus a tag read from the same shared SolidTags map.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using System.Security.Cryptography;
using Autodesk.AdvanceSteel.Modeler;
using Autodesk.AdvanceSteel.Geometry;
using ObjectId = Autodesk.AdvanceSteel.CADLink.Database.ObjectId;
using Bcd = Autodesk.AutoCAD.DatabaseServices;
using System.Linq;
using Element = Autodesk.Revit.DB.Element;
using ElementId = Autodesk.Revit.DB.ElementId;
using IModeler = Autodesk.AdvanceSteel.Modeler.IModeler;
using Arranger = Autodesk.AdvanceSteel.Arrangement.Arranger;
using FilerObject = Autodesk.AdvanceSteel.CADAccess.FilerObject;
using RtvModeler = RvtModeler4AS.RevitModeler;
using Solid = Autodesk.Revit.DB.Solid;
using Utilities = Autodesk.AdvanceSteel.Modeler.Utilities;
using Entity = Autodesk.AutoCAD.DatabaseServices.Entity;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.AdvanceSteel.Modelling;
using RvtASGeomConversions;
using Vec = Autodesk.AutoCAD.Geometry.Vector3d;
using Matrix = Autodesk.AdvanceSteel.Geometry.Matrix3d;
using ApCon = Autodesk.AdvanceSteel.Connection;
using Geom = Autodesk.AdvanceSteel.Geometry;
using ACG = Autodesk.AdvanceSteel.Geometry;
using AcDb = Autodesk.AutoCAD.DatabaseServices;

namespace RvtDwgAddon.Utils
{
    /// <summary>
    /// Keeps no state of its own; the state its methods share lives in the static members of the
    /// Revit modeler (SolidTags, NextSolidTag, ShouldUseBodyCache, ModelerType).
    /// </summary>
    static class SteelGraphicsUtilities
    {
        #region "steel model graphics"
        /// <summary>
        /// Returns oldGraphicsData untouched for a null object, a missing attachment document, a
        /// failure flagged by the body calls, or an exception before rtn is replaced. Returns a
        /// freshly built history only when generation succeeded. coarseGrep is never filled.
        /// </summary>
        static internal GraphicsGenerationDataHistory GetGraphics(
            Document doc,
            FilerObject fo,
            out IList<GeometryObject> fineGrep,
            out IList<GeometryObject> mediumGrep,
            out IList<GeometryObject> coarseGrep,
            out Transform trf,
            GraphicsGenerationDataHistory oldGraphicsData,
            bool bExpectNoChanges = false,
            bool bShowDrivenFeatures = false)
        {
            SteelHeart.Instance.ImAlive();
            // Starting from the old history means every early exit and every failure keeps what
            // Revit already stored for this element.
            GraphicsGenerationDataHistory rtn = oldGraphicsData;
            fineGrep = null;
            mediumGrep = null;
            coarseGrep = null;
            trf = null;
            if (null == fo)
            {
                return rtn;
            }
            SteelAttDocument attExt = SteelModelManager.Instance.GetAttachments(doc);
            if (attExt != null)
            {
                Autodesk.AdvanceSteel.DotNetRoots.Units.UnitsSet unitsSet = attExt.Db.Units;
                // The distance factor defaults to 1.0 when the steel database has no unit set. It
                // is used only by the fallback drawing path, where ScaleToFeet turns it into the
                // Revit feet scale.
                double dFactor = 1.0;
                if (null != unitsSet)
                {
                    dFactor = unitsSet.UnitOfDistance.Factor;
                }
                // The unique id is taken up front because the warning path and the trick-transform
                // lookup at the end both map it back to the Revit element.
                Guid guid = fo.GetUniqueId();

                // The modeler type is held for the whole generation through a ScopedReset built
                // from the value 1 and RevitModeler.ModelerType. The nested one in the fallback
                // path passes the same two values in the reverse order.
                using (ScopedReset<int> trick = new ScopedReset<int>(1, delegate (int value)
                {
                    Autodesk.AdvanceSteel.Modeler.Utilities.SetModelerType(value);
                }, RtvModeler.ModelerType))
                {
                    try
                    {
                        // The body cache may be reused only when the caller says the element
                        // should not have changed; otherwise bodies are regenerated.
                        RtvModeler.ShouldUseBodyCache = bExpectNoChanges;

                        SCAssert.Assert( RtvModeler.SolidTags != null,
                            "Invalid Revit Modeler!");
                        // Tags are cleared and renumbered from zero for each element.
                        // AxesGraphicsGeneration later looks up a hole pattern's tag in this same
                        // map, so the lookup only sees tags made for the current element.
                        RtvModeler.SolidTags.Clear();
                        RtvModeler.NextSolidTag = 0;
                        AtomicElement atom = fo as AtomicElement;
                        // athandle weld and non weld
                        if (atom != null)
                        {
                            // The helper owns the fine and medium body arrays and disposes them
                            // when the using block ends, after their modelers have been
                            // relinquished into Revit geometry below.
                            GeomDisposeHelper2 bodies = new GeomDisposeHelper2();
                            using (bodies)
                            {
                                bool ok = true;

                                // constructing new history data for current graphics generation
                                rtn = new GraphicsGenerationDataHistory();

                                IList<GeometryObject> axes = null;
                                var weldPattern = atom as WeldPattern;
                                if (weldPattern != null)
                                // fine grep is actually the full model
                                {
                                    // A weld pattern gets no bodies or history handler, only three
                                    // crossing lines. Because fineGrep is then non-null, the
                                    // fallback drawing path is skipped.
                                    fineGrep = GetWeld3dRepresentation(weldPattern);
                                }
                                else // mediumGrep represents the internal graph and fineGrep the 3d graph
                                {
                                    // The fine pass opens its history handler with true and the
                                    // medium pass with false. Each handler writes its updated data
                                    // into the same new history object.
                                    using (RevitHistoryHandler hist =
                                    new RevitHistoryHandler(doc, true, oldGraphicsData))
                                    {
                                        // ok is combined with &= so a failure in the fine pass
                                        // stays failed even if the medium pass succeeds.
                                        ok &= atom.GetModelerBodyList(BodyContext.eBodyContext.kReprMesh,
                                            ref bodies.fineReprBodies);

                                        if (ok)
                                        {
                                            // Axes are collected only after a successful fine
                                            // pass. They are added to fineGrep at the end, and
                                            // only if at least one fine body came back.
                                            axes = hist.getAndAddAxesToRvtHistoryGraphics(atom);
                                            hist.getUpdatedData(rtn);
                                        }
                                    }
                                    // getting the generation of data in the database for topleve member after the call to GetBodyList
                                    if (atom.IsKindOf(FilerObject.eObjectType.kPart) && atom.StructuralMember == 1)
                                    {
                                        BodyContext.eBodyContext bc = BodyContext.eBodyContext.kNoContext;
                                        using (RevitHistoryHandler hist =
                                        new RevitHistoryHandler(doc, false, oldGraphicsData))
                                        {
                                            ok &= atom.GetModelerBodyList(bc,
                                                ref bodies.mediumReprBodies);

                                            if (ok)
                                            {
                                                hist.getUpdatedData(rtn);
                                            }
                                        }
                                        coarseGrep = null; // we will never generate a kAuxEdges context-based design bundle with rvt
                                    }
                                }

                                // if not ok-> error
                                // error handling
                                if (ok)
                                {
                                    // A debug switch forces the failure path so the bad-geometry
                                    // warning can be exercised with valid geometry.
                                    if (ApplicationUtilities.IsDebugModeEnabled("RvtDwgAddonSimulateSteelBadGeometry"))
                                    {
                                        ok = false;
                                    }
                                }
                                if (!ok)
                                {
                                    // The warning is posted and flushed only when the steel object
                                    // maps to a Revit element. Either way the old history is
                                    // returned.
                                    ElementId id = attExt.RevitLink.GetRevitId(guid);
                                    if (id != ElementId.InvalidElementId)
                                    {
                                        RvtExtWarnings.PostWarning(doc, id, RvtExtWarnings.BadASGeometryWarning);
                                        RvtExtWarnings.FlushWarnings(doc, id);
                                    }
                                    rtn = oldGraphicsData;
                                }

                                // Bodies are still converted when ok is false, so geometry that
                                // did come back is handed out alongside the old history.
                                if (null != bodies.mediumReprBodies && 0 < bodies.mediumReprBodies.Length)
                                {
                                    mediumGrep = new List<GeometryObject>();
                                    foreach (ModelerBody body in bodies.mediumReprBodies)
                                    {
                                        // Relinquishing hands the underlying modeler over from the
                                        // body. Only non-empty Revit modelers yield a solid, so
                                        // three bodies of which one is empty give a list of two.
                                        IModeler modeler = body.RelinquishUnderlyingModeler();
                                        if (null != modeler)
                                        {
                                            RtvModeler revitMod = modeler as RtvModeler;
                                            if (null != revitMod && (!revitMod.IsNull()))
                                            {
                                                mediumGrep.Add(revitMod.RelinquishBody());
                                            }
                                        }
                                    }
                                    
                                }
                                if (null != bodies.fineReprBodies && 0 < bodies.fineReprBodies.Length)
                                {
                                    fineGrep = new List<GeometryObject>();
                                    foreach (ModelerBody body in bodies.fineReprBodies)
                                    {
                                        IModeler modeler = body.RelinquishUnderlyingModeler();
                                        if (null != modeler)
                                        {
                                            RtvModeler revitMod = modeler as RtvModeler;
                                            if (null != revitMod && (!revitMod.IsNull()))
                                            {
                                                fineGrep.Add(revitMod.RelinquishBody());
                                            }
                                        }
                                    }
                                    // Axis lines go into the same fine list as the solids, after
                                    // them.
                                    if(axes != null && axes.Count>0)
                                    {
                                        foreach (GeometryObject axis in axes)
                                        {
                                            fineGrep.Add(axis);
                                        }
                                    }
                                }
                            }

                        }
                        // Reached for non-atomic objects, or for atomic ones whose fine pass gave
                        // no bodies, unless it was a weld.
                        if (fineGrep == null)
                        {
                            // if bodies failed we fallback to regular geometry
                            ObjectId reprId = DatabaseManager.GetReprId(fo);

                            // A null representation id means there is no entity to draw, so
                            // fineGrep stays null.
                            if (!reprId.IsNull)
                            {
                                using (ScopedReset<int> retrick = new ScopedReset<int>(RtvModeler.ModelerType, delegate (int value)
                                {
                                    Autodesk.AdvanceSteel.Modeler.Utilities.SetModelerType(value);
                                }, 1))
                                {
                                    try
                                    {
                                        // hiding and show drivers inside features!
                                        bool show = true;
                                        // Single features (not feature sets) driven by a user auto
                                        // construction object or a user-defined connection are
                                        // hidden. Features with any other driver, or none, are
                                        // drawn.
                                        if (fo.IsKindOf(FilerObject.eObjectType.kFeature) && !fo.IsKindOf(FilerObject.eObjectType.kFeatureSet))
                                        {
                                            FeatureObject afof = fo as FeatureObject;
                                            if (afof.HasDrivingPassiveConstructionObject)
                                            {
                                                PassiveConstructionObject pco = afof.DrivingPassiveConstructionObject;
                                                if (pco is UserAutoConstructionObject)
                                                {
                                                    show = false;
                                                }
                                                else if (pco is UserDefinedConnectionInstance)
                                                {
                                                    show = false;
                                                    // but "drivers" inside edit connection are the core of the model at this point
                                                    ElementId uniqueId = ElementId.InvalidElementId;
                                                    // A feature of a user-defined connection is shown
                                                    // again only when the caller asks for driven
                                                    // features and Revit reports a custom connection in
                                                    // edit mode.
                                                    if (
                                                        bShowDrivenFeatures &&
                                                        Autodesk.Revit.DB.Steel.SteelConnectionUtil.IsCustomConnectionInEditMode(doc, out uniqueId)
                                                        )
                                                    {
                                                        Guid guidInRvt = attExt.RevitLink.GetExtUniqueId(uniqueId);
                                                        // The empty-guid check stops an unmapped Revit id
                                                        // from matching a connection. Only the connection
                                                        // being edited re-enables drawing.
                                                        if (System.Guid.Empty != guidInRvt &&
                                                            guidInRvt == pco.GetUniqueId())
                                                        {
                                                            show = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (show)
                                        {
                                            // The hex handle of the representation is drawn
                                            // through GetDrawGraphics at the document's unit scale
                                            // converted to feet.
                                            fineGrep = GetDrawGraphics(reprId.Handle, attExt, RvtASGeomConversions.GeometryConversion.ScaleToFeet(dFactor));
                                        }
                                    }
                                    catch (Exception e1)
                                    {
                                        
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e2)
                    {
                       
                    }
                }
                // The trick transform is read whether or not generation succeeded, so trf can be
                // set even when every geometry list is null.
                attExt.HasUiTrickTransform(guid, out trf);
                // Generation that set the unstable flag trips this assertion after the history has
                // already been built.
                SCAssert.Assert(!RtvModeler.UnstableBodyGeneration,
                    "Read-Only GetGraphics corrupts the RevitHistory of geometry generation!");
            }
            else
            {
                SCAssert.Assert(false, "Revit model extension error: we should not get here");
            }
            return rtn;
        }

        /// <summary>
        /// Marks a weld with three axis-parallel lines crossing at its center, each 30 model units
        /// long (15 either side). For a center at (100,0,0) the X line runs from (115,0,0) to
        /// (85,0,0) before scaling to feet.
        /// </summary>
        private static List<GeometryObject> GetWeld3dRepresentation(WeldPattern weld)
        {
            List<GeometryObject> result = new List<GeometryObject>();
            double defLen = 15.0;
            ACG.Vector3d vX = ACG.Vector3d.kXAxis * defLen;
            ACG.Vector3d vY = ACG.Vector3d.kYAxis * defLen;
            ACG.Vector3d vZ = ACG.Vector3d.kZAxis * defLen;
            var cen = weld.CenterPoint;
            var xPlus  = cen + vX;
            var xMinus = cen - vX;
            Line l1 = Line.CreateBound(xPlus.ToXYZ().ScaleToFeet(), xMinus.ToXYZ().ScaleToFeet());
            var yPlus = cen + vY;
            var yMinus = cen - vY;
            Line l2 = Line.CreateBound(yPlus.ToXYZ().ScaleToFeet(), yMinus.ToXYZ().ScaleToFeet());
            var zPlus = cen + vZ;
            var zMinus = cen - vZ;
            Line l3 = Line.CreateBound(zPlus.ToXYZ().ScaleToFeet(), zMinus.ToXYZ().ScaleToFeet());
            result.Add(l1);
            result.Add(l2);
            result.Add(l3);
            return result;
        }

        /// <summary>
        /// The constructor captures the pattern's positions, a direction vector scaled to the axis
        /// length, a coordinate system and an arrangement kind. GetAxesAndExtraKeys returns null
        /// unless the first three were all set.
        /// </summary>
        internal class AxesGraphicsGeneration
        {
            private enum PatternArrangementType
            {
                Undefined,
                Rectangular,
                Circle
            }
            /// <summary>
            /// Start point of each axis line.
            /// </summary>
            Point3d[] _points = null;
            /// <summary>
            /// Direction and length of every axis line; each line runs from a point to point plus
            /// this vector.
            /// </summary>
            Autodesk.AdvanceSteel.Geometry.Vector3d _vNorm = null;
            /// <summary>
            /// Pattern coordinate system whose axes order the points into rows and columns.
            /// </summary>
            Autodesk.AdvanceSteel.Geometry.Matrix3d _coordSystem = null;
            IDictionary<GeometryObject, IList<int>> _line2ExtraKeys = null;
            /// <summary>
            /// Stays Undefined for unknown pattern kinds, which makes GetAxesAndExtraKeys return
            /// null once it reaches a point.
            /// </summary>
            PatternArrangementType _arrangementType = PatternArrangementType.Undefined;

            internal AxesGraphicsGeneration(FilerObject fo)
            {
                if (null != fo)
                {
                    ScrewBoltPattern boltPatt = fo as ScrewBoltPattern;
                    Connector conNec = fo as Connector;
                    ApCon.ConnectionHoleFeature holeFeat = fo as ApCon.ConnectionHoleFeature;

                    // Bolt axes point against the pattern normal and span the binding length.
                    if (boltPatt != null)
                    {
                        boltPatt.GetMidpoints(ref _points); //works for anchors as well it seems

                        double len = boltPatt.BindingLength;
                        _vNorm = boltPatt.Normal;
                        _vNorm *= -1.0;
                        _vNorm *= len;
                        _coordSystem = boltPatt.CS;

                        ScrewBoltPattern.eScrewBoltType bolType = boltPatt.ScrewBoltType;
                        if (bolType.Equals(ScrewBoltPattern.eScrewBoltType.kRectangularAngle) ||
                            bolType.Equals(ScrewBoltPattern.eScrewBoltType.kRectangularNoAngle) ||
                            bolType.Equals(ScrewBoltPattern.eScrewBoltType.kRectangularOnEdge))
                        {
                            _arrangementType = PatternArrangementType.Rectangular;
                        }
                        else if (bolType.Equals(ScrewBoltPattern.eScrewBoltType.kCircularPattern))
                        {
                            _arrangementType = PatternArrangementType.Circle;
                        }
                        else if (bolType.Equals(ScrewBoltPattern.eScrewBoltType.kAnchor))
                        {
                            // Anchors set their kind from the arranger and return early. An anchor
                            // with any other arranger keeps Undefined.
                            AnchorPattern anchPatt = boltPatt as AnchorPattern;
                            if (anchPatt != null)
                            {
                                if (anchPatt.ArrangerType.Equals(Arranger.eArrangerType.kRectangular) ||
                                anchPatt.ArrangerType.Equals(Arranger.eArrangerType.kIncludedAngle))
                                {
                                    _arrangementType = PatternArrangementType.Rectangular;
                                    return;
                                }
                                else if (anchPatt.ArrangerType.Equals(Arranger.eArrangerType.kCircular))
                                {
                                    _arrangementType = PatternArrangementType.Circle;
                                    return;
                                }
                            }
                        }
                        else
                        {
                            // Other bolt types keep their points and vector but stay Undefined.
                            SCAssert.Assert(false, "Revit model extension error: (axes graphics generation): Invalid bolt type!");
                        }
                    }
                    else if (conNec != null)
                    {
                        // Connector axes run along the normal, not against it, over the connector
                        // length.
                        _points = conNec.GetElementOrigins();
                        _vNorm = conNec.Normal;
                        _vNorm *= conNec.Length;
                        _coordSystem = conNec.CS;
                        if (conNec.Arranger.Type.Equals(Arranger.eArrangerType.kRectangular) ||
                            conNec.Arranger.Type.Equals(Arranger.eArrangerType.kIncludedAngle))
                        {
                            _arrangementType = PatternArrangementType.Rectangular;
                        }
                        else if (conNec.Arranger.Type.Equals(Arranger.eArrangerType.kCircular))
                        {
                            _arrangementType = PatternArrangementType.Circle;
                        }
                    }
                    else if (holeFeat != null)
                    {
                        // The test is the reverse of the one in GetGraphics. Holes driven by a
                        // user auto construction object or a user-defined connection, or with no
                        // driver, are drawn; any other driver hides them and leaves the fields
                        // null.
                        bool show = true;
                        if (holeFeat.HasDrivingPassiveConstructionObject)
                        {
                            PassiveConstructionObject pco = holeFeat.DrivingPassiveConstructionObject;
                            if (pco != null && !(pco is UserAutoConstructionObject) &&
                                !(pco is UserDefinedConnectionInstance))
                            {
                                show = false;
                            }
                        }
                        if (show)
                        {
                            holeFeat.GetElementOrigins(ref _points);
                            _vNorm = holeFeat.GetTopDirection();
                            _vNorm *= -1.0;
                            _vNorm *= holeFeat.Depth;
                            _coordSystem = holeFeat.CS;
                            // The tag is looked up only when the current generation produced
                            // solids, under the hole's guid with the value 1. A missing entry
                            // gives -1, and bolts and connectors always keep -1.
                            if (RvtModeler4AS.RevitModeler.SolidTags != null && RvtModeler4AS.RevitModeler.SolidTags.Count > 0)
                            {
                                Guid guid = fo.GetUniqueId();
                                RvtModeler4AS.SolidBodyGenerationData data = new RvtModeler4AS.SolidBodyGenerationData(guid, 1);
                                if (!RvtModeler4AS.RevitModeler.SolidTags.TryGetValue(
                                (data),
                                out _patternTag))
                                {
                                    _patternTag = -1;
                                }
                            }

                            if (holeFeat.Arranger.Type.Equals(Arranger.eArrangerType.kRectangular) ||
                                holeFeat.Arranger.Type.Equals(Arranger.eArrangerType.kIncludedAngle))
                            {
                                _arrangementType = PatternArrangementType.Rectangular;
                            }
                            else if (holeFeat.Arranger.Type.Equals(Arranger.eArrangerType.kCircular))
                            {
                                _arrangementType = PatternArrangementType.Circle;
                            }
                        }
                    }
                }
            }


            /// <summary>
            /// Third entry of every key; -1 means no matching solid tag.
            /// </summary>
            int _patternTag = -1;
            /// <summary>
            /// Returns one bounded line per point, mapped to the key [major index, minor index,
            /// pattern tag]. Returns null when data is missing, the direction lies along no
            /// coordinate-system axis, the arrangement is Undefined, or an exception is thrown.
            /// Points whose direction gives a zero-length line are left out.
            /// </summary>
            internal IDictionary<GeometryObject, IList<int>> GetAxesAndExtraKeys()
            {
                if (null == _points || null == _vNorm || null == _coordSystem)
                {
                    return null;
                }

                //coding is based on the Revit-AS connections -> Orientation of X and Y axes
                //Bolt-group plane                              Rotation parameter      X dir                   Y dir
                // XY aligned with UG-CS                        0                       x                       y (yCrossZisX= -x)
                // XZ aligned with UG-CS                        0                       x                       z (zCrossXisY = y)
                // YZ aligned with UG-CS                        0                       y  (-y)                 z (zCrossYisAmX = -x)
                // XY aligned with UG-CS                        90                      y                       x
                // XZ aligned with UG-CS                        90                      z                       x
                // YZ aligned with UG-CS                        90                      z                       y

                // not implementing mirrored ref planes
                //Mirrored Rf-CS                               0, 90                   idem                    idem    -depends on the workpiece for rotated

                try
                {

                    Autodesk.AdvanceSteel.Geometry.Vector3d vX, vY, vZ;
                    Autodesk.AdvanceSteel.Geometry.Point3d origin;
                    _coordSystem.GetCoordSystem(out origin, out vX, out vY, out vZ);
                    // Each map groups the points by their rounded coordinate along one axis,
                    // sorted ascending.
                    SortedDictionary<double, IList<Point3d>> units2PointsOnUx = 
                        getOrderedPtsOnAxis(vX, _coordSystem, _points);
                    SortedDictionary<double, IList<Point3d>> units2PointsOnUy = 
                        getOrderedPtsOnAxis(vY, _coordSystem, _points);
                    SortedDictionary<double, IList<Point3d>> units2PointsOnUz = 
                        getOrderedPtsOnAxis(vZ, _coordSystem, _points);
                    SortedDictionary<double, IList<Point3d>> major = null;
                    SortedDictionary<double, IList<Point3d>> minor = null;

                    Autodesk.AdvanceSteel.Geometry.Vector3d vM, vm;                    

                    // The two axes other than the one the axis direction lies along become major
                    // and minor, taken cyclically. Along X gives major Y and minor Z, along Y
                    // gives Z and X, along Z gives X and Y. vM is the major axis, used for
                    // circles.
                    if (_vNorm.IsParallelTo(vX))
                    {
                        major = units2PointsOnUy;
                        minor = units2PointsOnUz;
                        vM = vY;
                        vm = vZ;
                    }
                    else if (_vNorm.IsParallelTo(vY))
                    {
                        major = units2PointsOnUz;
                        minor = units2PointsOnUx;
                        vM = vZ;
                        vm = vX;
                    }

                    else if (_vNorm.IsParallelTo(vZ))
                    {
                        major = units2PointsOnUx;
                        minor = units2PointsOnUy;
                        vM = vX;
                        vm = vY;
                    }
                    else
                    {
                        return null;
                    }

                    
                    // The map is rebuilt on every call, replacing any previous result.
                    this._line2ExtraKeys = new Dictionary<GeometryObject, IList<int>>();
                    // now for the points
                    foreach (var pt in this._points)
                    {
                        // assuming z as point construction line
                        Point3d start = pt;
                        Point3d end = pt + _vNorm;

                        XYZ startXyz = start.ToXYZ().ScaleToFeet();
                        XYZ endXyz = end.ToXYZ().ScaleToFeet();

                        // A zero direction vector would give a degenerate line, so such points get
                        // no axis and no key.
                        if (1e-9 > (startXyz-endXyz).GetLength())
                        {
                            continue;
                        }
                        Line l = Line.CreateBound(startXyz,endXyz);
                        IList<int> extraKey = new List<int>();
                        int majorIndex=-1;
                        int minorIndex=-1;
                        // For a grid, the key is the point's row position along the major axis and
                        // its column position along the minor axis, each encoded by
                        // getExtraKeyForPointInOrderedPtsOnAxis.
                        if (_arrangementType.Equals(PatternArrangementType.Rectangular))
                        {
                            // major index will be such that we can redraw
                            majorIndex = getExtraKeyForPointInOrderedPtsOnAxis(start, 
                                major.ToDictionary(pair=>pair.Key,pair=>pair.Value));
                            minorIndex = getExtraKeyForPointInOrderedPtsOnAxis(start, 
                                minor.ToDictionary(pair=>pair.Key,pair=>pair.Value));
                        }
                        else if (_arrangementType.Equals(PatternArrangementType.Circle))
                        {
                            // taking entire list
                            var orderKkeys = new Dictionary<double, IList<Point3d>>(minor.OrderByDescending(kvp => kvp.Key).ToDictionary(pair => pair.Key, pair => pair.Value));
                            majorIndex = getExtraKeyForPointInOrderedPtsOnAxis(start,orderKkeys);
                            // The points that share the start point's minor coordinate are
                            // collected and reordered along the major axis to give the second
                            // index.
                            List<Point3d> circleArr = new List<Point3d>();
                            for(int i=0;i< minor.Count(); i++)
                            {
                                var pair = minor.ElementAt(i);
                                var valuePts = pair.Value;
                                if (valuePts.Contains(start))
                                {
                                    circleArr.AddRange(valuePts);
                                    break;
                                }
                            }
                            var arrCpts = circleArr.ToArray();
                            var units2Cpts = getOrderedPtsOnAxis(vM, _coordSystem, arrCpts);
                            minorIndex = getExtraKeyForPointInOrderedPtsOnAxis(start, units2Cpts.ToDictionary(pair => pair.Key, pair => pair.Value));
                        }
                        else
                        {
                            return null; // bail without keys
                        }

                        // The key order is fixed: major index, minor index, pattern tag.
                        extraKey.Add(majorIndex);
                        extraKey.Add(minorIndex);
                        extraKey.Add(_patternTag);
                        this._line2ExtraKeys.Add(l, extraKey);
                    }
                    return this._line2ExtraKeys;
                }
                catch (Exception e3)
                {
                    ;
                }
                return null;
            }
        }
        #endregion
        /// <summary>
        /// Returns the point's coordinate along the axis direction measured from the world origin.
        /// The projection adds back the axis origin's own coordinate, so the result equals the
        /// point's dot product with the unit axis. With origin (10,0,0), axis X and point (13,5,0):
        /// dot is 3, the projected point is (13,0,0), and the result is 13.
        /// </summary>
        private static void GetPointCoordOnAxis(Point3d point, Point3d axisOrigin, Autodesk.AdvanceSteel.Geometry.Vector3d axis,
            out double coordOnAxis)
        {
            Autodesk.AdvanceSteel.Geometry.Vector3d p1 = point.Subtract(axisOrigin);
            double dot = p1.DotProduct(axis.Normalize());
            Autodesk.AdvanceSteel.Geometry.Vector3d ptOther = axisOrigin.AsVector() + dot * axis.Normalize();
            coordOnAxis = ptOther.DotProduct(axis.Normalize());
        }

        /// <summary>
        /// Groups points by their coordinate along whichever coordinate-system axis the given axis
        /// lies along, and returns the groups sorted by coordinate. An empty array gives an empty
        /// map. An axis lying along no coordinate-system axis gives null. Points at x 0, 0 and 50
        /// give {0: [p1, p2], 50: [p3]}.
        /// </summary>
        private static SortedDictionary<double, IList<Point3d>> getOrderedPtsOnAxis(Autodesk.AdvanceSteel.Geometry.Vector3d axis, Autodesk.AdvanceSteel.Geometry.Matrix3d cs, Point3d[] unorderedPts)
        {
            Dictionary<double, IList<Point3d>> unOrdered = new Dictionary<double, IList<Point3d>>();
            Autodesk.AdvanceSteel.Geometry.Vector3d vX, vY, vZ;
            Point3d origin;
            cs.GetCoordSystem(out origin, out vX, out vY, out vZ);
            foreach (var pt in unorderedPts)
            {
                IList<Point3d> gravityCenter = new List<Point3d>();
                double cX = double.NaN;
                if (axis.IsParallelTo(vX))
                {
                    GetPointCoordOnAxis(pt, origin, vX, out cX);
                }
                else if (axis.IsParallelTo(vY))
                {
                    GetPointCoordOnAxis(pt, origin, vY, out cX);
                }
                else if (axis.IsParallelTo(vZ))
                {                    
                    GetPointCoordOnAxis(pt, origin, vZ, out cX);
                }
                else
                {
                    return null;
                }

                SCAssert.Assert(cX!=double.NaN, "Incorrect point coordonate on axis");
                // Rounding to nine decimals puts points that differ only by floating noise, such
                // as 49.9999999999 and 50.0, into the same group.
                cX = Math.Round(cX, 9);

                if (unOrdered.ContainsKey(cX))
                {
                    gravityCenter = unOrdered[cX];
                }
                gravityCenter.Add(pt);
                unOrdered[cX] = gravityCenter;
            }
            SortedDictionary<double, IList<Point3d>> ordered = 
                new SortedDictionary<double, IList<Point3d>>(unOrdered);

            return ordered;

        }

        /// <summary>
        /// Finds the position of the group containing pt and encodes it. Not found gives -1, the
        /// first group gives 0, the last gives 1, and a middle group at position i gives i + 1.
        /// With four groups, positions 0, 1, 2, 3 become 0, 2, 3, 1. A single group gives 0.
        /// </summary>
        private static int getExtraKeyForPointInOrderedPtsOnAxis(Point3d pt,
            Dictionary<double, IList<Point3d>> coord2ListOfPts)
        {
            int retVal = -1;
            int index = -1;
            // Position follows the dictionary's enumeration order, which for the callers' copies
            // is the order the sorted source was enumerated in.
            for( int i=0;i< coord2ListOfPts.Count(); i++)
            {
                var pair = coord2ListOfPts.ElementAt(i);
                var valuePts = pair.Value;
                if (valuePts.Contains(pt))
                {
                    index = i;
                    break;
                }
            }
            if(index==-1)
            {
                return -1;
            }
            if(index==0)
            {
                retVal = 0;
            }
            else if(index == coord2ListOfPts.Count() -1)
            {
                retVal = 1;
            }
            else
            {
                retVal = 1 + index % coord2ListOfPts.Count();
            }
            return retVal;
        }

        /// <summary>
        /// Draws the AutoCAD entity with the given hex handle into Revit geometry at the given
        /// scale. Returns an empty list rather than null when there is no database, no transaction
        /// manager, no entity or an exception.
        /// </summary>
        private static IList<GeometryObject> GetDrawGraphics(string strHandle, SteelAttDocument eat, double dFactor)
        {
            IList<GeometryObject> rtn = new List<GeometryObject>();

            // The steel document is made current first, so the working database read on the next
            // line is taken after the switch.
            Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.SetCurrentDocument(eat.ASDoc);
            Bcd.Database db = Bcd.HostApplicationServices.WorkingDatabase;
            if (null != db)
            {
                Bcd.Transaction tr = null;
                try
                {
                    Bcd.TransactionManager trm = db.TransactionManager;
                    if (null != trm)
                    {
                        tr = trm.StartOpenCloseTransaction();
                        // Handles arrive as hexadecimal text; "1A3", for example, parses to 419.
                        Int64 intHandle = Convert.ToInt64(strHandle, 16);
                        Bcd.ObjectId idbBody = db.GetObjectId(false, new Bcd.Handle(intHandle), 0);
                        // The entity is opened for read only, so nothing has to be committed.
                        Entity entity = tr.GetObject(idbBody, Bcd.OpenMode.ForRead) as Entity;
                        if (null != entity)
                        {
                            // RvtWorldDraw collects the Revit geometry produced while the entity
                            // draws itself, scaled by dFactor.
                            Draw.RvtWorldDraw wd = new Draw.RvtWorldDraw(db, dFactor);
                            entity.WorldDraw(wd);
                            rtn = wd.RvtGeometry;
                        }
                    }
                }
                catch(Exception e5)
                {
                    ;
                }
                finally
                {
                    if (tr != null)
                    {
                        // Disposed in finally so the transaction is closed on success and on any
                        // caught exception.
                        tr.Dispose();
                    }
                }
            }
            // The drawer's geometry list may come back null, so callers always get a list.
            if(rtn == null)
            {
                rtn = new List<GeometryObject>();
            }
            return rtn;
        }

        
    }
}

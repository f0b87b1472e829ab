/*
 * Pushes edits made on the Revit side into the Advance Steel objects that mirror Revit elements.
 * Each entry point resolves the Advance Steel object from the document and a unique id through
 * SteelModelManager, checks its runtime type, and then moves it, rebuilds it, sets one property,
 * or changes the connection's design settings. It returns a bool saying whether the model was
 * touched. Most entry points first require the document's steel attachments and do nothing without
 * them. Replacing a connection frees the old object's unique id, builds the new joint under that
 * id with CreateJoint or CreateCustomJoint, then deletes the old object. Design and code-check
 * changes are pushed to ChangesFromRvt.CodeCheckUI whenever it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Contours;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.StructuralAnalysis;
using Autodesk.Revit.DB;
using Document = Autodesk.Revit.DB.Document;
using RvtASGeomConversions;
using RvtDwgAddon.FamilyProfile;
using RvtDwgAddon.Utils;
using Point3d = Autodesk.AdvanceSteel.Geometry.Point3d;
using Matrix3d = Autodesk.AdvanceSteel.Geometry.Matrix3d;

namespace RvtDwgAddon
{
    /// <summary>
    /// Holds no state of its own, since every member is static. All shared data lives in
    /// SteelModelManager, in the document's SteelAttDocument and its RvtExtLink, and in
    /// ChangesFromRvt.CodeCheckUI. Callers are expected to have the Advance Steel call or session
    /// state set up, as several summaries below require.
    /// </summary>
    class ChangesFromRvtImpl
    {
        #region Changes

        /// <summary>
        /// Implements TransformBy commands - called from ChangesFromRvt
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="asUid"></param>
        /// <param name="transform"></param>
        /// <returns></returns>
        internal static bool TransformByImpl(Document doc, Guid asUid, Transform transform, bool allowJointTransform = false)
        {
            // Returns true only when a transform was applied or deferred for an element without a
            // driving object. Connections skipped because allowJointTransform is false still
            // return true.
            bool update = false;

            // Without steel attachments the document has nothing to move, and the method falls
            // through with update still false. No lookup or journal entry happens in that case.
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);

            if (att != null)
            {
                // The lookup key is the Advance Steel unique id, not the Revit ElementId. The
                // caller must pass the id already linked to this element, or the else branch below
                // treats the object as missing.
                FilerObject filer = SteelModelManager.Instance.GetASObject(doc, asUid);

                if (filer != null)
                {
                    // A FilerObject that is not a ConstructionElement gives ce == null, fails the
                    // filter below and leaves update false. Only construction elements can be
                    // moved by this method.
                    ConstructionElement ce = filer as ConstructionElement;

                    // we do not want to transform elements with driving object - like the profile of a beam inside a connection
                    // also we do not want to modify FeatureObject, like plate features
                    if (ce != null && (ce.HasDrivingPassiveConstructionObject == false) && filer as FeatureObject == null)
                    {
                        // From this point the element counts as handled. The Revit Transform is
                        // converted once into an Advance Steel Matrix3d, and that one matrix is
                        // reused for the element itself and, for a connection, for every driven
                        // part collected by TransformJointDrivens.
                        update = true;

                        // transform AdvanceSteel element
                        Matrix3d matTrf = GeometryConversion.ToMatrix3d(transform);

                        // A connection is recognised by being an AutoConstructionObject. Any other
                        // construction element takes the else branch and is transformed directly,
                        // with no walk over related objects.
                        AutoConstructionObject aco = ce as AutoConstructionObject;

                        if (aco != null)
                        {
                            // We are dealing with a detailed connections
                            // Use TransformBy only if we are transforming the whole joint or moving/copying a group
                            if (allowJointTransform == true)
                            {
                                ((ConstructionElement)aco).TransformBy(matTrf);
                                // The connection's own transform does not move its driven parts,
                                // so they are moved separately here.
                                TransformJointDrivens(doc, aco, matTrf);
                            }
                        }
                        else
                        {
                            // A non-connection element is moved on its own. Objects driven by it
                            // are not visited here, which is why FeatureObject instances were
                            // filtered out above rather than transformed separately.
                            ce.TransformBy(matTrf);
                        }
                    }
                }
                else
                {
                    // A missing object is only written out through WriteJournalComment and does
                    // not stop the caller. update stays false, so the caller learns that nothing
                    // was changed.
                    ApplicationUtilities.WriteJournalComment("Cyborg: skipped transform of element that does not exist", true);
                }
            }

            // false when the attachments or the object are missing or the element failed the
            // driving-object and feature filter. true once the filter was passed, whether or not a
            // connection was actually moved.
            return update;
        }

        /// <summary>
        /// Collects the driven elements first and transforms them afterwards, so that moving them
        /// does not disturb the driven list while it is being read.
        /// </summary>
        private static void TransformJointDrivens(Document doc, AutoConstructionObject aco, Matrix3d matTrf)
        {
            // Filled during both loops below and only read after they finish. Elements appear in
            // the order they are met in the Drivens lists, first level and nested.
            List<ConstructionElement> lstDrivens = new List<ConstructionElement>();

            // Non-null only when the connection being moved is a user-defined connection instance.
            // That decides below whether a driven connection is opened one level further into its
            // own drivens.
            UserDefinedConnectionInstance udci = aco as UserDefinedConnectionInstance;

            // PassiveConstructionObject holds a list of ids of driven elements. As some driven elements are connections themselves we are opening two levels of drivens
            // Note that we are just transforming drivens and not sub-sub-drivens because this implementation considers a connection cannot belong to another connection
            foreach (ObjectId drivenId in ((PassiveConstructionObject)aco).Drivens)
            {
                // Each driven id is opened through DatabaseManager. Ids that do not open as a
                // ConstructionElement, for example a non-construction object, are skipped with no
                // warning.
                ConstructionElement ceDriven = DatabaseManager.Open(drivenId) as ConstructionElement;

                if (ceDriven != null)
                {
                    // Set when the driven element is itself a connection. It is then handled
                    // through its own Drivens list when the outer connection is user-defined.
                    AutoConstructionObject drivenAco = ceDriven as AutoConstructionObject;

                    // Only a user-defined connection is expanded one level down into nested
                    // connections. Otherwise, driven connections are transformed as single
                    // elements.
                    if (drivenAco != null && udci != null)
                    {
                        // In this branch the nested connection object itself is never added to
                        // lstDrivens. Only its drivens that pass the filter are collected, so the
                        // nested connection moves only through its parts.
                        foreach (ObjectId subDrivenId in ((PassiveConstructionObject)drivenAco).Drivens)
                        {
                            // Same open-and-cast step as for first-level drivens. An id that does
                            // not open as a ConstructionElement is dropped.
                            ConstructionElement ceSubDriven = DatabaseManager.Open(subDrivenId) as ConstructionElement;

                            // Sub-drivens get the same feature and fold filter as first-level
                            // drivens, so a plate feature two levels down is not moved twice
                            // either.
                            if (ceSubDriven != null && ShouldTransformJointDriven(ceSubDriven))
                            {
                                lstDrivens.Add(ceSubDriven);
                            }
                        }
                    }
                    else
                    {
                        // Example: a driven plate returns true and is collected. A driven
                        // FeatureObject or PlateFold returns false and is left to follow the
                        // element it belongs to.
                        if(ShouldTransformJointDriven(ceDriven))
                        {
                            lstDrivens.Add(ceDriven);
                        }
                    }
                }
            }


            // transform each driven element using matTrf
            foreach (ConstructionElement ceTransf in lstDrivens)
            {
                // Every collected element gets the same matrix the connection received. The
                // connection and its parts therefore keep their relative positions after a move or
                // copy.
                ceTransf.TransformBy(matTrf);
            }
        }

        /// <summary>
        /// Features and fold relations are excluded because they follow the beam or plate they
        /// belong to. Moving them too would shift them twice.
        /// </summary>
        private static bool ShouldTransformJointDriven(ConstructionElement ce)
        {
            // Starts as true, so any element type not named in the test below is moved together
            // with the connection.
            bool bRes = true;

            // do not transform these elements
            // since we are already transforming the beam and the plate associated to them
            if(ce is FeatureObject || ce is PlateFoldRelation || ce is PlateFold)
            {
                bRes = false;
            }

            return bRes;
        }

        /// <summary>
        /// Implements UpdateFrom commands - called from ChangesFromRvt.
        /// State call/session should be ensured.
        /// </summary>
        /// <returns></returns>
        internal static bool UpdateFromImpl(Document doc, Guid asUid, ObjectData data)
        {
            // Stays false when the document has no steel attachments. It also stays false when
            // async propagation is off and the incoming data describes a concrete object.
            bool update = false;

            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);

            if (att != null)
            {
                // Both branches run the same beam update. They differ only in that the synchronous
                // branch skips concrete objects and leaves update false for them.
                if (!SteelModelUtilities.IsAsyncChangesPropagationEnabled)
                {
                    // update phase occurs only if IsAsyncChangesPropagationEnabled is set to true
                    // otherwise all beam updates are handled by the connection code
                    if (!data.IsConcreteObject)
                    {
                        FilerObject filer = SteelModelManager.Instance.GetASObject(doc, asUid);
                        // Only Beam objects are updated. A missing object or any other type
                        // triggers the assertion instead of an update.
                        if (filer != null && filer as Beam != null)
                        {
                            // The incoming ObjectData and the existing beam are handed to
                            // ASCreator.Update together with the document. No other object is
                            // touched here.
                            ASCreator.Update(doc, data, filer as Beam);
                        }
                        else
                        {
                            SCAssert.Assert(false, "Revit model extension error: asking to update beam that does not exist");
                        }
                        // Set after the assertion as well, so a missing beam still makes the
                        // method return true.
                        update = true;
                    }
                }
                else
                {
                    // Same lookup and Beam-only rule as the synchronous branch. Concrete data is
                    // not filtered here, because the concrete check applies only when async
                    // propagation is off.
                    FilerObject filer = SteelModelManager.Instance.GetASObject(doc, asUid);
                    if (filer != null && filer as Beam != null)
                    {
                        ASCreator.Update(doc, data, filer as Beam);
                    }
                    else
                    {
                        SCAssert.Assert(false, "Revit model extension error: asking to update beam that does not exist");
                    }
                    update = true;
                }
            }

            return update;
        }

        /// <summary>
        /// Implements SetParameterValue commands for all elements - called from ChangesFromRvt.
        /// Exceptions are catched in the API dispatcher.
        /// State call/session should be ensured.
        /// </summary>
        /// <returns></returns>
        internal static bool SetParameterValueImpl(Document doc, Guid asUid, ElementId paramId, ParameterValue value, out FailureDefinitionId errId)
        {
            // errId is left null unless a beam shortening change is rolled back, in which case it
            // carries RvtExtWarnings.WrongModifier for the caller to report.
            errId = null;

            // A null value is the only case that returns false. Every other path returns true,
            // including exceptions swallowed below and unknown parameter ids.
            if(value == null)
            {
                return false;
            }

            // If the value has a different ParameterValue subtype than a case expects, the as-cast
            // yields null and reading Value throws. A failed Convert or a failed cast on the
            // object does the same, and in all these cases control ends at the empty catch.
            try
            {
                // Without steel attachments no case runs and the method still returns true.
                SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);

                if (att != null)
                {
                    // The object is found by its Advance Steel unique id. paramId then selects
                    // which property of that object receives the value.
                    FilerObject filer = SteelModelManager.Instance.GetASObject(doc, asUid);

                    if (filer != null)
                    {
                        // Each case applies the value only when the element has the matching type.
                        // A mismatch is silently ignored. Lengths arrive in host units and are
                        // scaled to millimetres; angles are passed through as given.
                        switch (paramId.IntegerValue)
                        {
                            // ConstructionElement

                            case (int) BuiltInParameter.STEEL_ELEM_MATERIAL:
                                // The switch mixes Revit BuiltInParameter members and STEEL
                                // members, both cast to int, in one dispatch. Material is written
                                // to any AtomicElement as the plain string, with no lookup or
                                // check here.
                                if (filer is AtomicElement)
                                {
                                    AtomicElement atomicElement = filer as AtomicElement;
                                    atomicElement.Material = (value as StringParameterValue).Value;
                                }
                                break;

                            // Plate
                            case (int)BuiltInParameter.STEEL_PLATE_THICKNESS:
                                // This is the only case that checks the value's subtype before
                                // reading it. A thickness given as a non-double value is ignored,
                                // not thrown.
                                if (filer is Plate && value is DoubleParameterValue)
                                {
                                    Plate plate = filer as Plate;
                                    plate.Thickness = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                            case (int)BuiltInParameter.STEEL_PLATE_AXIS_POSITION_PORTION:
                                // Portioning must be a DoubleParameterValue. It is clamped rather
                                // than rejected, so an out-of-range value still changes the plate.
                                if (filer is Plate)
                                {
                                    Plate plate = filer as Plate;
                                    double portioning = (value as DoubleParameterValue).Value;

                                    // Portioning is clamped to the range 0..1. For example, -0.2
                                    // becomes 0 and 1.5 becomes 1.
                                    if (portioning < 0)
                                    {
                                        portioning = 0;
                                    }
                                    else if (portioning > 1)
                                    {
                                        portioning = 1;
                                    }
                                    plate.Portioning = portioning;
                                }
                                break;

                            case (int)BuiltInParameter.STEEL_ELEM_COATING:
                                // Coating on any AtomicElement is handled here. Connectors and
                                // bolt patterns can also receive a coating through
                                // STEEL_CONNECTOR_COATING further down.
                                if (filer is AtomicElement)
                                {
                                    AtomicElement atomicElement = filer as AtomicElement;
                                    atomicElement.Coating = (value as StringParameterValue).Value;
                                }
                                break;

                            // Bolts
                            case (int)BuiltInParameter.STEEL_SCREW_PAT_STANDARD:
                                // The string settings for bolt patterns, such as standard, grade
                                // and assembly, apply to any ScrewBoltPattern. The geometric ones
                                // below need a more specific pattern type.
                                if (filer is ScrewBoltPattern)
                                {
                                    ScrewBoltPattern sbp = filer as ScrewBoltPattern;
                                    sbp.Standard = (value as StringParameterValue).Value;
                                }
                                break;

                            case (int)BuiltInParameter.STEEL_SCREW_PAT_GRADE:
                                if (filer is ScrewBoltPattern)
                                {
                                    ScrewBoltPattern sbp = filer as ScrewBoltPattern;
                                    sbp.Grade = (value as StringParameterValue).Value;
                                }
                                break;

                            case (int)BuiltInParameter.STEEL_SCREW_PAT_DIAMETER:
                                if (filer is ScrewBoltPattern)
                                {
                                    ScrewBoltPattern sbp = filer as ScrewBoltPattern;
                                    // The diameter arrives as a string and is parsed with the
                                    // current culture. Text that cannot be parsed throws, and the
                                    // exception is swallowed below.
                                    sbp.ScrewDiameter = System.Convert.ToDouble((value as StringParameterValue).Value);
                                }
                                break;

                            // Counts are tried on four object kinds in a fixed order: countable
                            // bolt pattern, anchor pattern, connection hole feature, then
                            // connector. The first match wins. Hole features and connectors store
                            // the count on their Arranger.
                            case (int)BuiltInParameter.STEEL_SCREW_PAT_COUNTX:
                                if (filer is CountableScrewBoltPattern)
                                {
                                    CountableScrewBoltPattern csbp = filer as CountableScrewBoltPattern;
                                    // Convert.ToInt32 on an int returns it unchanged. A zero or
                                    // negative count is handed to Nx as is, without any check
                                    // here.
                                    csbp.Nx = System.Convert.ToInt32((value as IntegerParameterValue).Value);
                                }
                                else if (filer is AnchorPattern)
                                {
                                    AnchorPattern anPtn = filer as AnchorPattern;
                                    anPtn.Nx = System.Convert.ToInt32((value as IntegerParameterValue).Value);
                                }
                                else if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    feature.Arranger.Nx = System.Convert.ToInt32((value as IntegerParameterValue).Value);
                                }
                                else if (filer is Autodesk.AdvanceSteel.Modelling.Connector)
                                {
                                    Autodesk.AdvanceSteel.Modelling.Connector conn = filer as Autodesk.AdvanceSteel.Modelling.Connector;
                                    conn.Arranger.Nx = System.Convert.ToInt32((value as IntegerParameterValue).Value);
                                }
                                break;

                            // Ny follows the Nx case exactly, with the same type order and the
                            // Arranger used for hole features and connectors.
                            case (int)BuiltInParameter.STEEL_SCREW_PAT_COUNTY:
                                if (filer is CountableScrewBoltPattern)
                                {
                                    CountableScrewBoltPattern csbp = filer as CountableScrewBoltPattern;
                                    csbp.Ny = System.Convert.ToInt32((value as IntegerParameterValue).Value);
                                }
                                else if (filer is AnchorPattern)
                                {
                                    AnchorPattern anPtn = filer as AnchorPattern;
                                    anPtn.Ny = System.Convert.ToInt32((value as IntegerParameterValue).Value);
                                }
                                else if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    feature.Arranger.Ny = System.Convert.ToInt32((value as IntegerParameterValue).Value);
                                }
                                else if (filer is Autodesk.AdvanceSteel.Modelling.Connector)
                                {
                                    Autodesk.AdvanceSteel.Modelling.Connector conn = filer as Autodesk.AdvanceSteel.Modelling.Connector;
                                    conn.Arranger.Ny = System.Convert.ToInt32((value as IntegerParameterValue).Value);
                                }
                                break;

                            // Length needs a finite rectangular pattern. Anchor patterns take it
                            // through SetArrangerLength rather than a property. Hole features and
                            // connectors write Arranger.Length.
                            case (int)BuiltInParameter.STEEL_SCREW_PAT_LENGTH:
                                if (filer is FinitRectScrewBoltPattern)
                                {
                                    FinitRectScrewBoltPattern frsbp = filer as FinitRectScrewBoltPattern;
                                    frsbp.Length = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is AnchorPattern)
                                {
                                    AnchorPattern anPtn = filer as AnchorPattern;
                                    anPtn.SetArrangerLength(GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value)));
                                }
                                else if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    feature.Arranger.Length = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is Autodesk.AdvanceSteel.Modelling.Connector)
                                {
                                    Autodesk.AdvanceSteel.Modelling.Connector conn = filer as Autodesk.AdvanceSteel.Modelling.Connector;
                                    conn.Arranger.Length = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                break;

                            // The height parameter maps to Height on a finite pattern and
                            // SetArrangerHeight on an anchor pattern. On a hole feature or
                            // connector it maps to Arranger.Width.
                            case (int)BuiltInParameter.STEEL_SCREW_PAT_HEIGHT:
                                if (filer is FinitRectScrewBoltPattern)
                                {
                                    FinitRectScrewBoltPattern frsbp = filer as FinitRectScrewBoltPattern;
                                    frsbp.Height = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is AnchorPattern)
                                {
                                    AnchorPattern anPtn = filer as AnchorPattern;
                                    anPtn.SetArrangerHeight(GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value)));
                                }
                                else if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    feature.Arranger.Width = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is Autodesk.AdvanceSteel.Modelling.Connector)
                                {
                                    Autodesk.AdvanceSteel.Modelling.Connector conn = filer as Autodesk.AdvanceSteel.Modelling.Connector;
                                    conn.Arranger.Width = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                break;

                            // Dx and Dy use the same four-way type order as the counts, scaled as
                            // lengths. CountableScrewBoltPattern is the bolt type that accepts
                            // them.
                            case (int)BuiltInParameter.STEEL_SCREW_PAT_DX:
                                if (filer is CountableScrewBoltPattern)
                                {
                                    CountableScrewBoltPattern csbp = filer as CountableScrewBoltPattern;
                                    csbp.Dx = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is AnchorPattern)
                                {
                                    AnchorPattern anPtn = filer as AnchorPattern;
                                    anPtn.Dx = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    feature.Arranger.Dx = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is Autodesk.AdvanceSteel.Modelling.Connector)
                                {
                                    Autodesk.AdvanceSteel.Modelling.Connector conn = filer as Autodesk.AdvanceSteel.Modelling.Connector;
                                    conn.Arranger.Dx = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                break;

                            case (int)BuiltInParameter.STEEL_SCREW_PAT_DY:
                                if (filer is CountableScrewBoltPattern)
                                {
                                    CountableScrewBoltPattern csbp = filer as CountableScrewBoltPattern;
                                    csbp.Dy = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is AnchorPattern)
                                {
                                    AnchorPattern anPtn = filer as AnchorPattern;
                                    anPtn.Dy = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    feature.Arranger.Dy = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is Autodesk.AdvanceSteel.Modelling.Connector)
                                {
                                    Autodesk.AdvanceSteel.Modelling.Connector conn = filer as Autodesk.AdvanceSteel.Modelling.Connector;
                                    conn.Arranger.Dy = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                break;

                            // Wx and Wy are the only pattern values that also accept an
                            // InfinitRectScrewBoltPattern. It is checked right after the finite
                            // rectangular one, so a finite pattern never reaches that branch.
                            case (int)BuiltInParameter.STEEL_SCREW_PAT_WX:
                                if (filer is FinitRectScrewBoltPattern)
                                {
                                    FinitRectScrewBoltPattern frsbp = filer as FinitRectScrewBoltPattern;
                                    frsbp.Wx = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is InfinitRectScrewBoltPattern)
                                {
                                    InfinitRectScrewBoltPattern irsbp = filer as InfinitRectScrewBoltPattern;
                                    irsbp.Wx = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is AnchorPattern)
                                {
                                    AnchorPattern anPtn = filer as AnchorPattern;
                                    anPtn.Wx = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    feature.Arranger.Wx = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is Autodesk.AdvanceSteel.Modelling.Connector)
                                {
                                    Autodesk.AdvanceSteel.Modelling.Connector conn = filer as Autodesk.AdvanceSteel.Modelling.Connector;
                                    conn.Arranger.Wx = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                break;

                            case (int)BuiltInParameter.STEEL_SCREW_PAT_WY:
                                if (filer is FinitRectScrewBoltPattern)
                                {
                                    FinitRectScrewBoltPattern frsbp = filer as FinitRectScrewBoltPattern;
                                    frsbp.Wy = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is InfinitRectScrewBoltPattern)
                                {
                                    InfinitRectScrewBoltPattern irsbp = filer as InfinitRectScrewBoltPattern;
                                    irsbp.Wy = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is AnchorPattern)
                                {
                                    AnchorPattern anPtn = filer as AnchorPattern;
                                    anPtn.Wy = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    feature.Arranger.Wy = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is Autodesk.AdvanceSteel.Modelling.Connector)
                                {
                                    Autodesk.AdvanceSteel.Modelling.Connector conn = filer as Autodesk.AdvanceSteel.Modelling.Connector;
                                    conn.Arranger.Wy = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                break;

                            // Radius applies to circular bolt patterns, anchors, hole arrangers
                            // and connector arrangers, always scaled with ScaleToMM.
                            case (int)BuiltInParameter.STEEL_SCREW_PAT_RADIUS:
                                if (filer is CircleScrewBoltPattern)
                                {
                                    CircleScrewBoltPattern csbp = filer as CircleScrewBoltPattern;
                                    csbp.Radius = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is AnchorPattern)
                                {
                                    AnchorPattern anPtn = filer as AnchorPattern;
                                    anPtn.Radius = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    feature.Arranger.Radius = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                else if (filer is Autodesk.AdvanceSteel.Modelling.Connector)
                                {
                                    Autodesk.AdvanceSteel.Modelling.Connector conn = filer as Autodesk.AdvanceSteel.Modelling.Connector;
                                    conn.Arranger.Radius = GeometryConversion.ScaleToMM(System.Convert.ToDouble((value as DoubleParameterValue).Value));
                                }
                                break;

                             // The relation number is written to NumberOfScrews on a circular
                             // pattern, through SetNumberOfScrews on an anchor pattern, and to
                             // Arranger.NumberOfElements on hole features and connectors.
                             case (int)BuiltInParameter.STEEL_SCREW_PAT_RELATION_NUMBER:
                                if (filer is CircleScrewBoltPattern)
                                {
                                    CircleScrewBoltPattern csbp = filer as CircleScrewBoltPattern;
                                    csbp.NumberOfScrews = System.Convert.ToInt32((value as IntegerParameterValue).Value);
                                }
                                else if (filer is AnchorPattern)
                                {
                                    AnchorPattern anPtn = filer as AnchorPattern;
                                    anPtn.SetNumberOfScrews(Convert.ToInt32((value as IntegerParameterValue).Value));
                                }
                                else if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    feature.Arranger.NumberOfElements = System.Convert.ToInt32((value as IntegerParameterValue).Value);
                                }
                                else if (filer is Autodesk.AdvanceSteel.Modelling.Connector)
                                {
                                    Autodesk.AdvanceSteel.Modelling.Connector conn = filer as Autodesk.AdvanceSteel.Modelling.Connector;
                                    conn.Arranger.NumberOfElements = System.Convert.ToInt32((value as IntegerParameterValue).Value);
                                }
                                break;

                            // Bolt assembly is a plain string copied onto any ScrewBoltPattern.
                            // The anchor version has its own case below.
                            case (int)BuiltInParameter.STEEL_SCREW_PAT_ASSEMBLY:
                                if (filer is ScrewBoltPattern)
                                {
                                    ScrewBoltPattern sbp = filer as ScrewBoltPattern;
                                    sbp.BoltAssembly = (value as StringParameterValue).Value;
                                }
                                break;

                            // Anchor-pattern strings mirror the bolt-pattern strings above but
                            // apply only to an AnchorPattern. A bolt pattern sent these ids is
                            // left alone.
                            case (int)BuiltInParameter.STEEL_ANCHOR_PAT_STANDARD:
                                if (filer is AnchorPattern)
                                {
                                    AnchorPattern anPtn = filer as AnchorPattern;
                                    anPtn.Standard = (value as StringParameterValue).Value;
                                }
                                break;

                            case (int)BuiltInParameter.STEEL_ANCHOR_PAT_GRADE:
                                if (filer is AnchorPattern)
                                {
                                    AnchorPattern anPtn = filer as AnchorPattern;
                                    anPtn.Grade = (value as StringParameterValue).Value;
                                }
                                break;

                            case (int)BuiltInParameter.STEEL_ANCHOR_PAT_DIAMETER:
                                if (filer is AnchorPattern)
                                {
                                    AnchorPattern anPtn = filer as AnchorPattern;
                                    anPtn.ScrewDiameter = System.Convert.ToDouble((value as StringParameterValue).Value);
                                }
                                break;

                            case (int)BuiltInParameter.STEEL_ANCHOR_PAT_ASSEMBLY:
                                if (filer is AnchorPattern)
                                {
                                    AnchorPattern anPtn = filer as AnchorPattern;
                                    anPtn.BoltAssembly = (value as StringParameterValue).Value;
                                }
                                break;

                             // This case uses a direct cast instead of as. A non-integer value
                             // throws InvalidCastException here, which ends in the same catch. An
                             // integer outside eOrientationType is stored as is, because C# enum
                             // casts do not check the range.
                             case (int)BuiltInParameter.STEEL_ANCHOR_PAT_ORIENTATION:
                                if (filer is AnchorPattern)
                                {
                                    AnchorPattern anPtn = filer as AnchorPattern;
                                    anPtn.OrientationType = (AnchorPattern.eOrientationType)((IntegerParameterValue)value).Value;
                                }
                                break;

                             // The fully qualified Connector name keeps the Advance Steel type
                             // apart from Autodesk.Revit.DB.Connector, which is also in scope
                             // through the using directives.
                             case (int)BuiltInParameter.STEEL_CONNECTOR_STANDARD:
                                if (filer is Autodesk.AdvanceSteel.Modelling.Connector)
                                {
                                    Autodesk.AdvanceSteel.Modelling.Connector conn = filer as Autodesk.AdvanceSteel.Modelling.Connector;
                                    conn.Standard = (value as StringParameterValue).Value;
                                }
                                break;

                             case (int)BuiltInParameter.STEEL_CONNECTOR_GRADE:
                                if (filer is Autodesk.AdvanceSteel.Modelling.Connector)
                                {
                                    Autodesk.AdvanceSteel.Modelling.Connector conn = filer as Autodesk.AdvanceSteel.Modelling.Connector;
                                    conn.Grade = (value as StringParameterValue).Value;
                                }
                                break;

                             // The connector diameter is parsed from text and stored unscaled. The
                             // connector length in the next case is a double passed through
                             // ScaleToMM.
                             case (int)BuiltInParameter.STEEL_CONNECTOR_DIAMETER:
                                if (filer is Autodesk.AdvanceSteel.Modelling.Connector)
                                {
                                    Autodesk.AdvanceSteel.Modelling.Connector conn = filer as Autodesk.AdvanceSteel.Modelling.Connector;
                                    conn.Diameter = System.Convert.ToDouble((value as StringParameterValue).Value);
                                }
                                break;


                             // Connector length accepts only a DoubleParameterValue. Any other
                             // subtype throws on the null as-cast and is swallowed.
                             case (int)BuiltInParameter.STEEL_CONNECTOR_LENGTH:
                                if (filer is Autodesk.AdvanceSteel.Modelling.Connector)
                                {
                                    Autodesk.AdvanceSteel.Modelling.Connector conn = filer as Autodesk.AdvanceSteel.Modelling.Connector;
                                    conn.Length = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                             // Coating is tried on a connector first and then on any
                             // ScrewBoltPattern. Other object types are ignored.
                             case (int) BuiltInParameter.STEEL_CONNECTOR_COATING:
                                if (filer is Autodesk.AdvanceSteel.Modelling.Connector)
                                {
                                    Autodesk.AdvanceSteel.Modelling.Connector conn = filer as Autodesk.AdvanceSteel.Modelling.Connector;
                                    conn.Coating = (value as StringParameterValue).Value;
                                }
                                else if (filer is ScrewBoltPattern)
                                {
                                    ScrewBoltPattern sbp = filer as ScrewBoltPattern;
                                    sbp.Coating = (value as StringParameterValue).Value;
                                }
                                break;

                             case (int)BuiltInParameter.STEEL_ANCHOR_PAT_SCREW_LENGTH:
                                if (filer is AnchorPattern)
                                {
                                    AnchorPattern anPtn = filer as AnchorPattern;
                                    // The screw length is a string in document length units. If it
                                    // fails to parse, the anchor length is left unchanged.
                                    if (Autodesk.Revit.DB.UnitFormatUtils.TryParse(doc.GetUnits(), UnitType.UT_Length, (value as StringParameterValue).Value, out double scrLength))
                                        anPtn.ScrewLength = GeometryConversion.ScaleToMM(scrLength);
                                }
                                break;


                            // BeamEndCut
                            case (int)STEEL.BEAMCUT_LENGTH_PARAM:
                                // One parameter serves two kinds: a beam shortening, whose change
                                // is validated against its owner beam, and a plate shortening
                                // feature, whose distance is set without a check.
                                if (filer is BeamShortening)
                                {
                                    BeamShortening bShort = filer as BeamShortening;
                                    // The old length is kept so the change can be undone. The new
                                    // value has to be applied first, because the owner's extents
                                    // only show the result after the set.
                                    double prevShortenLength = bShort.InsLength;
                                    bShort.InsLength = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);

                                    // what if we've shortened the beam so much we've shortened the beam off existence?
                                    Beam bParent = bShort.GetOwner() as Beam;

                                    // A shortening whose owner is not a Beam keeps the new length
                                    // with no validity check.
                                    if (bParent != null)
                                    {
                                        Extents bParentEx = bParent.GeomExtents;
                                        // GeomExtents is read after the new length was applied.
                                        // Null or invalid extents are taken to mean the beam was
                                        // cut to nothing, and the change is reverted.
                                        if (bParentEx == null || (bParentEx.IsValid) == false)
                                        {
                                            // The previous length is restored and errId is set to
                                            // WrongModifier. The method still returns true, so the
                                            // caller has to read errId to see the rejection.
                                            errId = RvtExtWarnings.WrongModifier;
                                            bShort.InsLength = prevShortenLength;
                                        }
                                    }
                                }
                                else if (filer is PlateFeatShortening)
                                {
                                    PlateFeatShortening ply = filer as PlateFeatShortening;
                                    // Plate shortening distance is scaled and applied without
                                    // rollback, unlike the beam case above.
                                    ply.Distance = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                            // Angles on beam shortenings are stored as given, with no ScaleToMM or
                            // ToDegrees conversion.
                            case (int)STEEL.BEAMCUT_ANGLE_Y_PARAM:
                                if (filer is BeamShortening)
                                {
                                    BeamShortening bShort = filer as BeamShortening;
                                    // Same rollback as for the length: an angle that leaves the
                                    // beam with invalid extents is reverted.
                                    double oldVal = bShort.AngleOnY;
                                    bShort.AngleOnY = (value as DoubleParameterValue).Value;

                                    // whae if we have made the beam so short as to noexistence????
                                    Beam bParent = bShort.GetOwner() as Beam;

                                    if (bParent != null)
                                    {
                                        Extents bParentEx = bParent.GeomExtents;

                                        if (bParentEx == null || bParentEx.IsValid == false)
                                        {
                                            errId = RvtExtWarnings.WrongModifier;
                                            bShort.AngleOnY = oldVal;
                                        }
                                    }
                                }
                                break;

                            // AngleOnZ uses the same set, check and restore sequence as AngleOnY,
                            // and also reports WrongModifier through errId.
                            case (int)STEEL.BEAMCUT_ANGLE_Z_PARAM:
                                if (filer is BeamShortening)
                                {
                                    BeamShortening bShort = filer as BeamShortening;
                                    double oldVal = bShort.AngleOnZ;
                                    bShort.AngleOnZ = (value as DoubleParameterValue).Value;

                                    // whae if we have made the beam so short as to noexistence????
                                    Beam bParent = bShort.GetOwner() as Beam;

                                    if (bParent != null)
                                    {
                                        Extents bParentEx = bParent.GeomExtents;

                                        if (bParentEx == null || bParentEx.IsValid == false)
                                        {
                                            errId = RvtExtWarnings.WrongModifier;
                                            bShort.AngleOnZ = oldVal;
                                        }
                                    }
                                }
                                break;

                            // The plate cut angle is stored unconverted. Only the hole angle cases
                            // further down call ToDegrees.
                            case (int)STEEL.BEAMCUT_PLATE_ANGLE_PARAM:
                                if (filer is PlateFeatShortening)
                                {
                                    PlateFeatShortening ply = filer as PlateFeatShortening;
                                    ply.Angle = (value as DoubleParameterValue).Value;
                                }
                                break;

                            // The setback parameter is written to SuctionDistance and scaled as a
                            // length.
                            case (int)STEEL.BEAMCUT_PLATE_SETBACK_PARAM:
                                if (filer is PlateFeatShortening)
                                {
                                    PlateFeatShortening ply = filer as PlateFeatShortening;
                                    ply.SuctionDistance = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                            // Only 1 counts as a straight cut. 0, 2 or -1 all give false.
                            case (int)STEEL.BEAMCUT_PLATE_STRAIGHT_CUT_PARAM:
                                if (filer is PlateFeatShortening)
                                {
                                    PlateFeatShortening ply = filer as PlateFeatShortening;
                                    // cast from int to bool
                                    ply.IsCutStraight = ((value as IntegerParameterValue).Value == 1);
                                }
                                break;

                            // Weld
                            case (int)STEEL.WELD_SEAM1_TYPE_PARAM:
                            case (int)STEEL.WELD_SEAM2_TYPE_PARAM:
                                // One case body serves both seams. paramId is tested again inside
                                // to pick the seam position, and the same pattern repeats for
                                // size, face shape and effort type.
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    // Zero is the main seam. The SEAM2 parameters switch to the
                                    // double seam, so one case serves both seams.
                                    WeldPattern.eSeamPosition seamPos = 0; // Main
                                    if (paramId.IntegerValue == (int)STEEL.WELD_SEAM2_TYPE_PARAM)
                                    {
                                        seamPos = WeldPattern.eSeamPosition.Double;
                                    }

                                    // The integer is cast directly to eWeldType with no range
                                    // check, and goes to whichever seam position was chosen above.
                                    wp.SetWeldType(seamPos, (WeldPattern.eWeldType)(value as IntegerParameterValue).Value);
                                }
                                break;

                            // Example: WELD_SEAM2_SIZE_PARAM sets the Double seam thickness, and
                            // WELD_SEAM1_SIZE_PARAM the Main one. Both are scaled with ScaleToMM.
                            case (int)STEEL.WELD_SEAM1_SIZE_PARAM:
                            case (int)STEEL.WELD_SEAM2_SIZE_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    WeldPattern.eSeamPosition seamPos = 0; // Main
                                    if (paramId.IntegerValue == (int)STEEL.WELD_SEAM2_SIZE_PARAM)
                                    {
                                        seamPos = WeldPattern.eSeamPosition.Double;
                                    }

                                    wp.SetSeamThickness(seamPos, GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value));
                                }
                                break;

                            // Seam length, pitch, root openings, throats and groove depths are
                            // lengths and go through ScaleToMM. Weld texts and enum values are
                            // stored unchanged.
                            case (int)STEEL.WELD_LENGTH_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    wp.SingleSeamLength = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                            // The extent parameter is stored as AssemblyLocation, cast from the
                            // integer to AtomicElement.eAssemblyLocation.
                            // BOLT_PAT_ASSEMBLY_LOCATION uses the same cast for bolts.
                            case (int)STEEL.WELD_EXTENT_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    wp.AssemblyLocation = (AtomicElement.eAssemblyLocation)(value as IntegerParameterValue).Value;
                                }
                                break;

                            // Pitch is a single property on the pattern and does not depend on a
                            // seam position.
                            case (int)STEEL.WELD_PITCH_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    wp.Pitch = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                            // This text goes to the main seam. The double-seam text has its own
                            // case, WELD_SEAM2_WELDTEXT_PARAM.
                            case (int)STEEL.WELD_WELDTEXT_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    wp.MainWeldText = (value as StringParameterValue).Value;
                                }
                                break;

                            // The face shape integer is cast to eWeldSurface. The seam is chosen
                            // the same way as for type and size.
                            case (int)STEEL.WELD_SEAM1_FACE_SHAPE_PARAM:
                            case (int)STEEL.WELD_SEAM2_FACE_SHAPE_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    WeldPattern.eSeamPosition seamPos = 0; // Main
                                    if (paramId.IntegerValue == (int)STEEL.WELD_SEAM2_FACE_SHAPE_PARAM)
                                    {
                                        seamPos = WeldPattern.eSeamPosition.Double;
                                    }

                                    wp.SetFaceShape(seamPos, (WeldPattern.eWeldSurface)(value as IntegerParameterValue).Value);
                                }
                                break;

                            // Values without a setter that takes a seam position have separate
                            // Main and Double properties. Each seam therefore needs its own case
                            // instead of a shared one.
                            case (int)STEEL.WELD_SEAM1_ROOT_OPENING_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    wp.MainRootOpening = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                            case (int)STEEL.WELD_SEAM1_THROAT_THICKNESS_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    wp.MainEffectiveThroat = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                            case (int)STEEL.WELD_SEAM1_GROOVE_DEPTH_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    wp.MainPreparationDepth = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                            case (int)STEEL.WELD_SEAM2_THROAT_THICKNESS_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    wp.DoubleEffectiveThroat = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                            case (int)STEEL.WELD_SEAM2_GROOVE_DEPTH_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    wp.DoublePreparationDepth = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                            case (int)STEEL.WELD_SEAM2_ROOT_OPENING_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    wp.DoubleRootOpening = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                            case (int)STEEL.WELD_SEAM2_WELDTEXT_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    wp.DoubleWeldText = (value as StringParameterValue).Value;
                                }
                                break;                            

                            // The effort type integer is cast to eExecType and passed to
                            // SetSeamExecuting for the chosen seam.
                            case (int)STEEL.WELD_SEAM1_EFFORT_TYPE_PARAM:
                            case (int)STEEL.WELD_SEAM2_EFFORT_TYPE_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    WeldPattern.eSeamPosition seamPos = 0; // Main
                                    if (paramId.IntegerValue == (int)STEEL.WELD_SEAM2_EFFORT_TYPE_PARAM)
                                    {
                                        seamPos = WeldPattern.eSeamPosition.Double;
                                    }

                                    wp.SetSeamExecuting(seamPos, (WeldPattern.eExecType)(value as IntegerParameterValue).Value);
                                }
                                break;

                            // The weld is closed only for value 1. Any other integer opens it.
                            case (int)STEEL.WELD_CLOSED_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    wp.IsClosed = ((value as IntegerParameterValue).Value == 1);
                                }
                                break;


                            // HoleCut

                             case (int)BuiltInParameter.STEEL_HOLE_TYPE:
                                // All hole settings need a ConnectionHoleFeature. The hole type
                                // changes through SetHoleType, and the later cases act on whatever
                                // feature.Hole is at the time of the call.
                                if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    feature.SetHoleType((Hole.eHoleType)(value as IntegerParameterValue).Value);
                                }
                                break;

                             case (int)BuiltInParameter.STEEL_HOLE_DIAMETER:
                                if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    // feature.Hole is read when this case runs, so after a type
                                    // change the diameter goes to the new hole object.
                                    feature.Hole.Diameter = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                             // The slot length is applied only while the current hole type is
                             // Slotted. Every other type falls into the empty default branch and
                             // the value is dropped.
                             case (int)STEEL.STEEL_HOLECUT_SLOTTED_LENGTH:
                                if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    Hole.eHoleType type = feature.Hole.Type;
                                    switch (type)
                                    {
                                        case Hole.eHoleType.Slotted:
                                            {
                                                SlottedHole slId = feature.Hole as SlottedHole;
                                                slId.SlotLength = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                break;

                             // The slot direction also applies only to a slotted hole. Other hole
                             // types ignore it.
                             case (int)STEEL.STEEL_ADVAN_HOLES_SLOT_DIRECTION_PARAM:
                                if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    Hole.eHoleType type = feature.Hole.Type;
                                    switch (type)
                                    {
                                        case Hole.eHoleType.Slotted:
                                            {
                                                SlottedHole slId = feature.Hole as SlottedHole;
                                                SlottedHole.eDirection sldir = SlottedHole.eDirection.Longitudinal;
                                                // Zero selects transversal. Any other value selects
                                                // longitudinal.
                                                if ((value as IntegerParameterValue).Value == 0)
                                                {
                                                    sldir = SlottedHole.eDirection.Transversal;
                                                }
                                                slId.SlotDirection = sldir;
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                break;

                            // Both sink-depth parameters write the same SunkDepth property. If the
                            // current hole is not an ExtendedHole, eh is null and the write throws
                            // into the catch.
                            case (int)STEEL.STEEL_HOLECUT_SUNKDEPTH_PARAM:
                            case (int)STEEL.STEEL_HOLECUT_SUNKDEPTH2_PARAM:
                                if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    // The as-cast leaves eh null for hole kinds that are not
                                    // ExtendedHole. The same holds in the angle, head diameter and
                                    // tapping cases below.
                                    ExtendedHole eh = feature.Hole as ExtendedHole;
                                    eh.SunkDepth = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                            // This angle is converted with ToDegrees before it is stored in
                            // Alpha_e, unlike the beam shortening and notch angles, which are
                            // stored as given.
                            case (int)STEEL.STEEL_HOLECUT_ANGLE_PARAM:
                                if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    ExtendedHole eh = feature.Hole as ExtendedHole;
                                    eh.Alpha_e = GeometryConversion.ToDegrees((value as DoubleParameterValue).Value);
                                }
                                break;

                             case (int)STEEL.STEEL_HOLECUT_ANGLE_M12_PARAM:
                                if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    ExtendedHole eh = feature.Hole as ExtendedHole;
                                    // This converts the angle to degrees, like the plain angle
                                    // case above.
                                    eh.Alpha_e = GeometryConversion.ToDegrees((value as DoubleParameterValue).Value);
                                }
                                break;

                             case (int)STEEL.STEEL_HOLECUT_ANGLE_M16_PARAM:
                                if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    ExtendedHole eh = feature.Hole as ExtendedHole;
                                    // The integer is a key, and the library maps it to the angle
                                    // value.
                                    int val = (value as IntegerParameterValue).Value;
                                    // alfa_e starts at 0 and is passed by reference. If
                                    // GetHoleAngleValueFromKey does not assign it, Alpha_e ends up
                                    // 0.
                                    double alfa_e = 0;
                                    SteelModelLibrary.Instance.GetHoleAngleValueFromKey(val, ref alfa_e);
                                    eh.Alpha_e = alfa_e;
                                }
                                break;

                             // The internal and the visible head diameter parameters share one
                             // case and both write HeadDiameter, scaled as a length.
                             case (int)STEEL.STEEL_HOLECUT_HEAD_DIAMETER_INTERNAL_PARAM:
                             case (int)STEEL.STEEL_HOLECUT_HEAD_DIAMETER_PARAM:
                                if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    ExtendedHole eh = feature.Hole as ExtendedHole;
                                    eh.HeadDiameter = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                             // Convert.ToBoolean maps 0 to false and any other integer to true,
                             // unlike the == 1 tests used in other cases. For example, 2 gives
                             // true here.
                             case (int)STEEL.STEEL_HOLECUT_IS_TAPPINGRIGHT_PARAM:
                                if (filer is ConnectionHoleFeature)
                                {
                                    ConnectionHoleFeature feature = filer as ConnectionHoleFeature;
                                    ExtendedHole eh = feature.Hole as ExtendedHole;
                                    eh.IsTappingRight = (System.Convert.ToBoolean((value as IntegerParameterValue).Value));
                                }
                                break;

                             // Prefix and suffix exist only for the main seam in this switch. The
                             // suffix is stored in AdditionalData.
                             case (int)STEEL.WELD_SEAM1_PREFIX_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    wp.Prefix = (value as StringParameterValue).Value;
                                }
                                break;

                             // A missing suffix string throws on the null as-cast and ends in the
                             // catch. Nothing on the weld changes in that case.
                             case (int)STEEL.WELD_SEAM1_SUFFIX_PARAM:
                                if (filer is WeldPattern)
                                {
                                    WeldPattern wp = filer as WeldPattern;
                                    wp.AdditionalData = (value as StringParameterValue).Value;
                                }
                                break;

                             // Notch

                            case (int)STEEL.PLATE_FEATCONTOUR_GAP_PARAM:
                                // Gap is tried on a plate contour feature, a plate contour notch
                                // and a beam multi-contour notch, in that order.
                                if (filer is PlateFeatContour)
                                {
                                    PlateFeatContour pfc = filer as PlateFeatContour;
                                    pfc.Gap = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                else if (filer is PlateContourNotch)
                                {
                                    PlateContourNotch pcn = filer as PlateContourNotch;
                                    pcn.Gap = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                else if (filer is BeamMultiContourNotch)
                                {
                                    BeamMultiContourNotch bmcn = filer as BeamMultiContourNotch;
                                    bmcn.Gap = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                            // The upper value is applied by calling AddUpperClip with the scaled
                            // size rather than through a property. The contour type case below
                            // reuses the stored size when it re-adds the clip.
                            case (int)STEEL.PLATE_CONTOURNOTCH_UPPER:
                                if (filer is PlateContourNotch)
                                {
                                    PlateContourNotch pcn = filer as PlateContourNotch;
                                    pcn.AddUpperClip(GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value));
                                }
                                else if (filer is BeamMultiContourNotch)
                                {
                                    BeamMultiContourNotch bmcn = filer as BeamMultiContourNotch;
                                    bmcn.AddUpperClip(GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value));
                                }
                                break;

                            // The lower value mirrors the upper one and calls AddLowerClip on
                            // either notch kind.
                            case (int)STEEL.PLATE_CONTOURNOTCH_LOWER:
                                if (filer is PlateContourNotch)
                                {
                                    PlateContourNotch pcn = filer as PlateContourNotch;
                                    pcn.AddLowerClip(GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value));
                                }
                                else if (filer is BeamMultiContourNotch)
                                {
                                    BeamMultiContourNotch bmcn = filer as BeamMultiContourNotch;
                                    bmcn.AddLowerClip(GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value));
                                }
                                break;

                            // Fillet
                            case (int)STEEL.STEEL_FILLETTYPE_PARAM:
                                // The fillet type integer is cast to FilerObject.eFilletTypes. The
                                // two length cases that follow write Length1 and Length2, scaled
                                // as lengths.
                                if (filer is PlateFeatVertFillet)
                                {
                                    PlateFeatVertFillet pv = filer as PlateFeatVertFillet;
                                    pv.FilletType = (FilerObject.eFilletTypes)(value as IntegerParameterValue).Value;
                                }
                                break;

                            case (int)STEEL.STEEL_FILLET_LENGTH_PARAM:
                                if (filer is PlateFeatVertFillet)
                                {
                                    PlateFeatVertFillet pv = filer as PlateFeatVertFillet;
                                    pv.Length1 = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                            case (int)STEEL.STEEL_FILLET_SECOND_LENGTH_PARAM:
                                if (filer is PlateFeatVertFillet)
                                {
                                    PlateFeatVertFillet pv = filer as PlateFeatVertFillet;
                                    pv.Length2 = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                            // The radius covers five kinds of object. A BeamNotch takes it through
                            // SetCorner, which also needs a corner type, while the other four have
                            // a Radius property.
                            case (int)STEEL.NOTCH_RADIUS_PARAM:
                                if (filer is PlateFeatVertFillet)
                                {
                                    PlateFeatVertFillet pv = filer as PlateFeatVertFillet;
                                    pv.Radius = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                else if (filer is BeamNotch)
                                {
                                    BeamNotch bn = filer as BeamNotch;
                                    // Clip corners stay clip. Every other corner type becomes
                                    // round when the radius changes.
                                    BeamNotch.eBeamNotchCornerType pnType = bn.CornerType == BeamNotch.eBeamNotchCornerType.Clip ? BeamNotch.eBeamNotchCornerType.Clip : BeamNotch.eBeamNotchCornerType.Round;
                                    bn.SetCorner(pnType, GeometryConversion.ScaleToMM(((DoubleParameterValue)value).Value));
                                }
                                else if (filer is PlateFeatContour)
                                {
                                    PlateFeatContour pfc = filer as PlateFeatContour;
                                    pfc.Radius = GeometryConversion.ScaleToMM(((DoubleParameterValue)value).Value);
                                }
                                else if (filer is PlateContourNotch)
                                {
                                    PlateContourNotch pcn = filer as PlateContourNotch;
                                    double radius = GeometryConversion.ScaleToMM(((DoubleParameterValue)value).Value);
                                    pcn.Radius = radius;
                                }
                                else if (filer is BeamMultiContourNotch)
                                {
                                    BeamMultiContourNotch bmcn = filer as BeamMultiContourNotch;
                                    double radius = GeometryConversion.ScaleToMM(((DoubleParameterValue)value).Value);
                                    bmcn.Radius = radius;
                                }
                                break;

                             // Reference length and depth apply only to BeamNotch and are scaled
                             // to millimetres.
                             case (int)STEEL.BEAM_NOTCH_REF_LENGTH_PARAM:
                                if (filer is BeamNotch)
                                {
                                    BeamNotch bn = filer as BeamNotch;
                                    bn.ReferenceLength = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                             case (int)STEEL.BEAM_NOTCH_REF_DEPTH_PARAM:
                                if (filer is BeamNotch)
                                {
                                    BeamNotch bn = filer as BeamNotch;
                                    bn.ReferenceDepth = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                             // The space angles of a BeamNotchEx are stored as given, with no
                             // degree conversion.
                             case (int)STEEL.BEAM_NOTCH_SPACE_X_PARAM:
                                if (filer is BeamNotchEx)
                                {
                                    BeamNotchEx bne = filer as BeamNotchEx;
                                    bne.XAngle = (value as DoubleParameterValue).Value;
                                }
                                break;

                             // Value 1 selects RotateZX. Any other value, 0 included, selects
                             // RotateXZ.
                             case (int)STEEL.BEAM_NOTCH_SPACE_ROT_PARAM:
                                if (filer is BeamNotchEx)
                                {
                                    BeamNotchEx bne = filer as BeamNotchEx;

                                    BeamNotchEx.eXRotation rot = (value as IntegerParameterValue).Value == 1 ? BeamNotchEx.eXRotation.RotateZX : BeamNotchEx.eXRotation.RotateXZ;
                                    bne.XRotation = rot;
                                }
                                break;

                             case (int)STEEL.BEAM_NOTCH_SPACE_Z_PARAM:
                                if (filer is BeamNotchEx)
                                {
                                    BeamNotchEx bne = filer as BeamNotchEx;
                                    bne.ZAngle = (value as DoubleParameterValue).Value;
                                }
                                break;

                             case (int)STEEL.BEAM_NOTCH_SPACE_AXIS_PARAM:
                                if (filer is BeamNotchEx)
                                {
                                    BeamNotchEx bne = filer as BeamNotchEx;
                                    bne.AxisAngle = (value as DoubleParameterValue).Value;
                                }
                                break;

                             // For a BeamNotch, 1 gives a clip corner and anything else a round
                             // one, and the current CornerRadius is kept. For the contour kinds,
                             // the raw integer goes into BoringOut.
                             case (int)STEEL.BEAM_NOTCH_CORNER_TYPE_PARAM:
                                if (filer is BeamNotch)
                                {
                                    BeamNotch bn = filer as BeamNotch;
                                    bn.SetCorner((value as IntegerParameterValue).Value == 1 ? BeamNotch.eBeamNotchCornerType.Clip : BeamNotch.eBeamNotchCornerType.Round, bn.CornerRadius);
                                }
                                else if (filer is PlateFeatContour)
                                {
                                    PlateFeatContour pfc = filer as PlateFeatContour;
                                    pfc.BoringOut = (value as IntegerParameterValue).Value;
                                }
                                else if (filer is PlateContourNotch)
                                {
                                    PlateContourNotch pcn = filer as PlateContourNotch;
                                    pcn.BoringOut = (value as IntegerParameterValue).Value;
                                }
                                else if (filer is BeamMultiContourNotch)
                                {
                                    BeamMultiContourNotch bmcn = filer as BeamMultiContourNotch;
                                    bmcn.BoringOut = (value as IntegerParameterValue).Value;
                                }
                                break;

                            // The integer is read before the type checks. A non-integer value
                            // therefore throws even when the object is neither notch kind, and the
                            // catch ends the call.
                            case (int)STEEL.PLATE_CONTOURNOTCH_CONTOUR_TYPE:
                                int value_ctrNotch_Op = (value as IntegerParameterValue).Value;
                                if (filer is PlateContourNotch)
                                {
                                    PlateContourNotch pcn = filer as PlateContourNotch;

                                    // The integer is compared with the notch's own eContourType
                                    // members. Example: switching from UpperAndLower to Normal
                                    // deletes both clips and adds none back. A value matching no
                                    // member changes nothing.
                                    if (value_ctrNotch_Op == (int)PlateContourNotch.eContourType.Normal)
                                    {
                                        pcn.DelUpperClip();
                                        pcn.DelLowerClip();
                                    }
                                    else if (value_ctrNotch_Op == (int)PlateContourNotch.eContourType.OnlyUpper)
                                    {
                                        pcn.DelLowerClip();
                                        // The current clip value is re-added so the clip reappears
                                        // with its stored size after the other clip is removed.
                                        pcn.AddUpperClip(pcn.GetUpperClip());
                                    }
                                    else if (value_ctrNotch_Op == (int)PlateContourNotch.eContourType.OnlyLower)
                                    {
                                        pcn.DelUpperClip();
                                        pcn.AddLowerClip(pcn.GetLowerClip());
                                    }
                                    else if (value_ctrNotch_Op == (int)PlateContourNotch.eContourType.UpperAndLower)
                                    {
                                        // Both clips are deleted first and then re-added with
                                        // their stored sizes.
                                        pcn.DelUpperClip();
                                        pcn.DelLowerClip();
                                        pcn.AddUpperClip(pcn.GetUpperClip());
                                        pcn.AddLowerClip(pcn.GetLowerClip());
                                    }
                                }
                                else if (filer is BeamMultiContourNotch)
                                {
                                    BeamMultiContourNotch bmcn = filer as BeamMultiContourNotch;
                                    if (value_ctrNotch_Op == (int)BeamMultiContourNotch.eContourType.Normal)
                                    {
                                        bmcn.DelUpperClip();
                                        bmcn.DelLowerClip();
                                    }
                                    else if (value_ctrNotch_Op == (int)BeamMultiContourNotch.eContourType.OnlyUpper)
                                    {
                                        bmcn.DelLowerClip();
                                        bmcn.AddUpperClip(bmcn.GetUpperClip());
                                    }
                                    else if (value_ctrNotch_Op == (int)BeamMultiContourNotch.eContourType.OnlyLower)
                                    {
                                        bmcn.DelUpperClip();
                                        bmcn.AddLowerClip(bmcn.GetLowerClip());
                                    }
                                    else if (value_ctrNotch_Op == (int)BeamMultiContourNotch.eContourType.UpperAndLower)
                                    {
                                        bmcn.DelUpperClip();
                                        bmcn.DelLowerClip();
                                        bmcn.AddUpperClip(bmcn.GetUpperClip());
                                        bmcn.AddLowerClip(bmcn.GetLowerClip());
                                    }
                                }
                                break;


                             // Plate for Bolt patterns

                            case (int)STEEL.SCREW_PAT_PLATE_LENGTH:
                                // Values of the bolt pattern plate, namely screw length, clamp
                                // length and clamp addition, go to ScrewLength, BindingLength and
                                // BindingLengthAddition, each scaled with ScaleToMM.
                                if (filer is ScrewBoltPattern)
                                {
                                    ScrewBoltPattern sbp = filer as ScrewBoltPattern;
                                    sbp.ScrewLength = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                             case (int)STEEL.SCREW_PAT_PLATE_CLAMP:
                                if (filer is ScrewBoltPattern)
                                {
                                    ScrewBoltPattern sbp = filer as ScrewBoltPattern;
                                    sbp.BindingLength = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                             case (int)STEEL.SCREW_PAT_PLATE_CLAMP_ADDITION:
                                if (filer is ScrewBoltPattern)
                                {
                                    ScrewBoltPattern sbp = filer as ScrewBoltPattern;
                                    sbp.BindingLengthAddition = GeometryConversion.ScaleToMM((value as DoubleParameterValue).Value);
                                }
                                break;

                             // IsInverted is set on the pattern viewed as a BoltPattern. Only 1
                             // inverts it.
                             case (int)STEEL.STEEL_FLG_IS_INVERTED_PARAM:
                                if (filer is ScrewBoltPattern)
                                {
                                    ScrewBoltPattern sbp = filer as ScrewBoltPattern;
                                    (sbp as BoltPattern).IsInverted = ((value as IntegerParameterValue).Value == 1);
                                }
                                break;

                             // Example: 0 sets IgnoreMaxGap to true, while 1 or 5 set it to false.
                             case (int)STEEL.BOLT_PLATE_MAX_GAP_BREAK:
                                if (filer is ScrewBoltPattern)
                                {
                                    ScrewBoltPattern sbp = filer as ScrewBoltPattern;
                                    // A non-zero value means the max gap is enforced, so
                                    // IgnoreMaxGap is set to false.
                                    sbp.IgnoreMaxGap = ((value as IntegerParameterValue).Value!=0)?false:true;
                                }
                                break;

                             // Uses the same AtomicElement.eAssemblyLocation cast as the weld
                             // extent case.
                             case (int)STEEL.BOLT_PAT_ASSEMBLY_LOCATION:
                                if (filer is ScrewBoltPattern)
                                {
                                    ScrewBoltPattern sbp = filer as ScrewBoltPattern;
                                    sbp.AssemblyLocation = (AtomicElement.eAssemblyLocation)(value as IntegerParameterValue).Value;
                                }
                                break;
                        }
                    }
                    else
                    {
                        // A missing object triggers the assertion, but the method still ends with
                        // true.
                        SCAssert.Assert(false, "Revit model extension error: asking to set property for element that does not exist");
                    }
                }
            }
            catch (Exception)
            {
            }

            return true;
        }

        /// <summary>
        /// Implements SetJointProperties command in ChangesFromRvt.
        /// State call/session should be ensured.
        /// </summary>
        /// <returns></returns>
        internal static bool SetJointPropertiesImpl(Document doc, Guid asUid, IFiler jointFiler)
        {
            // A null filer returns false before any lookup, so no assertion fires for it.
            if (jointFiler == null)
            {
                return false;
            }

            // An empty filer is rejected so it does not reset the connection's properties.
            if (jointFiler.GetItems().Count == 0)
            {
                return false;
            }

            // Unlike the other connection methods, this one does not check GetAttachments first.
            // It relies on the object lookup alone.
            UserAutoConstructionObject userAutoConstructionObject = SteelModelManager.Instance.GetASObject(doc, asUid) as UserAutoConstructionObject;
            if(userAutoConstructionObject != null)
            {
                // Load has to run before UpdateDrivenConstruction, so that the regeneration works
                // from the newly loaded values.
                userAutoConstructionObject.Load(jointFiler);
                // Driven elements are regenerated so the loaded properties reach the geometry.
                userAutoConstructionObject.UpdateDrivenConstruction();
            }
            else
            {
                SCAssert.Assert(false, "Revit model extension error: asking to set properties for connection that does not exist");
            }

            // A missing connection returns true as well, after the assertion.
            return true;
        }

        /// <summary>
        /// Enables or disables detailed torsor calculation in Civil Code joints. Called from ChangesFromRvt.
        /// State call/session should be ensured.
        /// </summary>
        /// <returns></returns>
        internal static bool ChangeUseDetailedTorsorsImpl(Document doc, Guid asUid, int useDatailedTorsors)
        {
            // Stays false when the attachments are missing or the object is not a
            // UserAutoConstructionObject.
            bool update = false;

            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);

            if (att != null)
            {
                UserAutoConstructionObject userAutoConstructionObject = SteelModelManager.Instance.GetASObject(doc, asUid)
                    as UserAutoConstructionObject;
                if (userAutoConstructionObject != null)
                {
                    // Only 1 turns detailed torsors on. 0, 2 or -1 turn them off. The raw integer,
                    // not this bool, is what the UI receives.
                    userAutoConstructionObject.UseDetailedTorsors = useDatailedTorsors == 1;
                    // CodeCheckUI is optional. When it is null the model still changes and update
                    // still becomes true.
                    if (ChangesFromRvt.CodeCheckUI != null)
                    {
                        ChangesFromRvt.CodeCheckUI.UpdateUIAfterUseDetailedTorsorsChanged(useDatailedTorsors);
                    }
                    update = true;
                }
                else
                {
                    SCAssert.Assert(false, "Revit model extension error: asking to change connection that does not exist");
                }
            }

            return update;
        }

        /// <summary>
        /// Implements ChangeJointDesignModuleJoint command in ChangesFromRvt. Called from ChangesFromRvt.
        /// State call/session should be ensured.
        /// </summary>
        /// <returns></returns>
        internal static bool ChangeJointDesignModuleJointImpl(Document doc, Guid asUid, String newModule)
        {
            // An empty module name is rejected. A null one is not, because it is compared with ""
            // by equality.
            if (newModule == "")
            {
                return false;
            }

            // Stays false when the attachments are missing or the object is not a user connection.
            bool update = false;

            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);

            if (att != null)
            {
                UserAutoConstructionObject userAutoConstructionObject = SteelModelManager.Instance.GetASObject(doc, asUid) 
                    as UserAutoConstructionObject;
                if (userAutoConstructionObject != null)
                {
                    // The internal name is set before the module filer is saved, so the save and
                    // the AutomaticValues read below see the object after the change.
                    userAutoConstructionObject.NSAModuleInternalName = newModule;

                    // we need to check if the automatic values were set so that we know whether to set the detailed torsors to false again
                    IFiler filer = userAutoConstructionObject.SaveNSAModuleFiler(userAutoConstructionObject.NSAModuleName + userAutoConstructionObject.NSAModuleStandard);
                    // The torsor flag and both report names are captured to forward to the UI. The
                    // true argument produces ovFileName and the false argument repFileName.
                    bool bDetailedTorsors = userAutoConstructionObject.UseDetailedTorsors;
                    string repFileName = userAutoConstructionObject.GetLastReportFilename(false);
                    string ovFileName = userAutoConstructionObject.GetLastReportFilename(true);

                    // Starts false, so a null filer or a missing AutomaticValues item leaves
                    // detailed torsors as they were.
                    bool forceDetailedTorsor = false;

                    if(filer != null)
                    {
                        // ReadItem returns an untyped object. A stored 0 or false converts to
                        // false and keeps the torsor setting unchanged.
                        object autoVal = filer.ReadItem("AutomaticValues");

                        if(autoVal != null)
                        {
                            // When the saved module filer has AutomaticValues set, detailed
                            // torsors are switched off and the UI is told to re-resolve.
                            forceDetailedTorsor = Convert.ToBoolean(autoVal);
                        }
                    }


                    // force detailed torsors to false 
                    if(forceDetailedTorsor)
                    {
                        // The local copy and the object are both cleared, so the UI receives the
                        // value the object now holds.
                        bDetailedTorsors = false;
                        userAutoConstructionObject.UseDetailedTorsors = false;

                    }

                    // The same flag is passed as forceResolve and decides whether the UI
                    // re-resolves. The report names are sent whether or not the torsors were
                    // forced off.
                    if (ChangesFromRvt.CodeCheckUI != null)
                    {
                        bool forceResolve = forceDetailedTorsor;     // use this to notify about changes in design module

                        ChangesFromRvt.CodeCheckUI.UpdateUIAfterDesignModuleChanged(forceResolve, bDetailedTorsors, repFileName, ovFileName);
                    }

                    update = true;
                }
                else
                {
                    SCAssert.Assert(false, "Revit model extension error: asking to change design module for connection that does not exist");
                }
            }

            return update;
        }

        /// <summary>
        /// Implements ChangeJointDesignEfforts command in ChangesFromRvt. Called from ChangesFromRvt.
        /// State call/session should be ensured.
        /// </summary>
        /// <returns></returns>
        internal static bool ChangeJointDesignEffortsImpl(Document doc, Guid asUid, Effort[] efforts, String moduleNormId)
        {
            // The module/norm id is expected in the form "module@#@norm". Any other number of
            // parts is rejected, for example "A@#@B@#@C" gives three parts.
            string[] descrSplit = moduleNormId.Split(new string[] { "@#@" }, StringSplitOptions.None);
            if (descrSplit.Length != 2)
            {
                return false;
            }
            // Example: "M@#@N" gives steelmod "M" and norm "N". An id with no separator splits
            // into one part and is rejected above.
            string steelmod = descrSplit[0];
            string norm = descrSplit[1];

            bool update = false;

            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);

            if (att != null)
            {
                UserAutoConstructionObject userAutoConstructionObject = SteelModelManager.Instance.GetASObject(doc, asUid)
                    as UserAutoConstructionObject;
                if (userAutoConstructionObject != null)
                {
                    // Existing efforts for this module and norm are removed first, so the call
                    // replaces the list rather than appending to it.
                    userAutoConstructionObject.RemoveNSAModuleEfforts(steelmod, norm);
                    // Efforts are added in array order. An empty array leaves the module and norm
                    // with no efforts after the removal above.
                    for (int i = 0; i < efforts.Length; i++)
                    {
                        userAutoConstructionObject.AddNSAModuleEffort(steelmod, norm, efforts[i]);
                    }

                    // Driven construction is regenerated once, after all efforts are in place, and
                    // not once per effort.
                    userAutoConstructionObject.UpdateDrivenConstruction();
                    if (ChangesFromRvt.CodeCheckUI != null)
                    {
                        // The UI is refreshed through the detailed-torsor callback, with the
                        // object's current flag passed as 1 or 0.
                        ChangesFromRvt.CodeCheckUI.UpdateUIAfterUseDetailedTorsorsChanged(userAutoConstructionObject.UseDetailedTorsors ? 1 : 0);
                    }
                    update = true;
                }
                else
                {
                    SCAssert.Assert(false, "Revit model extension error: asking to change design efforts for connection that does not exist");
                }
            }

            return update;
        }

        /// <summary>
        /// Implements CheckOrPresizeJoint command in ChangesFromRvt. Called from ChangesFromRvt.
        /// State call/session should be ensured.
        /// </summary>
        /// <returns></returns>
        internal static bool CheckOrPresizeJointImpl(Document doc, Guid asUid, Boolean bCheck)
        {
            // Stays false when the attachments are missing or the object is not a user connection.
            bool update = false;

            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            if (att != null)
            {
                UserAutoConstructionObject userAutoConstructionObject = SteelModelManager.Instance.GetASObject(doc, asUid) 
                    as UserAutoConstructionObject;
                if (userAutoConstructionObject != null)
                {
                    //set the default document path for the report location if the president document has been saved at some point
                    String defPath = "";
                    // The report path is set only when the host document exists on disk. An
                    // unsaved document has an empty PathName, so the default report path is kept.
                    String dwgOrigPath = doc.PathName;
                    if (System.IO.File.Exists(dwgOrigPath))
                    {
                        defPath = System.IO.Path.GetDirectoryName(dwgOrigPath);

                        if (System.IO.Path.IsPathRooted(defPath) && System.IO.Directory.Exists(defPath))
                            userAutoConstructionObject.SetOutputReportPath(defPath);
                    }
                    // Both names are assigned by whichever of CheckJoint or PresizeJoint runs.
                    // They are forwarded to the UI even when the calculation did not complete.
                    string reportFilename;
                    string overviewFilename;
                    // Only eCalculationComplete counts as success. Any other node status is
                    // reported to the UI as a failure.
                    bool bSuccess = bCheck ?
                        userAutoConstructionObject.CheckJoint(out reportFilename, out overviewFilename) == UserAutoConstructionObject.NodeStatus.eCalculationComplete :
                        userAutoConstructionObject.PresizeJoint(out reportFilename, out overviewFilename) == UserAutoConstructionObject.NodeStatus.eCalculationComplete;

                    if (ChangesFromRvt.CodeCheckUI != null)
                    {
                        ChangesFromRvt.CodeCheckUI.UpdateUIAfterCheckOrPresize(bSuccess, reportFilename, overviewFilename);
                    }

                    // true whether or not the calculation succeeded. The outcome goes only to the
                    // UI through bSuccess.
                    update = true;
                }
                else
                {
                    SCAssert.Assert(false, "Revit model extension error: asking to presize connection that does not exist");
                }
            }

            return update;
        }

        /// <summary>
        /// Implements ChangeJointDesignParameter command in ChangesFromRvt. Called from ChangesFromRvt.
        /// State call/session should be ensured.
        /// </summary>
        /// <returns></returns>
        internal static bool ChangeJointDesignParameterImpl(Document doc, Guid asUid, IFiler jointDesignFiler, String moduleNormId)
        {
            // An empty id or a null filer is rejected. The return value is true even when the
            // connection is missing.
            if (moduleNormId == "" || jointDesignFiler == null)
            {
                return false;
            }

            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            if (att != null)
            {
                UserAutoConstructionObject userAutoConstructionObject = SteelModelManager.Instance.GetASObject(doc, asUid) 
                    as UserAutoConstructionObject;
                if (userAutoConstructionObject != null)
                {
                    // The full module/norm id is passed as given, unlike
                    // ChangeJointDesignEffortsImpl, which splits it at "@#@".
                    userAutoConstructionObject.LoadNSAModuleFiler(moduleNormId, jointDesignFiler);
                    userAutoConstructionObject.UpdateDrivenConstruction();
                }
                else
                {
                    SCAssert.Assert(false, "Revit model extension error: asking to change design parameters for connection that does not exist");
                }
            }

            // The method returns true whenever the arguments pass the checks above, including when
            // the attachments are missing.
            return true;
        }
        #endregion

        /// <summary>
        /// Reads the rvt joint and finds the inputs of the the joint object. Creates also an advance steel equivalent object and associates it with the rvt Id
        /// </summary>
        /// <returns></returns>
        internal static bool JointTypeOrInputChanged(Document doc, ElementId connectionId, String jointName, 
            Guid oldASUid, Dictionary<Guid, Point3d> jointInputInformation, IFiler jointFilerFromType, 
            bool bTypeChanged, bool bTryToOverrideFilerFromType)
        {
            // Standard joints pass bJoint true together with the joint name and the type filer.
            // The custom-template arguments are null.
            return ChangeTypeOrInputForJointOrCustomJoint(doc, connectionId, true, jointName, oldASUid, jointInputInformation, jointFilerFromType, null, null, null, bTypeChanged, bTryToOverrideFilerFromType);
        }

        /// <summary>
        /// Entry point for template-based custom joints. No joint name or type filer is used, and
        /// both flags are fixed to false, so the shared routine always takes the rebuild branch and
        /// creates the joint from the template.
        /// </summary>
        internal static bool CustomJointTypeOrInputChanged(Document doc, ElementId connectionId, 
           Guid oldASUid, Dictionary<Guid, Point3d> jointInputInformation, Point3d rvtSCHOrigin, string templateName, string templateDWDFullFilePath)
        {
            return ChangeTypeOrInputForJointOrCustomJoint(doc, connectionId, false, null, oldASUid, jointInputInformation, null, rvtSCHOrigin, templateName,  templateDWDFullFilePath, false, false);
        }

        /// <summary>
        /// Shared path for standard and custom joints. Either reapplies properties onto the
        /// existing connection, or builds a new connection under the old unique id and deletes the
        /// old object. Returns whether creation succeeded; the property-reapply branch always
        /// returns false because bSuccess is never set there.
        /// </summary>
        private static bool ChangeTypeOrInputForJointOrCustomJoint(Document doc, ElementId connectionId, bool bJoint,
            string jointName, Guid oldASUid, Dictionary<Guid, Point3d> jointInputInformation, IFiler jointFilerFromType,
            Point3d rvtSCHOrigin, string templateName, string templateDWDFullFilePath,
            bool bTypeChanged, bool bTryToOverrideFilerFromType)
        {
            // A null document or an invalid Revit id returns false before any lookup or deletion.
            if (doc == null || ElementId.InvalidElementId == connectionId)
            {
                return false;
            }

            bool bSuccess = false;

            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            if(att != null)
            {
                // The link maps both Revit element ids and Advance Steel unique ids to Advance
                // Steel handles. GetExtHandle is called with each kind of key further down.
                RvtExtLink link = att.RevitLink;

                // The old object is looked up through the Revit element's handle first and by
                // unique id only later, so a joint whose link entry was lost can still be
                // replaced.
                FilerObject oldCopy = FilerObject.GetFilerObjectByHandle(link.GetExtHandle(connectionId));

                // if the joint is already configured, we can get the exising connection config from the object
                // and update the default connection by the with the new config
                if (bTryToOverrideFilerFromType)
                {
                    // Only a UserAutoConstructionObject can supply the override. Any other old
                    // object leaves the type filer as it was.
                    if (oldCopy is UserAutoConstructionObject)
                    {
                        UserAutoConstructionObject userAco = oldCopy as UserAutoConstructionObject;
                        // Overwrites the type's filer with the current object's saved state, so
                        // the user's edits win over the type defaults.
                        jointFilerFromType = userAco.Save();
                    }
                }

                // if the connection type has been changed but the admin does not provide new rules folder
                // we will still keep the changes from the rvt type (including name) and then set the previous properties on top
                bool bSetPropertiesFromFiler = false;
                // Example: type changed, non-empty filer, standard joint with NewRuleTypeRunName
                // "X" and jointName "x". The names match and the properties are reapplied onto the
                // old object. A different name falls through to a full rebuild.
                if (bTypeChanged)
                {
                    // Length() > 0 is the emptiness test used for filers here, so an empty filer
                    // counts the same as a null one.
                    if (jointFilerFromType != null && jointFilerFromType.Length() > 0)
                    {
                        if (bJoint && oldCopy is UserAutoConstructionObject)
                        {
                            UserAutoConstructionObject udci = oldCopy as UserAutoConstructionObject;
                            // The comparison is case-insensitive. Properties are only re-applied
                            // when the joint keeps the same rule run name.
                            if (udci.NewRuleTypeRunName.ToLower() == jointName.ToLower())
                            {
                                // restore parameters and set homonymous input object
                                bSetPropertiesFromFiler = true;
                            }
                        }
                    }
                }

                if (bSetPropertiesFromFiler)
                {
                    // The old object is changed in place under oldASUid. No new object is built
                    // and nothing is deleted.
                    SetJointPropertiesImpl(doc, oldASUid, jointFilerFromType);
                }
                else
                {
                    // we need to get rid of the old connection because we are creating a new object with the same UID

                    IFiler oldFiler = null;
                    // old joint handle
                    string jointHandle = "";

                    // Falls back to the caller's id when no old object is found. If that id is
                    // empty as well, a new one is generated further down.
                    Guid asUniqueId = oldASUid;
                    // The unique-id lookup runs only when the handle lookup found nothing and the
                    // id exists in the steel model.
                    if (null == oldCopy && SteelModelManager.Instance.ObjectExists(doc, oldASUid))
                    {
                        oldCopy = SteelModelManager.Instance.GetASObject(doc, oldASUid);
                    }
                    if (oldCopy != null)
                    {
                        // The old object's own unique id takes priority over oldASUid, so the new
                        // joint gets exactly the id the old one carried.
                        asUniqueId = oldCopy.GetUniqueId();

                        AutoConstructionObject oldJoint = oldCopy as AutoConstructionObject;

                        if (oldJoint != null)
                        {
                            // get also the old handle - in order to notify changes received from ADW
                            jointHandle = oldJoint.Handle;

                            // Saved state is taken only from a UserAutoConstructionObject. Other
                            // connection kinds still give up their id, but nothing of theirs
                            // carries over.
                            if (oldCopy is UserAutoConstructionObject)
                            {
                                UserAutoConstructionObject userJoint = oldCopy as UserAutoConstructionObject;
                                if (!bTypeChanged)
                                {
                                    // Saved properties carry over only when the type is unchanged.
                                    // A type change starts from the type filer or from the
                                    // template.
                                    oldFiler = userJoint.Save();
                                }
                            }

                            // change the UID to not clash when creating the new connection
                            Guid invalidUid = System.Guid.NewGuid();
                            // The old joint must give up its unique id before creation, because
                            // CreateJoint and CreateCustomJoint refuse to build when the link
                            // already maps that id to a handle.
                            oldJoint.SetUniqueId(invalidUid);
                        }
                        else
                        {
                            // An old object that is not a connection is not replaced. The method
                            // returns false before any creation, and nothing is deleted.
                            oldCopy = null;
                            SCAssert.Assert(false, "Revit model extension error: we are trying to replace a connection but the old object is not a connection");
                            // Safeguard - in case assert above is not reported for any reason
                            return false;
                        }
                    }

                    // Guid.Empty gets here only when oldASUid was empty and no old object was
                    // found. The fresh id then becomes the new joint's id.
                    if (System.Guid.Empty == asUniqueId)
                    {
                        asUniqueId = System.Guid.NewGuid();
                    }

                    // set the new connection with the rvt properties only if we have not obtained it from the old element
                    if (jointFilerFromType != null && jointFilerFromType.Length() > 0)
                    {
                        // A non-empty type filer overrides the properties saved from the old
                        // joint.
                        oldFiler = jointFilerFromType;
                    }
                   
                    // if the filer is null, then the creation will be based on the joint template

                    // the handle of the new joint
                    string jointHandleNew = null;

                    // Both creation routines return false without building anything if asUniqueId
                    // still maps to a handle. Freeing the old id above is what lets them proceed.
                    if (bJoint)
                    {
                        // generate the new joint
                        bSuccess = CreateJoint(doc, asUniqueId, connectionId, jointName, oldFiler, jointInputInformation);
                    }
                    else
                    {
                        // custom joint generation
                        bSuccess = CreateCustomJoint(doc, asUniqueId, connectionId, jointInputInformation, rvtSCHOrigin, templateName, templateDWDFullFilePath);
                    }

                    // get the new joint handle - for checking if has been changed and for informing modelchanges of changed this
                    jointHandleNew = link.GetExtHandle(asUniqueId);

                    // check if the joint has been recreated entirely
                    if (oldCopy != null)
                    {
                        // A non-empty handle that differs from the old one means a new object was
                        // really created. An empty or unchanged handle means creation produced
                        // nothing new.
                        if (!string.IsNullOrWhiteSpace(jointHandleNew) && jointHandleNew.CompareTo(jointHandle) != 0)
                        {
                            // delete the invalid unique id from the old object because it might generate a crash
                            // (and is no longer needed, we do not delete because we need to identify the old object)

                            // generate a new unique id for the old connection which will be deleted later
                            // in REvit document update 
                            Guid invalidUid = System.Guid.NewGuid();
                            // The old object gets yet another fresh id so that it does not share
                            // asUniqueId with the new joint while it waits for deletion.
                            AutoConstructionObject acoOld = oldCopy as AutoConstructionObject;
                            if (acoOld != null)
                                acoOld.SetUniqueId(invalidUid);
                            else
                            {
                                SCAssert.Assert(false, "Revit model extension error: incorrect old joint type");
                            }

                            // The change set is looked up by the model id of the attachments. If
                            // none exists, the transfer is not reported, but the old object is
                            // still deleted.
                            SteelModelChanges changes = SteelDwgServices.Instance.Changes.GetChanges(att.ExtModelId);
                            if (changes != null)
                            {
                                // notify the transfer of connection - so that it knows that the new joint handle has no effort information
                                // and therefore the code check should be considered changed
                                changes.ItemTransferred(jointHandle, jointHandleNew, asUniqueId);
                            }
                        }
                        else
                        {
                            // delete the old one by giving it the same id as the new one
                            AutoConstructionObject acoOld = oldCopy as AutoConstructionObject;
                            // Creation did not yield a new handle, so the old object takes back
                            // the original id before it is deleted.
                            if (acoOld != null)
                                acoOld.SetUniqueId(asUniqueId);
                        }

                        // The old object is deleted in both branches, even when creation failed.
                        oldCopy.DelFromDb();
                    }
                }
            }

            // Reflects only the creation call. Deleting the old object does not change it.
            return bSuccess;
        }

        /// <summary>
        /// If there isn't already a connection tied to that Revit element, it creates a new custom connection given the inputs
        /// </summary>
        /// <returns></returns>
        internal static bool CreateCustomJoint(Document doc, Guid asUid, ElementId handlerId, Dictionary<Guid, Point3d> jointInputInformation,
           Point3d rvtSCHOrigin, string templateName, string templateDWDFullFilePath)
        {
            // Stays false when the attachments or the link are missing, or when asUid is already
            // linked.
            bool result = false;

            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            if (att != null)
            {
                RvtExtLink link = att.RevitLink;
                if (link != null)
                {
                    string existingConnId = link.GetExtHandle(asUid);
                    // Creation is skipped when the unique id is already linked. The caller must
                    // free the id beforehand.
                    if (string.IsNullOrEmpty(existingConnId))
                    {
                        // no connection element has been created with that handler
                        SCAssert.Assert(string.IsNullOrEmpty(link.GetExtHandle(handlerId)), "Revit model extension error: another detailed connection exists with the same ID");

                        // The Revit element id is checked only by the assertion above and does not
                        // stop creation. The result is whatever the template instance creation
                        // reports.
                        result = CustomConnectionUtils.CreateASUserConnTemplateInstanceFromRvtSCH(doc, handlerId, att, asUid, jointInputInformation, rvtSCHOrigin, templateName, templateDWDFullFilePath);
                    }
                }
            }
            // false unless the template creation ran and reported success.
            return result;
        }

        /// <summary>
        /// If there isn't already a connection tied to that Revit element, it creates a new joint given the new joint name and inputs
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="asUid">Unique Id of the Advance Steel element that we will create if the joint creation is successfull</param>
        /// <param name="handlerId">Unique Id od the Revit element</param>
        /// <param name="jointName">We need the candidate joint name - we will save it inside the userautoconstruction object that we will create</param>
        /// <param name="jointInputInformation">Now that the new candidate ADW userautoconstructionobject exists we will create and associate the necessary inputs objects</param>
        /// <returns></returns>
        internal static bool CreateJoint(Document doc, Guid asUid, ElementId handlerId, string jointName, IFiler jointParams, Dictionary<Guid, Point3d> jointInputInformation)
        {
            // Stays false when the attachments or the link are missing, or when asUid is already
            // linked to a handle.
            bool result = false;

            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
            if (att != null)
            {
                RvtExtLink link = att.RevitLink;
                if (link != null)
                {
                    // As in CreateCustomJoint, nothing is built while asUid still maps to a
                    // handle. The caller must free the id first.
                    string existingConnId = link.GetExtHandle(asUid);
                    if (string.IsNullOrEmpty(existingConnId))
                    {
                        // no connection element has been created with that handler
                        bool bOk = true;
                        // Each input pairs the resolved Advance Steel object with the Point3d sent
                        // from the Revit side, in the dictionary's enumeration order.
                        List<Tuple<FilerObject, Point3d>> adwObjects = new List<Tuple<FilerObject, Point3d>>();

                        foreach (var kvp in jointInputInformation)
                        {
                            // Each guid key is mapped to a handle and then to an object. A key
                            // with no object marks the whole joint as failed, but the loop still
                            // visits every key.
                            FilerObject elemAdwObj = FilerObject.GetFilerObjectByHandle(link.GetExtHandle(kvp.Key));

                            if (elemAdwObj != null)
                            {
                                adwObjects.Add(Tuple.Create(elemAdwObj, kvp.Value));
                            }
                            else
                            {
                                bOk = false;
                            }
                        }

                        // Old warnings for this element are cleared and flushed before any new
                        // ones are posted.
                        RvtExtWarnings.ClearWarnings(doc, handlerId);
                        RvtExtWarnings.FlushWarnings(doc, handlerId);
                        // Set when creation produces async warnings or drops inputs. In either
                        // case the new connection is deleted at once.
                        bool asyncWarnings = false;

                        // With an unresolved input no connection is constructed at all. Only
                        // ConnectionFailedWarning is posted.
                        if (!bOk)
                        {
                            RvtExtWarnings.PostWarning(doc, handlerId, RvtExtWarnings.ConnectionFailedWarning);
                        }
                        else
                        {
                            // The constructor receives the joint name, the resolved inputs with
                            // their points, the optional parameter filer and the unique id. A null
                            // filer is passed through unchanged.
                            UserAutoConstructionObject userAutoConstructionObject = new UserAutoConstructionObject(jointName, adwObjects, jointParams, asUid);

                            // Warnings counted for this element and id after construction are
                            // treated as failure, even when every input was attached.
                            if (RvtExtWarnings.CountOfAsyncWarnings(doc, handlerId, asUid) > 0)
                            {
                                asyncWarnings = true;
                            }

                            // The connection accepted fewer inputs than were supplied. It is kept
                            // only if all of them were attached.
                            if (userAutoConstructionObject.InputObjects.Count() < adwObjects.Count)
                            {
                                // dirty deletion - we did not create the new connection with its respective input objects
                                // therefore the connection must be deleted, to avoid inconsistencies
                                asyncWarnings = true;


                                RvtExtWarnings.PostWarning(doc, handlerId, RvtExtWarnings.InvalidNoInputObjects);
                            }

                            // Deleting the object removes the partial joint. Any warnings posted
                            // above stay on the Revit element.
                            if (asyncWarnings)
                            {
                                // A connection with async warnings or missing inputs is removed at
                                // once, so no partial joint stays in the model.
                                userAutoConstructionObject.DelFromDb();
                            }
                        }

                        // Success needs all inputs resolved and no async warnings.
                        result = bOk && !asyncWarnings;
                    }
                }
            }
            // Example: three inputs all resolve, but the connection accepts two.
            // InvalidNoInputObjects is posted, the object is deleted and the result is false.
            return result;
        }
    }
}

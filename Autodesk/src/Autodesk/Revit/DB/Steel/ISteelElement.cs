/*
 * Declares the contracts between the host and steel elements supplied by an add-in. ISteelElement
 * is the per-element surface: geometry output, transforms, parameter access, and the ids of
 * sub-elements, modifiers and connections. GeomObjectType names each element kind, and many of its
 * members are aliases of other members. ISteelModelCallback is the document-level surface:
 * GetObject resolves a Guid to an ISteelElement, and the remaining members carry copy/paste,
 * deletion, undo/redo, check-in, task-execution and connection events. Data crossing the boundary
 * travels as ElementIds, Guids, out lists, and unmanaged IntPtr buffers with separate int sizes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Autodesk.Revit.DB.Steel
{
    public interface ISteelElement
    {
        bool IsValid();

        /// <summary>
        /// Writes geometry into the container the caller passes in rather than returning it; the
        /// bool carries the outcome.
        /// </summary>
        bool GetGraphics(bool bShowDrivenModifiers, SteelElementGeometryData pGeometryContainer);

        Transform GetTrickTransform();

        bool TransformBy(Transform transform);

        bool SetUserDefinedPointPosition(XYZ pos);

        void UpdateFrom(ElementId id);

        bool DisconnectFromIfAppropriate(ElementId id);

        IList<Guid> GetModifiers(bool createdByConn);

        bool IsModifierCreatedByConn();

        IList<Guid> GetConnectionInputIds();

        bool HasNonModifierSubelements();

        /// <summary>
        /// Returns three separate lists through out parameters, so the caller gets every list from
        /// one call.
        /// </summary>
        void GetSubelementsIds(out IList<Guid> subelementsIds, out IList<int> subelementsKeys, out IList<Guid> directParentIds);

        ElementId GetDriverId();

        ParameterValue GetParameterValue(ElementId paramId);

        bool SetParameterValue(ElementId paramId, ParameterValue value);

        bool IsParameterModifiable(ElementId paramId);

        CurveLoop GetCurveLoop();

        bool GetNormal(out XYZ normal);

        bool IsEditable();

        bool IsSketchEditable();

        bool IsSubelementOfCustomConnection(ElementId connId);

        /// <summary>
        /// ListAllParams below has the same signature; the two are distinguished only by their
        /// names.
        /// </summary>
        void ListParams(out IList<ElementId> paramIds);

        void ListAllParams(out IList<ElementId> paramIds);

        bool IsParameterValid(ElementId paramId);

        GeomObjectType GetObjectType();

        int GetSubelementKey();

        /// <summary>
        /// Returns the ids through an out list rather than as a return value, unlike GetModifiers
        /// and GetConnectionInputIds.
        /// </summary>
        void GetDeletionChildrenIds(out IList<ElementId> idsToDelete);

        Guid GetConnectionTypeGuid();

        IList<Guid> GetConnectedElementsUids();

        void ElementHardChanged();

        void GetGripPoints(out IDictionary<Guid, XYZ> gripPoints);

        /// <summary>
        /// Takes a start tag and an end tag for fine geometry, then a start tag and an end tag for
        /// medium geometry, all as plain ints, so the argument order is the only thing that
        /// separates them.
        /// </summary>
        void ResetHistoryAndSetEndFaceTags(int tagStartFineGeom, int tagEndFineGeom, int tagStartMediumGeom, int tagEndMediumGeom);
    }

    /// <summary>
    /// Members with an explicit number get a value of their own. Members assigned another member's
    /// name share that member's value, so for example ExtBeam, GEOM_STRUCTURAL_BEAM and Beam are
    /// all 1. Because of this, a switch statement cannot have case labels for both Beam and
    /// ExtBeam, and Enum.ToString on 1 may return any of those names.
    /// </summary>
    public enum GeomObjectType
    {
        /// <summary>
        /// Zero is default(GeomObjectType), so an unset field reads as Other and never as Undefined
        /// (66).
        /// </summary>
        Other = 0,
        Beam = 1,
        Plate = 2,
        Bolt = 3,
        Anchor = 4,
        ShearStud = 5,
        Connection = 6,
        Weld = 7,
        Hole = 8,
        BeamShortening = 9,
        PlateShortening = 10,
        PlateFillet = 11,
        BeamCope = 12,
        BeamMultiContourNotch = 13,
        PlateContourNotch = 14,
        PlateFeatContour = 15,
        AutoJoint = 16,
        CustomJoint = 17,
        // The other names of a kind the add-in uses (a steel object's kind, Ext..., is the kind of
        // host steel element it is shown as; a creation type, GEOM_..., is the kind it creates)
        // are that kind.
        AnchorPattern = Anchor,
        /// <summary>
        /// Some numbers between the explicit values are never assigned, such as 18, 20 and 22 to
        /// 24. Casting one of them gives a value that Enum.IsDefined reports as undefined.
        /// </summary>
        Bar = 19,
        BeamContourCut = BeamMultiContourNotch,
        BeamSawCut = 21,
        BoltPattern = Bolt,
        ContourFeature = PlateFeatContour,
        ExtAnchorPattern = Anchor,
        ExtBase = 25,
        ExtBeam = Beam,
        ExtBeamMultiContourNotch = BeamMultiContourNotch,
        ExtBeamNotch = BeamCope,
        ExtBeamShortening = BeamShortening,
        ExtBoltPattern = Bolt,
        ExtConnector = ShearStud,
        ExtHole = Hole,
        ExtJoint = AutoJoint,
        ExtJointOccurrence = 34,
        ExtPlate = Plate,
        ExtPlateContourNotch = PlateContourNotch,
        ExtPlateFeatContour = PlateFeatContour,
        ExtPlateFeatShortening = PlateShortening,
        ExtPlateFeatVertFillet = PlateFillet,
        ExtWeldPattern = Weld,
        GEOM_ANCHORPATTERN = Anchor,
        GEOM_BEAM_CUT = BeamCope,
        GEOM_BODY = Plate,
        GEOM_CORNER_CUT = PlateFillet,
        GEOM_JOINT = AutoJoint,
        GEOM_MULTI_NOTCH = BeamMultiContourNotch,
        GEOM_NORMAL_CUT = BeamShortening,
        GEOM_NOTCH = Hole,
        GEOM_PARAMETRIC = Bolt,
        GEOM_PROFILE = PlateContourNotch,
        GEOM_SHEARSTUD = ShearStud,
        GEOM_STRUCTURAL_BEAM = Beam,
        GEOM_WELD = Weld,
        Grating = 54,
        HoleFeature = Hole,
        Joint = AutoJoint,
        LeaderLine = 57,
        Member = 58,
        Nut = 59,
        PlateContourCut = PlateContourNotch,
        PlateCorner = PlateFillet,
        Railing = 62,
        Screw = 63,
        ShearStudPattern = ShearStud,
        Text = 65,
        Undefined = 66,
        WeldPattern = Weld
    };

    // Steel elements callbacks
    public interface ISteelModelCallback
    {
        /// <summary>
        /// Links the two interfaces by resolving an element's Guid within a given document to its
        /// ISteelElement.
        /// </summary>
        ISteelElement GetObject(Document doc, Guid uid);

        /// <summary>
        /// Receives the deleted elements both as host ElementIds and as Guids, in two separate
        /// lists.
        /// </summary>
        void ElementsDeleted(Document doc, IList<ElementId> arrIdsDeleted, IList<Guid> arrUidsDeleted);

        /// <summary>
        /// OnCopyElements, InitializeTargetDoc, OnPasteElements and OnCutWillBeDestroyed all take a
        /// Guid cut id, which is the only value they have in common.
        /// </summary>
        void OnCopyElements(Document SourceDoc, ISet<ElementId> arrIdsCopied, Guid cutId);

        void InitializeTargetDoc(Document TargetDoc, Guid cutId);

        /// <summary>
        /// idsMap pairs one ElementId with another ElementId for the pasted elements.
        /// </summary>
        void OnPasteElements(Document TargetDoc, Guid cutId, IDictionary<ElementId, ElementId> idsMap);

        /// <summary>
        /// Takes an ElementId-to-Guid dictionary of the same type that
        /// DisconnectFabricationModelElements produces and
        /// RollbackFailedFabricationElementDisconnect consumes.
        /// </summary>
        bool SplitElement(Document Doc, ElementId oldRvtElemId, ElementId newRvtElemId, IDictionary<ElementId, Guid> disconnectedElements);

        void OnReplaceDummyParents(Document TargetDoc, ElementId elemId, bool bAccepted, IDictionary<Guid, Guid> idsMap);

        void AfterReplaceDummyParents(Document TargetDoc);

        void OnCutWillBeDestroyed(Guid cutd);

        void StartPasteEditMode(Document Doc);

        /// <summary>
        /// Forms a Start/End pair with EndDragging. StartPasteEditMode has no matching end member.
        /// </summary>
        void StartDragging(Document Doc);

        void EndDragging(Document Doc);

        bool ReloadLatest(Document doc, string strCentralExtModelId, int nChangesAlreadySyncd);

        /// <summary>
        /// Returns a bool, while CheckinEnded returns nothing.
        /// </summary>
        bool PrepareForCheckin(Document doc);

        void CheckinEnded(Document doc);

        bool ProjectBecomesCentral(Document doc);

        void UpdateExternalModel(Document doc);

        bool SaveModelData(Document doc);

        // Direct Creation
        void GetBeamModifiersGeometry(Document doc, ElementId id, out IList<Plane> planes);

        void GetBeamContourCutVoidIntervals(Document doc, ElementId id, out XYZ beamStart, out XYZ beamDir, out XYZ beamYAxis, out XYZ beamZAxis, out IList<SteelBeamVoidInterval> voidIntervals);

        bool CreateExternalElement(Document doc, ElementId id, GeomObjectType type, IList<Reference> parents, XYZ pickPoint, out int subelementId);

        bool CreateExternalElement(Document doc, ElementId id, GeomObjectType type, IList<CurveLoop> crvLoop, IList<Reference> parents, XYZ normal, out int subelementId);

        bool CreateExternalElement(Document doc, ElementId id, GeomObjectType type, IList<XYZ> inputPoints, IList<Guid> inputPointsUids);

        /// <summary>
        /// Returns its template as an unmanaged pointer with a separate byte count, along with a
        /// hash, a Guid, and the positions of rejected driven members.
        /// </summary>
        bool CreateUserConnectionTemplate(Document ADoc, ElementId connectionId, IList<Reference> drivenMembers, IList<Reference> removedDrivenMembers, bool creationMode, out IntPtr templateData, out int nTemplateDataSize, out string templateHash, out Guid templateUniqueId, out IList<int> rejectedDrivenMembersPos);

        /// <summary>
        /// Takes an IntPtr, the pointer type that CreateUserConnectionTemplate,
        /// GetDetailedParametersBuffer, GetTaskData and ExecuteTask hand out.
        /// </summary>
        void FreeBuffer(IntPtr buffer);

        // Delayed executions / updates
        void DelayedPropagationStarted(Document doc);

        void DelayedPropagationEnded(Document doc);

        //Connection
        bool AddFabricationDataFromUpgrader(Document doc, ISet<ElementId> ids);

        /// <summary>
        /// Returns a list of ids, unlike AddFabricationDataFromUpgrader, which takes a set and
        /// returns a bool.
        /// </summary>
        IList<ElementId> AddFabricationData(Document doc, IList<ElementId> ids, bool forceExecutionOfDelayedTasks);

        bool IsInputElementForADetailedConnection(Document doc, ElementId inputElementId);

        bool BreakConnection(Document doc, ElementId id);

        bool ConnectionTypeOrInputChanged(Document doc, ElementId id, bool bTypeChanged);

        void ExecuteDelayedTask(Document doc);

        void ExecuteConnectionUpdate(Document doc, string connectionUid, string strData);

        bool IsAnyTaskInProgress(Document document);

        void GetElementsToCheckout(Document document, out ISet<ElementId> ids);

        int GetCodeCheckStatus(Document document, ElementId connectionId);

        // Undo
        bool CreateUndoItemForSteelElementsChanges(Document document, bool bCommitting, TransactionStatus status);

        /// <summary>
        /// OnUndo, OnRedo and ClearUndoItemInfo each identify an element by Guid rather than by
        /// ElementId.
        /// </summary>
        void OnUndo(Document document, Guid uid);

        void OnRedo(Document document, Guid uid);

        bool AreChangesRegistered(Document document);

        void GetSubelementInfo(Document document, Guid uid, out ElementId parendId, out int subelementKey);

        void ClearUndoItemInfo(Document document, Guid uid);

        void RequestSteelModelUpdateOnUpgrader(Document document, Guid uidUpgrader);

        bool CreatePreviewDetailedConnection(Document document, Reference selection, out ISet<ElementId> tempElements);

        bool ConnectionOverrideParametersChanged(Document document, ElementId id);

        /// <summary>
        /// The @ prefix is required because params is a C# keyword. IFITRunner.Execute uses the
        /// same prefix.
        /// </summary>
        int GetDetailedParametersBuffer(Document doc, ElementId tempConnectionId, out IntPtr @params);

        bool GetTaskData(Document document, Guid taskId, out IntPtr responseData, out int nResponseDataSize);

        /// <summary>
        /// Takes the request as a pointer followed by its size, and returns the response the same
        /// way through out parameters.
        /// </summary>
        void ExecuteTask(Document document, Guid taskId, IntPtr taskData, int taskDataSize, out IntPtr responseData, out int nResponseDataSize);

        /// <summary>
        /// Unlike ExecuteTask, this takes the size before the pointer, so positional calls must
        /// follow this order.
        /// </summary>
        void TaskExecuted(Document document, Guid taskId, int taskDataSize, IntPtr taskData,
            ISet<ElementId> graphicsCalculatedFor, IList<SteelElementGeometryHistoryData> geomData);

        bool IsElementCalculating(Document document, ElementId elemId);

        bool IsElementAboutToBeCalculated(Document document, ElementId elemId);

        bool PropagateConnection(Document document, ElementId connectionId);

        bool TaskExists(Document document, Guid taskId);

        bool ModifyExternalObject(Document doc, Guid extId, IList<Reference> parents, GeomObjectType type, IList<CurveLoop> crvLoop, XYZ normal);

        bool AddConnectionIdRequiringRefresh(Document doc, ElementId connId);

        void ExcludeFromConnectionAndCreateRevitElements(Document doc, ElementId connId, IList<Reference> removedComponents);

        void MaterialWasRemoved(Document doc, ElementId materialId);

        /// <summary>
        /// Outputs the disconnected elements as an ElementId-to-Guid dictionary.
        /// RollbackFailedFabricationElementDisconnect takes that dictionary type together with the
        /// same old element id.
        /// </summary>
        bool DisconnectFabricationModelElements(Document Doc, ElementId oldRvtElemId, out IDictionary<ElementId, Guid> disconnectedElements);

        void RollbackFailedFabricationElementDisconnect(Document Doc, ElementId oldRvtElemId, IDictionary<ElementId, Guid> disconnectedElements);

        bool SetForceSyncExecution(Document Doc, bool newValue);

        void LoadSteelEngine();

        int GetGeomTagOnNewGeometryAfterBreakingConn(Document doc, ElementId newRvtElemId, Guid beamUid, int oldTag);
    }

    public interface IFITRunner
    {
        /// <summary>
        /// Runs a command chosen by its string name, with its parameters given as a single string.
        /// </summary>
        void Execute(Document doc, string cmdName, string @params);
    }
}

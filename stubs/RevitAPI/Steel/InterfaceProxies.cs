// Stand-in for the host's native side of its interface proxies: a proxy passes each call to the object it wraps.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;

namespace Autodesk.Revit.DB.Steel
{
    internal partial class ISteelElementProxy
    {
        public bool IsValid() => m_proxy.IsValid();
        public bool GetGraphics(bool bShowDrivenModifiers, SteelElementGeometryData pGeometryContainer) => m_proxy.GetGraphics(bShowDrivenModifiers, pGeometryContainer);
        public Transform GetTrickTransform() => m_proxy.GetTrickTransform();
        public bool TransformBy(Transform transform) => m_proxy.TransformBy(transform);
        public bool SetUserDefinedPointPosition(XYZ pos) => m_proxy.SetUserDefinedPointPosition(pos);
        public void UpdateFrom(ElementId id) => m_proxy.UpdateFrom(id);
        public bool DisconnectFromIfAppropriate(ElementId id) => m_proxy.DisconnectFromIfAppropriate(id);
        public IList<Guid> GetModifiers(bool createdByConn) => m_proxy.GetModifiers(createdByConn);
        public bool IsModifierCreatedByConn() => m_proxy.IsModifierCreatedByConn();
        public IList<Guid> GetConnectionInputIds() => m_proxy.GetConnectionInputIds();
        public bool HasNonModifierSubelements() => m_proxy.HasNonModifierSubelements();
        public void GetSubelementsIds(out IList<Guid> subelementsIds, out IList<int> subelementsKeys, out IList<Guid> directParentIds) => m_proxy.GetSubelementsIds(out subelementsIds, out subelementsKeys, out directParentIds);
        public ElementId GetDriverId() => m_proxy.GetDriverId();
        public ParameterValue GetParameterValue(ElementId paramId) => m_proxy.GetParameterValue(paramId);
        public bool SetParameterValue(ElementId paramId, ParameterValue value) => m_proxy.SetParameterValue(paramId, value);
        public bool IsParameterModifiable(ElementId paramId) => m_proxy.IsParameterModifiable(paramId);
        public CurveLoop GetCurveLoop() => m_proxy.GetCurveLoop();
        public bool GetNormal(out XYZ normal) => m_proxy.GetNormal(out normal);
        public bool IsEditable() => m_proxy.IsEditable();
        public bool IsSketchEditable() => m_proxy.IsSketchEditable();
        public bool IsSubelementOfCustomConnection(ElementId connId) => m_proxy.IsSubelementOfCustomConnection(connId);
        public void ListParams(out IList<ElementId> paramIds) => m_proxy.ListParams(out paramIds);
        public void ListAllParams(out IList<ElementId> paramIds) => m_proxy.ListAllParams(out paramIds);
        public bool IsParameterValid(ElementId paramId) => m_proxy.IsParameterValid(paramId);
        public GeomObjectType GetObjectType() => m_proxy.GetObjectType();
        public int GetSubelementKey() => m_proxy.GetSubelementKey();
        public void GetDeletionChildrenIds(out IList<ElementId> idsToDelete) => m_proxy.GetDeletionChildrenIds(out idsToDelete);
        public Guid GetConnectionTypeGuid() => m_proxy.GetConnectionTypeGuid();
        public IList<Guid> GetConnectedElementsUids() => m_proxy.GetConnectedElementsUids();
        public void ElementHardChanged() => m_proxy.ElementHardChanged();
        public void GetGripPoints(out IDictionary<Guid, XYZ> gripPoints) => m_proxy.GetGripPoints(out gripPoints);
        public void ResetHistoryAndSetEndFaceTags(int tagStartFineGeom, int tagEndFineGeom, int tagStartMediumGeom, int tagEndMediumGeom) => m_proxy.ResetHistoryAndSetEndFaceTags(tagStartFineGeom, tagEndFineGeom, tagStartMediumGeom, tagEndMediumGeom);
    }
}

namespace Autodesk.Revit.DB.Steel
{
    internal partial class ISteelModelCallbackProxy
    {
        public ISteelElement GetObject(Document doc, Guid uid) => m_proxy.GetObject(doc, uid);
        public void ElementsDeleted(Document doc, IList<ElementId> arrIdsDeleted, IList<Guid> arrUidsDeleted) => m_proxy.ElementsDeleted(doc, arrIdsDeleted, arrUidsDeleted);
        public void OnCopyElements(Document SourceDoc, ISet<ElementId> arrIdsCopied, Guid cutId) => m_proxy.OnCopyElements(SourceDoc, arrIdsCopied, cutId);
        public void InitializeTargetDoc(Document TargetDoc, Guid cutId) => m_proxy.InitializeTargetDoc(TargetDoc, cutId);
        public void OnPasteElements(Document TargetDoc, Guid cutId, IDictionary<ElementId, ElementId> idsMap) => m_proxy.OnPasteElements(TargetDoc, cutId, idsMap);
        public bool SplitElement(Document Doc, ElementId oldRvtElemId, ElementId newRvtElemId, IDictionary<ElementId, Guid> disconnectedElements) => m_proxy.SplitElement(Doc, oldRvtElemId, newRvtElemId, disconnectedElements);
        public void OnReplaceDummyParents(Document TargetDoc, ElementId elemId, bool bAccepted, IDictionary<Guid, Guid> idsMap) => m_proxy.OnReplaceDummyParents(TargetDoc, elemId, bAccepted, idsMap);
        public void AfterReplaceDummyParents(Document TargetDoc) => m_proxy.AfterReplaceDummyParents(TargetDoc);
        public void OnCutWillBeDestroyed(Guid cutd) => m_proxy.OnCutWillBeDestroyed(cutd);
        public void StartPasteEditMode(Document Doc) => m_proxy.StartPasteEditMode(Doc);
        public void StartDragging(Document Doc) => m_proxy.StartDragging(Doc);
        public void EndDragging(Document Doc) => m_proxy.EndDragging(Doc);
        public bool ReloadLatest(Document doc, string strCentralExtModelId, int nChangesAlreadySyncd) => m_proxy.ReloadLatest(doc, strCentralExtModelId, nChangesAlreadySyncd);
        public bool PrepareForCheckin(Document doc) => m_proxy.PrepareForCheckin(doc);
        public void CheckinEnded(Document doc) => m_proxy.CheckinEnded(doc);
        public bool ProjectBecomesCentral(Document doc) => m_proxy.ProjectBecomesCentral(doc);
        public void UpdateExternalModel(Document doc) => m_proxy.UpdateExternalModel(doc);
        public bool SaveModelData(Document doc) => m_proxy.SaveModelData(doc);
        public void GetBeamModifiersGeometry(Document doc, ElementId id, out IList<Plane> planes) => m_proxy.GetBeamModifiersGeometry(doc, id, out planes);
        public void GetBeamContourCutVoidIntervals(Document doc, ElementId id, out XYZ beamStart, out XYZ beamDir, out XYZ beamYAxis, out XYZ beamZAxis, out IList<SteelBeamVoidInterval> voidIntervals) => m_proxy.GetBeamContourCutVoidIntervals(doc, id, out beamStart, out beamDir, out beamYAxis, out beamZAxis, out voidIntervals);
        public bool CreateExternalElement(Document doc, ElementId id, GeomObjectType type, IList<Reference> parents, XYZ pickPoint, out int subelementId) => m_proxy.CreateExternalElement(doc, id, type, parents, pickPoint, out subelementId);
        public bool CreateExternalElement(Document doc, ElementId id, GeomObjectType type, IList<CurveLoop> crvLoop, IList<Reference> parents, XYZ normal, out int subelementId) => m_proxy.CreateExternalElement(doc, id, type, crvLoop, parents, normal, out subelementId);
        public bool CreateExternalElement(Document doc, ElementId id, GeomObjectType type, IList<XYZ> inputPoints, IList<Guid> inputPointsUids) => m_proxy.CreateExternalElement(doc, id, type, inputPoints, inputPointsUids);
        public bool CreateUserConnectionTemplate(Document ADoc, ElementId connectionId, IList<Reference> drivenMembers, IList<Reference> removedDrivenMembers, bool creationMode, out IntPtr templateData, out int nTemplateDataSize, out string templateHash, out Guid templateUniqueId, out IList<int> rejectedDrivenMembersPos) => m_proxy.CreateUserConnectionTemplate(ADoc, connectionId, drivenMembers, removedDrivenMembers, creationMode, out templateData, out nTemplateDataSize, out templateHash, out templateUniqueId, out rejectedDrivenMembersPos);
        public void FreeBuffer(IntPtr buffer) => m_proxy.FreeBuffer(buffer);
        public void DelayedPropagationStarted(Document doc) => m_proxy.DelayedPropagationStarted(doc);
        public void DelayedPropagationEnded(Document doc) => m_proxy.DelayedPropagationEnded(doc);
        public bool AddFabricationDataFromUpgrader(Document doc, ISet<ElementId> ids) => m_proxy.AddFabricationDataFromUpgrader(doc, ids);
        public IList<ElementId> AddFabricationData(Document doc, IList<ElementId> ids, bool forceExecutionOfDelayedTasks) => m_proxy.AddFabricationData(doc, ids, forceExecutionOfDelayedTasks);
        public bool IsInputElementForADetailedConnection(Document doc, ElementId inputElementId) => m_proxy.IsInputElementForADetailedConnection(doc, inputElementId);
        public bool BreakConnection(Document doc, ElementId id) => m_proxy.BreakConnection(doc, id);
        public bool ConnectionTypeOrInputChanged(Document doc, ElementId id, bool bTypeChanged) => m_proxy.ConnectionTypeOrInputChanged(doc, id, bTypeChanged);
        public void ExecuteDelayedTask(Document doc) => m_proxy.ExecuteDelayedTask(doc);
        public void ExecuteConnectionUpdate(Document doc, string connectionUid, string strData) => m_proxy.ExecuteConnectionUpdate(doc, connectionUid, strData);
        public bool IsAnyTaskInProgress(Document document) => m_proxy.IsAnyTaskInProgress(document);
        public void GetElementsToCheckout(Document document, out ISet<ElementId> ids) => m_proxy.GetElementsToCheckout(document, out ids);
        public int GetCodeCheckStatus(Document document, ElementId connectionId) => m_proxy.GetCodeCheckStatus(document, connectionId);
        public bool CreateUndoItemForSteelElementsChanges(Document document, bool bCommitting, TransactionStatus status) => m_proxy.CreateUndoItemForSteelElementsChanges(document, bCommitting, status);
        public void OnUndo(Document document, Guid uid) => m_proxy.OnUndo(document, uid);
        public void OnRedo(Document document, Guid uid) => m_proxy.OnRedo(document, uid);
        public bool AreChangesRegistered(Document document) => m_proxy.AreChangesRegistered(document);
        public void GetSubelementInfo(Document document, Guid uid, out ElementId parendId, out int subelementKey) => m_proxy.GetSubelementInfo(document, uid, out parendId, out subelementKey);
        public void ClearUndoItemInfo(Document document, Guid uid) => m_proxy.ClearUndoItemInfo(document, uid);
        public void RequestSteelModelUpdateOnUpgrader(Document document, Guid uidUpgrader) => m_proxy.RequestSteelModelUpdateOnUpgrader(document, uidUpgrader);
        public bool CreatePreviewDetailedConnection(Document document, Reference selection, out ISet<ElementId> tempElements) => m_proxy.CreatePreviewDetailedConnection(document, selection, out tempElements);
        public bool ConnectionOverrideParametersChanged(Document document, ElementId id) => m_proxy.ConnectionOverrideParametersChanged(document, id);
        public int GetDetailedParametersBuffer(Document doc, ElementId tempConnectionId, out IntPtr @params) => m_proxy.GetDetailedParametersBuffer(doc, tempConnectionId, out @params);
        public bool GetTaskData(Document document, Guid taskId, out IntPtr responseData, out int nResponseDataSize) => m_proxy.GetTaskData(document, taskId, out responseData, out nResponseDataSize);
        public void ExecuteTask(Document document, Guid taskId, IntPtr taskData, int taskDataSize, out IntPtr responseData, out int nResponseDataSize) => m_proxy.ExecuteTask(document, taskId, taskData, taskDataSize, out responseData, out nResponseDataSize);
        public void TaskExecuted(Document document, Guid taskId, int taskDataSize, IntPtr taskData, ISet<ElementId> graphicsCalculatedFor, IList<SteelElementGeometryHistoryData> geomData) => m_proxy.TaskExecuted(document, taskId, taskDataSize, taskData, graphicsCalculatedFor, geomData);
        public bool IsElementCalculating(Document document, ElementId elemId) => m_proxy.IsElementCalculating(document, elemId);
        public bool IsElementAboutToBeCalculated(Document document, ElementId elemId) => m_proxy.IsElementAboutToBeCalculated(document, elemId);
        public bool PropagateConnection(Document document, ElementId connectionId) => m_proxy.PropagateConnection(document, connectionId);
        public bool TaskExists(Document document, Guid taskId) => m_proxy.TaskExists(document, taskId);
        public bool ModifyExternalObject(Document doc, Guid extId, IList<Reference> parents, GeomObjectType type, IList<CurveLoop> crvLoop, XYZ normal) => m_proxy.ModifyExternalObject(doc, extId, parents, type, crvLoop, normal);
        public bool AddConnectionIdRequiringRefresh(Document doc, ElementId connId) => m_proxy.AddConnectionIdRequiringRefresh(doc, connId);
        public void ExcludeFromConnectionAndCreateRevitElements(Document doc, ElementId connId, IList<Reference> removedComponents) => m_proxy.ExcludeFromConnectionAndCreateRevitElements(doc, connId, removedComponents);
        public void MaterialWasRemoved(Document doc, ElementId materialId) => m_proxy.MaterialWasRemoved(doc, materialId);
        public bool DisconnectFabricationModelElements(Document Doc, ElementId oldRvtElemId, out IDictionary<ElementId, Guid> disconnectedElements) => m_proxy.DisconnectFabricationModelElements(Doc, oldRvtElemId, out disconnectedElements);
        public void RollbackFailedFabricationElementDisconnect(Document Doc, ElementId oldRvtElemId, IDictionary<ElementId, Guid> disconnectedElements) => m_proxy.RollbackFailedFabricationElementDisconnect(Doc, oldRvtElemId, disconnectedElements);
        public bool SetForceSyncExecution(Document Doc, bool newValue) => m_proxy.SetForceSyncExecution(Doc, newValue);
        public void LoadSteelEngine() => m_proxy.LoadSteelEngine();
        public int GetGeomTagOnNewGeometryAfterBreakingConn(Document doc, ElementId newRvtElemId, Guid beamUid, int oldTag) => m_proxy.GetGeomTagOnNewGeometryAfterBreakingConn(doc, newRvtElemId, beamUid, oldTag);
    }
}

namespace Autodesk.Revit.DB.Steel
{
    internal partial class IFITRunnerProxy
    {
        public void Execute(Document doc, string cmdName, string @params) => m_proxy.Execute(doc, cmdName, @params);
    }
}

namespace Autodesk.Revit.DB.Steel
{
    internal partial class ISteelModelLibraryProxy
    {
        public IList<string> GetKeys(SteelElementParamType paramType, Document doc, IList<Guid> arr) => m_proxy.GetKeys(paramType, doc, arr);
        public IList<Int32> GetIntKeys(SteelElementParamType paramType, Document doc, IList<Guid> arr) => m_proxy.GetIntKeys(paramType, doc, arr);
        public string GetParamDescription(SteelElementParamType paramType, int key) => m_proxy.GetParamDescription(paramType, key);
        public string GetParamDescription(SteelElementParamType paramType, string key) => m_proxy.GetParamDescription(paramType, key);
    }
}

namespace Autodesk.Revit.UI
{
    internal partial class IModelessUIProxy
    {
        public void SelectionChanged() => m_proxy.SelectionChanged();
        public void AccessGranted() => m_proxy.AccessGranted();
    }
}

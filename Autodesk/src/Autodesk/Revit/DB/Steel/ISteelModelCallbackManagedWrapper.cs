/*
 * Adapts a managed steel-model callback object to the proxy-typed callback base, so that code
 * which only holds proxy types can call into it. Each forwarding method turns its proxy arguments
 * (documents, element ids, references, points, and lists, sets or maps of them) into managed
 * values through Module1 helpers. It then calls the same-named method on the instance stored in
 * m_managedInstance, and turns any return value or out parameter back into proxy form. GUIDs,
 * booleans, integers, strings, raw pointers and a few proxy enum-like values pass through
 * unchanged. The wrapper keeps no state besides the wrapped instance, which only the constructor
 * sets, so nothing has to be called in a particular order on the wrapper itself.
 */
namespace Autodesk.Revit.DB.Steel {
  using System = global::System;
  using System.Collections.Generic;
  using System.Runtime.InteropServices;
  using System.Runtime.InteropServices.ComTypes;
  using Autodesk.Revit.ApplicationServices;
  using Autodesk.Revit.DB;
  using Autodesk.Revit.DB.ExtensibleStorage;
  using Autodesk.Revit.DB.Events;
  using Autodesk.Revit.DB.ExternalService;
  using Autodesk.Revit.DB.Structure;
  
  using Autodesk.Revit.UI;
  using Autodesk.Revit.UI.Selection;

  /// <summary>
  /// Gives the callback operations proxy-typed signatures and routes each one to the managed
  /// ISteelModelCallback passed to the constructor. The class is internal, so only code in the same
  /// assembly can create it or unwrap it through getManagedISteelModelCallback.
  /// </summary>
  internal class ISteelModelCallbackManagedWrapper : global::Autodesk.Revit.Proxy.DB.Steel.ISteelModelCallbackBase {
    /// <summary>
    /// Looks up a steel element by document and GUID. The document is converted first and the GUID
    /// is passed as is. The managed ISteelElement that comes back is handed to
    /// Module1.toNativeISteelElement, which writes the proxy-side result into a variable that
    /// starts at its default value, and that variable is what gets returned.
    /// </summary>
    public virtual Autodesk.Revit.Proxy.DB.Steel.ISteelElementBase GetObject(Autodesk.Revit.Proxy.DB.DocumentProxy doc, System.Guid uid) {
      System.Guid _api_uid;
      global::Autodesk.Revit.Proxy.DB.Steel.ISteelElementBase _api_result_additional_strategy_object = default(global::Autodesk.Revit.Proxy.DB.Steel.ISteelElementBase);
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      // The document has to be converted before the forwarded call because the managed interface
      // takes a Document, not a DocumentProxy. Every method in this class that has a document
      // parameter begins with this same step.
      Module1.toManagedDocument(doc, ref _api_doc);
      _api_uid = default(System.Guid);;
      _api_uid = uid;
      // Named arguments bind each converted value to its parameter by name, so the order of the
      // local variables above has no effect on what the managed method receives.
      global::Autodesk.Revit.DB.Steel.ISteelElement _api_result = m_managedInstance.GetObject(doc: _api_doc, uid: _api_uid);
      _api_result_additional_strategy_object = default(global::Autodesk.Revit.Proxy.DB.Steel.ISteelElementBase);
      // The proxy result is only filled in here, after the managed call has returned, so an
      // exception thrown by the managed GetObject leaves the method before any conversion happens.
      global::Module1.toNativeISteelElement(_api_result, ref _api_result_additional_strategy_object);
      // GC.KeepAlive(this) keeps the wrapper reachable up to this point, so the garbage collector
      // cannot treat it as dead while the forwarded call is still running, even though `this` is
      // not used after the call starts. Each forwarding method below ends the same way, just
      // before it returns.
      System.GC.KeepAlive(obj: this);;
      return _api_result_additional_strategy_object;
    }
    /// <summary>
    /// Passes a deletion notice on, carrying two separate collections: proxy element ids and GUIDs.
    /// Each one is converted by its own helper, and the wrapper never compares their lengths or
    /// pairs their entries, so any link between them is left to the managed implementation.
    /// </summary>
    public virtual void ElementsDeleted(Autodesk.Revit.Proxy.DB.DocumentProxy doc, System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> arrIdsDeleted, System.Collections.Generic.IList<System.Guid> arrUidsDeleted) {
       System.Collections.Generic.IList<System.Guid> _api_arrUidsDeleted; System.Collections.Generic.IList<global::Autodesk.Revit.DB.ElementId>  _api_arrIdsDeleted =  null;;
      _api_arrUidsDeleted =  null;;
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      Module1.toManagedDocument(doc, ref _api_doc);
       // The tag is passed only for its type, at its default value. The same helper name,
       // toManagedElementIds, is called with an IList plus an ilist tag here and with an ISet plus
       // an iset tag in OnCopyElements, so the tag type matches the kind of collection being
       // converted.
       _api_publictype_tag_ilist _api_arrIdsDeleted__ilist_variant = default(_api_publictype_tag_ilist);; 
      Module1.toManagedElementIds(arrIdsDeleted, ref _api_arrIdsDeleted, _api_arrIdsDeleted__ilist_variant);;
      _api_arrUidsDeleted =  null;;
       _api_publictype_tag_ilist _api_arrUidsDeleted__ilist_variant = default(_api_publictype_tag_ilist);; 
      // The GUID list goes through a separate helper, toManagedGuidList, with its own ilist tag.
      // The result lands in _api_arrUidsDeleted, which is reset to null just before the call.
      Module1.toManagedGuidList(arrUidsDeleted, ref _api_arrUidsDeleted, _api_arrUidsDeleted__ilist_variant);;
      m_managedInstance.ElementsDeleted(doc: _api_doc, arrIdsDeleted: _api_arrIdsDeleted, arrUidsDeleted: _api_arrUidsDeleted);
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Forwards a copy notice: the source document, the set of copied element ids, and a GUID named
    /// cutId. The same GUID type and name show up in InitializeTargetDoc and OnPasteElements, and a
    /// GUID named cutd in OnCutWillBeDestroyed. This wrapper passes each of them through unchanged
    /// and does nothing itself to link them.
    /// </summary>
    public virtual void OnCopyElements(Autodesk.Revit.Proxy.DB.DocumentProxy SourceDoc, System.Collections.Generic.ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> arrIdsCopied, System.Guid cutId) {
      global::Autodesk.Revit.DB.Document _api_SourceDoc = null;;
      Module1.toManagedDocument(SourceDoc, ref _api_SourceDoc);
       _api_publictype_tag_iset _api_arrIdsCopied__iset_variant = default(_api_publictype_tag_iset);
      System.Collections.Generic.ISet<global::Autodesk.Revit.DB.ElementId>  _api_arrIdsCopied =  null;;
      // A set of ids, not a list, so the iset tag goes with it. Because the managed parameter is
      // an ISet of ElementId, any duplicates are handled by whatever set the helper produces.
      Module1.toManagedElementIds(arrIdsCopied, ref _api_arrIdsCopied, _api_arrIdsCopied__iset_variant);;
      global::System.Guid _api_cutId;;
      _api_cutId = default(System.Guid);;
      _api_cutId = cutId;
      m_managedInstance.OnCopyElements(SourceDoc: _api_SourceDoc, arrIdsCopied: _api_arrIdsCopied, cutId: _api_cutId);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Forwards the target document and the cut GUID with no other conversion. The GUID is copied
    /// into a local that starts at Guid.Empty and is then overwritten with the caller's value, so
    /// the managed method always receives the caller's GUID.
    /// </summary>
    public virtual void InitializeTargetDoc(Autodesk.Revit.Proxy.DB.DocumentProxy TargetDoc, System.Guid cutId) {
      System.Guid _api_cutId;;
      global::Autodesk.Revit.DB.Document _api_TargetDoc = null;;
      Module1.toManagedDocument(TargetDoc, ref _api_TargetDoc);
      _api_cutId = default(System.Guid);;
      _api_cutId = cutId;
      m_managedInstance.InitializeTargetDoc(TargetDoc: _api_TargetDoc, cutId: _api_cutId);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Forwards a paste notice together with a map from proxy element id to proxy element id. The
    /// map is converted with toManagedIdMap, and the same idictionary tag pattern used for lists
    /// picks the map form. Because the map is an input, nothing is copied back to the caller's
    /// dictionary afterwards by this wrapper.
    /// </summary>
    public virtual void OnPasteElements(Autodesk.Revit.Proxy.DB.DocumentProxy TargetDoc, System.Guid cutId, System.Collections.Generic.IDictionary<Autodesk.Revit.Proxy.DB.ElementIdProxy, Autodesk.Revit.Proxy.DB.ElementIdProxy> idsMap) {
      System.Collections.Generic.IDictionary<global::Autodesk.Revit.DB.ElementId, global::Autodesk.Revit.DB.ElementId>  _api_idsMap =  null;;
      global::Autodesk.Revit.DB.Document _api_TargetDoc = null;;
      Module1.toManagedDocument(TargetDoc, ref _api_TargetDoc);
      global::System.Guid _api_cutId;;
      _api_cutId = default(System.Guid);;
      _api_cutId = cutId;
       _api_publictype_tag_idictionary _api_idsMap__idictionary_variant = default(_api_publictype_tag_idictionary);; 
      Module1.toManagedIdMap(idsMap, ref _api_idsMap, _api_idsMap__idictionary_variant);;
      m_managedInstance.OnPasteElements(TargetDoc: _api_TargetDoc, cutId: _api_cutId, idsMap: _api_idsMap);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Forwards a split request made of two single element ids and a map from element id to GUID.
    /// Each id is converted on its own by toManagedElementId, the map by toManagedIdGuidMap, and
    /// the managed boolean is returned unchanged.
    /// </summary>
    public virtual bool SplitElement(Autodesk.Revit.Proxy.DB.DocumentProxy Doc, Autodesk.Revit.Proxy.DB.ElementIdProxy oldRvtElemId, Autodesk.Revit.Proxy.DB.ElementIdProxy newRvtElemId, System.Collections.Generic.IDictionary<Autodesk.Revit.Proxy.DB.ElementIdProxy, System.Guid> disconnectedElements) {
      System.Collections.Generic.IDictionary<global::Autodesk.Revit.DB.ElementId, System.Guid> _api_disconnectedElements =  null;;
      global::Autodesk.Revit.DB.ElementId _api_newRvtElemId = null;;
      global::Autodesk.Revit.DB.ElementId _api_oldRvtElemId = null;;
      global::Autodesk.Revit.DB.Document _api_Doc = null;;
       bool _api_result;;
      Module1.toManagedDocument(Doc, ref _api_Doc);
      _api_oldRvtElemId = null;;
      Module1.toManagedElementId(oldRvtElemId, ref _api_oldRvtElemId);
      _api_newRvtElemId = null;;
      Module1.toManagedElementId(newRvtElemId, ref _api_newRvtElemId);
       _api_publictype_tag_idictionary _api_disconnectedElements__idictionary_variant = default(_api_publictype_tag_idictionary);; 
      // In this method the map is an input. DisconnectFabricationModelElements takes the same map
      // shape as an out parameter instead, and turns it back into proxy form with
      // toNativeIdGuidMap after its managed call.
      Module1.toManagedIdGuidMap(disconnectedElements, ref _api_disconnectedElements, _api_disconnectedElements__idictionary_variant);
      _api_result = m_managedInstance.SplitElement(Doc: _api_Doc, oldRvtElemId: _api_oldRvtElemId, newRvtElemId: _api_newRvtElemId, disconnectedElements: _api_disconnectedElements);;
      System.GC.KeepAlive(obj: this);;
      return _api_result;
    }
    /// <summary>
    /// Forwards a replacement notice for one element, with the caller's bAccepted flag passed as is
    /// and a GUID-to-GUID map converted by toManagedGuidMap. Neither key nor value is an element
    /// id, so no id conversion is applied to the map's contents.
    /// </summary>
    public virtual void OnReplaceDummyParents(Autodesk.Revit.Proxy.DB.DocumentProxy TargetDoc, Autodesk.Revit.Proxy.DB.ElementIdProxy elemId, System.Boolean bAccepted, System.Collections.Generic.IDictionary<System.Guid, System.Guid> idsMap) {
       System.Collections.Generic.IDictionary<System.Guid, System.Guid> _api_idsMap = null;; 
      global::Autodesk.Revit.DB.ElementId _api_elemId = null;;
      global::Autodesk.Revit.DB.Document _api_TargetDoc = null;;
      Module1.toManagedDocument(TargetDoc, ref _api_TargetDoc);
      _api_elemId = null;;
      Module1.toManagedElementId(elemId, ref _api_elemId);
       _api_publictype_tag_idictionary _api_idsMap__idictionary_variant = default(_api_publictype_tag_idictionary);; 
      Module1.toManagedGuidMap(idsMap, ref _api_idsMap, _api_idsMap__idictionary_variant);;
      m_managedInstance.OnReplaceDummyParents(TargetDoc: _api_TargetDoc, elemId: _api_elemId, bAccepted: bAccepted, idsMap: _api_idsMap);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// A notice that takes only a document: it converts the document, forwards the call and
    /// returns, with no result to convert.
    /// </summary>
    public virtual void AfterReplaceDummyParents(Autodesk.Revit.Proxy.DB.DocumentProxy TargetDoc) {
      global::Autodesk.Revit.DB.Document _api_TargetDoc = null;;
      Module1.toManagedDocument(TargetDoc, ref _api_TargetDoc);
      m_managedInstance.AfterReplaceDummyParents(TargetDoc: _api_TargetDoc);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Takes no document, so the only work is copying the GUID and forwarding it. The parameter
    /// keeps the name cutd in both the proxy and managed signatures, and the named argument has to
    /// match that spelling.
    /// </summary>
    public virtual void OnCutWillBeDestroyed(System.Guid cutd) {
      global::System.Guid _api_cutd;;
      _api_cutd = default(System.Guid);;
      _api_cutd = cutd;
      m_managedInstance.OnCutWillBeDestroyed(cutd: _api_cutd);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// StartPasteEditMode, StartDragging and EndDragging share one shape: convert the document,
    /// then forward it. The wrapper does not check that Start and End calls come in pairs; any such
    /// rule belongs to the managed implementation.
    /// </summary>
    public virtual void StartPasteEditMode(Autodesk.Revit.Proxy.DB.DocumentProxy Doc) {
      global::Autodesk.Revit.DB.Document _api_Doc = null;;
      Module1.toManagedDocument(Doc, ref _api_Doc);
      m_managedInstance.StartPasteEditMode(Doc: _api_Doc);;
      System.GC.KeepAlive(obj: this);;
    }
    public virtual void StartDragging(Autodesk.Revit.Proxy.DB.DocumentProxy Doc) {
      global::Autodesk.Revit.DB.Document _api_Doc = null;;
      Module1.toManagedDocument(Doc, ref _api_Doc);
      m_managedInstance.StartDragging(Doc: _api_Doc);;
      System.GC.KeepAlive(obj: this);;
    }
    public virtual void EndDragging(Autodesk.Revit.Proxy.DB.DocumentProxy Doc) {
      global::Autodesk.Revit.DB.Document _api_Doc = null;;
      Module1.toManagedDocument(Doc, ref _api_Doc);
      m_managedInstance.EndDragging(Doc: _api_Doc);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// A string and an integer are passed through unchanged next to the converted document. The
    /// document is first converted into _api_doc_1 and then copied to _api_doc, which is the
    /// variable the managed call actually reads.
    /// </summary>
    public virtual System.Boolean ReloadLatest(Autodesk.Revit.Proxy.DB.DocumentProxy doc, System.String strCentralExtModelId, System.Int32 nChangesAlreadySyncd) {
       global::System.Boolean _api_retVal; global::Autodesk.Revit.DB.Document _api_doc;; 
      global::Autodesk.Revit.DB.Document _api_doc_1 = default(global::Autodesk.Revit.DB.Document);;
      Module1.toManagedDocument(doc, ref _api_doc_1);
      _api_doc = _api_doc_1;;
      // The managed boolean is stored, then returned after KeepAlive, so the wrapper stays
      // reachable for the whole time the managed method is running.
      _api_retVal = m_managedInstance.ReloadLatest(doc: _api_doc, strCentralExtModelId: strCentralExtModelId, nChangesAlreadySyncd: nChangesAlreadySyncd);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Document-only query whose managed boolean result is returned as it is; no proxy conversion
    /// is needed for a bool.
    /// </summary>
    public virtual System.Boolean PrepareForCheckin(Autodesk.Revit.Proxy.DB.DocumentProxy doc) {
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      global::System.Boolean _api_retVal;;
      Module1.toManagedDocument(doc, ref _api_doc);
      _api_retVal = m_managedInstance.PrepareForCheckin(doc: _api_doc);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Document-only notice with no return value, using the same convert-then-forward steps as
    /// CheckinEnded's neighbours.
    /// </summary>
    public virtual void CheckinEnded(Autodesk.Revit.Proxy.DB.DocumentProxy doc) {
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      Module1.toManagedDocument(doc, ref _api_doc);
      m_managedInstance.CheckinEnded(doc: _api_doc);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Document-only query returning the managed boolean unchanged.
    /// </summary>
    public virtual System.Boolean ProjectBecomesCentral(Autodesk.Revit.Proxy.DB.DocumentProxy doc) {
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      global::System.Boolean _api_retVal;;
      Module1.toManagedDocument(doc, ref _api_doc);
      _api_retVal = m_managedInstance.ProjectBecomesCentral(doc: _api_doc);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Document-only notice forwarded with no return value.
    /// </summary>
    public virtual void UpdateExternalModel(Autodesk.Revit.Proxy.DB.DocumentProxy doc) {
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      Module1.toManagedDocument(doc, ref _api_doc);
      m_managedInstance.UpdateExternalModel(doc: _api_doc);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Document-only call whose boolean result is passed back to the caller unchanged.
    /// </summary>
    public virtual System.Boolean SaveModelData(Autodesk.Revit.Proxy.DB.DocumentProxy doc) {
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      global::System.Boolean _api_retVal;;
      Module1.toManagedDocument(doc, ref _api_doc);
      _api_retVal = m_managedInstance.SaveModelData(doc: _api_doc);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Returns the modifier planes for one element through an out list. The document and id are
    /// converted before the call, while the planes list is converted in the other direction,
    /// managed to proxy, after it.
    /// </summary>
    public virtual void GetBeamModifiersGeometry(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id, out System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.PlaneProxy> planes) {
      System.Collections.Generic.IList<global::Autodesk.Revit.DB.Plane> _api_planes =  null;;
      global::Autodesk.Revit.DB.ElementId _api_id = null;;
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      Module1.toManagedDocument(doc, ref _api_doc);
      _api_id = null;;
      Module1.toManagedElementId(id, ref _api_id);
      _api_planes =  null;;
      m_managedInstance.GetBeamModifiersGeometry(doc: _api_doc, id: _api_id, planes: out _api_planes);;
       _api_publictype_tag_ilist _api_planes__ilist_variant = default(_api_publictype_tag_ilist);; 
      // An out parameter has to be definitely assigned before C# allows it to be passed by ref, so
      // planes is set to null here and then filled by toNativePlaneList from the managed list.
      planes = null;;
      Module1.toNativePlaneList(_api_planes, ref planes, _api_planes__ilist_variant);
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Returns a beam's placement and its contour-cut void intervals through five out parameters.
    /// Four XYZ values come back one at a time, and the interval list is converted as a whole.
    /// Every managed out local is reset to null before the call, and each proxy out parameter is
    /// assigned only after the call has returned.
    /// </summary>
    public virtual void GetBeamContourCutVoidIntervals(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id, out Autodesk.Revit.Proxy.DB.XYZProxy beamStart, out Autodesk.Revit.Proxy.DB.XYZProxy beamDir, out Autodesk.Revit.Proxy.DB.XYZProxy beamYAxis, out Autodesk.Revit.Proxy.DB.XYZProxy beamZAxis, out System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.Steel.SteelBeamVoidIntervalProxy> voidIntervals) {
      global::Autodesk.Revit.DB.XYZ _api_beamDir =  null; global::Autodesk.Revit.DB.XYZ _api_beamStart =  null; global::Autodesk.Revit.DB.XYZ _api_beamYAxis =  null; global::Autodesk.Revit.DB.XYZ _api_beamZAxis =  null;; 
      System.Collections.Generic.IList<global::Autodesk.Revit.DB.Steel.SteelBeamVoidInterval> _api_voidIntervals =  null;;
      global::Autodesk.Revit.DB.ElementId _api_id = null;;
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      Module1.toManagedDocument(doc, ref _api_doc);
      _api_id = null;;
      Module1.toManagedElementId(id, ref _api_id);
      _api_beamStart = null; _api_beamDir = null; _api_beamYAxis = null; _api_beamZAxis = null; _api_voidIntervals =  null;;
      m_managedInstance.GetBeamContourCutVoidIntervals(doc: _api_doc, id: _api_id, beamStart: out _api_beamStart, beamDir: out _api_beamDir, beamYAxis: out _api_beamYAxis, beamZAxis: out _api_beamZAxis, voidIntervals: out _api_voidIntervals);
      // Casting to object makes the null test compare references directly, skipping any ==
      // operator that XYZ might define. If the managed call leaves beamStart null, the proxy
      // beamStart is null too; otherwise getProxy supplies the proxy. Each of the four axes is
      // checked on its own, so for example a null beamYAxis still lets beamDir and beamZAxis get
      // proxies.
      beamStart = ((object)_api_beamStart == null) ? null : _api_beamStart.getProxy();
      beamDir = ((object)_api_beamDir == null) ? null : _api_beamDir.getProxy();
      beamYAxis = ((object)_api_beamYAxis == null) ? null : _api_beamYAxis.getProxy();
      beamZAxis = ((object)_api_beamZAxis == null) ? null : _api_beamZAxis.getProxy();
       _api_publictype_tag_ilist _api_voidIntervals__ilist_variant = default(_api_publictype_tag_ilist);; 
      voidIntervals = null;;
      // The interval list goes through toNativeVoidIntervalList with an ilist tag after
      // voidIntervals has been set to null, which satisfies the definite-assignment rule for
      // passing an out parameter by ref.
      Module1.toNativeVoidIntervalList(_api_voidIntervals, ref voidIntervals, _api_voidIntervals__ilist_variant);
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Point-based overload for creating an element. The id, the parent references and the pick
    /// point are converted separately, while the GeomObjectTypeProxy value is passed unconverted
    /// because the managed signature accepts that same type. The managed subelement id is written
    /// back through the out int.
    /// </summary>
    public virtual System.Boolean CreateExternalElement(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id, Autodesk.Revit.Proxy.DB.Steel.GeomObjectTypeProxy type, System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ReferenceProxy> parents, Autodesk.Revit.Proxy.DB.XYZProxy pickPoint, out System.Int32 subelementId) {
      System.Collections.Generic.IList<global::Autodesk.Revit.DB.Reference> _api_parents =  null;;
      global::Autodesk.Revit.DB.ElementId _api_id = null;;
      global::Autodesk.Revit.DB.XYZ _api_pickPoint =  null;;
      global::Autodesk.Revit.DB.Document _api_doc = null;;
       global::System.Boolean _api_retVal; global::System.Int32 _api_subelementId;;
      Module1.toManagedDocument(doc, ref _api_doc);
      _api_id = null;;
      Module1.toManagedElementId(id, ref _api_id);
      _api_parents =  null;;
       _api_publictype_tag_ilist _api_parents__ilist_variant = default(_api_publictype_tag_ilist);;
      Module1.toManagedReferenceList(parents, ref _api_parents, _api_parents__ilist_variant);
      _api_pickPoint =  null;;
      Module1.toManagedXYZ(pickPoint, ref _api_pickPoint);
      _api_retVal = m_managedInstance.CreateExternalElement(doc: _api_doc, id: _api_id, type: type, parents: _api_parents, pickPoint: _api_pickPoint, subelementId: out _api_subelementId);;
      // The out integer is copied only after a normal return. If the managed method throws, no try
      // block catches the exception here, so it propagates and subelementId is never set by this
      // wrapper.
      subelementId = _api_subelementId;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Curve-loop overload: it converts a list of curve loops with toManagedCurveLoopList and a
    /// normal vector with toManagedXYZ instead of a pick point. Otherwise it follows the
    /// point-based overload, including copying subelementId back after the call.
    /// </summary>
    public virtual System.Boolean CreateExternalElement(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id, Autodesk.Revit.Proxy.DB.Steel.GeomObjectTypeProxy type, System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.CurveLoopProxy> crvLoop, System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ReferenceProxy> parents, Autodesk.Revit.Proxy.DB.XYZProxy normal, out System.Int32 subelementId) {
      global::Autodesk.Revit.DB.XYZ _api_normal =  null;;
      System.Collections.Generic.IList<global::Autodesk.Revit.DB.Reference> _api_parents =  null;;
      System.Collections.Generic.IList<global::Autodesk.Revit.DB.CurveLoop> _api_crvLoop =  null;;
      global::Autodesk.Revit.DB.ElementId _api_id = null;;
      global::Autodesk.Revit.DB.Document _api_doc = null;;
       global::System.Boolean _api_retVal; global::System.Int32 _api_subelementId;;
      Module1.toManagedDocument(doc, ref _api_doc);
      _api_id = null;;
      Module1.toManagedElementId(id, ref _api_id);
      _api_crvLoop =  null;;
       _api_publictype_tag_ilist _api_crvLoop__ilist_variant = default(_api_publictype_tag_ilist);;
      // Both curve loops and parent references are lists, so each gets its own ilist tag variable.
      // The tags are separate locals, but they all hold the same default value.
      Module1.toManagedCurveLoopList(crvLoop, ref _api_crvLoop, _api_crvLoop__ilist_variant);
      _api_parents =  null;;
       _api_publictype_tag_ilist _api_parents__ilist_variant = default(_api_publictype_tag_ilist);;
      Module1.toManagedReferenceList(parents, ref _api_parents, _api_parents__ilist_variant);
      _api_normal =  null;;
      Module1.toManagedXYZ(normal, ref _api_normal);
      _api_retVal = m_managedInstance.CreateExternalElement(doc: _api_doc, id: _api_id, type: type, crvLoop: _api_crvLoop, parents: _api_parents, normal: _api_normal, subelementId: out _api_subelementId);;
      subelementId = _api_subelementId;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Point-list overload: it takes input points alongside GUIDs for those points and has no
    /// subelement out value. The two lists are converted independently and their lengths are not
    /// checked against each other here.
    /// </summary>
    public virtual System.Boolean CreateExternalElement(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id, Autodesk.Revit.Proxy.DB.Steel.GeomObjectTypeProxy type, System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.XYZProxy> inputPoints, System.Collections.Generic.IList<System.Guid> inputPointsUids) {
      global::Autodesk.Revit.DB.Document _api_doc = null;;
       bool _api_retVal; System.Collections.Generic.IList<System.Guid> _api_inputPointsUids; global::Autodesk.Revit.DB.ElementId _api_id;;
       System.Collections.Generic.IList<global::Autodesk.Revit.DB.XYZ> _api_inputPoints =  null;;
       global::Autodesk.Revit.DB.ElementId _api_id_1 = null;;
      Module1.toManagedDocument(doc, ref _api_doc);
      _api_id_1 = null;;
      Module1.toManagedElementId(id, ref _api_id_1);
      _api_id = _api_id_1;;
      _api_inputPoints =  null;;
       _api_publictype_tag_ilist _api_inputPoints__ilist_variant = default(_api_publictype_tag_ilist);; 
      Module1.toManagedXYZList(inputPoints, ref _api_inputPoints, _api_inputPoints__ilist_variant);
      _api_inputPointsUids =  null;;
       _api_publictype_tag_ilist _api_inputPointsUids__ilist_variant = default(_api_publictype_tag_ilist);; 
      Module1.toManagedGuidList(inputPointsUids, ref _api_inputPointsUids, _api_inputPointsUids__ilist_variant);
      _api_retVal = m_managedInstance.CreateExternalElement(doc: _api_doc, id: _api_id, type: type, inputPoints: _api_inputPoints, inputPointsUids: _api_inputPointsUids);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Builds a connection template from a connection id, the driven members and the removed driven
    /// members, with the caller's creationMode flag passed as is. The result comes back as a raw
    /// buffer pointer with its size, a hash string, a GUID, and a list of integer positions for
    /// rejected driven members. The wrapper only copies the pointer value; it neither reads nor
    /// releases the memory it points to.
    /// </summary>
    public virtual System.Boolean CreateUserConnectionTemplate(Autodesk.Revit.Proxy.DB.DocumentProxy ADoc, Autodesk.Revit.Proxy.DB.ElementIdProxy connectionId, System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ReferenceProxy> drivenMembers, System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ReferenceProxy> removedDrivenMembers, System.Boolean creationMode, out System.IntPtr templateData, out System.Int32 nTemplateDataSize, out System.String templateHash, out System.Guid templateUniqueId, out System.Collections.Generic.IList<System.Int32> rejectedDrivenMembersPos) {
      System.Collections.Generic.IList<System.Int32> _api_rejectedDrivenMembersPos =  null;;
      global::Autodesk.Revit.DB.ElementId _api_connectionId =  null;;
      global::System.IntPtr _api_templateData = default(global::System.IntPtr);;
      global::Autodesk.Revit.DB.Document _api_ADoc;;
      System.Collections.Generic.IList<global::Autodesk.Revit.DB.Reference> _api_removedDrivenMembers =  null;;
      System.String _api_templateHash;;
      global::Autodesk.Revit.DB.ElementId _api_connectionId_1 = null;;
      System.Collections.Generic.IList<global::Autodesk.Revit.DB.Reference> _api_drivenMembers =  null;;
      global::Autodesk.Revit.DB.Document _api_ADoc_1 = null;;
      global::System.IntPtr _api_templateData_1 = default(global::System.IntPtr);;
       bool _api_retVal; System.Guid _api_templateUniqueId;;
      // The document and connection id each go into an "_1" local first and are then copied to the
      // variables named in the managed call. The two reference lists are converted separately,
      // each with its own tag.
      Module1.toManagedDocument(ADoc, ref _api_ADoc_1);
      _api_connectionId_1 = null;;
      Module1.toManagedElementId(connectionId, ref _api_connectionId_1);
      _api_connectionId = _api_connectionId_1;;
      _api_drivenMembers =  null;;
       _api_publictype_tag_ilist _api_drivenMembers__ilist_variant = default(_api_publictype_tag_ilist);;
      Module1.toManagedReferenceList(drivenMembers, ref _api_drivenMembers, _api_drivenMembers__ilist_variant);
      _api_removedDrivenMembers =  null;;
       _api_publictype_tag_ilist _api_removedDrivenMembers__ilist_variant = default(_api_publictype_tag_ilist);;
      Module1.toManagedReferenceList(removedDrivenMembers, ref _api_removedDrivenMembers, _api_removedDrivenMembers__ilist_variant);
      _api_templateData = default(global::System.IntPtr);;
      _api_ADoc = _api_ADoc_1;;
      _api_templateHash =  null;;
      _api_templateHash = default(string);;
      _api_templateUniqueId = default(System.Guid); ;
      _api_rejectedDrivenMembersPos =  null;;
      // nTemplateDataSize is passed straight through as out into the managed call, so the managed
      // method assigns the caller's variable directly. The pointer, hash, GUID and position list
      // instead come back through locals and are copied afterwards.
      _api_retVal = m_managedInstance.CreateUserConnectionTemplate(ADoc: _api_ADoc, connectionId: _api_connectionId, drivenMembers: _api_drivenMembers, removedDrivenMembers: _api_removedDrivenMembers, creationMode: creationMode, templateData: out _api_templateData_1, nTemplateDataSize: out nTemplateDataSize, templateHash: out _api_templateHash, templateUniqueId: out _api_templateUniqueId, rejectedDrivenMembersPos: out _api_rejectedDrivenMembersPos);;
      // The pointer the caller receives is _api_templateData_1, the local that the managed call
      // filled through its out argument.
      templateData = _api_templateData_1;
      templateUniqueId = _api_templateUniqueId;
       _api_publictype_tag_ilist _api_rejectedDrivenMembersPos__ilist_variant = default(_api_publictype_tag_ilist);; 
      rejectedDrivenMembersPos = null;;
      // The positions come back as a managed IList of int and go through toNativeIntList. For
      // example, a managed list holding 0 and 2 reaches the caller as a proxy-side list built from
      // those two integers.
      Module1.toNativeIntList(_api_rejectedDrivenMembersPos, ref rejectedDrivenMembersPos, _api_rejectedDrivenMembersPos__ilist_variant);
      templateHash = _api_templateHash;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Forwards a raw pointer unchanged to the managed FreeBuffer. The wrapper does not inspect or
    /// free the pointer itself, so whatever that memory needs in order to be released is handled by
    /// the managed implementation.
    /// </summary>
    public virtual void FreeBuffer(System.IntPtr buffer) {
      global::System.IntPtr _api_buffer;;
      _api_buffer = default(global::System.IntPtr);;
      _api_buffer = buffer;
      m_managedInstance.FreeBuffer(buffer: _api_buffer);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// DelayedPropagationStarted and DelayedPropagationEnded both only convert the document and
    /// forward it. The wrapper does nothing to stop an Ended call arriving without a Started call
    /// first.
    /// </summary>
    public virtual void DelayedPropagationStarted(Autodesk.Revit.Proxy.DB.DocumentProxy doc) {
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      Module1.toManagedDocument(doc, ref _api_doc);
      m_managedInstance.DelayedPropagationStarted(doc: _api_doc);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Counterpart notice to DelayedPropagationStarted, with the same document-only shape.
    /// </summary>
    public virtual void DelayedPropagationEnded(Autodesk.Revit.Proxy.DB.DocumentProxy doc) {
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      Module1.toManagedDocument(doc, ref _api_doc);
      m_managedInstance.DelayedPropagationEnded(doc: _api_doc);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Takes a set of ids, so the iset form of toManagedElementIds is used, and returns the managed
    /// boolean unchanged. Several steps share one line here, but they still run in order: document,
    /// then ids, then the forwarded call.
    /// </summary>
    public virtual System.Boolean AddFabricationDataFromUpgrader(Autodesk.Revit.Proxy.DB.DocumentProxy doc, System.Collections.Generic.ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> ids) {
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      global::System.Collections.Generic.ISet<global::Autodesk.Revit.DB.ElementId> _api_ids =  null;;
       bool _api_retVal;; Module1.toManagedDocument(doc, ref _api_doc); _api_ids =  null;;
       _api_publictype_tag_iset _api_ids__iset_variant = default(_api_publictype_tag_iset);; Module1.toManagedElementIds(ids, ref _api_ids, _api_ids__iset_variant); _api_retVal = m_managedInstance.AddFabricationDataFromUpgrader(doc: _api_doc, ids: _api_ids);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Converts an id list to managed form, forwards it with the caller's boolean flag, and
    /// converts the managed id list that comes back into proxy form. The returned list is produced
    /// by toNativeElementIds, which is the reverse of the toManagedElementIds used on the input.
    /// </summary>
    public virtual System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> AddFabricationData(Autodesk.Revit.Proxy.DB.DocumentProxy doc, System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> ids, System.Boolean forceExecutionOfDelayedTasks) {
       System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ElementIdProxy> _api_result = null;;
      System.Collections.Generic.IList<global::Autodesk.Revit.DB.ElementId> _api_ids =  null;;
      global::Autodesk.Revit.DB.Document _api_doc = null;;
       System.Collections.Generic.IList<global::Autodesk.Revit.DB.ElementId> _api_retVal;; Module1.toManagedDocument(doc, ref _api_doc); _api_ids =  null;;
      _api_ids =  null;;
       _api_publictype_tag_ilist _api_ids__ilist_variant = default(_api_publictype_tag_ilist);; Module1.toManagedElementIds(ids, ref _api_ids, _api_ids__ilist_variant); _api_retVal = m_managedInstance.AddFabricationData(doc: _api_doc, ids: _api_ids, forceExecutionOfDelayedTasks: forceExecutionOfDelayedTasks);;
       // The result variable is reset to null just before the by-ref conversion. A null managed
       // return value is handed to toNativeElementIds like any other value, and whatever that
       // helper writes is what the caller gets.
       _api_publictype_tag_ilist _api_retVal__ilist_variant = default(_api_publictype_tag_ilist);; _api_result = null;; Module1.toNativeElementIds(_api_retVal, ref _api_result, _api_retVal__ilist_variant);
      System.GC.KeepAlive(obj: this);;
      return _api_result;
    }
    /// <summary>
    /// Converts one element id and returns the managed boolean. This is the same single-id query
    /// pattern used by BreakConnection, ConnectionOverrideParametersChanged, IsElementCalculating,
    /// IsElementAboutToBeCalculated and PropagateConnection.
    /// </summary>
    public virtual System.Boolean IsInputElementForADetailedConnection(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy inputElementId) {
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      global::Autodesk.Revit.DB.ElementId _api_inputElementId = null;;
       bool _api_retVal;; Module1.toManagedDocument(doc, ref _api_doc); _api_inputElementId = null;;
      _api_inputElementId = null;;
      Module1.toManagedElementId(inputElementId, ref _api_inputElementId); _api_retVal = m_managedInstance.IsInputElementForADetailedConnection(doc: _api_doc, inputElementId: _api_inputElementId);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Single-id call on a connection; the managed boolean result is returned without change.
    /// </summary>
    public virtual System.Boolean BreakConnection(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id) {
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      global::Autodesk.Revit.DB.ElementId _api_id = null;;
       bool _api_retVal;; Module1.toManagedDocument(doc, ref _api_doc); _api_id = null;;
      _api_id = null;;
      Module1.toManagedElementId(id, ref _api_id); _api_retVal = m_managedInstance.BreakConnection(doc: _api_doc, id: _api_id);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Like BreakConnection, but it also forwards the caller's bTypeChanged flag unchanged.
    /// </summary>
    public virtual System.Boolean ConnectionTypeOrInputChanged(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy id, System.Boolean bTypeChanged) {
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      global::Autodesk.Revit.DB.ElementId _api_id = null;;
       bool _api_retVal;; Module1.toManagedDocument(doc, ref _api_doc); _api_id = null;;
      _api_id = null;;
      Module1.toManagedElementId(id, ref _api_id); _api_retVal = m_managedInstance.ConnectionTypeOrInputChanged(doc: _api_doc, id: _api_id, bTypeChanged: bTypeChanged);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Document-only call forwarded with no result.
    /// </summary>
    public virtual void ExecuteDelayedTask(Autodesk.Revit.Proxy.DB.DocumentProxy doc) {
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      Module1.toManagedDocument(doc, ref _api_doc);
      m_managedInstance.ExecuteDelayedTask(doc: _api_doc);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Both strings are forwarded exactly as received. Neither is parsed or checked here, including
    /// when one is null or empty.
    /// </summary>
    public virtual void ExecuteConnectionUpdate(Autodesk.Revit.Proxy.DB.DocumentProxy doc, System.String connectionUid, System.String strData) {
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      Module1.toManagedDocument(doc, ref _api_doc);
      m_managedInstance.ExecuteConnectionUpdate(doc: _api_doc, connectionUid: connectionUid, strData: strData);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Document-only query whose managed boolean is returned unchanged. The parameter is named
    /// document rather than doc, and the named argument follows that.
    /// </summary>
    public virtual System.Boolean IsAnyTaskInProgress(Autodesk.Revit.Proxy.DB.DocumentProxy document) {
      global::Autodesk.Revit.DB.Document _api_document = null;;
       global::System.Boolean _api_retVal;;
      Module1.toManagedDocument(document, ref _api_document);
      _api_retVal = m_managedInstance.IsAnyTaskInProgress(document: _api_document);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Produces a set of ids through an out parameter. The managed set is converted back with the
    /// iset form of toNativeElementIds after ids has been set to null so it can be passed by ref.
    /// </summary>
    public virtual void GetElementsToCheckout(Autodesk.Revit.Proxy.DB.DocumentProxy document, out System.Collections.Generic.ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> ids) {
      System.Collections.Generic.ISet<global::Autodesk.Revit.DB.ElementId> _api_ids =  null;;
      global::Autodesk.Revit.DB.Document _api_document = null;;
      Module1.toManagedDocument(document, ref _api_document);
      _api_ids =  null;;
      m_managedInstance.GetElementsToCheckout(document: _api_document, ids: out _api_ids);;
       _api_publictype_tag_iset _api_ids__iset_variant = default(_api_publictype_tag_iset);; ids = null;; Module1.toNativeElementIds(_api_ids, ref ids, _api_ids__iset_variant);
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Returns the managed integer status without mapping it, so a managed value of 2 reaches the
    /// caller as 2. What each value means is defined only by the managed implementation.
    /// </summary>
    public virtual System.Int32 GetCodeCheckStatus(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ElementIdProxy connectionId) {
      global::Autodesk.Revit.DB.Document _api_document = null;;
      global::Autodesk.Revit.DB.ElementId _api_connectionId = null;;
       global::System.Int32 _api_retVal;; Module1.toManagedDocument(document, ref _api_document); _api_connectionId = null;;
      _api_connectionId = null;;
      Module1.toManagedElementId(connectionId, ref _api_connectionId); _api_retVal = m_managedInstance.GetCodeCheckStatus(document: _api_document, connectionId: _api_connectionId);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// The TransactionStatusProxy value and the bCommitting flag are both passed unconverted,
    /// because the managed signature takes the proxy status type directly. Only the document is
    /// converted.
    /// </summary>
    public virtual System.Boolean CreateUndoItemForSteelElementsChanges(Autodesk.Revit.Proxy.DB.DocumentProxy document, System.Boolean bCommitting, Autodesk.Revit.Proxy.DB.TransactionStatusProxy status) {
      global::Autodesk.Revit.DB.Document _api_document = null;;
       global::System.Boolean _api_retVal;;
      Module1.toManagedDocument(document, ref _api_document);
      _api_retVal = m_managedInstance.CreateUndoItemForSteelElementsChanges(document: _api_document, bCommitting: bCommitting, status: status);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// OnUndo, OnRedo and ClearUndoItemInfo share one shape: convert the document, copy the GUID,
    /// forward both, and return no result.
    /// </summary>
    public virtual void OnUndo(Autodesk.Revit.Proxy.DB.DocumentProxy document, System.Guid uid) {
      global::Autodesk.Revit.DB.Document _api_document = null;;
      global::System.Guid _api_uid;; Module1.toManagedDocument(document, ref _api_document); _api_uid = default(global::System.Guid);;
      _api_uid = uid;
      m_managedInstance.OnUndo(document: _api_document, uid: _api_uid);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Same steps as OnUndo, forwarded to the managed OnRedo.
    /// </summary>
    public virtual void OnRedo(Autodesk.Revit.Proxy.DB.DocumentProxy document, System.Guid uid) {
      global::Autodesk.Revit.DB.Document _api_document = null;;
      global::System.Guid _api_uid;; Module1.toManagedDocument(document, ref _api_document); _api_uid = default(global::System.Guid);;
      _api_uid = uid;
      m_managedInstance.OnRedo(document: _api_document, uid: _api_uid);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Document-only query returning the managed boolean as it is.
    /// </summary>
    public virtual System.Boolean AreChangesRegistered(Autodesk.Revit.Proxy.DB.DocumentProxy document) {
      global::Autodesk.Revit.DB.Document _api_document = null;;
       global::System.Boolean _api_retVal;;
      Module1.toManagedDocument(document, ref _api_document);
      _api_retVal = m_managedInstance.AreChangesRegistered(document: _api_document);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Works in the opposite direction from the id-based methods: a GUID goes in, and a parent
    /// element id and an integer key come out. The parameter name parendId is used as it stands in
    /// both signatures.
    /// </summary>
    public virtual void GetSubelementInfo(Autodesk.Revit.Proxy.DB.DocumentProxy document, System.Guid uid, out Autodesk.Revit.Proxy.DB.ElementIdProxy parendId, out System.Int32 subelementKey) {
      global::Autodesk.Revit.DB.Document _api_document = null;;
       global::Autodesk.Revit.DB.ElementId _api_parendId = null; global::System.Int32 _api_subelementKey;; global::System.Guid _api_uid;;
       Module1.toManagedDocument(document, ref _api_document); _api_parendId = null;;
      _api_uid = default(global::System.Guid);;
      _api_uid = uid;
      _api_parendId = null;;
      m_managedInstance.GetSubelementInfo(document: _api_document, uid: _api_uid, parendId: out _api_parendId, subelementKey: out _api_subelementKey);;
      // A null managed id gives a null proxy id; otherwise getProxy supplies the proxy. A plain ==
      // is used here, unlike the object cast in GetBeamContourCutVoidIntervals.
      if (_api_parendId == null) {
        parendId = null;
      } else {
        parendId = _api_parendId.getProxy();
      }
      // The integer key is copied unchanged; for example, a managed key of 5 becomes 5 for the
      // caller.
      subelementKey = _api_subelementKey;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Same GUID-and-document shape as OnUndo, forwarded to ClearUndoItemInfo.
    /// </summary>
    public virtual void ClearUndoItemInfo(Autodesk.Revit.Proxy.DB.DocumentProxy document, System.Guid uid) {
      global::Autodesk.Revit.DB.Document _api_document = null;;
      global::System.Guid _api_uid;; Module1.toManagedDocument(document, ref _api_document); _api_uid = default(global::System.Guid);;
      _api_uid = uid;
      m_managedInstance.ClearUndoItemInfo(document: _api_document, uid: _api_uid);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Forwards the document together with a GUID, called uidUpgrader, that is copied through a
    /// local unchanged.
    /// </summary>
    public virtual void RequestSteelModelUpdateOnUpgrader(Autodesk.Revit.Proxy.DB.DocumentProxy document, System.Guid uidUpgrader) {
      global::Autodesk.Revit.DB.Document _api_document = null;;
      global::System.Guid _api_uidUpgrader;; Module1.toManagedDocument(document, ref _api_document); _api_uidUpgrader = default(global::System.Guid);;
      _api_uidUpgrader = uidUpgrader;
      m_managedInstance.RequestSteelModelUpdateOnUpgrader(document: _api_document, uidUpgrader: _api_uidUpgrader);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Converts a single Reference with toManagedReference and returns a set of temporary element
    /// ids through an out parameter. The set is converted back after the call, and the boolean
    /// result is returned separately from it.
    /// </summary>
    public virtual System.Boolean CreatePreviewDetailedConnection(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ReferenceProxy selection, out System.Collections.Generic.ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> tempElements) {
      global::Autodesk.Revit.DB.Reference _api_selection = null;;
      global::Autodesk.Revit.DB.Document _api_document = null;;
      System.Collections.Generic.ISet<global::Autodesk.Revit.DB.ElementId> _api_tempElements =  null;;
       global::System.Boolean _api_retVal;; Module1.toManagedDocument(document, ref _api_document); _api_selection = null;;
      _api_selection = null;;
      Module1.toManagedReference(selection, ref _api_selection); _api_tempElements =  null;; _api_retVal = m_managedInstance.CreatePreviewDetailedConnection(document: _api_document, selection: _api_selection, tempElements: out _api_tempElements);
       _api_publictype_tag_iset _api_tempElements__iset_variant = default(_api_publictype_tag_iset);; tempElements = null;; Module1.toNativeElementIds(_api_tempElements, ref tempElements, _api_tempElements__iset_variant);
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Single-id query; the managed boolean is returned unchanged.
    /// </summary>
    public virtual System.Boolean ConnectionOverrideParametersChanged(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ElementIdProxy id) {
      global::Autodesk.Revit.DB.Document _api_document = null;;
      global::Autodesk.Revit.DB.ElementId _api_id = null;;
       bool _api_retVal;; Module1.toManagedDocument(document, ref _api_document); _api_id = null;;
      _api_id = null;;
      Module1.toManagedElementId(id, ref _api_id); _api_retVal = m_managedInstance.ConnectionOverrideParametersChanged(document: _api_document, id: _api_id);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// The @ prefix lets the C# keyword params be used as a parameter name; the named argument has
    /// to use the same spelling. The method returns the managed integer and passes the buffer
    /// pointer back unchanged through the out parameter.
    /// </summary>
    public virtual System.Int32 GetDetailedParametersBuffer(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy tempConnectionId, out System.IntPtr @params) {
      global::System.IntPtr _api_params = default(global::System.IntPtr);;
      global::Autodesk.Revit.DB.Document _api_doc;;
       global::System.Int32 _api_retVal;; global::Autodesk.Revit.DB.ElementId _api_tempConnectionId;;
       global::Autodesk.Revit.DB.ElementId _api_tempConnectionId_1 = null;;
      _api_params = default(global::System.IntPtr);;
      global::Autodesk.Revit.DB.Document _api_doc_1 = default(global::Autodesk.Revit.DB.Document);;
      Module1.toManagedDocument(doc, ref _api_doc_1); _api_doc = _api_doc_1;;
      _api_tempConnectionId_1 = null;;
      // The temporary connection id is converted into an "_1" local and then copied to the
      // variable that the managed call reads.
      Module1.toManagedElementId(tempConnectionId, ref _api_tempConnectionId_1); _api_tempConnectionId = _api_tempConnectionId_1;;
      _api_retVal = m_managedInstance.GetDetailedParametersBuffer(doc: _api_doc, tempConnectionId: _api_tempConnectionId, @params: out _api_params);;
      @params = _api_params;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Looks up a task by GUID and returns a raw response pointer and its size through out
    /// parameters, together with a boolean. Both out values are copied from locals after the call,
    /// so the caller sees exactly what the managed method wrote.
    /// </summary>
    public virtual System.Boolean GetTaskData(Autodesk.Revit.Proxy.DB.DocumentProxy document, System.Guid taskId, out System.IntPtr responseData, out System.Int32 nResponseDataSize) {
      System.IntPtr _api_responseData; global::System.Guid _api_taskId;; global::System.Int32 _api_nResponseDataSize; global::Autodesk.Revit.DB.Document _api_document;; global::Autodesk.Revit.DB.Document _api_document_1 = null;;
       bool _api_retVal;; Module1.toManagedDocument(document, ref _api_document_1); _api_taskId = default(global::System.Guid);;
      _api_taskId = taskId; _api_responseData = default(global::System.IntPtr);; _api_document = _api_document_1; _api_retVal = m_managedInstance.GetTaskData(document: _api_document, taskId: _api_taskId, responseData: out _api_responseData, nResponseDataSize: out _api_nResponseDataSize);;
      responseData = _api_responseData;
      nResponseDataSize = _api_nResponseDataSize;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Takes a task GUID plus an input buffer given as pointer and size, and returns a response
    /// buffer the same way. taskId and taskDataSize are passed directly without locals. Neither
    /// buffer is read or freed here.
    /// </summary>
    public virtual void ExecuteTask(Autodesk.Revit.Proxy.DB.DocumentProxy document, System.Guid taskId, System.IntPtr taskData, System.Int32 taskDataSize, out System.IntPtr responseData, out System.Int32 nResponseDataSize) {
      System.IntPtr _api_taskData; global::System.IntPtr _api_responseData;;
      global::System.Int32 _api_nResponseDataSize; global::Autodesk.Revit.DB.Document _api_document;; global::Autodesk.Revit.DB.Document _api_document_1 = null;;
       Module1.toManagedDocument(document, ref _api_document_1); _api_taskData = default(global::System.IntPtr);;
      _api_taskData = taskData; _api_responseData = default(global::System.IntPtr);; _api_document = _api_document_1; m_managedInstance.ExecuteTask(document: _api_document, taskId: taskId, taskData: _api_taskData, taskDataSize: taskDataSize, responseData: out _api_responseData, nResponseDataSize: out _api_nResponseDataSize);;
      responseData = _api_responseData;
      nResponseDataSize = _api_nResponseDataSize;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// In this signature the size comes before the pointer, unlike ExecuteTask, where the pointer
    /// comes first. Because the call uses named arguments, each value still reaches the parameter
    /// with the matching name. The id set and geometry history list are each converted with their
    /// own tag.
    /// </summary>
    public virtual void TaskExecuted(Autodesk.Revit.Proxy.DB.DocumentProxy document, System.Guid taskId, System.Int32 taskDataSize, System.IntPtr taskData, System.Collections.Generic.ISet<Autodesk.Revit.Proxy.DB.ElementIdProxy> graphicsCalculatedFor, System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.Steel.SteelElementGeometryHistoryDataProxy> geomData) {
      global::Autodesk.Revit.DB.Document _api_document;;
      System.Collections.Generic.IList<global::Autodesk.Revit.DB.Steel.SteelElementGeometryHistoryData> _api_geomData =  null;;
      global::Autodesk.Revit.DB.Document _api_document_1 = null;;
      global::System.Collections.Generic.ISet<global::Autodesk.Revit.DB.ElementId> _api_graphicsCalculatedFor =  null;;
      global::System.Guid _api_taskId;;
      global::System.IntPtr _api_taskData = default(global::System.IntPtr);;
      Module1.toManagedDocument(document, ref _api_document_1);
      _api_taskId = default(global::System.Guid);;
      _api_taskId = taskId;
      _api_taskData = default(global::System.IntPtr);;
      _api_taskData = taskData;
      _api_document = _api_document_1;;
      _api_graphicsCalculatedFor =  null;;
       _api_publictype_tag_iset _api_graphicsCalculatedFor__iset_variant = default(_api_publictype_tag_iset);;
      Module1.toManagedElementIds(graphicsCalculatedFor, ref _api_graphicsCalculatedFor, _api_graphicsCalculatedFor__iset_variant);
      _api_geomData =  null;;
       _api_publictype_tag_ilist _api_geomData__ilist_variant = default(_api_publictype_tag_ilist);;
      // Geometry history entries go through toManagedGeometryHistoryList, which turns the proxy
      // list into a managed IList of SteelElementGeometryHistoryData.
      Module1.toManagedGeometryHistoryList(geomData, ref _api_geomData, _api_geomData__ilist_variant);
      m_managedInstance.TaskExecuted(document: _api_document, taskId: _api_taskId, taskDataSize: taskDataSize, taskData: _api_taskData, graphicsCalculatedFor: _api_graphicsCalculatedFor, geomData: _api_geomData);;
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Single-id query forwarded with the converted document; the boolean result is returned
    /// unchanged.
    /// </summary>
    public virtual System.Boolean IsElementCalculating(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ElementIdProxy elemId) {
      global::Autodesk.Revit.DB.Document _api_document = null;;
      global::Autodesk.Revit.DB.ElementId _api_elemId = null;;
       bool _api_retVal;; Module1.toManagedDocument(document, ref _api_document); _api_elemId = null;;
      _api_elemId = null;;
      Module1.toManagedElementId(elemId, ref _api_elemId); _api_retVal = m_managedInstance.IsElementCalculating(document: _api_document, elemId: _api_elemId);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Same single-id pattern as IsElementCalculating, forwarded to IsElementAboutToBeCalculated.
    /// </summary>
    public virtual System.Boolean IsElementAboutToBeCalculated(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ElementIdProxy elemId) {
      global::Autodesk.Revit.DB.Document _api_document = null;;
      global::Autodesk.Revit.DB.ElementId _api_elemId = null;;
       bool _api_retVal;; Module1.toManagedDocument(document, ref _api_document); _api_elemId = null;;
      _api_elemId = null;;
      Module1.toManagedElementId(elemId, ref _api_elemId); _api_retVal = m_managedInstance.IsElementAboutToBeCalculated(document: _api_document, elemId: _api_elemId);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Single connection id forwarded; the managed boolean is returned unchanged.
    /// </summary>
    public virtual System.Boolean PropagateConnection(Autodesk.Revit.Proxy.DB.DocumentProxy document, Autodesk.Revit.Proxy.DB.ElementIdProxy connectionId) {
      global::Autodesk.Revit.DB.Document _api_document = null;;
      global::Autodesk.Revit.DB.ElementId _api_connectionId = null;;
       bool _api_retVal;; Module1.toManagedDocument(document, ref _api_document); _api_connectionId = null;;
      _api_connectionId = null;;
      Module1.toManagedElementId(connectionId, ref _api_connectionId); _api_retVal = m_managedInstance.PropagateConnection(document: _api_document, connectionId: _api_connectionId);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Converts only the document and passes the task GUID through, returning the managed boolean.
    /// </summary>
    public virtual System.Boolean TaskExists(Autodesk.Revit.Proxy.DB.DocumentProxy document, System.Guid taskId) {
      global::Autodesk.Revit.DB.Document _api_document;; global::System.Guid _api_taskId;; global::Autodesk.Revit.DB.Document _api_document_1 = null;; global::System.Boolean _api_retVal;;
      Module1.toManagedDocument(document, ref _api_document_1); _api_taskId = default(global::System.Guid);;
      _api_taskId = taskId; _api_document = _api_document_1; _api_retVal = m_managedInstance.TaskExists(document: _api_document, taskId: _api_taskId);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Modifies an object identified by a GUID rather than an element id. It converts parents,
    /// curve loops and the normal, and passes the type value unconverted. The parameters come in a
    /// different order from the curve-loop CreateExternalElement, and named arguments keep each
    /// value bound to the right parameter.
    /// </summary>
    public virtual System.Boolean ModifyExternalObject(Autodesk.Revit.Proxy.DB.DocumentProxy doc, System.Guid extId, System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ReferenceProxy> parents, Autodesk.Revit.Proxy.DB.Steel.GeomObjectTypeProxy type, System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.CurveLoopProxy> crvLoop, Autodesk.Revit.Proxy.DB.XYZProxy normal) {
      System.Collections.Generic.IList<global::Autodesk.Revit.DB.Reference> _api_parents =  null;;
      System.Collections.Generic.IList<global::Autodesk.Revit.DB.CurveLoop> _api_crvLoop =  null;;
      global::Autodesk.Revit.DB.Document _api_doc;;
      global::Autodesk.Revit.DB.XYZ _api_normal =  null;;
      global::System.Guid _api_extId;;
      global::Autodesk.Revit.DB.Document _api_doc_1 = null;;
       bool _api_retVal;;
      // The GUID is copied twice, from extId to _api_extId and then to _api_extId_1; the managed
      // call reads _api_extId_1, which holds the caller's value.
      global::System.Guid _api_extId_1 = default(global::System.Guid); ; Module1.toManagedDocument(doc, ref _api_doc_1); _api_extId = default(global::System.Guid); ;
      _api_extId = extId; _api_extId_1 = _api_extId;;
      _api_parents =  null;;
       _api_publictype_tag_ilist _api_parents__ilist_variant = default(_api_publictype_tag_ilist);;
      Module1.toManagedReferenceList(parents, ref _api_parents, _api_parents__ilist_variant);
      _api_crvLoop =  null;;
       _api_publictype_tag_ilist _api_crvLoop__ilist_variant = default(_api_publictype_tag_ilist);;
      Module1.toManagedCurveLoopList(crvLoop, ref _api_crvLoop, _api_crvLoop__ilist_variant);
      _api_doc = _api_doc_1;;
      _api_normal =  null;;
      Module1.toManagedXYZ(normal, ref _api_normal);
      _api_retVal = m_managedInstance.ModifyExternalObject(doc: _api_doc, extId: _api_extId_1, parents: _api_parents, type: type, crvLoop: _api_crvLoop, normal: _api_normal);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Converts the document and the connection id into "_1" locals, copies them into the variables
    /// used by the call, and returns the managed boolean.
    /// </summary>
    public virtual System.Boolean AddConnectionIdRequiringRefresh(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy connId) {
      global::Autodesk.Revit.DB.Document _api_doc;; global::Autodesk.Revit.DB.ElementId _api_connId = null;; global::Autodesk.Revit.DB.Document _api_doc_1 = null;;
       global::Autodesk.Revit.DB.ElementId _api_connId_1 = null; global::System.Boolean _api_retVal;;
      Module1.toManagedDocument(doc, ref _api_doc_1); _api_connId_1 = null;;
      _api_doc = _api_doc_1;;
      _api_connId_1 = null;;
      Module1.toManagedElementId(connId, ref _api_connId_1); _api_connId = _api_connId_1;;
      _api_retVal = m_managedInstance.AddConnectionIdRequiringRefresh(doc: _api_doc, connId: _api_connId);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Forwards a connection id and a list of removed component references with no result. The
    /// reference list is converted by toManagedReferenceList like the parents lists elsewhere.
    /// </summary>
    public virtual void ExcludeFromConnectionAndCreateRevitElements(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy connId, System.Collections.Generic.IList<Autodesk.Revit.Proxy.DB.ReferenceProxy> removedComponents) {
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      global::Autodesk.Revit.DB.ElementId _api_connId = null;;
      System.Collections.Generic.IList<global::Autodesk.Revit.DB.Reference> _api_removedComponents =  null;;
      Module1.toManagedDocument(doc, ref _api_doc);
      _api_connId = null;;
      Module1.toManagedElementId(connId, ref _api_connId);
      _api_removedComponents =  null;;
       _api_publictype_tag_ilist _api_removedComponents__ilist_variant = default(_api_publictype_tag_ilist);;
      Module1.toManagedReferenceList(removedComponents, ref _api_removedComponents, _api_removedComponents__ilist_variant);
      m_managedInstance.ExcludeFromConnectionAndCreateRevitElements(doc: _api_doc, connId: _api_connId, removedComponents: _api_removedComponents);
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Converts the document and the material's element id, then forwards them; there is no return
    /// value.
    /// </summary>
    public virtual void MaterialWasRemoved(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy materialId) {
      global::Autodesk.Revit.DB.ElementId _api_materialId = null;;
      global::Autodesk.Revit.DB.Document _api_doc = null;;
      Module1.toManagedDocument(doc, ref _api_doc);
      _api_materialId = null;;
      Module1.toManagedElementId(materialId, ref _api_materialId);
      m_managedInstance.MaterialWasRemoved(doc: _api_doc, materialId: _api_materialId);
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Returns a map from element id to GUID through an out parameter, together with a boolean. The
    /// managed map is converted by toNativeIdGuidMap only after the call. That map has the same
    /// shape that RollbackFailedFabricationElementDisconnect and SplitElement take as input.
    /// </summary>
    public virtual System.Boolean DisconnectFabricationModelElements(Autodesk.Revit.Proxy.DB.DocumentProxy Doc, Autodesk.Revit.Proxy.DB.ElementIdProxy oldRvtElemId, out System.Collections.Generic.IDictionary<Autodesk.Revit.Proxy.DB.ElementIdProxy, System.Guid> disconnectedElements) {
      System.Collections.Generic.IDictionary<global::Autodesk.Revit.DB.ElementId, System.Guid> _api_disconnectedElements =  null;;
      global::Autodesk.Revit.DB.ElementId _api_oldRvtElemId = null;;
      global::Autodesk.Revit.DB.Document _api_Doc = null;;
       bool _api_result; Module1.toManagedDocument(Doc, ref _api_Doc); _api_oldRvtElemId = null;;
      _api_oldRvtElemId = null;;
      Module1.toManagedElementId(oldRvtElemId, ref _api_oldRvtElemId); _api_disconnectedElements =  null;;
      _api_result = m_managedInstance.DisconnectFabricationModelElements(Doc: _api_Doc, oldRvtElemId: _api_oldRvtElemId, disconnectedElements: out _api_disconnectedElements);;
       _api_publictype_tag_idictionary _api_disconnectedElements__idictionary_variant = default(_api_publictype_tag_idictionary);; disconnectedElements = null;; Module1.toNativeIdGuidMap(_api_disconnectedElements, ref disconnectedElements, _api_disconnectedElements__idictionary_variant);
      System.GC.KeepAlive(obj: this);;
      return _api_result;
    }
    /// <summary>
    /// Accepts the id-to-GUID map as input, in the shape that DisconnectFabricationModelElements
    /// returns. The wrapper does not enforce calling the two in sequence.
    /// </summary>
    public virtual void RollbackFailedFabricationElementDisconnect(Autodesk.Revit.Proxy.DB.DocumentProxy Doc, Autodesk.Revit.Proxy.DB.ElementIdProxy oldRvtElemId, System.Collections.Generic.IDictionary<Autodesk.Revit.Proxy.DB.ElementIdProxy, System.Guid> disconnectedElements) {
      System.Collections.Generic.IDictionary<global::Autodesk.Revit.DB.ElementId, System.Guid> _api_disconnectedElements =  null;;
      global::Autodesk.Revit.DB.ElementId _api_oldRvtElemId = null;;
      global::Autodesk.Revit.DB.Document _api_Doc = null;;
      Module1.toManagedDocument(Doc, ref _api_Doc);
      _api_oldRvtElemId = null;;
      Module1.toManagedElementId(oldRvtElemId, ref _api_oldRvtElemId);
      _api_disconnectedElements =  null;;
       _api_publictype_tag_idictionary _api_disconnectedElements__idictionary_variant = default(_api_publictype_tag_idictionary);;
      Module1.toManagedIdGuidMap(disconnectedElements, ref _api_disconnectedElements, _api_disconnectedElements__idictionary_variant);
      m_managedInstance.RollbackFailedFabricationElementDisconnect(Doc: _api_Doc, oldRvtElemId: _api_oldRvtElemId, disconnectedElements: _api_disconnectedElements);
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Forwards the caller's boolean newValue unchanged and returns the managed boolean result.
    /// </summary>
    public virtual System.Boolean SetForceSyncExecution(Autodesk.Revit.Proxy.DB.DocumentProxy Doc, System.Boolean newValue) {
      global::Autodesk.Revit.DB.Document _api_Doc = null;;
      global::Autodesk.Revit.DB.Document _api_Doc_1 = null;;
       bool _api_result; Module1.toManagedDocument(Doc, ref _api_Doc_1); _api_Doc = _api_Doc_1;;
      _api_result = m_managedInstance.SetForceSyncExecution(Doc: _api_Doc, newValue: newValue);;
      System.GC.KeepAlive(obj: this);;
      return _api_result;
    }
    /// <summary>
    /// Has no parameters, so nothing is converted; it only forwards the call and keeps the wrapper
    /// alive.
    /// </summary>
    public virtual void LoadSteelEngine() {
      m_managedInstance.LoadSteelEngine();
      System.GC.KeepAlive(obj: this);;
    }
    /// <summary>
    /// Converts the document and the new element id, and passes the beam GUID and the old integer
    /// tag through unchanged. The managed integer is returned as it is, so if the managed method
    /// answers 7, the caller gets 7.
    /// </summary>
    public virtual System.Int32 GetGeomTagOnNewGeometryAfterBreakingConn(Autodesk.Revit.Proxy.DB.DocumentProxy doc, Autodesk.Revit.Proxy.DB.ElementIdProxy newRvtElemId, System.Guid beamUid, System.Int32 oldTag) {
      global::System.Guid _api_beamUid;;
      global::Autodesk.Revit.DB.ElementId _api_newRvtElemId = null;;
      global::Autodesk.Revit.DB.Document _api_doc;;
      global::Autodesk.Revit.DB.Document _api_doc_1 = null;;
       global::System.Int32 _api_retVal;;
      global::Autodesk.Revit.DB.ElementId _api_newRvtElemId_1 = null;
      Module1.toManagedDocument(doc, ref _api_doc_1);
      _api_newRvtElemId_1 = null;;
      Module1.toManagedElementId(newRvtElemId, ref _api_newRvtElemId_1);
      _api_beamUid = default(global::System.Guid); ;
      _api_doc = _api_doc_1; _api_beamUid = beamUid; _api_newRvtElemId = _api_newRvtElemId_1;;
      _api_retVal = m_managedInstance.GetGeomTagOnNewGeometryAfterBreakingConn(doc: _api_doc, newRvtElemId: _api_newRvtElemId, beamUid: _api_beamUid, oldTag: oldTag);;
      System.GC.KeepAlive(obj: this);;
      return _api_retVal;
    }
    /// <summary>
    /// Gives internal callers the wrapped managed instance directly, so they can reach it without
    /// going through the proxy signatures.
    /// </summary>
    internal ISteelModelCallback getManagedISteelModelCallback() {
      return m_managedInstance;
    }
    /// <summary>
    /// The one field: every forwarding method calls through it. The constructor stores the argument
    /// without a null check, so a null instance only fails, with a NullReferenceException, when the
    /// first forwarding method dereferences it.
    /// </summary>
    protected ISteelModelCallback m_managedInstance;  internal ISteelModelCallbackManagedWrapper(global::Autodesk.Revit.DB.Steel.ISteelModelCallback managedInstance) {
      m_managedInstance = managedInstance;
    }
  }
}

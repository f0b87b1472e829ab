/*
 * Lets the proxy layer call a managed ISteelElement through the ISteelElementBase proxy interface.
 * Each wrapper member converts proxy arguments to managed types with
 * ConvertManagedProxyForManaged, forwards the call to the wrapped element, and converts any result
 * back with getProxy or a list or dictionary conversion. Null managed results become null proxies.
 * The creator class registers itself in MapOfManagedWrapperCreators when create() is called, and
 * from then on it turns any ISteelElement object into a new wrapper.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.ExceptionHelper;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.Proxies;
using Autodesk.Revit.Proxy;
using Autodesk.Revit.Proxy.DB.Steel;
using Autodesk.Revit.Proxy.DB;

namespace Autodesk.Revit.DB.Steel
{
    internal class ISteelElementManagedWrapper : Autodesk.Revit.Proxy.DB.Steel.ISteelElementBase
    {
        /// <summary>
        /// The element that every member forwards to. Only the constructor sets it, and the creator
        /// below only passes a non-null instance, so no member checks it for null.
        /// </summary>
        protected ISteelElement m_managedInstance;

        internal ISteelElementManagedWrapper(ISteelElement managedInstance) : base()
        {
            m_managedInstance = managedInstance;
        }

        public virtual bool IsValid()
        {
            bool _lRetVal = m_managedInstance.IsValid();
            // Keeps this wrapper reachable until the forwarded call has returned, so the collector
            // cannot reclaim it mid-call. The same call ends every forwarding member below.
            GC.KeepAlive(this);
            return _lRetVal;
        }

        public virtual bool GetGraphics(bool bShowDrivenModifiers, SteelElementGeometryDataProxy pGeometryContainer)
        {
            SteelElementGeometryData arg2 = null;
            // arg2 starts null and is filled through the ref argument. The element then receives
            // the converted managed geometry container, not the proxy itself.
            pGeometryContainer.ConvertManagedProxyForManaged(ref arg2);
            bool _lRetVal = m_managedInstance.GetGraphics(bShowDrivenModifiers, arg2);
            GC.KeepAlive(this);
            return _lRetVal;
        }

        public virtual TransformProxy GetTrickTransform()
        {
            Transform _lRetVal = m_managedInstance.GetTrickTransform();
            TransformProxy _lRetValProxy;
            // A null transform stays null. The as cast also yields null if the transform's proxy
            // is not a TransformProxy.
            _lRetValProxy = _lRetVal == null ? null : (_lRetVal.getProxy() as TransformProxy);
            GC.KeepAlive(this);
            return _lRetValProxy;
        }

        public virtual bool TransformBy(TransformProxy transform)
        {
            Transform arg1 = null;
            transform.ConvertManagedProxyForManaged(ref arg1);
            bool _lRetVal = m_managedInstance.TransformBy(arg1);
            GC.KeepAlive(this);
            return _lRetVal;
        }

        public virtual bool SetUserDefinedPointPosition(XYZProxy pos)
        {
            XYZ arg1 = null;
            pos.ConvertManagedProxyForManaged(ref arg1);
            bool _lRetVal = m_managedInstance.SetUserDefinedPointPosition(arg1);
            GC.KeepAlive(this);
            return _lRetVal;
        }

        public virtual void UpdateFrom(ElementIdProxy id)
        {
            ElementId arg0 = null;
            id.ConvertManagedProxyForManaged(ref arg0);
            m_managedInstance.UpdateFrom(arg0);
            GC.KeepAlive(this);
        }

        public virtual bool DisconnectFromIfAppropriate(ElementIdProxy id)
        {
            ElementId arg0 = null;
            id.ConvertManagedProxyForManaged(ref arg0);
            bool _lRetVal = m_managedInstance.DisconnectFromIfAppropriate(arg0);
            GC.KeepAlive(this);
            return _lRetVal;
        }

        public virtual IList<Guid> GetModifiers(bool createdByConn)
        {
            IList<Guid> arg0 = null;
            IList<Guid> _lRetVal = m_managedInstance.GetModifiers(createdByConn);
            arg0 = null;
            _api_publictype_tag_ilist arg0_1;
            // Converts the element's list into arg0 through the ref argument, and that converted
            // list is what gets returned.
            _lRetVal.ConvertManagedProxyForManaged(out arg0_1, ref arg0);
            GC.KeepAlive(this);
            return arg0;
        }

        public virtual bool IsModifierCreatedByConn()
        {
            bool _lRetVal = m_managedInstance.IsModifierCreatedByConn();
            GC.KeepAlive(this);
            return _lRetVal;
        }

        public virtual IList<Guid> GetConnectionInputIds()
        {
            IList<Guid> arg0 = null;
            IList<Guid> _lRetVal = m_managedInstance.GetConnectionInputIds();
            arg0 = null;
            _api_publictype_tag_ilist arg0_1;
            _lRetVal.ConvertManagedProxyForManaged(out arg0_1, ref arg0);
            GC.KeepAlive(this);
            return arg0;
        }

        public virtual bool HasNonModifierSubelements()
        {
            bool _lRetVal = m_managedInstance.HasNonModifierSubelements();
            GC.KeepAlive(this);
            return _lRetVal;
        }

        public virtual void GetSubelementsIds(out IList<Guid> subelementsIds, out IList<int> subelementsKeys, out IList<Guid> directParentIds)
        {
            IList<Guid> arg0 = null;
            IList<int> arg1 = null;
            IList<Guid> arg2 = null;
            m_managedInstance.GetSubelementsIds(out arg0, out arg1, out arg2);
            // Out parameters must be definitely assigned before they can be passed by ref to the
            // conversions, hence these null assignments. Each of the three lists is then converted
            // on its own, in the order the element returned them.
            subelementsIds = null;
            subelementsKeys = null;
            directParentIds = null;
            _api_publictype_tag_ilist arg0_1;
            arg0.ConvertManagedProxyForManaged(out arg0_1, ref subelementsIds);
            _api_publictype_tag_ilist arg1_1;
            arg1.ConvertManagedProxyForManaged(out arg1_1, ref subelementsKeys);
            _api_publictype_tag_ilist arg2_1;
            arg2.ConvertManagedProxyForManaged(out arg2_1, ref directParentIds);
            GC.KeepAlive(this);
        }

        public virtual ElementIdProxy GetDriverId()
        {
            ElementId _lRetVal = m_managedInstance.GetDriverId();
            ElementIdProxy _lRetValProxy;
            // A null id from the element gives a null proxy rather than a conversion attempt.
            _lRetValProxy = _lRetVal == null ? null : _lRetVal.getProxy();
            GC.KeepAlive(this);
            return _lRetValProxy;
        }

        public virtual ParameterValueProxy GetParameterValue(ElementIdProxy paramId)
        {
            ElementId arg0 = null;
            paramId.ConvertManagedProxyForManaged(ref arg0);
            ParameterValue _lRetVal = m_managedInstance.GetParameterValue(arg0);
            ParameterValueProxy _lRetValProxy;
            // A null parameter value from the element is returned as a null proxy.
            _lRetValProxy = _lRetVal == null ? null : _lRetVal.getProxy();
            GC.KeepAlive(this);
            return _lRetValProxy;
        }

        public virtual bool SetParameterValue(ElementIdProxy paramId, ParameterValueProxy value)
        {
            ElementId arg0 = null;
            paramId.ConvertManagedProxyForManaged(ref arg0);
            ParameterValue arg1 = null;
            value.ConvertManagedProxyForManaged(ref arg1);
            bool _lRetVal = m_managedInstance.SetParameterValue(arg0, arg1);
            GC.KeepAlive(this);
            return _lRetVal;
        }

        public virtual bool IsParameterModifiable(ElementIdProxy paramId)
        {
            ElementId arg0 = null;
            paramId.ConvertManagedProxyForManaged(ref arg0);
            bool _lRetVal = m_managedInstance.IsParameterModifiable(arg0);
            GC.KeepAlive(this);
            return _lRetVal;
        }

        public virtual CurveLoopProxy GetCurveLoop()
        {
            CurveLoop _lRetVal = m_managedInstance.GetCurveLoop();
            CurveLoopProxy _lRetValProxy;
            _lRetValProxy = _lRetVal == null ? null : _lRetVal.getProxy();
            GC.KeepAlive(this);
            return _lRetValProxy;
        }

        public virtual bool GetNormal(out XYZProxy normal)
        {
            XYZ arg0 = null;
            bool _lRetVal = m_managedInstance.GetNormal(out arg0);
            XYZ _mnglRetVal = arg0;
            // normal is null when the element leaves arg0 null. The returned flag is passed
            // through as the element gave it and is not derived from normal here.
            normal = arg0 == null ? null : _mnglRetVal.getProxy();
            GC.KeepAlive(this);
            return _lRetVal;
        }

        public virtual bool IsEditable()
        {
            bool _lRetVal = m_managedInstance.IsEditable();
            GC.KeepAlive(this);
            return _lRetVal;
        }

        public virtual bool IsSketchEditable()
        {
            bool _lRetVal = m_managedInstance.IsSketchEditable();
            GC.KeepAlive(this);
            return _lRetVal;
        }

        public virtual bool IsSubelementOfCustomConnection(ElementIdProxy connId)
        {
            ElementId arg0 = null;
            connId.ConvertManagedProxyForManaged(ref arg0);
            bool _lRetVal = m_managedInstance.IsSubelementOfCustomConnection(arg0);
            GC.KeepAlive(this);
            return _lRetVal;
        }

        public virtual void ListParams(out IList<ElementIdProxy> paramIds)
        {
            IList<ElementId> arg0 = null;
            m_managedInstance.ListParams(out arg0);
            // Assigned first so the out parameter can be passed by ref to the conversion.
            paramIds = null;
            _api_publictype_tag_ilist arg0_1;
            arg0.ConvertManagedProxyForManaged(out arg0_1, ref paramIds);
            GC.KeepAlive(this);
        }

        public virtual void ListAllParams(out IList<ElementIdProxy> paramIds)
        {
            IList<ElementId> arg0 = null;
            m_managedInstance.ListAllParams(out arg0);
            paramIds = null;
            _api_publictype_tag_ilist arg0_1;
            arg0.ConvertManagedProxyForManaged(out arg0_1, ref paramIds);
            GC.KeepAlive(this);
        }

        public virtual bool IsParameterValid(ElementIdProxy paramId)
        {
            ElementId arg0 = null;
            paramId.ConvertManagedProxyForManaged(ref arg0);
            bool _lRetVal = m_managedInstance.IsParameterValid(arg0);
            GC.KeepAlive(this);
            return _lRetVal;
        }

        public virtual GeomObjectTypeProxy GetObjectType()
        {
            GeomObjectType _lRetVal = m_managedInstance.GetObjectType();
            GC.KeepAlive(this);
            return _lRetVal;
        }

        public virtual int GetSubelementKey()
        {
            int _lRetVal = m_managedInstance.GetSubelementKey();
            GC.KeepAlive(this);
            return _lRetVal;
        }

        public virtual void GetDeletionChildrenIds(out IList<ElementIdProxy> idsToDelete)
        {
            IList<ElementId> arg0 = null;
            m_managedInstance.GetDeletionChildrenIds(out arg0);
            idsToDelete = null;
            _api_publictype_tag_ilist arg0_1;
            arg0.ConvertManagedProxyForManaged(out arg0_1, ref idsToDelete);
            GC.KeepAlive(this);
        }

        public virtual Guid GetConnectionTypeGuid()
        {
            Guid _lRetVal = m_managedInstance.GetConnectionTypeGuid();
            // Guid is a value type, so the element's value is copied into the result as is, with
            // no proxy conversion.
            Guid _mnglRetVal = default(Guid);
            _mnglRetVal = _lRetVal;
            GC.KeepAlive(this);
            return _mnglRetVal;
        }

        public virtual IList<Guid> GetConnectedElementsUids()
        {
            IList<Guid> arg0 = null;
            IList<Guid> _lRetVal = m_managedInstance.GetConnectedElementsUids();
            arg0 = null;
            _api_publictype_tag_ilist arg0_1;
            _lRetVal.ConvertManagedProxyForManaged(out arg0_1, ref arg0);
            GC.KeepAlive(this);
            return arg0;
        }

        public virtual void ElementHardChanged()
        {
            m_managedInstance.ElementHardChanged();
            GC.KeepAlive(this);
        }

        public virtual void GetGripPoints(out IDictionary<Guid, XYZProxy> gripPoints)
        {
            IDictionary<Guid, XYZ> arg0 = null;
            m_managedInstance.GetGripPoints(out arg0);
            gripPoints = null;
            _api_publictype_tag_idictionary arg0_1;
            // The element's id-to-point dictionary is converted into gripPoints through the ref
            // argument, turning each XYZ value into an XYZProxy.
            arg0.ConvertManagedProxyForManaged(out arg0_1, ref gripPoints);
            GC.KeepAlive(this);
        }

        public virtual void ResetHistoryAndSetEndFaceTags(int tagStartFineGeom, int tagEndFineGeom, int tagStartMediumGeom, int tagEndMediumGeom)
        {
            // The four tags are passed through unchanged, and no range check happens here.
            m_managedInstance.ResetHistoryAndSetEndFaceTags(tagStartFineGeom, tagEndFineGeom, tagStartMediumGeom, tagEndMediumGeom);
            GC.KeepAlive(this);
        }

        internal ISteelElement getManagedISteelElement()
        {
            // Unwraps the wrapper, handing back the same element every member forwards to.
            return m_managedInstance;
        }
    }

    /// <summary>
    /// Builds ISteelElementManagedWrapper instances for objects registered under
    /// typeof(ISteelElement) in MapOfManagedWrapperCreators.
    /// </summary>
    internal class ISteelElementInterfaceWrapperCreator : InterfaceManagedWrapperCreator
    {
        private static ISteelElementInterfaceWrapperCreator s_managedWrapperCreator;

        public static void create()
        {
            // Must run before the map can produce ISteelElement wrappers. Each call constructs a
            // new creator, which calls add again, and replaces the static reference.
            s_managedWrapperCreator = new ISteelElementInterfaceWrapperCreator();
        }

        public virtual ProxyInterfaceBase createManagedWrapper(object interfaceObject)
        {
            ISteelElement managedInterfaceObject = interfaceObject as ISteelElement;
            // Returns null instead of throwing when the object is null or does not implement
            // ISteelElement.
            if (null != managedInterfaceObject)
            {
                return new ISteelElementManagedWrapper(managedInterfaceObject);
            }

            return null;
        }

        /// <summary>
        /// Private, so create() is the only way to get an instance. Registration in the map happens
        /// here as a side effect of construction.
        /// </summary>
        private ISteelElementInterfaceWrapperCreator() : base()
        {
            MapOfManagedWrapperCreators.add(typeof(ISteelElement), this);
        }
    }
}

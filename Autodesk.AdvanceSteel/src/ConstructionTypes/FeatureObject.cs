/*
 * Managed wrapper for a feature object, with an eFeatureType enum listing shortening, notch and
 * contour processing. Its members read and write the feature's owner, object index, gap flag and
 * fitter origin through Module1 calls on the inherited native pointer. updateYourself passes that
 * pointer to Module1.eda. When no native object is attached, getters return null, -1 or false, and
 * setters and updateYourself do nothing. Disposal follows the same Destroy-then-base chain as its
 * ancestors.
 */
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Modelling;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    public class FeatureObject : ActiveConstructionElement
    {
        /// <summary>
        /// Implicit values 0, 1 and 2 in declared order.
        /// </summary>
        public enum eFeatureType
        {
            kShortening,
            kNotch,
            kContourProcessing
        }

        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kFeatureObject;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            if (objType == FilerObject.eObjectType.kFeatureObject)
            {
                return true;
            }
            return base.IsKindOf(objType);
        }

        protected unsafe FeatureObject(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        {
        }

        protected FeatureObject()
        {
        }

        private void Destroy()
        {
        }

        /// <summary>
        /// Result is null when detached; otherwise it is whatever FilerObject.GetFilerObject makes
        /// of the owner pointer returned by Module1.edj.
        /// </summary>
        public unsafe FilerObject GetOwner()
        {
            FilerObject result = null;
            if (m_pFilerObject != null)
            {
                result = FilerObject.GetFilerObject(Module1.edj((ASObjectsAPI.FeatureObject*)(void*)m_pFilerObject));
            }
            return result;
        }

        public unsafe int ObjectIndex
        {
            get
            {
                // -1 signals detached; setting the index on a detached wrapper is silently
                // dropped, so a later read still gives -1.
                int result = -1;
                if (m_pFilerObject != null)
                {
                    result = Module1.edi((ASObjectsAPI.FeatureObject*)(void*)m_pFilerObject);
                }
                return result;
            }
            set
            {
                if (m_pFilerObject != null)
                {
                    Module1.edh((ASObjectsAPI.FeatureObject*)(void*)m_pFilerObject, value);
                }
            }
        }

        public unsafe bool UseGap
        {
            get
            {
                // false when detached, so a detached wrapper looks like one without a gap;
                // assignments are ignored in that case.
                bool result = false;
                if (m_pFilerObject != null)
                {
                    result = Module1.edg((ASObjectsAPI.FeatureObject*)(void*)m_pFilerObject);
                }
                return result;
            }
            set
            {
                if (m_pFilerObject != null)
                {
                    Module1.edf((ASObjectsAPI.FeatureObject*)(void*)m_pFilerObject, value);
                }
            }
        }

        /// <summary>
        /// Read-only: there is no setter, and the value comes from native state via Module1.edc.
        /// </summary>
        public unsafe bool IsFromFitter
        {
            get
            {
                bool result = false;
                if (m_pFilerObject != null)
                {
                    result = Module1.edc((ASObjectsAPI.FeatureObject*)(void*)m_pFilerObject);
                }
                return result;
            }
        }

        /// <summary>
        /// Does nothing when detached, with no error to signal that no update happened.
        /// </summary>
        public unsafe void updateYourself()
        {
            if (m_pFilerObject != null)
            {
                Module1.eda((ASObjectsAPI.FeatureObject*)(void*)m_pFilerObject);
            }
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_FeatureObject((FeatureObject)this);
        }

        /// <summary>
        /// Destroy runs only on explicit disposal; the finally makes base.Dispose(true) run even if
        /// Destroy throws, while finalizer-time disposal calls base.Dispose(false) directly.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    Destroy();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}

/*
 * Managed wrapper for an active construction element held behind the inherited native pointer
 * m_pFilerObject. It reports its own type code for type checks, counts and fetches the passive
 * construction objects it drives, dispatches visitors, and releases itself through the Dispose
 * chain. Each native-backed member first checks that pointer and falls back to -1 or null when no
 * native object is attached.
 */
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Modelling;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    public class ActiveConstructionElement : ConstructionElement
    {
        /// <summary>
        /// Contract a caller can supply to decide, given the open database and a passive
        /// construction object, whether that object may be updated; nothing in this class calls it.
        /// </summary>
        public interface IConstructionUpdateValidator
        {
            bool isConstructionUpdateAllowed(Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase db, PassiveConstructionObject passConObj);
        }

        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kActConstructionElem;
        }

        /// <summary>
        /// Matches its own type code, otherwise defers to the base chain, so ancestor type codes
        /// are answered by the base classes.
        /// </summary>
        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            if (objType == FilerObject.eObjectType.kActConstructionElem)
            {
                return true;
            }
            return base.IsKindOf(objType);
        }

        protected unsafe ActiveConstructionElement(ASObjectsAPI.FilerObject* pFilerObj)
            : base(pFilerObj)
        {
        }

        protected ActiveConstructionElement()
        {
        }
        private void Destroy() { }
        
        public unsafe int NumberOfDrivenConObj
        {
            get
            {
                // -1 marks a wrapper with no native object, which callers can tell apart from a
                // real count of zero.
                int result = -1;
                if (m_pFilerObject != null)
                {
                    result = Module1.dpb((ASObjectsAPI.ActiveConstructionElement*)(void*)m_pFilerObject);
                }
                return result;
            }
        }

        /// <summary>
        /// Returns null both when the wrapper is detached and when Module1.dpa yields no object for
        /// index n, so callers must null-check.
        /// </summary>
        public unsafe PassiveConstructionObject GetDrivenConObj(int n)
        {
            PassiveConstructionObject result = null;
            if (m_pFilerObject != null)
            {
                ASObjectsAPI.PassiveConstructionObject* p = Module1.dpa((ASObjectsAPI.ActiveConstructionElement*)(void*)m_pFilerObject, n);
                if (p != null)
                {
                    // GetFilerObject supplies the managed wrapper for the native pointer; the
                    // explicit cast throws InvalidCastException if that wrapper is not a
                    // PassiveConstructionObject.
                    result = (PassiveConstructionObject)FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)p);
                }
            }
            return result;
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_ActiveConstructionElement((ActiveConstructionElement)this);
        }

        /// <summary>
        /// Destroy runs only on explicit disposal, and the finally makes base.Dispose(true) run
        /// even if Destroy throws; finalizer-time disposal goes straight to base.Dispose(false).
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

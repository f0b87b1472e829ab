/*
 * Wraps a native main-alias object and exposes its standard weight, its ASID, its approval status
 * and three galvanizing classifications. Each getter casts m_pFilerObject to the native MainAlias
 * type and calls Module1 only when that pointer is non-null. Otherwise it returns a fixed
 * fallback: 0.0 for weight, -1 for ASID and 0 for the status and galvanizing enums. Type reports
 * kMainAlias, and IsKindOf accepts kMainAlias before deferring to AtomicElement, so kAtomicElem
 * also tests true.
 */
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Modelling;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    /// <summary>
    /// Adds weight, identity, approval and galvanizing queries on top of the atomic element.
    /// </summary>
    public class MainAlias : AtomicElement
    {
        /// <summary>
        /// The enum starts at 0 (kNoConstructionClass), which is also what a detached wrapper
        /// reports.
        /// </summary>
        public enum eGalvanizingConstructionClass
        {
            kNoConstructionClass,
            kClassA,
            kClassB,
            kClassC,
            kClassD,
            kClassE
        }

        /// <summary>
        /// Values run 0..3 in declaration order, and the native integer is cast straight to this
        /// enum, so member order must match the native numbering.
        /// </summary>
        public enum eGalvanizingDetailClass
        {
            kNoDetailClass,
            kA,
            kB,
            kC
        }

        /// <summary>
        /// Same layout as the detail class: kNoConfidence is 0 and the three confidence levels
        /// follow as 1..3.
        /// </summary>
        public enum eGalvanizingConfidence
        {
            kNoConfidence,
            kConfidenceOne,
            kConfidenceTwo,
            kConfidenceThree
        }

        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kMainAlias;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            // Only an exact kMainAlias match answers here; every other kind is decided further up
            // the chain.
            if (objType == FilerObject.eObjectType.kMainAlias)
            {
                return true;
            }
            return base.IsKindOf(objType);
        }

        protected unsafe MainAlias(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        {
        }

        protected MainAlias()
        {
        }

        private void Destroy()
        {
        }

        /// <summary>
        /// calcMethod reaches native code without a range check. A detached wrapper returns 0.0,
        /// which a caller cannot tell apart from a real zero weight.
        /// </summary>
        public unsafe double GetStandardWeight(int calcMethod)
        {
            double result = 0.0;
            if (m_pFilerObject != null)
            {
                // The third native argument is always 0 here.
                result = Module1.eis((ASObjectsAPI.MainAlias*)(void*)m_pFilerObject, calcMethod, 0L);
            }
            return result;
        }

        public double GetStandardWeight()
        {
            // The parameterless overload always uses calculation method 1.
            return GetStandardWeight(1);
        }

        /// <summary>
        /// Read-only: there is no setter, so the ASID cannot be changed through this wrapper.
        /// </summary>
        public unsafe int ASID
        {
            get
            {
                // -1 marks a detached wrapper.
                int result = -1;
                if (m_pFilerObject != null)
                {
                    result = Module1.eir((ASObjectsAPI.MainAlias*)(void*)m_pFilerObject);
                }
                return result;
            }
        }

        /// <summary>
        /// When detached, num stays 0, so the result is whichever eApprovalStatus member has the
        /// value 0.
        /// </summary>
        public unsafe ConstructionElement.eApprovalStatus ApprovalStatus
        {
            get
            {
                // The native value is cast straight to the enum; values with no matching member
                // pass through unchanged.
                int num = 0;
                if (m_pFilerObject != null)
                {
                    num = (int)Module1.eiq((ASObjectsAPI.MainAlias*)(void*)m_pFilerObject);
                }
                return (ConstructionElement.eApprovalStatus)num;
            }
        }

        public unsafe eGalvanizingConstructionClass GalvanizingConstructionClass
        {
            get
            {
                // A detached wrapper reports member 0 of each galvanizing enum, that is the "no
                // class" or "no confidence" value.
                int num = 0;
                if (m_pFilerObject != null)
                {
                    num = (int)Module1.ehs((ASObjectsAPI.MainAlias*)(void*)m_pFilerObject);
                }
                return (eGalvanizingConstructionClass)num;
            }
        }

        public unsafe eGalvanizingDetailClass GalvanizingDetailClass
        {
            get
            {
                int num = 0;
                if (m_pFilerObject != null)
                {
                    num = (int)Module1.ehq((ASObjectsAPI.MainAlias*)(void*)m_pFilerObject);
                }
                return (eGalvanizingDetailClass)num;
            }
        }

        public unsafe eGalvanizingConfidence GalvanizingConfidence
        {
            get
            {
                int num = 0;
                if (m_pFilerObject != null)
                {
                    num = (int)Module1.eho((ASObjectsAPI.MainAlias*)(void*)m_pFilerObject);
                }
                return (eGalvanizingConfidence)num;
            }
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_MainAlias((MainAlias)this);
        }

        /// <summary>
        /// With disposing true, the finally block makes base.Dispose(true) run even if Destroy
        /// throws. With false, Destroy is skipped and only base.Dispose(false) runs.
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

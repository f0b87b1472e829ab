/*
 * Exposes a native plate shortening feature to managed code as five properties, each reading or
 * writing one native value through the pointer held by PlateFeat. Every getter and setter first
 * loads base.m_pFilerObject and calls Module1 only when it is non-null. Otherwise getters return
 * their starting 0.0 or false, and setters return with no effect. Type and IsKindOf place the
 * object in the feature type chain, Accept routes visitors to the shortening overload, and
 * disposal is handed entirely to PlateFeat.
 */
namespace Autodesk.AdvanceSteel.Modelling
{
    using static Autodesk.AdvanceSteel.CADAccess.FilerObject;
    using FilerObject = ASObjectsAPI.FilerObject;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Plate shortening feature. Getters return 0 or false and setters are ignored when no native
    /// object is bound.
    /// </summary>
    public class PlateFeatShortening : PlateFeat
    {
        /// <summary>
        /// Returns the same constant for every instance, whether or not a native object is bound.
        /// </summary>
        public override eObjectType Type() => 
            eObjectType.kPlateFeatShortening;

        /// <summary>
        /// Trace: IsKindOf(kPlateFeatShortening) returns true here, and any other value, such as
        /// kPlateFeatEdge, is answered by PlateFeat.IsKindOf.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(eObjectType objType) => 
            ((objType == eObjectType.kPlateFeatShortening) ? true : base.IsKindOf(objType));

        /// <summary>
        /// Hands the native pointer to PlateFeat's constructor. This class keeps no field of its
        /// own, so every property reads base.m_pFilerObject.
        /// </summary>
        internal unsafe PlateFeatShortening(FilerObject* pTrueObj) : base(pTrueObj)
        {
        }

        private void Cleanup()
        {
        }

        /// <summary>
        /// The value goes to the native core unchanged, with no managed validation of sign or
        /// range.
        /// </summary>
        public unsafe double SuctionDistance
        {
            get
            {
                // The pointer is loaded before num is set, unlike in the other getters. The order
                // has no effect because neither step depends on the other.
                FilerObject* objPtr = base.m_pFilerObject;
                double num = 0.0;
                if (objPtr != null)
                {
                    num = Module1.dhf((ASObjectsAPI.PlateFeatShortening*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dhg((ASObjectsAPI.PlateFeatShortening*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// A separate native value from SuctionDistance: reads use dhd and writes use dhe, so
        /// changing one property never goes through the other's calls.
        /// </summary>
        public unsafe double Distance
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dhd((ASObjectsAPI.PlateFeatShortening*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dhe((ASObjectsAPI.PlateFeatShortening*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// The wrapper passes the number through as it is and applies no unit conversion.
        /// </summary>
        public unsafe double Angle
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dhb((ASObjectsAPI.PlateFeatShortening*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dhc((ASObjectsAPI.PlateFeatShortening*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// Stored independently of IsCutStraight. Setting one does not change the other in this
        /// layer.
        /// </summary>
        public unsafe double StraightCutOffset
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dgz((ASObjectsAPI.PlateFeatShortening*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dha((ASObjectsAPI.PlateFeatShortening*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// Read and written as a one-byte bool across the interop boundary, which must match the
        /// native bool size.
        /// </summary>
        public unsafe bool IsCutStraight
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool flag = false;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    // The native result comes back as a one-byte bool. An unbound wrapper reports
                    // false, which reads the same as a bound object whose cut is not straight.
                    flag = Module1.dgx((ASObjectsAPI.PlateFeatShortening*) objPtr);
                }
                return flag;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dgy((ASObjectsAPI.PlateFeatShortening*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// Double dispatch: the visitor receives this object through visit_PlateFeatShortening, the
        /// overload for this most-derived type, so visitors need not test Type() themselves.
        /// </summary>
        public override void Accept(IVisitor visitor)
        {
            visitor.visit_PlateFeatShortening(this);
        }

        /// <summary>
        /// Both branches end in base.Dispose with the incoming flag, so PlateFeat alone decides
        /// what native state is released. This class adds no teardown work of its own, and Cleanup
        /// is not called from here.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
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

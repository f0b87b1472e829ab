/*
 * Wraps a native weld preparation on a plate edge and serves as the base for PlateFeatWeldFillet.
 * Its properties and setters each load base.m_pFilerObject and call Module1 only when it is
 * non-null, so an unbound wrapper reads 0, 0.0 or false and ignores writes. The equalisation flags
 * are split: UseEqualisationOnLeft and UseEqualisationOnRight only read, while the
 * SetUseEqualisation methods write, and their one-argument forms pass true as the add flag.
 * Disposal runs this class's Cleanup, then PlateFeatEdge and PlateFeat.
 */
namespace Autodesk.AdvanceSteel.Modelling
{
    using Autodesk.AdvanceSteel.Geometry;
    using static Autodesk.AdvanceSteel.CADAccess.FilerObject;
    using FilerObject = ASObjectsAPI.FilerObject;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Sits between PlateFeatEdge and PlateFeatWeldFillet in the type chain. That subclass
    /// overrides Type, IsKindOf and Accept again.
    /// </summary>
    public class PlateFeatWeldPreparation : PlateFeatEdge
    {
        public override eObjectType Type() => 
            eObjectType.kPlateFeatWeldPreparation;

        /// <summary>
        /// Trace: IsKindOf(kPlateFeatWeldPreparation) returns true here, and
        /// IsKindOf(kPlateFeatEdge) reaches PlateFeatEdge.IsKindOf, which returns true. Any other
        /// value goes on to PlateFeat.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(eObjectType objType) => 
            ((objType == eObjectType.kPlateFeatWeldPreparation) ? true : base.IsKindOf(objType));

        /// <summary>
        /// Weld preparation on a plate edge. The edge indices are inherited from PlateFeatEdge.
        /// </summary>
        protected unsafe PlateFeatWeldPreparation(FilerObject* pTrueObj) : base(pTrueObj)
        {
        }

        /// <summary>
        /// Chains to the parameterless PlateFeatEdge constructor, so the native pointer is whatever
        /// that path leaves. Every member here treats a null pointer as unbound.
        /// </summary>
        protected PlateFeatWeldPreparation()
        {
        }

        /// <summary>
        /// Empty, but Dispose calls it inside the try. Any teardown added here runs before
        /// PlateFeatEdge disposal and cannot stop that disposal from running.
        /// </summary>
        private void Cleanup()
        {
        }

        /// <summary>
        /// Visibility flag marshalled as a single byte in both directions.
        /// </summary>
        public unsafe bool IsVisible
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool flag = false;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    // An unbound wrapper reports false, the same as a bound preparation that is
                    // not visible.
                    flag = Module1.diq((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr);
                }
                return flag;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dir((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// StartOffset and EndOffset are separate native values, read and written by dio/dip and
        /// dim/din. No managed code relates one to the other or to the edge length.
        /// </summary>
        public unsafe double StartOffset
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dio((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dip((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr, value);
                }
            }
        }

        public unsafe double EndOffset
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dim((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.din((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// Set with a single argument, unlike DistanceOnY, whose native setter takes an extra flag.
        /// </summary>
        public unsafe double DistanceOnX
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dik((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dil((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr, value);
                }
            }
        }

        public unsafe double DistanceOnY
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dii((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr);
                }
                return num;
            }
            // Always passes false as the third argument. Callers cannot choose that flag through
            // this property.
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dij((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr, value, false);
                }
            }
        }

        /// <summary>
        /// Raw int side selector with no managed range check.
        /// </summary>
        public unsafe int PlateSide
        {
            get
            {
                int num = 0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    // An unbound wrapper returns 0, which may also be a valid side value, so 0
                    // alone cannot show that no native object is bound.
                    num = Module1.dig((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dih((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// Read-only. Writing goes through SetUseEqualisationOnRight so that the extra add flag can
        /// be supplied.
        /// </summary>
        public unsafe bool UseEqualisationOnRight
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool flag = false;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    // Read through dif, while SetUseEqualisationOnRight writes through dib. The
                    // getter shows only what the native object reports after such a call.
                    flag = Module1.dif((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr);
                }
                return flag;
            }
        }

        /// <summary>
        /// Read-only like the right side: writes go through SetUseEqualisationOnLeft, which uses
        /// dic, while this getter uses die.
        /// </summary>
        public unsafe bool UseEqualisationOnLeft
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool flag = false;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    flag = Module1.die((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr);
                }
                return flag;
            }
        }

        /// <summary>
        /// Uses a fixed 1.0 for the second GetPolygon argument, not the 0.1 used on vertex
        /// features.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetPolygon(out Polyline3d polygon) => 
            this.GetPolygon(out polygon, 1.0);

        /// <summary>
        /// The one-argument overload always passes true for bAddEqualisation.
        /// </summary>
        public unsafe void SetUseEqualisationOnLeft([MarshalAs(UnmanagedType.U1)] bool bVal)
        {
            FilerObject* objPtr = base.m_pFilerObject;
            if (objPtr != null)
            {
                // The same native call as the two-argument overload with bAddEqualisation set to
                // true, so SetUseEqualisationOnLeft(x) and SetUseEqualisationOnLeft(x, true)
                // behave alike.
                Module1.dic((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr, bVal, true);
            }
        }

        /// <summary>
        /// bAddEqualisation goes straight to the native call. Passing false changes only the flag,
        /// as far as the call signature shows.
        /// </summary>
        public unsafe void SetUseEqualisationOnLeft([MarshalAs(UnmanagedType.U1)] bool bVal, [MarshalAs(UnmanagedType.U1)] bool bAddEqualisation)
        {
            FilerObject* objPtr = base.m_pFilerObject;
            if (objPtr != null)
            {
                Module1.dic((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr, bVal, bAddEqualisation);
            }
        }

        /// <summary>
        /// Like the left side, this defaults bAddEqualisation to true.
        /// </summary>
        public unsafe void SetUseEqualisationOnRight([MarshalAs(UnmanagedType.U1)] bool bVal)
        {
            FilerObject* objPtr = base.m_pFilerObject;
            if (objPtr != null)
            {
                // Mirrors the left side with dib in place of dic: SetUseEqualisationOnRight(x)
                // equals SetUseEqualisationOnRight(x, true).
                Module1.dib((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr, bVal, true);
            }
        }

        /// <summary>
        /// Lets callers choose the add flag for the right side. Both bools are marshalled as single
        /// bytes, and nothing is sent when the wrapper is unbound.
        /// </summary>
        public unsafe void SetUseEqualisationOnRight([MarshalAs(UnmanagedType.U1)] bool bVal, [MarshalAs(UnmanagedType.U1)] bool bAddEqualisation)
        {
            FilerObject* objPtr = base.m_pFilerObject;
            if (objPtr != null)
            {
                Module1.dib((ASObjectsAPI.PlateFeatWeldPreparation*) objPtr, bVal, bAddEqualisation);
            }
        }

        /// <summary>
        /// Subclasses override this, so only objects whose most-derived Accept is this one reach
        /// visit_PlateFeatWeldPreparation.
        /// </summary>
        public override void Accept(IVisitor visitor)
        {
            visitor.visit_PlateFeatWeldPreparation(this);
        }

        /// <summary>
        /// Order matters here. Cleanup runs first inside the try, then base.Dispose(true) runs in
        /// the finally, so PlateFeatEdge and PlateFeat still dispose if Cleanup throws. The
        /// finalizer path skips Cleanup and passes false straight down.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Cleanup();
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

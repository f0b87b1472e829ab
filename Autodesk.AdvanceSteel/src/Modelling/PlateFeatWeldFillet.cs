/*
 * Wraps a native fillet weld preparation, adding Radius, Increment and FilletType to the edge and
 * weld-preparation members it inherits. Each property loads base.m_pFilerObject and calls Module1
 * only when it is non-null. When unbound, getters return 0.0 or enum value 2 and setters do
 * nothing. Disposal runs through PlateFeatWeldPreparation, PlateFeatEdge and then PlateFeat.
 */
namespace Autodesk.AdvanceSteel.Modelling
{
    using static Autodesk.AdvanceSteel.CADAccess.FilerObject;
    using FilerObject = ASObjectsAPI.FilerObject;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Fillet weld preparation. It inherits the edge indices and offsets and adds radius, increment
    /// and type.
    /// </summary>
    public class PlateFeatWeldFillet : PlateFeatWeldPreparation
    {
        public override eObjectType Type() => 
            eObjectType.kPlateFeatWeldFillet;

        /// <summary>
        /// Trace: IsKindOf(kPlateFeatEdge) misses here and in PlateFeatWeldPreparation, then
        /// matches in PlateFeatEdge and returns true.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(eObjectType objType) => 
            ((objType == eObjectType.kPlateFeatWeldFillet) ? true : base.IsKindOf(objType));

        internal unsafe PlateFeatWeldFillet(FilerObject* pTrueObj) : base(pTrueObj)
        {
        }

        private void Cleanup()
        {
        }

        /// <summary>
        /// Read with dhy and written with dhz. The native setter's third argument is fixed in this
        /// class, so managed callers supply only the value.
        /// </summary>
        public unsafe double Radius
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dhy((ASObjectsAPI.PlateFeatWeldFillet*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    // Always passes false as the extra native flag, like DistanceOnY in the base
                    // class.
                    Module1.dhz((ASObjectsAPI.PlateFeatWeldFillet*) objPtr, value, false);
                }
            }
        }

        /// <summary>
        /// Independent of Radius: dhw reads it and dhx writes it, and no managed code combines the
        /// two values.
        /// </summary>
        public unsafe double Increment
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dhw((ASObjectsAPI.PlateFeatWeldFillet*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dhx((ASObjectsAPI.PlateFeatWeldFillet*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// The unbound default is 2, as in PlateFeatVertFillet. The native and managed enum values
        /// must match for the cast.
        /// </summary>
        public unsafe eFilletTypes FilletType
        {
            get
            {
                // This 2 is only what callers see when no native object is bound.
                int num = 2;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    // The same widening cast as PlateFeatVertFillet.FilletType: the native number
                    // becomes the managed enum without a check that it names a defined member.
                    num = (int) Module1.dhu((ASObjectsAPI.PlateFeatWeldFillet*) objPtr);
                }
                return (eFilletTypes) num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dhv((ASObjectsAPI.PlateFeatWeldFillet*) objPtr, (ASObjectsAPI.FilerObject.eFilletTypes) value);
                }
            }
        }

        /// <summary>
        /// Overrides the weld-preparation Accept, so fillet welds reach visit_PlateFeatWeldFillet
        /// and not visit_PlateFeatWeldPreparation.
        /// </summary>
        public override void Accept(IVisitor visitor)
        {
            visitor.visit_PlateFeatWeldFillet(this);
        }

        /// <summary>
        /// base.Dispose(true) enters PlateFeatWeldPreparation.Dispose, which runs its Cleanup in a
        /// try and then calls PlateFeatEdge.Dispose. The whole chain down to PlateFeat therefore
        /// runs from this one call.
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

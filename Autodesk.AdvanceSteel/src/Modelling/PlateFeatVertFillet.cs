/*
 * Wraps a native corner fillet feature, adding five properties to the contour and vertex indices
 * inherited from PlateFeatVertex. Each property loads base.m_pFilerObject and calls Module1 only
 * when it is non-null. An unbound wrapper therefore yields 0.0 for the distances and enum value 2
 * for FilletType, and it ignores writes. IsKindOf and Accept extend the chain PlateFeatVertFillet,
 * PlateFeatVertex, PlateFeat, and Dispose passes through PlateFeatVertex so that class's Cleanup
 * still runs.
 */
namespace Autodesk.AdvanceSteel.Modelling
{
    using static Autodesk.AdvanceSteel.CADAccess.FilerObject;
    using FilerObject = ASObjectsAPI.FilerObject;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Corner fillet at a plate vertex. It adds radius, lengths and fillet type to the vertex
    /// indices.
    /// </summary>
    public partial class PlateFeatVertFillet : PlateFeatVertex
    {
        public override eObjectType Type() => 
            eObjectType.kPlateFeatVertFillet;

        /// <summary>
        /// Trace: IsKindOf(kPlateFeatVertex) does not match this type, so it goes to
        /// PlateFeatVertex.IsKindOf, which matches and returns true. A value such as kPlateFeatEdge
        /// falls further, to PlateFeat.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(eObjectType objType) => 
            ((objType == eObjectType.kPlateFeatVertFillet) ? true : base.IsKindOf(objType));

        /// <summary>
        /// Internal, so instances come from the managed layer rather than from outside callers. The
        /// pointer goes up through PlateFeatVertex to PlateFeat.
        /// </summary>
        internal unsafe PlateFeatVertFillet(FilerObject* pTrueObj) : base(pTrueObj)
        {
        }

        private void Cleanup()
        {
        }

        /// <summary>
        /// The fillet's own radius, read through dhr and written through dhs. The setter calls only
        /// dhs, so RadiusIncrement is left as it was in this layer.
        /// </summary>
        public unsafe double Radius
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dhr((ASObjectsAPI.PlateFeatVertFillet*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dhs((ASObjectsAPI.PlateFeatVertFillet*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// Increment applied to the radius. It is passed through unvalidated, like Radius itself.
        /// </summary>
        public unsafe double RadiusIncrement
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dhp((ASObjectsAPI.PlateFeatVertFillet*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dhq((ASObjectsAPI.PlateFeatVertFillet*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// Length1 and Length2 are separate native values. Neither setter adjusts the other.
        /// </summary>
        public unsafe double Length1
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dhn((ASObjectsAPI.PlateFeatVertFillet*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dho((ASObjectsAPI.PlateFeatVertFillet*) objPtr, value);
                }
            }
        }

        public unsafe double Length2
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dhl((ASObjectsAPI.PlateFeatVertFillet*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dhm((ASObjectsAPI.PlateFeatVertFillet*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// Enum cast both ways by numeric value, so the managed and native eFilletTypes must stay
        /// aligned.
        /// </summary>
        public unsafe eFilletTypes FilletType
        {
            get
            {
                // Starts at 2 when unbound, so an unbound wrapper reports the enum member with
                // value 2, not the default 0.
                int num = 2;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    // The native enum is widened to int and then cast to the managed enum. Nothing
                    // checks that the number names a defined member, so any native value passes
                    // through unchanged.
                    num = (int) Module1.dhj((ASObjectsAPI.PlateFeatVertFillet*) objPtr);
                }
                return (eFilletTypes) num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dhk((ASObjectsAPI.PlateFeatVertFillet*) objPtr, (ASObjectsAPI.FilerObject.eFilletTypes) value);
                }
            }
        }

        /// <summary>
        /// Overrides PlateFeatVertex.Accept, so fillet objects reach visit_PlateFeatVertFillet
        /// rather than the vertex overload.
        /// </summary>
        public override void Accept(IVisitor visitor)
        {
            visitor.visit_PlateFeatVertFillet(this);
        }

        /// <summary>
        /// This override runs no cleanup itself. base.Dispose(true) enters PlateFeatVertex.Dispose,
        /// which calls that class's Cleanup inside its own try before handing on to PlateFeat. The
        /// finally blocks here and there keep the chain going if a step throws.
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

/*
 * Exposes a native ASObjectsAPI.PlateFeatContour to managed code through the pointer that
 * PlateFeat keeps in m_pFilerObject. Each property or method casts that pointer to the native
 * contour type and forwards to a Module1 function, so the value lives in the native object and the
 * wrapper keeps no copy. Every accessor checks the pointer for null first: reads then give zero
 * and writes do nothing. Type, IsKindOf and Accept let callers identify the object and dispatch on
 * it without casting.
 */
namespace Autodesk.AdvanceSteel.Modelling
{
    using static Autodesk.AdvanceSteel.CADAccess.FilerObject;
    using FilerObject = ASObjectsAPI.FilerObject;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public class PlateFeatContour : PlateFeat
    {
        /// <summary>
        /// Always reports kPlateFeatContour, whatever the native object holds.
        /// </summary>
        public override eObjectType Type() => 
            eObjectType.kPlateFeatContour;

        /// <summary>
        /// Matches its own kind and passes any other kind up to PlateFeat, so the check climbs the
        /// class chain; U1 marshals the bool as a single byte.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(eObjectType objType) => 
            ((objType == eObjectType.kPlateFeatContour) ? true : base.IsKindOf(objType));

        /// <summary>
        /// Hands the native pointer to the PlateFeat constructor; every accessor below reads it
        /// back as base.m_pFilerObject.
        /// </summary>
        internal unsafe PlateFeatContour(FilerObject* pTrueObj) : base(pTrueObj)
        {
        }

        private void Cleanup()
        {
        }

        /// <summary>
        /// Read through Module1.dgn and written through Module1.dgo; the other double properties
        /// below follow the same pattern with their own pair of functions.
        /// </summary>
        public unsafe double Gap
        {
            get
            {
                // This 0.0 is returned when there is no native object, so a caller cannot tell a
                // detached wrapper from a real zero gap.
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dgn((ASObjectsAPI.PlateFeatContour*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    // When the pointer is null the assignment is dropped without an error, so
                    // after Gap = 5 on a detached wrapper, Gap still reads 0.0.
                    Module1.dgo((ASObjectsAPI.PlateFeatContour*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// Width is read through Module1.dgl and written through Module1.dgm.
        /// </summary>
        public unsafe double Width
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dgl((ASObjectsAPI.PlateFeatContour*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dgm((ASObjectsAPI.PlateFeatContour*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// Length is read through Module1.dgj and written through Module1.dgk.
        /// </summary>
        public unsafe double Length
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dgj((ASObjectsAPI.PlateFeatContour*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dgk((ASObjectsAPI.PlateFeatContour*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// LengthIncrement is read through Module1.dgh and written through Module1.dgi.
        /// </summary>
        public unsafe double LengthIncrement
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dgh((ASObjectsAPI.PlateFeatContour*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dgi((ASObjectsAPI.PlateFeatContour*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// Radius is read through Module1.dgf and written through Module1.dgg.
        /// </summary>
        public unsafe double Radius
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dgf((ASObjectsAPI.PlateFeatContour*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dgg((ASObjectsAPI.PlateFeatContour*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// RadIncrement is read through Module1.dgd and written through Module1.dge.
        /// </summary>
        public unsafe double RadIncrement
        {
            get
            {
                double num = 0.0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dgd((ASObjectsAPI.PlateFeatContour*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dge((ASObjectsAPI.PlateFeatContour*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// An int rather than a double, read through Module1.dgb and written through Module1.dgc,
        /// with 0 returned when there is no native object.
        /// </summary>
        public unsafe int BoringOut
        {
            get
            {
                int num = 0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dgb((ASObjectsAPI.PlateFeatContour*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dgc((ASObjectsAPI.PlateFeatContour*) objPtr, value);
                }
            }
        }

        /// <summary>
        /// Set-only: there is no getter, so the value can be passed to the native object but not
        /// read back here.
        /// </summary>
        public unsafe eContourTypes ContourType
        {
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    // The cast to the native enum keeps the underlying number, so the managed and
                    // native eContourTypes must use the same values.
                    Module1.dfw((ASObjectsAPI.PlateFeatContour*) objPtr, (ASObjectsAPI.FilerObject.eContourTypes) value);
                }
            }
        }

        /// <summary>
        /// Returns the short from Module1.dfv, or 0 when there is no native object.
        /// </summary>
        public unsafe short GetNumberOfEcs()
        {
            short num = 0;
            FilerObject* objPtr = base.m_pFilerObject;
            if (objPtr != null)
            {
                num = Module1.dfv((ASObjectsAPI.PlateFeatContour*) objPtr);
            }
            return num;
        }

        public override void Accept(IVisitor visitor)
        {
            // Double dispatch: the visitor gets the concrete type without a type test by the
            // caller.
            visitor.visit_PlateFeatContour(this);
        }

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
                    // Placing base.Dispose in finally means the base cleanup still runs if
                    // anything added to the try block throws.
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

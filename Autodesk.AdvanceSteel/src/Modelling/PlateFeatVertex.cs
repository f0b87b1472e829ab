/*
 * Wraps a native ASObjectsAPI.PlateFeatVertex, exposing ContourIndex and VertexIndex through the
 * pointer in base.m_pFilerObject and offering a GetPolygon overload. Getters give 0 and setters do
 * nothing while that pointer is null. Dispose runs Cleanup before handing off to the base
 * disposal.
 */
namespace Autodesk.AdvanceSteel.Modelling
{
    using Autodesk.AdvanceSteel.Geometry;
    using static Autodesk.AdvanceSteel.CADAccess.FilerObject;
    using FilerObject = ASObjectsAPI.FilerObject;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public class PlateFeatVertex : PlateFeat
    {
        public override eObjectType Type() => 
            eObjectType.kPlateFeatVertex;

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(eObjectType objType) => 
            ((objType == eObjectType.kPlateFeatVertex) ? true : base.IsKindOf(objType));

        /// <summary>
        /// Both constructors are protected, so instances are created only by derived classes.
        /// </summary>
        protected unsafe PlateFeatVertex(FilerObject* pTrueObj) : base(pTrueObj)
        {
        }

        protected PlateFeatVertex()
        {
        }

        private void Cleanup()
        {
        }

        /// <summary>
        /// Read through Module1.etm and written through Module1.etn.
        /// </summary>
        public unsafe int ContourIndex
        {
            get
            {
                int num = 0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.etm((ASObjectsAPI.PlateFeatVertex*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    // Narrowed to short unchecked, so 40000 arrives as -25536 and only -32768 to
                    // 32767 pass through unchanged.
                    Module1.etn((ASObjectsAPI.PlateFeatVertex*) objPtr, (short) value);
                }
            }
        }

        /// <summary>
        /// Read through Module1.etk and written through Module1.etl, with the same short narrowing.
        /// </summary>
        public unsafe int VertexIndex
        {
            get
            {
                int num = 0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.etk((ASObjectsAPI.PlateFeatVertex*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.etl((ASObjectsAPI.PlateFeatVertex*) objPtr, (short) value);
                }
            }
        }

        /// <summary>
        /// Calls the two-argument GetPolygon with 0.1 as its second argument and returns its result
        /// and polygon unchanged.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool GetPolygon(out Polyline3d polygon) => 
            this.GetPolygon(out polygon, 0.1);

        public override void Accept(IVisitor visitor)
        {
            // Dispatches to visit_PlateFeatVertex so the visitor receives the vertex type.
            visitor.visit_PlateFeatVertex(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Cleanup runs inside try so base.Dispose(true) still follows if it throws.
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

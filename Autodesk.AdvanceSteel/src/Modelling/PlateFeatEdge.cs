/*
 * Wraps a native ASObjectsAPI.PlateFeatEdge, exposing two integer indices, ContourIndex and
 * EdgeIndex, through the pointer in base.m_pFilerObject. Each getter returns 0 and each setter
 * does nothing when that pointer is null.
 */
namespace Autodesk.AdvanceSteel.Modelling
{
    using static Autodesk.AdvanceSteel.CADAccess.FilerObject;
    using FilerObject = ASObjectsAPI.FilerObject;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;

    public class PlateFeatEdge : PlateFeat
    {
        public override eObjectType Type() => 
            eObjectType.kPlateFeatEdge;

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(eObjectType objType) => 
            ((objType == eObjectType.kPlateFeatEdge) ? true : base.IsKindOf(objType));

        /// <summary>
        /// Both constructors are protected, so instances come from derived classes only.
        /// </summary>
        protected unsafe PlateFeatEdge(FilerObject* pTrueObj) : base(pTrueObj)
        {
        }

        protected PlateFeatEdge()
        {
        }

        private void Cleanup()
        {
        }

        /// <summary>
        /// Read through Module1.dgt and written through Module1.dgu.
        /// </summary>
        public unsafe int ContourIndex
        {
            get
            {
                int num = 0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dgt((ASObjectsAPI.PlateFeatEdge*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    // The int is narrowed to short unchecked, so values outside -32768 to 32767
                    // wrap: 40000 reaches the native object as -25536.
                    Module1.dgu((ASObjectsAPI.PlateFeatEdge*) objPtr, (short) value);
                }
            }
        }

        /// <summary>
        /// Read through Module1.dgr and written through Module1.dgs, with the same short narrowing
        /// on write.
        /// </summary>
        public unsafe int EdgeIndex
        {
            get
            {
                int num = 0;
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    num = Module1.dgr((ASObjectsAPI.PlateFeatEdge*) objPtr);
                }
                return num;
            }
            set
            {
                FilerObject* objPtr = base.m_pFilerObject;
                if (objPtr != null)
                {
                    Module1.dgs((ASObjectsAPI.PlateFeatEdge*) objPtr, (short) value);
                }
            }
        }

        public override void Accept(IVisitor visitor)
        {
            // Sends the visitor to visit_PlateFeatEdge so it sees the edge type directly.
            visitor.visit_PlateFeatEdge(this);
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
                    // The finally keeps base disposal running even if the try block throws.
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

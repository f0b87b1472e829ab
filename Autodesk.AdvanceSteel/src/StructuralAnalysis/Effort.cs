using System;

namespace Autodesk.AdvanceSteel.StructuralAnalysis
{
    /// <summary>
    /// An effort (forces and moments) that a node passes on to one of its elements, over its
    /// kernel object.
    /// </summary>
    public class Effort : IDisposable
    {
        private unsafe ASObjectsAPI.Effort* m_pNative;

        public unsafe Effort()
        {
            m_pNative = (ASObjectsAPI.Effort*)Kernel.NewObject();
        }

        internal unsafe Effort(ASObjectsAPI.Effort* pNative)
        {
            m_pNative = pNative;
        }

        internal unsafe ASObjectsAPI.Effort* Native => m_pNative;

        public void Dispose()
        {
        }
    }
}

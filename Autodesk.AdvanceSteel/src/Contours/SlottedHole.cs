/*
 * Wraps a native slotted hole on top of the Hole wrapper, reusing its stored pointer. Slot length
 * and slot direction are read and written by casting that pointer to the native slotted-hole type,
 * so the wrapper must be built from a pointer that really is one. Disposal forwards to Hole, which
 * does the actual release.
 */
using ASObjectsAPI;
namespace Autodesk.AdvanceSteel.Contours
{
    using System.Runtime.ExceptionServices;
    using Autodesk.AdvanceSteel.Geometry;
    using Autodesk.AdvanceSteel.DotNetRoots.Units;

    

    public class SlottedHole : Hole
    {
        public enum eDirection
        {
            /// <summary>
            /// Values are 0, 1 and 2; kAlongX and Longitudinal alias kXAxis, and Transversal
            /// aliases kYAxis.
            /// </summary>
            kArcAlong,
            kXAxis,
            kYAxis,
            kAlongX = kXAxis,
            Longitudinal = kXAxis,
            Transversal = kYAxis
        }

        internal unsafe SlottedHole(ASObjectsAPI.Hole* pNative)
            : base(pNative)
        {
        }

        private void Cleanup()
        {
        }

        public unsafe double SlotLength
        {
            // The base pointer is reinterpreted and passed on without a null test.
            get { return ASObjectsAPI.SlottedHole.GetSlotLength((ASObjectsAPI.SlottedHole*)m_pNative); }
            set { ASObjectsAPI.SlottedHole.SetSlotLength((ASObjectsAPI.SlottedHole*)m_pNative, value); }
        }

        public unsafe eDirection SlotDirection
        {
            get { return (eDirection)ASObjectsAPI.SlottedHole.GetSlotDirection((ASObjectsAPI.SlottedHole*)m_pNative); }
            // The enum is converted by its integer value, so the managed and native direction
            // enums must keep the same numbers.
            set { ASObjectsAPI.SlottedHole.SetSlotDirection((ASObjectsAPI.SlottedHole*)m_pNative, (ASObjectsAPI.SlottedHole.eDirection)value); }
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                }
                finally
                {
                    // Hole.Dispose does the real work; the try block here is empty.
                    base.Dispose(disposing);
                }
                return;
            }
            base.Dispose(disposing);
        }
    }
}

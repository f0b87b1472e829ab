/*
 * Holds a raw pointer to a native hole and forwards queries and edits to static calls on the
 * native API. The type, diameter and comparison all read the stored pointer. Dispose(true) and the
 * finalizer-style path both end up calling flo, so it runs whichever way disposal happens.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.DotNetRoots.Units;

using Autodesk.AdvanceSteel.Arrangement;

namespace Autodesk.AdvanceSteel.Contours
{
    public partial class Hole : IDisposable
    {
        /// <summary>
        /// Hole kinds reported by the native layer; kStandardHole and Slotted are aliases that
        /// share the numbers of kHole and kSlottedHole.
        /// </summary>
        public enum eHoleType
        {
            kHole = 1,
            kSlottedHole = 2,
            kCounterSunk = 3,
            kBlindHole = 4,
            kThreadHole = 5,
            kSunkBolt = 6,
            kPunchMark = 7,
            kStandardHole = kHole,
            Slotted = kSlottedHole,
            kRefHole = 8,
            /// <summary>
            /// No explicit value, so it continues from kRefHole: kCircularNotch is 9,
            /// kRectangularNotch 10 and kExtendedHole 11.
            /// </summary>
            kCircularNotch,
            kRectangularNotch,
            kExtendedHole

        }

        /// <summary>
        /// Shared with derived wrappers such as SlottedHole, which cast it to their own native
        /// type; the parameterless constructor leaves it null.
        /// </summary>
        protected unsafe ASObjectsAPI.Hole* m_pNative;
        internal unsafe Hole()
        {
            this.m_pNative = null;
        }

        internal unsafe Hole(ASObjectsAPI.Hole* pNative)
        {
            this.m_pNative = pNative;
        }

        private void Cleanup()
        {
            this.flo();
        }

        public bool GetPolygon(out Polyline3d polygon, Arranger arranger, double dDeviation)
        {
            // Passes 0 for the fourth argument of the full GetPolygon overload and returns its
            // success flag.
            return this.GetPolygon(out polygon, arranger, dDeviation, 0);
        }

        public unsafe eHoleType Type
        {
            // The native integer is cast as it is, so a value outside the enum yields an unnamed
            // eHoleType instead of an error.
            get { return (eHoleType)ASObjectsAPI.Hole.GetHoleType(this.m_pNative); }
        }

        public unsafe double Diameter
        {
            get { return ASObjectsAPI.Hole.GetDiameter(this.m_pNative); }
            set { ASObjectsAPI.Hole.SetDiameter(this.m_pNative, value); }
        }

        public unsafe bool IsSameWith(Hole other)
        {
            // other must not be null; reading its m_pNative throws NullReferenceException before
            // the native comparison runs.
            ASObjectsAPI.Hole* pOtherNative = other.m_pNative;
            return ASObjectsAPI.Hole.IsSameWith(this.m_pNative, pOtherNative);
        }

        public unsafe ASObjectsAPI.Hole* Native
        {
            get { return m_pNative; }
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.Cleanup();
            }
            else
            {
                // Without disposing, Cleanup is skipped but flo is still called directly, so both
                // branches reach it.
                this.flo();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Stops the runtime from finalizing an object that has already been disposed.
            GC.SuppressFinalize(this);
        }
    }
}

/*
 * Exposes four extra hole values on top of Hole. It does this by casting the inherited native
 * pointer to an extended-hole pointer and reading or writing each value through its own pair of
 * Module1 calls. Nothing is cached on the managed side, so every read reflects the native object's
 * current state. Disposal holds nothing of its own and forwards to Hole.
 */
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Geometry;
using System.Runtime.InteropServices;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.Contours
{
    public class ExtendedHole : Hole
    {
        internal unsafe ExtendedHole(ASObjectsAPI.Hole* pNative) : base(pNative)
        {/* Curent constructor */

        }
        unsafe private void CppDestroy()
        {
            /* NA */
        }
        /// <summary>
        /// The getter and setter use different Module1 entry points (dly to read, dlx to write);
        /// each property below follows the same paired pattern.
        /// </summary>
        public unsafe double Alpha_e
        {
            get {
                double returnValue;
                // m_pNative is cast and used without a null check, so the wrapper must still hold
                // a live native pointer whenever any of these accessors runs.
                returnValue = (double)Module1.dly((ASObjectsAPI.ExtendedHole*)m_pNative);
                ;
                return returnValue;
            }
            set {

                Module1.dlx((ASObjectsAPI.ExtendedHole*)m_pNative, (double)value);
            }
        }
        public unsafe double SunkDepth
        {
            get {
                double returnValue;
                returnValue = (double)Module1.dlw((ASObjectsAPI.ExtendedHole*)m_pNative);
                ;
                return returnValue;
            }
            set {

                Module1.dlv((ASObjectsAPI.ExtendedHole*)m_pNative, (double)value);
            }
        }
        public unsafe double HeadDiameter
        {
            get {
                double returnValue;
                returnValue = (double)Module1.dlu((ASObjectsAPI.ExtendedHole*)m_pNative);
                ;
                return returnValue;
            }
            set {

                Module1.dlt((ASObjectsAPI.ExtendedHole*)m_pNative, (double)value);
            }
        }
        public unsafe bool IsTappingRight
        {
            // U1 marks the bool as a single byte in both directions at the native boundary.
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                bool returnValue;
                returnValue = (bool)Module1.dls((ASObjectsAPI.ExtendedHole*)m_pNative);
                ;
                return returnValue;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {

                Module1.dlr((ASObjectsAPI.ExtendedHole*)m_pNative, (bool)value);
            }
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            // The empty try means disposing only forwards true to Hole.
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

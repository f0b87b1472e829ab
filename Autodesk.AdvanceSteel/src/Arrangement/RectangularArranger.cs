
/*
 * Managed wrapper that passes a native arranger pointer to RegularArranger. It adds no state, so
 * disposal runs only the empty CppDestroy before the base class releases.
 */
namespace Autodesk.AdvanceSteel.Arrangement
{
    public class RectangularArranger : RegularArranger
    {
        internal unsafe RectangularArranger(ASObjectsAPI.Arranger* pNative) : base(pNative)
        {/* Curent constructor */

        }
        unsafe private void CppDestroy()
        {
            /* NA */
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // CppDestroy runs inside try so that base.Dispose(true) in finally is still
                    // reached if it throws.
                    CppDestroy();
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

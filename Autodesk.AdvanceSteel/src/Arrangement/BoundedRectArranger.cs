
/*
 * Wraps a native arranger pointer as a RegularArranger subtype. It keeps no native state of its
 * own, so construction and disposal simply forward to the base chain.
 */
namespace Autodesk.AdvanceSteel.Arrangement
{
    public partial class BoundedRectArranger : RegularArranger
    {
        internal unsafe BoundedRectArranger(ASObjectsAPI.Arranger* pNative) : base(pNative)
        {/* Curent constructor */

        }
        unsafe private void CppDestroy()
        {
            /* NA */
        }
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            // Both branches pass the same disposing flag on to RegularArranger. Nothing is
            // released at this level, because the try block is empty.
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

/*
 * Intermediate layer between the concrete arranger wrappers and Arranger. It can be built from a
 * native pointer or with none, and its Dispose chains to Arranger after its own CppDestroy, which
 * has an empty body.
 */
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.CADLink;

namespace Autodesk.AdvanceSteel.Arrangement
{
    public class RegularArranger : Arranger
    {
        protected unsafe RegularArranger(ASObjectsAPI.Arranger* pNative) : base(pNative)
        { /* eoCtor */ }

        /// <summary>
        /// Protected, so only derived classes can create an instance without a native pointer;
        /// setup is left to Arranger's default constructor.
        /// </summary>
        protected RegularArranger() : base() { }

        unsafe private void CppDestroy()
        {
        }


        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            // With disposing false, CppDestroy is skipped and only the base class is told to
            // release.
            if (disposing)
            {
                try
                {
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
    };  // ~RegularArranger

}

/*
 * Holds a pointer to a native body recipe, exposes it through Native, and releases it through
 * Destroy, which both Dispose and Distructor call.
 */
using System;

using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Modelling
{
    // NOT EXPOSED TO .NET API!
    internal partial class BodyRecipe : IBodyRecipe, IDisposable
    {
        private unsafe ASBodyRecipe.BodyRecipe* m_pNative;

        #region Methods
        private void Distructor()
        {
            Destroy();
        }
        #endregion Methods

        #region Properties
        unsafe public ASBodyRecipe.BodyRecipe* Native
        {
            get { return m_pNative; }
        }
        #endregion Properties

        #region Public Methods
        /// <summary>
        /// Both branches call Destroy, so the same release happens whatever the disposing flag is.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            if (disposing)
            {
                Destroy();
            }
            else
            {
                Destroy();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

}

/*
 * Gives a native bent beam its managed identity. Type reports kBentBeam, and IsKindOf accepts that
 * value and defers every other value to BentBeamBase. Accept sends visitors to visit_BentBeam, and
 * Dispose hands both disposal paths on to the base.
 */
using System;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Contours;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.Modelling
{
    /// <summary>
    /// Wrapper for a native bent beam; all behaviour lives in BentBeamBase and native code, and
    /// this adds only type identity and visiting.
    /// </summary>
    public class BentBeam : BentBeamBase
    {
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kBentBeam;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            // A query for kBentBeam is answered here; any other value climbs the base chain, so a
            // bent beam also reports true for whatever BentBeamBase accepts.
            if (objType == FilerObject.eObjectType.kBentBeam)
                return true;

            return base.IsKindOf(objType);
        }

        /// <summary>
        /// The native pointer is handed straight to BentBeamBase; this class keeps no copy of its
        /// own.
        /// </summary>
        internal unsafe BentBeam(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        { /* eoCtor */ }

        internal BentBeam()
        { /* eoCtor */ }

        unsafe private void CppDestroy()
        {
            /* NA */
        }

        #region CPP_CONSTRUCT_OBJECTS
        public override void Accept(IVisitor visitor)
        { visitor.visit_BentBeam(this); }
        #endregion


        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            // The try block is empty, so an explicit dispose does no work at this level and only
            // passes the flag on.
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
    };  // ~BentBeam
};  // ~Autodesk.AdvanceSteel.Modelling

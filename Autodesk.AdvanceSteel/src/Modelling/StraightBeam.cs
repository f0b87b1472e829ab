/*
 * Wraps a native straight beam and exposes its saw-cut check. The check calls the native API
 * through the stored pointer and returns 0 when no native object is attached. The usual type tag,
 * IsKindOf chain and visitor dispatch apply, and UnfoldedStraightBeam builds on this class.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class StraightBeam : Beam
    {
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kStraightBeam;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            if (objType == eObjectType.kStraightBeam)
                return true;
            // Example: for an UnfoldedStraightBeam asked about kStraightBeam, the derived test
            // fails and this line returns true.
            return base.IsKindOf(objType);
        }

        internal unsafe StraightBeam(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        {
        }

        internal StraightBeam()
        {
        }

        private void Cleanup()
        {
            
        }

        /// <summary>
        /// Returns the native integer result unchanged; 0 is also the value when there is no native
        /// object.
        /// </summary>
        public unsafe int HasValidSawCut()
        {
            int nResult = 0;
            ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
            if (pFilerObject != null)
            {
                // The filer pointer is reinterpreted as a native straight beam pointer.
                nResult = ASObjectsAPI.StraightBeam.HasValidSawCut((ASObjectsAPI.StraightBeam*)pFilerObject);
            }
            return nResult;
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_StraightBeam(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Cleanup is empty, but running it inside try keeps base.Dispose in finally
                    // for any future local cleanup.
                    this.Cleanup();
                }
                finally
                {
                    base.Dispose(disposing);
                }
                return;
            }
            base.Dispose(disposing);
        }
    }
}

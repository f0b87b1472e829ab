/*
 * Wraps a native compound straight beam as a compound beam subtype. Type and IsKindOf give its
 * place in the filer type chain, Accept sends visitors to their compound-straight-beam method, and
 * Dispose passes straight through to CompoundBeam.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.Modelling
{
    public class CompoundStraightBeam : CompoundBeam
    {
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kCompoundStraightBeam;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            // Example: asked about kCompoundStraightBeam it returns true; kCompoundBeam is
            // answered by the base class.
            if (objType == eObjectType.kCompoundStraightBeam)
                return true;
            return base.IsKindOf(objType);
        }

        internal unsafe CompoundStraightBeam(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        {
        }

        /// <summary>
        /// Internal, so only code in this assembly can build an unattached instance.
        /// </summary>
        internal CompoundStraightBeam()
        {
        }

        private void Cleanup()
        {
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_CompoundStraightBeam(this);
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
                    // The disposing branch has no local work, so both branches call base.Dispose
                    // once.
                    base.Dispose(disposing);
                }
                return;
            }
            base.Dispose(disposing);
        }
    }
}

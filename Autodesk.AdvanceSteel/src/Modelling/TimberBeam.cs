/*
 * Wraps a native timber beam as a Beam subtype with no members of its own. It reports its tag,
 * extends the IsKindOf chain, dispatches visitors to their timber-beam method, and leaves disposal
 * to Beam.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.Modelling
{
    public class TimberBeam : Beam
    {
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kTimberBeam;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            if (objType == eObjectType.kTimberBeam)
                return true;
            // Other tags are decided by Beam and its ancestors.
            return base.IsKindOf(objType);
        }

        /// <summary>
        /// Internal; the native pointer goes straight to Beam.
        /// </summary>
        internal unsafe TimberBeam(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        {
        }

        internal TimberBeam()
        {
        }

        private void Cleanup()
        {
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_TimberBeam(this);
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
                    // The try block is empty, so both branches just call Beam.Dispose.
                    base.Dispose(disposing);
                }
                return;
            }
            base.Dispose(disposing);
        }
    }
}

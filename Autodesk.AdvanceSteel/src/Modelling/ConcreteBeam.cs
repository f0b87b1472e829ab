/*
 * Wraps a native concrete beam as a Beam subtype with no members of its own. It reports its tag,
 * extends the IsKindOf chain, dispatches visitors to their concrete-beam method, and leaves
 * disposal to Beam.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modeler;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.DotNetRoots.Units;

namespace Autodesk.AdvanceSteel.Modelling
{
    public class ConcreteBeam : Beam
    {
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kConcreteBeam;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            if (objType == eObjectType.kConcreteBeam)
                return true;
            // Tags other than kConcreteBeam are checked by Beam and its ancestors.
            return base.IsKindOf(objType);
        }

        /// <summary>
        /// Internal; wraps an existing native pointer by handing it to Beam.
        /// </summary>
        internal unsafe ConcreteBeam(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        {
        }

        internal ConcreteBeam()
        {
        }

        private void Cleanup()
        {
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_ConcreteBeam(this);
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
                    // The try block is empty, so this is simply a call to Beam.Dispose.
                    base.Dispose(disposing);
                }
                return;
            }
            base.Dispose(disposing);
        }
    }
}

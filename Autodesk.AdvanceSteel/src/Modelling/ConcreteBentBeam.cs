/*
 * Wraps a native concrete bent beam and adds only its type identity to BentBeamBase. The arc
 * geometry, radii and system-line setup all come from the base class, and disposal passes through
 * to it.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modeler;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.Modelling
{
    public class ConcreteBentBeam : BentBeamBase
    {
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kConcreteBentBeam;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            if (objType == eObjectType.kConcreteBentBeam)
                return true;
            // Example: IsKindOf(kBentBeamBase) fails this test and returns true from BentBeamBase.
            return base.IsKindOf(objType);
        }

        internal unsafe ConcreteBentBeam(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        {
        }

        /// <summary>
        /// Internal parameterless constructor for building an instance without a native pointer
        /// inside the assembly.
        /// </summary>
        internal ConcreteBentBeam()
        {
        }

        private void Cleanup()
        {
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_ConcreteBentBeam(this);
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
                    // BentBeamBase.Dispose does the release; the try block is empty.
                    base.Dispose(disposing);
                }
                return;
            }
            base.Dispose(disposing);
        }
    }
}

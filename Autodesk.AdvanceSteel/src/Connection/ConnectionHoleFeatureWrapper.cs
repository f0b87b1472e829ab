/*
 * Wraps a native connection hole feature, the layer between the generic connection feature and the
 * plate-specific hole wrapper. The type tag, IsKindOf chain, visitor dispatch and dispose order
 * follow the same pattern as its base, and a convenience overload supplies a default for the
 * pattern-center query.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.Contours;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.CADAccess;


namespace Autodesk.AdvanceSteel.Connection
{
    using Autodesk.AdvanceSteel.DotNetRoots.Units;

    public partial class ConnectionHoleFeature : ConnectionFeature
    {
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kConnectionHoleFeature;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            if (objType == eObjectType.kConnectionHoleFeature)
                return true;
            return base.IsKindOf(objType);
        }

        protected unsafe ConnectionHoleFeature(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        {
        }

        protected ConnectionHoleFeature()
        {
        }

        private void Cleanup()
        {
        }

        /// <summary>
        /// Forwards false to the GetPatternCenter(bool) overload, so this call returns exactly what
        /// that overload gives for false.
        /// </summary>
        public Point3d GetPatternCenter()
        {
            return GetPatternCenter(false);
        }

        public override void Accept(IVisitor visitor)
        {
            // Double dispatch: the visitor's method is picked by this object's concrete type, not
            // by the variable's declared type.
            visitor.visit_ConnectionHoleFeature(this);
        }

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.Cleanup();
                }
                finally
                {
                    // Runs from finally so the base release still happens even if Cleanup throws.
                    base.Dispose(disposing);
                }
                return;
            }
            base.Dispose(disposing);
        }
    }
}

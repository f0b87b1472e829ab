/*
 * Wraps a native connection feature for managed callers and is the base of the connection hole
 * feature wrapper. Type reports its own tag, IsKindOf adds that tag to the base class's type test,
 * Accept sends visitors to their connection-feature method, and Dispose runs local cleanup before
 * handing release to the base class.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.Connection
{
    using Autodesk.AdvanceSteel.Modelling;
    using Autodesk.AdvanceSteel.ConstructionTypes;

    public class ConnectionFeature : FeatureObject
    {
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kConnectionFeature;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            if (objType == eObjectType.kConnectionFeature)
                return true;
            // Any tag other than kConnectionFeature goes up the chain, so this object also answers
            // true for every ancestor's tag.
            return base.IsKindOf(objType);
        }

        protected unsafe ConnectionFeature(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        {
        }

        protected ConnectionFeature()
        {
        }

        private void Cleanup()
        {
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_ConnectionFeature(this);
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
                    // Kept in finally so the base class still releases its state if Cleanup
                    // throws; the return that follows stops base.Dispose from running twice.
                    base.Dispose(disposing);
                }
                return;
            }
            base.Dispose(disposing);
        }
    }
}

/*
 * Wraps a native tapered construction object, a kind of compound base construction object. It adds
 * nothing beyond its own type tag, its step in the IsKindOf chain and visitor dispatch, and
 * disposal passes straight through to the base class.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    public class TaperedConstructionObject : CompoundBaseConstructionObject
    {
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kTaperedConstructionObject;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            // Example: a tapered object asked about kTaperedConstructionObject answers true here;
            // a base tag falls through to CompoundBaseConstructionObject.IsKindOf.
            if (objType == eObjectType.kTaperedConstructionObject)
                return true;
            return base.IsKindOf(objType);
        }

        /// <summary>
        /// The only constructor, and it is internal, so instances are created inside this assembly
        /// from an existing native pointer.
        /// </summary>
        internal unsafe TaperedConstructionObject(ASObjectsAPI.FilerObject* pTrueObject)
            : base(pTrueObject)
        {
        }

        private void Cleanup()
        {
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_TaperedConstructionObject(this);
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
                    base.Dispose(disposing);
                }
                return;
            }
            base.Dispose(disposing);
        }
    }
}

/*
 * Wraps a native rule parameter set as a filer object. Type and IsKindOf identify it in the filer
 * type chain, Accept dispatches to the visitor, and Dispose only forwards to the base class,
 * because the disposing branch does no work of its own.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modeler;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    public class RuleParameterSet : Autodesk.AdvanceSteel.CADAccess.FilerObject
    {
        public override FilerObject.eObjectType Type()
        {
            return eObjectType.kRuleParameterSet;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            // Example: IsKindOf(kRuleParameterSet) returns true here, while any other tag is
            // answered by FilerObject's own test.
            if (objType == eObjectType.kRuleParameterSet)
                return true;
            return base.IsKindOf(objType);
        }

        /// <summary>
        /// Public, unlike most wrappers shown, so code outside the assembly can wrap an existing
        /// native pointer.
        /// </summary>
        public unsafe RuleParameterSet(ASObjectsAPI.FilerObject* pFilerObj)
            : base(pFilerObj)
        {
        }

        public RuleParameterSet()
        {
        }

        private void Cleanup()
        {
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_RuleParameterSet(this);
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
                    // The try block is empty, so both branches end in the same base.Dispose call.
                    base.Dispose(disposing);
                }
                return;
            }
            base.Dispose(disposing);
        }
    }
}

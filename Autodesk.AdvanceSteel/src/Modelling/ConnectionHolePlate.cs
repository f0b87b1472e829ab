/*
 * Wraps a native connection hole attached to a plate. GetPlate asks the native layer for the
 * owning plate and turns the returned native pointer into its managed wrapper. Type, IsKindOf and
 * Accept place it below ConnectionHoleFeature, and disposal passes through to that class.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Connection;

namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class ConnectionHolePlate : ConnectionHoleFeature
    {
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kConnectionHolePlate;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            if (objType == eObjectType.kConnectionHolePlate)
                return true;
            // Falls back to ConnectionHoleFeature, so kConnectionHoleFeature and
            // kConnectionFeature also return true.
            return base.IsKindOf(objType);
        }

        internal unsafe ConnectionHolePlate(ASObjectsAPI.FilerObject* pNative)
            : base(pNative)
        {
        }

        private void Cleanup()
        {
        }

        public unsafe Plate GetPlate()
        {
            // Stays null when no native object is attached.
            Plate plate = null;
            ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
            if (pFilerObject != null)
            {
                // The native plate pointer is wrapped by FilerObject.GetFilerObject; casting
                // through object makes this a runtime cast, so a wrapper that isn't a Plate throws
                // InvalidCastException, while a null result stays null.
                plate = (Plate)(object)FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)ASObjectsAPI.ConnectionHolePlate.GetPlate((ASObjectsAPI.ConnectionHolePlate*)pFilerObject));
            }
            return plate;
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_ConnectionHolePlate(this);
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
                    // No local cleanup is needed, so the base class handles release.
                    base.Dispose(disposing);
                }
                return;
            }
            base.Dispose(disposing);
        }
    }
}

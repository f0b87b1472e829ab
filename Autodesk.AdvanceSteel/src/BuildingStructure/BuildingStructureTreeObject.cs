/*
 * Managed wrapper for a native filer object tagged kBuildingStructureTreeObject. Type reports that
 * tag, and IsKindOf accepts it before deferring to ConstructionElement. Accept routes visitors to
 * visit_BuildingStructureTreeObject. Disposal runs the empty CppDestroy and then always reaches
 * the base class Dispose.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.BuildingStructure
{
    public class BuildingStructureTreeObject : Autodesk.AdvanceSteel.ConstructionTypes.ConstructionElement
    {
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kBuildingStructureTreeObject;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            // Matches only its own tag; ancestor tags are resolved by the base chain.
            if (objType == FilerObject.eObjectType.kBuildingStructureTreeObject)
                return true;

            return base.IsKindOf(objType);
        }

        internal unsafe BuildingStructureTreeObject(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        { /* eoCtor */ }

        /// <summary>
        /// Internal parameterless form, which builds the wrapper without handing a native pointer
        /// to the base.
        /// </summary>
        internal BuildingStructureTreeObject()
        { /* eoCtor */ }
        unsafe private void CppDestroy()
        {
            /* NA */
        }

        #region CPP_CONSTRUCT_OBJECTS
        public override void Accept(Autodesk.AdvanceSteel.Modelling.IVisitor visitor)
        { visitor.visit_BuildingStructureTreeObject(this); }
        #endregion
         
        
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Called inside try so that base.Dispose(true) in finally still runs if it
                    // throws.
                    CppDestroy();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    };  // ~BuildingStructureTreeObject
}

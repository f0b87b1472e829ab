/*
 * Managed wrapper for a native filer object tagged kBuildingStructureItem. Type reports that tag,
 * and IsKindOf matches it before deferring to ConstructionElement's chain. Accept dispatches to
 * the visitor's visit_BuildingStructureItem. It holds no native state of its own, so Dispose only
 * forwards to the base class.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.BuildingStructure
{
    public class BuildingStructureItem : Autodesk.AdvanceSteel.ConstructionTypes.ConstructionElement
    {
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kBuildingStructureItem;
        }

        /// <summary>
        /// U1 marks the returned bool as a single byte at the native boundary.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            // Only this class's own tag is matched here; any ancestor tag falls through to
            // base.IsKindOf and is answered further up the chain.
            if (objType == FilerObject.eObjectType.kBuildingStructureItem)
                return true;

            return base.IsKindOf(objType);
        }

        internal unsafe BuildingStructureItem(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        { /* eoCtor */ }

        /// <summary>
        /// Internal parameterless form, which builds the wrapper without handing a native pointer
        /// to the base.
        /// </summary>
        internal BuildingStructureItem()
        { /* eoCtor */ }

        unsafe private void CppDestroy()
        {
            /* NA */
        }
        #region CPP_CONSTRUCT_OBJECTS
        public override void Accept(Autodesk.AdvanceSteel.Modelling.IVisitor visitor)
        { visitor.visit_BuildingStructureItem(this); }
        #endregion
        
        
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
        protected override void Dispose(bool disposing)
        {
            // The empty try means disposing only forwards true to ConstructionElement.
            if (disposing)
            {
                try
                {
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
    };  // ~BuildingStructureItem
}

/*
 * Managed wrapper for an atomic element one level below ActiveConstructionElement, adding its own
 * type code to the IsKindOf chain. It defines the assembly-location and single-part enums. It also
 * adds convenience overloads that fill in default arguments and forward to the fullest
 * GetMainPartPositionNumber and GetQuantityInModel overloads, which take a location and a string.
 * Disposal follows the same Destroy-then-base order as its parent.
 */
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    public partial class AtomicElement : ActiveConstructionElement
    {
        /// <summary>
        /// Negative values mark wrong or unknown locations; kShopSite is an alias with the same
        /// value 2 as kInShop, so the two compare equal and cannot be told apart.
        /// </summary>
        public enum eAssemblyLocation
        {
            kWrong = -2,
            kUnknown = -1,
            kOnSite = 0,
            kSiteDrill = 1,
            kInShop = 2,
            kShopSite = kInShop
        }

        /// <summary>
        /// Implicit values 0, 1 and 2 in declared order.
        /// </summary>
        public enum eSingpartState
        {
            kOnlySingleParts,
            kDependOnPhilosophy,
            kMainPartAsSinglePartsToo
        }

        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kAtomicElem;
        }

        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            if (objType == FilerObject.eObjectType.kAtomicElem)
            {
                return true;
            }
            return base.IsKindOf(objType);
        }

        protected unsafe AtomicElement(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        {
        }

        protected AtomicElement()
        {
        }

        private void Destroy()
        {
        }

        /// <summary>
        /// Defaults to the in-shop level and an empty string argument.
        /// </summary>
        public string GetMainPartPositionNumber()
        {
            return GetMainPartPositionNumber(AtomicElement.eAssemblyLocation.kInShop, "");
        }

        public string GetMainPartPositionNumber(AtomicElement.eAssemblyLocation level)
        {
            return GetMainPartPositionNumber(level, "");
        }

        /// <summary>
        /// Defaults to philosophy-dependent counting, the in-shop level and an empty string; each
        /// shorter overload below fixes its missing trailing arguments to these same values.
        /// </summary>
        public int GetQuantityInModel()
        {
            return GetQuantityInModel(AtomicElement.eSingpartState.kDependOnPhilosophy, AtomicElement.eAssemblyLocation.kInShop, "");
        }

        public int GetQuantityInModel(AtomicElement.eSingpartState singlePartState)
        {
            return GetQuantityInModel(singlePartState, AtomicElement.eAssemblyLocation.kInShop, "");
        }

        public int GetQuantityInModel(AtomicElement.eSingpartState singlePartState, AtomicElement.eAssemblyLocation level)
        {
            return GetQuantityInModel(singlePartState, level, "");
        }

        public override void Accept(IVisitor visitor)
        {
            visitor.visit_AtomicElement((AtomicElement)this);
        }

        /// <summary>
        /// Destroy runs only on explicit disposal, and the finally guarantees base.Dispose(true)
        /// still runs if it throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    Destroy();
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
    }
}

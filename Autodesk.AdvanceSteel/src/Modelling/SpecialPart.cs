/*
 * Wraps a native special-part object so its weight, scale, paint area and size values can be read
 * from .NET code. Each property reads the wrapper's native pointer once, calls the matching native
 * getter or setter only when that pointer is set, and otherwise falls back to 0.0 or does nothing.
 * Weight, Scale and PaintArea can be read and written, while Length, Width and Depth can only be
 * read. Type and IsKindOf report the object's kind. Accept hands the part to a visitor, and
 * Dispose defers teardown to the base class.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.Modelling
{
    /// <summary>
    /// Atomic element with its own weight, scale, paint area and size values.
    /// </summary>
    public class SpecialPart : Autodesk.AdvanceSteel.ConstructionTypes.AtomicElement
    {
        /// <summary>
        /// Returns kSpecialPart, the exact kind of this wrapper, whatever kind a base class would
        /// report.
        /// </summary>
        public override FilerObject.eObjectType Type()
        {
            return FilerObject.eObjectType.kSpecialPart;
        }

        /// <summary>
        /// A query for kSpecialPart is answered here, and any other kind goes to the base chain, so
        /// a special part also counts as each kind its bases accept.
        /// </summary>
        public override bool IsKindOf(FilerObject.eObjectType objType)
        {
            if (objType == eObjectType.kSpecialPart)
                return true;
            return base.IsKindOf(objType);
        }

        /// <summary>
        /// Wraps an existing native object by passing its pointer to the base constructor, with no
        /// check of its kind here.
        /// </summary>
        internal unsafe SpecialPart(ASObjectsAPI.FilerObject* pTrueObj)
            : base(pTrueObj)
        {
        }

        internal SpecialPart()
        {
        }

        private void Cleanup()
        {
        }

        /// <summary>
        /// Returns 0 when no native object is attached. The setter then does nothing and reports no
        /// error.
        /// </summary>
        public unsafe double Weight
        {
            get
            {
                ASObjectsAPI.FilerObject* pFilerObject;
                // This default is what the getter returns when no native object is attached, so
                // callers cannot tell a missing object from a real weight of zero.
                double dWeight = 0.0;
                // The pointer is copied into a local once, so the null check and the native call
                // both use the same value.
                pFilerObject = this.m_pFilerObject;
                if (pFilerObject != null)
                {
                    // The cast to the native SpecialPart type assumes the wrapped object really is
                    // a special part, which the kind checks above are meant to ensure.
                    dWeight = ASObjectsAPI.SpecialPart.GetWeight((ASObjectsAPI.SpecialPart*)pFilerObject);
                }
                return dWeight;
            }
            set
            {
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
                if (pFilerObject != null)
                {
                    // The value goes to the native side without a range check, so a negative or
                    // zero weight is accepted here.
                    ASObjectsAPI.SpecialPart.SetWeight((ASObjectsAPI.SpecialPart*)pFilerObject, value);
                }
            }
        }

        /// <summary>
        /// Gives 0.0 rather than an error when no native object is attached, so 0 can also mean "no
        /// object".
        /// </summary>
        public unsafe double Scale
        {
            get
            {
                ASObjectsAPI.FilerObject* pFilerObject;
                double dScale = 0.0;
                pFilerObject = this.m_pFilerObject;
                if (pFilerObject != null)
                {
                    dScale = ASObjectsAPI.SpecialPart.GetScale((ASObjectsAPI.SpecialPart*)pFilerObject);
                }
                return dScale;
            }
            set
            {
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
                if (pFilerObject != null)
                {
                    // As with Weight, the value is passed on unchecked.
                    ASObjectsAPI.SpecialPart.SetScale((ASObjectsAPI.SpecialPart*)pFilerObject, value);
                }
            }
        }

        /// <summary>
        /// Without a native object, set is ignored and get returns 0.
        /// </summary>
        public unsafe double PaintArea
        {
            get
            {
                ASObjectsAPI.FilerObject* pFilerObject;
                double dPaintArea = 0.0;
                pFilerObject = this.m_pFilerObject;
                if (pFilerObject != null)
                {
                    dPaintArea = ASObjectsAPI.SpecialPart.GetPaintArea((ASObjectsAPI.SpecialPart*)pFilerObject);
                }
                return dPaintArea;
            }
            set
            {
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
                if (pFilerObject != null)
                {
                    // As with Weight, the value is passed on unchecked.
                    ASObjectsAPI.SpecialPart.SetPaintArea((ASObjectsAPI.SpecialPart*)pFilerObject, value);
                }
            }
        }

        /// <summary>
        /// Read-only. The size is read from the native part and cannot be set here.
        /// </summary>
        public unsafe double Length
        {
            get
            {
                ASObjectsAPI.FilerObject* pFilerObject;
                double dLength = 0.0;
                pFilerObject = this.m_pFilerObject;
                if (pFilerObject != null)
                {
                    dLength = ASObjectsAPI.SpecialPart.GetLength((ASObjectsAPI.SpecialPart*)pFilerObject);
                }
                return dLength;
            }
        }

        /// <summary>
        /// Follows the same pattern as Length: it has no setter and returns 0.0 when no native
        /// object is attached.
        /// </summary>
        public unsafe double Width
        {
            get
            {
                ASObjectsAPI.FilerObject* pFilerObject;
                double dWidth = 0.0;
                pFilerObject = this.m_pFilerObject;
                if (pFilerObject != null)
                {
                    dWidth = ASObjectsAPI.SpecialPart.GetWidth((ASObjectsAPI.SpecialPart*)pFilerObject);
                }
                return dWidth;
            }
        }

        /// <summary>
        /// Named Depth but filled from the native height value.
        /// </summary>
        public unsafe double Depth
        {
            get
            {
                ASObjectsAPI.FilerObject* pFilerObject;
                double dHeight = 0.0;
                pFilerObject = this.m_pFilerObject;
                if (pFilerObject != null)
                {
                    dHeight = ASObjectsAPI.SpecialPart.GetHeight((ASObjectsAPI.SpecialPart*)pFilerObject);
                }
                return dHeight;
            }
        }

        /// <summary>
        /// Double dispatch: the visitor receives the part through its SpecialPart-specific overload
        /// rather than a general one.
        /// </summary>
        public override void Accept(IVisitor visitor)
        {
            visitor.visit_SpecialPart(this);
        }

        /// <summary>
        /// The finally block makes base disposal run even if work added to the try block throws.
        /// </summary>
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
            // On the finalizer path (disposing false) there is no local work to guard, so base
            // disposal is called directly.
            base.Dispose(disposing);
        }
    }
}

/*
 * Wraps a relation object held in the inherited m_pFilerObject and exposes it through Module1
 * calls on an ASObjectsAPI.PlateFoldRelation* cast. It gives access to a FoldedPlate parent, a
 * driver and a driven PlateFold, and three doubles: Angle, Justification and Radius. Each accessor
 * copies the pointer into a local and acts only when it is non-null; otherwise getters return null
 * or 0.0 and setters do nothing. The plate getters build a new managed wrapper around the pointer
 * Module1 returns on every read.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.AdvanceSteel.Utils;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADLink.Database;
using System.Runtime.ExceptionServices;

namespace Autodesk.AdvanceSteel.Modelling
{
    public class PlateFoldRelation : ConstructionElement
    {
		public override FilerObject.eObjectType Type()
		{
			return FilerObject.eObjectType.kPlateFoldRelation;
		}

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool IsKindOf(FilerObject.eObjectType objType)
		{
			if (objType == FilerObject.eObjectType.kPlateFoldRelation)
			{
				return true;
			}
			return base.IsKindOf(objType);
		}

		internal unsafe PlateFoldRelation(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
		{
		}

		internal PlateFoldRelation()
		{
		}

		private void DisposeManaged()
		{
		}

		/// <summary>
		/// Each read allocates a fresh FoldedPlate, so two reads never return the same wrapper
		/// object, even when Module1 returns the same pointer.
		/// </summary>
		public unsafe FoldedPlate FoldedPlateParent
		{
			get
			{
				FoldedPlate result = null;
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					result = new FoldedPlate((ASObjectsAPI.FilerObject*)Module1.PlateFoldRelation_get_FoldedPlateParent((ASObjectsAPI.PlateFoldRelation*)pFilerObject));
				}
				return result;
			}
		}

		/// <summary>
		/// Module1's result is cast to FilerObject* to fit PlateFold's pointer constructor; as with
		/// FoldedPlateParent, each read makes a new wrapper.
		/// </summary>
		public unsafe PlateFold DrivenPlate
		{
			get
			{
				PlateFold result = null;
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					result = new PlateFold((ASObjectsAPI.FilerObject*)Module1.PlateFoldRelation_get_DrivenPlate((ASObjectsAPI.PlateFoldRelation*)pFilerObject));
				}
				return result;
			}
		}

		/// <summary>
		/// Same pattern as DrivenPlate, but reads through PlateFoldRelation_get_DriverPlate.
		/// </summary>
		public unsafe PlateFold DriverPlate
		{
			get
			{
				PlateFold result = null;
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					result = new PlateFold((ASObjectsAPI.FilerObject*)Module1.PlateFoldRelation_get_DriverPlate((ASObjectsAPI.PlateFoldRelation*)pFilerObject));
				}
				return result;
			}
		}

		/// <summary>
		/// Returns 0.0 when no object is attached, the same value a real zero angle gives, so
		/// callers cannot tell the two apart from this property.
		/// </summary>
		public unsafe double Angle
		{
			get
			{
				double result = 0.0;
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					result = Module1.PlateFoldRelation_get_Angle((ASObjectsAPI.PlateFoldRelation*)pFilerObject);
				}
				return result;
			}
			set
			{
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.PlateFoldRelation_set_Angle((ASObjectsAPI.PlateFoldRelation*)pFilerObject, value);
				}
			}
		}

		/// <summary>
		/// Passed through as a double in both directions; this wrapper enforces no range.
		/// </summary>
		public unsafe double Justification
		{
			get
			{
				double result = 0.0;
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					result = Module1.PlateFoldRelation_get_Justification((ASObjectsAPI.PlateFoldRelation*)pFilerObject);
				}
				return result;
			}
			set
			{
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.PlateFoldRelation_set_Justification((ASObjectsAPI.PlateFoldRelation*)pFilerObject, value);
				}
			}
		}

		/// <summary>
		/// Without an attached object the getter yields 0.0 and the setter is a no-op.
		/// </summary>
		public unsafe double Radius
		{
			get
			{
				double result = 0.0;
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					result = Module1.PlateFoldRelation_get_Radius((ASObjectsAPI.PlateFoldRelation*)pFilerObject);
				}
				return result;
			}
			set
			{
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					// The setter always passes true as the third argument, so callers of this
					// property cannot choose the other setting.
					Module1.PlateFoldRelation_set_Radius((ASObjectsAPI.PlateFoldRelation*)pFilerObject, value, true);
				}
			}
		}

		public override void Accept(IVisitor visitor)
		{
			visitor.visit_PlateFoldRelation(this);
		}

		/// <summary>
		/// finally makes base.Dispose(true) still run if DisposeManaged throws.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeManaged();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
	}
}

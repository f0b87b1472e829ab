using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.ConstructionHelper;
using Autodesk.AdvanceSteel.ConstructionTypes;

namespace Autodesk.AdvanceSteel.ConstructionHelper
{
	/// <summary>
	/// of class WorkArea.
	/// </summary>
	public class WorkArea : FilerObject
	{
		
		override public FilerObject.eObjectType Type()
		{
			return eObjectType.kWorkArea;
		}

		// Casting support
		override public Boolean IsKindOf(FilerObject.eObjectType objType)
		{
			// Only the exact work area type is matched here; other types go to the FilerObject
			// check.
			if (objType == FilerObject.eObjectType.kWorkArea)
				return true;
			return base.IsKindOf(objType);
		}

		/// <summary>
		/// These values are cast straight from the native integer. A native value that is not
		/// listed still casts without error, to an unnamed enum value.
		/// </summary>
		public enum eLevelOfDetail {
		  kOff = 0,
		  kLow = 100,
		  kMedium = 200,
		  kMediumWithPlates = 300,
		  kHigh = 400,
		};

		public unsafe WorkArea(ASObjectsAPI.FilerObject* pTrueObj)
		  : base(pTrueObj)
		{ }

		[HandleProcessCorruptedStateExceptions]
		protected override unsafe void Dispose(bool disposing)
		{
			if (disposing == true)
			{
				try
				{
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
			{
				base.Dispose(disposing);
			}
		}

		/// <summary>
		/// Returns the workarea if it exist otherwise creates one depending on the parameter nCreateIfNotFound.
		/// 1 creates a work area if not found.
		/// -1 regenerates the entire document if no work area found.
		/// 0 returns null if not found.
		/// </summary>
		/// <param name="database"></param>
		/// <param name="nCreateIfNotFound"></param>
		/// <returns></returns>
		public static unsafe WorkArea GetWorkArea(OpenDatabase database, Int32 nCreateIfNotFound)
		{
			WorkArea workArea = null;
			// The meaning of nCreateIfNotFound is given in the summary: 1 creates a work area, -1
			// regenerates the document, 0 returns null when none is found. A null database throws
			// on the Native access before the native call is made.
			ASObjectsAPI.WorkArea* workAreaTemp = AstObjectsWrapper.DBASTLib_GetWorkArea(database.Native, nCreateIfNotFound); 
			if (workAreaTemp != null)
			{
				// Each call wraps the native work area in a new managed object, so two calls
				// return two separate wrappers.
				workArea = new WorkArea((ASObjectsAPI.FilerObject*) workAreaTemp);
			}

			return workArea;
		}

		/// <summary>
		/// Sets the minimum and maximum WCS coordinates of the work area.  The "creation" of the work area is different depending on the current value being set.
		/// </summary>
		/// <param name="ptMin"></param>
		/// <param name="ptMax"></param>
		public unsafe void SetMinMax(Point3d ptMin, Point3d ptMax)
		{
			ASObjectsAPI.FilerObject* nativeThis = m_pFilerObject;
			if (nativeThis != null)
			{
				// Both corners are sent in one call; per the summary, how the work area is created
				// depends on the value being set, so this may act differently from setting the two
				// corners one at a time.
				AstObjectsWrapper.WorkArea_SetMinMax((ASObjectsAPI.WorkArea*) nativeThis, (AstGeomPoint3d*) ptMin.Native, (AstGeomPoint3d*) ptMax.Native);
			}
		}

		/// <summary>
		/// Sets the minimum WCS coordinates of the work area.
		/// </summary>
		public unsafe Point3d MinPoint
		{
			set 
			{ 
				ASObjectsAPI.FilerObject* nativeThis = m_pFilerObject;
				if (nativeThis != null)
				{
					AstObjectsWrapper.WorkArea_set_MinPoint((ASObjectsAPI.WorkArea*) nativeThis, (AstGeomPoint3d*) value.Native);
				}
			}
		}

		/// <summary>
		/// Sets the maximum WCS coordinates of the work area.
		/// </summary>
		public unsafe Point3d MaxPoint
		{
			set 
			{ 
				ASObjectsAPI.FilerObject* nativeThis = m_pFilerObject;
				if (nativeThis != null)
				{
					AstObjectsWrapper.WorkArea_set_MaxPoint((ASObjectsAPI.WorkArea*) nativeThis, (AstGeomPoint3d*) value.Native);
				}
			}
		}

		/// <summary>
		/// Gets the level of detail for the display of the work area.
		/// </summary>
		public unsafe eLevelOfDetail LOD
		{
			get 
			{
				// Without a native object this returns 0, which is kOff.
				Int32 nResult = 0; 
				ASObjectsAPI.FilerObject* nativeThis = m_pFilerObject;
				if (nativeThis != null)
				{
					nResult = (Int32) AstObjectsWrapper.WorkArea_get_LOD((ASObjectsAPI.WorkArea*) nativeThis); 
				}
				
				return (eLevelOfDetail) nResult;
			}
		}

		/// <summary>
		/// Get/Sets True/False for having objects outside the work area to be hidden.
		/// </summary>
		public unsafe Boolean HideOutside 
		{
		  [return: MarshalAs(UnmanagedType.U1)]
		  get
		  {
			// Without a native object the getter returns false and the setter does nothing.
			Boolean result = false;
			ASObjectsAPI.FilerObject* nativeThis = m_pFilerObject;
			if (nativeThis != null)
			{
			  result = AstObjectsWrapper.WorkArea_get_HideOutside((ASObjectsAPI.WorkArea*) nativeThis);
			}

			return result;
		  }
		  [param: MarshalAs (UnmanagedType.U1)]
		  set
		  {
			ASObjectsAPI.FilerObject* nativeThis = m_pFilerObject;
			if (nativeThis != null)
			{
			  AstObjectsWrapper.WorkArea_set_HideOutside((ASObjectsAPI.WorkArea*) nativeThis, value);
			}
		  }
		}

		/// <summary>
		/// Move/rotates the work area.
		/// </summary>
		/// <param name="mat"></param>
		public unsafe void TransformBy(Matrix3d mat)
		{
			ASObjectsAPI.FilerObject* nativeThis = m_pFilerObject;
			if (nativeThis != null)
			{
				AstObjectsWrapper.WorkArea_TransformBy((ASObjectsAPI.WorkArea*) nativeThis, (AstGeomMatrix3d*) mat.Native);
			}
		}
		
		/// <summary>
		/// Refreshes the display of the work area.
		/// </summary>
		public unsafe void Refresh()
        {
			ASObjectsAPI.FilerObject* nativeThis = m_pFilerObject;
			if (nativeThis != null)
			{
				AstObjectsWrapper.WorkArea_Refresh((ASObjectsAPI.WorkArea*) nativeThis);
			}
		}

		public unsafe void Disable(Boolean bDisable)
        {
			ASObjectsAPI.FilerObject* nativeThis = m_pFilerObject;
			if (nativeThis != null)
			{
				AstObjectsWrapper.WorkArea_Disable((ASObjectsAPI.WorkArea*) nativeThis, bDisable);
			}
		}
		
		/// <summary>
		/// Dispatches to visit_WorkArea, which forwards directly to visit_FilerObject.
		/// </summary>
		public override void Accept(IVisitor visitor)
		{
			visitor.visit_WorkArea(this);
		}

	}
}

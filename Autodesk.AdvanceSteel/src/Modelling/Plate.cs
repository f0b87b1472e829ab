using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.ConstructionTypes;

namespace Autodesk.AdvanceSteel.Modelling
{
	/// <summary>
	/// Functions for accessing a plate.
	/// </summary>
	public partial class Plate : PlateBase
	{
		public override eObjectType Type()
		{ return eObjectType.kPlate; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public override bool IsKindOf(eObjectType objType)
		{
			// Adds kPlate to the PlateBase chain, so a plate also answers true for kPlateBase.
			if (objType == eObjectType.kPlate)
				return true;

			return base.IsKindOf(objType);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		unsafe internal Plate(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
		{ }

		internal Plate() : base()
		{ }

		#region Static Create method
		/// <summary>
		/// Creates a plate with the specified polygon handling only the outer edges ( no further boundaries).
		/// </summary>
		/// <param name="poly">Polygon representing the shape of the plate.</param>
		/// <returns>New plate on success.</returns>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public static Plate Create(Autodesk.AdvanceSteel.Geometry.Polyline3d poly)
		{
			Plate res = null;
			unsafe
			{
				// poly.Native is dereferenced, so a null polyline throws; a failed native create
				// returns null, not an exception.
				ASObjectsAPI.Plate* resAcc = Plate_Methods.Static_Create((AstGeomPolyline3d*)poly.Native);
				if (resAcc != null)
					res = new Plate((ASObjectsAPI.FilerObject*)resAcc);

				return res;
			}
		}
		#endregion

		#region SetLengthAndWidth methods
		/// <summary>
		/// Sets Plate length and width.
		/// </summary>
		/// <param name="dLength">Length.</param>
		/// <param name="dWidth">Width.</param>
		/// <param name="bIgnoreRaster">1 to ignore raster, 0 for not ignoring the raster.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void SetLengthAndWidth(double dLength, double dWidth, int bIgnoreRaster)
		{
			unsafe
			{
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if(pThis!=null)
					Plate_Methods.SetLengthAndWidth((ASObjectsAPI.Plate*)pThis,
						(double)dLength, (double)dWidth, (int)((bIgnoreRaster == 0) ? (int)0 : (int)1));

			}
		}
		#endregion

		#region ShrinkBy methods
		/// <summary>
		/// Shrinks plate.
		/// </summary>
		/// <param name="dGap">Value by which the plate should be shrunk.</param>
		/// <returns></returns>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		[return: MarshalAs(UnmanagedType.I1)]
		public bool ShrinkBy(double dGap)
		{
			unsafe
			{
				// False covers both a failed shrink and a detached wrapper.
				bool res = false;
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)
					res = Plate_Methods.ShrinkBy((ASObjectsAPI.Plate*)pThis, (double)dGap);

				return res; 
			}
		}
		#endregion

		#region SetBaseContourVertex methods

		/// <summary>
		/// Changes the position of a given vertex of the exterior profile of the plate. 
		/// </summary>
		/// <param name="iVertex">Index of the vertex that should be moved.</param>
		/// <param name="ptVertexNew">New location of the vertex in global coordinates.</param>
		/// <returns></returns>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		[return: MarshalAs(UnmanagedType.I1)]
		public bool SetBaseContourVertex(int iVertex, Autodesk.AdvanceSteel.Geometry.Point3d ptVertexNew)
		{
			unsafe
			{
				bool res = false;
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				// The native result is an int; any nonzero value counts as success.
				if (pThis != null)
					res = (Plate_Methods.SetBaseContourVertex((ASObjectsAPI.Plate*)pThis, (int)iVertex, (AstGeomPoint3d*)ptVertexNew.Native) != 0) ? true : false;

				return res;
			}
		}
		#endregion

		#region MoveBaseContourEdgeTo methods
		/// <summary>
		/// Moves the given vertex (in case the edge has been split into two and the first part is the result) or the given edge to a new parallel position without changing the edges shape and size.
		/// </summary>
		/// <param name="index">Nearest point the edge has with the resolution.</param>
		/// <param name="ptPointNew">New location.</param>
		/// <returns></returns>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		[return: MarshalAs(UnmanagedType.I1)]
		public bool MoveBaseContourEdgeTo(int index, Autodesk.AdvanceSteel.Geometry.Point3d ptPointNew)
		{ 
			unsafe
			{
				bool res = false;
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				// The index and point go to the native side unchecked; only a nonzero result
				// counts as success.
				if (pThis != null)
					res = (Plate_Methods.MoveBaseContourEdgeTo((ASObjectsAPI.Plate*)pThis, (int)index, (AstGeomPoint3d*)ptPointNew.Native) != 0) ? true : false;

				return res; 
			}
		}
		#endregion

       
		/// <summary>
		/// Double dispatch to the visitor's plate overload.
		/// </summary>
		public override void Accept(IVisitor visitor)
		{ visitor.visit_Plate(this); }
	}

	/// <summary>
	/// Provides functions to access folded plates.
	/// </summary>
	public partial class FoldedPlate : Plate
	{
		public override eObjectType Type()
		{ return eObjectType.kFoldedPlate; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public override bool IsKindOf(eObjectType objType)
		{
			// Adds kFoldedPlate on top of the Plate chain.
			if (objType == eObjectType.kFoldedPlate)
				return true;

			return base.IsKindOf(objType);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		unsafe internal FoldedPlate(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
		{ }

		internal FoldedPlate() : base()
		{ }

		#region Property MainFoldId
		/// <summary>
		/// Main fold id.
		/// </summary>
		public int MainFoldId
		{
			[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			get
			{
				// A detached wrapper returns 0, which may also be a valid fold id.
				int res = 0;
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						res = FoldedPlate_Property.Get_MainFoldId((ASObjectsAPI.FoldedPlate*)pThis);
				}

				return res;
			}

			[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			set
			{
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						FoldedPlate_Property.Set_MainFoldId((ASObjectsAPI.FoldedPlate*)pThis, value);

				}
			}
		}
		#endregion

		#region Property MainFold
		/// <summary>
		/// Main fold.
		/// </summary>
		public PlateFold MainFold
		{
			[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			get
			{
				PlateFold res = null;
				unsafe
				{
					// A new wrapper is made on every read, so two reads never give the same
					// reference.
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						res = new PlateFold((ASObjectsAPI.FilerObject*)FoldedPlate_Property.Get_MainFold((ASObjectsAPI.FoldedPlate*)pThis));

				}

				return res;
			}

			[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			set
			{
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						FoldedPlate_Property.Set_MainFold((ASObjectsAPI.FoldedPlate*)pThis, (ASObjectsAPI.PlateFold*)value.GetFilerObject());

				}
			}
		}
		#endregion

		#region GetFold methods
		/// <summary>
		/// Gets the fold at the given point (in WCS).
		/// </summary>
		/// <param name="pt">A point inside the folded plate.</param>
		/// <returns>The fold at the given position or NULL if the point could not be resolved.</returns>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public PlateFold GetFold(Autodesk.AdvanceSteel.Geometry.Point3d pt)
		{
			PlateFold res = null;
			unsafe
			{
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)
					res = new PlateFold((ASObjectsAPI.FilerObject*)FoldedPlate_Methods.GetFold((ASObjectsAPI.FoldedPlate*)pThis,
						 (AstGeomPoint3d*)pt.Native));

			}
			return res;
		}

		/// <summary>
		/// Gets the fold with the given id.
		/// </summary>
		/// <param name="nId">Fold id.</param>
		/// <returns>The fold with the given id.</returns>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public PlateFold GetFold(int nId)
		{
			PlateFold res = null;
			unsafe
			{
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)
					res = new PlateFold((ASObjectsAPI.FilerObject*)FoldedPlate_Methods.GetFold((ASObjectsAPI.FoldedPlate*)pThis,
						 nId));

			}
			return res;
		}
		#endregion

		#region AddFold methods
		/// <summary>
		/// Adds a plate fold.
		/// </summary>
		/// <param name="pPlateFold">Fold object to add.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void AddFold(PlateFold pPlateFold)
		{
			unsafe
			{
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)
					FoldedPlate_Methods.AddFold((ASObjectsAPI.FoldedPlate*)pThis, (ASObjectsAPI.PlateFold*)pPlateFold.GetFilerObject());

			}
		}
		#endregion

		#region ExtendBy methods
		/// <summary>
		/// Extends a bent plate with a new segment at the position specified by idxFoldToConnectTo.
		/// </summary>
		/// <param name="pPlateFold">New plate fold to add.</param>
		/// <param name="nIdxFoldToConnectTo">Index of a fold of the bent plate to connect to.</param>
		/// <param name="ptRelStart">Start point of the new element relative to end of the plate element specified by nIdxFoldToConnectTo.</param>
		/// <param name="ptRelEnd">End point of the new element relative to end of the plate element specified by nIdxFoldToConnectTo.</param>
		/// <returns>New fold id.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public int ExtendBy(PlateFold pPlateFold, int nIdxFoldToConnectTo,
			Autodesk.AdvanceSteel.Geometry.Point3d ptRelStart, Autodesk.AdvanceSteel.Geometry.Point3d ptRelEnd)
		{ return ExtendBy(pPlateFold, nIdxFoldToConnectTo, ptRelStart, ptRelEnd, 1.0); }
        #endregion 

		#region RemoveFold methods
		/// <summary>
		/// Removes a fold.
		/// </summary>
		/// <param name="pFold">Fold to remove.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void RemoveFold(PlateFold pFold)
		{
			unsafe
			{
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)
					FoldedPlate_Methods.RemoveFold((ASObjectsAPI.FoldedPlate*)pThis, (ASObjectsAPI.PlateFold*)pFold.GetFilerObject());

			}
		}
		#endregion

		#region Update methods
		/// <summary>
		/// Updates folded plates.
		/// </summary>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void Update()
		{
			unsafe
			{
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)
					FoldedPlate_Methods.Update((ASObjectsAPI.FoldedPlate*)pThis);

			}
		}
		#endregion

		#region Static CreateFoldedPlate methods
		/// <summary>
		/// Create folded plate.
		/// </summary>
		/// <param name="pPlate1">First plate.</param>
		/// <param name="pPlate2">Second plate.</param>
		/// <param name="ptPlate1">First plate fold point.</param>
		/// <param name="ptPlate2">Second plate fold point.</param>
		/// <param name="nFoldId1">First plate fold id.</param>
		/// <param name="nFoldId2">Second plate fold id.</param>
		/// <param name="featureObjectIds">Plate ids.</param>
		/// <returns>The created folded plate.</returns>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static FoldedPlate CreateFoldedPlate(Plate pPlate1, Plate pPlate2,
			Autodesk.AdvanceSteel.Geometry.Point3d ptPlate1, Autodesk.AdvanceSteel.Geometry.Point3d ptPlate2,
			int nFoldId1, int nFoldId2, out ObjectId[] featureObjectIds)
		{ return CreateFoldedPlate(pPlate1, pPlate2, ptPlate1, ptPlate2, nFoldId1, nFoldId2, out featureObjectIds, 0); }
        #endregion

		public override void Accept(IVisitor visitor)
		{ visitor.visit_FoldedPlate(this); }
	
	}

	/// <summary>
	///  Functions for accessing a plate fold.
	/// </summary>
	public class PlateFold : Plate
	{
		public override eObjectType Type()
		{ return eObjectType.kPlateFold; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public override bool IsKindOf(eObjectType objType)
		{
			// Adds kPlateFold on top of the Plate chain; a fold is not a FoldedPlate.
			if (objType == eObjectType.kPlateFold)
				return true;

			return base.IsKindOf(objType);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		unsafe internal PlateFold(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
		{ }

		internal PlateFold() : base()
		{ }

		#region Property Id
		/// <summary>
		/// Fold id.
		/// </summary>
		public int Id
		{
			[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			get
			{
				// A detached wrapper returns id 0.
				int res = 0;
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						res = FoldedPlate_Property.Get_Id((ASObjectsAPI.PlateFold*)pThis);
				}

				return res;
			}
			
			[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			set
			{
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						FoldedPlate_Property.Set_Id((ASObjectsAPI.PlateFold*)pThis,
							(int)value);

				}
			}
		}
		#endregion

		#region Property Parent
		/// <summary>
		/// Fold parent element.
		/// </summary>
		public FoldedPlate Parent
		{
			[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			get
			{
				FoldedPlate res = null;
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					// A new wrapper is built on every read, even when the native parent pointer is
					// null.
					if (pThis != null)
						res = new FoldedPlate((ASObjectsAPI.FilerObject*)FoldedPlate_Property.Get_Parent((ASObjectsAPI.PlateFold*)pThis));

				}
				return res;
			}
			
			[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			set
			{
				unsafe
				{

					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					// Unlike other setters, a null value is skipped on purpose, so a parent cannot
					// be cleared this way.
					if (pThis != null && value!=null)
						FoldedPlate_Property.Set_Parent((ASObjectsAPI.PlateFold*)pThis,
							(ASObjectsAPI.FoldedPlate*)value.GetFilerObject());

				}
			}
		}
		#endregion

		#region Property Driver
		/// <summary>
		/// Gets a plate fold object that is driving this PlateFold object (similar to bending radius).
		/// </summary>
		public PlateFold Driver
		{
			[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			get
			{
				PlateFold res = null;
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					// The driver pointer is wrapped without a null check.
					if (pThis != null)
						res = new PlateFold((ASObjectsAPI.FilerObject*)FoldedPlate_Property.Get_Driver((ASObjectsAPI.PlateFold*)pThis));

				}
				return res;
			}
		}
		#endregion

		#region Property MainPlate
		/// <summary>
		/// Gets a main plate fold.
		/// </summary>
		public PlateFold MainPlate
		{
			[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			get
			{
				PlateFold res = null;
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					// The main plate pointer is wrapped without a null check.
					if (pThis != null)
						res = new PlateFold((ASObjectsAPI.FilerObject*)FoldedPlate_Property.Get_MainPlate((ASObjectsAPI.PlateFold*)pThis));

				}
				return res;
			}
		}
		#endregion

		/// <summary>
		/// Double dispatch to the visitor's plate fold overload.
		/// </summary>
		public override void Accept(IVisitor visitor)
		{ visitor.visit_PlateFold(this); }
        
	}
}

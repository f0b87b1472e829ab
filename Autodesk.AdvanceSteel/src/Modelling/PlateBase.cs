using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Geometry;

using Autodesk.AdvanceSteel.DocumentManagement;

namespace Autodesk.AdvanceSteel.Modelling
{
	/// <summary>
	/// Defines a basic parametric plate .<br/> 
	/// A plate is a 2d Plane defined within the WCS. The <see cref="PlateBase.Thickness">thickness</see> distance <br/>
	/// is thus created specified in the positive Z direction and can be parametrized.
	/// </summary>
	public partial class PlateBase : MainAlias
	{
		/// <summary>
		/// Reports the most derived tag of this wrapper; IsKindOf is the check to use when a
		/// subclass must also be accepted.
		/// </summary>
		public override eObjectType Type()
		{ return eObjectType.kPlateBase; }

		/// <summary>
		/// Matches only the exact kPlateBase tag here and defers every other tag to the base chain,
		/// so each subclass adds one level and a query for any ancestor type still succeeds.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public override bool IsKindOf(eObjectType objType)
		{
			if (objType == eObjectType.kPlateBase)
				return true;

			return base.IsKindOf(objType);
		}

		/// <summary>
		/// Wraps an existing native object without copying it; every accessor below reads
		/// m_pFilerObject at call time, so the pointer held by the base decides what each call
		/// reaches.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		unsafe protected PlateBase(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
		{ }

		/// <summary>
		/// Builds a wrapper with no native object attached yet; until one is set, getters return
		/// their defaults and setters do nothing.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		protected PlateBase() : base()
		{ }

        #region Property Portioning
        /// <summary>
        /// The length of the segments in which the plate is to be subdivided when it is bent.<br/>
        /// Has a meaning only for bendable plates. 
        /// The default settingz is equal to <see cref="PlateBase.Thickness">Thickness</see>.
        /// </summary>
        public double Portioning
        {
            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            get
            {
                unsafe
                {
                    // A detached wrapper returns 0.0, which cannot be told apart from a real
                    // portioning of zero.
                    double res = 0.0;
                    // The field is copied to a local once so the null test and the native call use
                    // the same pointer.
                    ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
                    if (pThis != null)
                        res = FootingIsolated_Property.PlateBase_Get_Portioning((ASObjectsAPI.PlateBase*)pThis);

                    return res;
                }
            }

            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            set
            {
                unsafe
                {
                    // With no native object the assignment is dropped without any error, so
                    // callers cannot see that nothing was stored.
                    ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
                    if (pThis != null)
                        FootingIsolated_Property.PlateBase_Set_Portioning((ASObjectsAPI.PlateBase*)pThis, (double)value);

                }
            }
        }
        #endregion

        #region Property Thickness
        /// <summary>
        /// Plate's thickness.
        /// </summary>
        public double Thickness
        {
            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            get
            {
                unsafe
                {
                    // A detached wrapper reports a thickness of 0.0.
                    double res = 0.0;
                    ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
                    if (pThis != null)
                        res = FootingIsolated_Property.PlateBase_Get_Thickness((ASObjectsAPI.PlateBase*)pThis);

                    return res;
                }
            }

            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            set
            {
                unsafe
                {
                    ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
                    if (pThis != null)
                        FootingIsolated_Property.PlateBase_Set_Thickness((ASObjectsAPI.PlateBase*)pThis, (double)value);

                }
            }
        }
        #endregion

        #region Property TopIsZPositive
        /// <summary>
        /// Specifies if plate's thickness is in the positive Z direction (true) of the plates plane or in the negative Z (false.
        /// </summary>
        public bool TopIsZPositive
        {
            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            [return: MarshalAs(UnmanagedType.I1)]
            get
            {
                unsafe
                {
                    // A detached wrapper reports false, the same as a plate whose thickness runs
                    // toward negative Z.
                    bool res = false;
                    ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
                    if (pThis != null)
                        res = (FootingIsolated_Property.PlateBase_Get_TopIsZPositive((ASObjectsAPI.PlateBase*)pThis) != 0) ? true : false;

                    return res;
                }
            }

            [MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
            set
            {
                unsafe
                {
                    ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
                    if (pThis != null)
                        FootingIsolated_Property.PlateBase_Set_TopIsZPositive((ASObjectsAPI.PlateBase*)pThis,
                             (short)((value == true) ? (int)1 : (int)0));

                }
            }
        }
        #endregion

		#region Property DefinitionPlane          
		/// <summary>
		/// The plane of the plate's outline.
		/// </summary>
		public Autodesk.AdvanceSteel.Geometry.Plane DefinitionPlane
		{
			get => StoredDefinitionPlane();
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			set
			{
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						FootingIsolated_Property.PlateBase_Set_DefinitionPlane((ASObjectsAPI.PlateBase*)pThis, (AstGeomPlane*)value.Native);
				}
			}  // set
		}  // end property DefinitionPlane

		#endregion

		#region Property LowerZPos
		/// <summary>
		/// Lower Z position of the plate.
		/// </summary>
		public double LowerZPos
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get
			{ 
				// With no native object the Z positions stay 0.0, so a detached plate appears to
				// have zero thickness.
				double res = 0.0;
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						res = FootingIsolated_Property.PlateBase_Get_LowerZPos((ASObjectsAPI.PlateBase*)pThis);

				}
				return res;              
			}
		}
		#endregion

		#region Property UpperZPos
		/// <summary>
		/// Upper Z position of the plate.
		/// </summary>
		public double UpperZPos
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get
			{
				double res = 0.0; 
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						res = FootingIsolated_Property.PlateBase_Get_UpperZPos((ASObjectsAPI.PlateBase*)pThis);
				}
				return res;
			}
		}
		#endregion

		#region Property Length
		/// <summary>
		/// Length of plate.
		/// </summary>
		public double Length
		{
			[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			get
			{
				// A detached wrapper reports a length of 0.0.
				double res = 0.0;
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						res = FootingIsolated_Property.PlateBase_Get_Length((ASObjectsAPI.PlateBase*)pThis);

				}
				return res;
			}
		}

		/// <summary>
		/// Set length of plate.
		/// </summary>
		/// <param name="dLength">Plate length to set.</param>
		/// <param name="bIgnoreRaster">Enable if plate should be resized without considering Raster caluclation possibility.</param>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void SetLength(double dLength, [MarshalAs(UnmanagedType.I1)] bool bIgnoreRaster)
		{
			unsafe
			{
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)
					FootingIsolated_Property.PlateBase_SetLength((ASObjectsAPI.PlateBase*)pThis,
						 (double)dLength, (int)((bIgnoreRaster == true) ? (int)1 : (int)0));
			}
		}
		#endregion

		#region Property Width

		/// <summary>
		/// Width of the plate.
		/// </summary>
		public double Width
		{
			[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			get
			{
				// A detached wrapper reports a width of 0.0.
				double res = 0.0;
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						res = FootingIsolated_Property.PlateBase_Get_Width((ASObjectsAPI.PlateBase*)pThis);
				}
				return res;
			}
		}

		/// <summary>
		/// Set width of plate.
		/// </summary>
		/// <param name="dWidth">Plate width to set.</param>
		/// <param name="bIgnoreRaster">Enable if plate should be resized without considering Raster caluclation possibility.</param>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public void SetWidth(double dWidth, [MarshalAs(UnmanagedType.I1)] bool bIgnoreRaster)
		{
			unsafe

			{
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)
					FootingIsolated_Property.PlateBase_SetWidth((ASObjectsAPI.PlateBase*)pThis,
						 (double)dWidth, (int)((bIgnoreRaster == true) ? (int)1 : (int)0));

			}
		}
		#endregion

		#region Property LengthIncrement
		/// <summary>
		/// Length increment.
		/// </summary>
		public double LengthIncrement
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get
			{
				// A detached wrapper reports an increment of 0.0.
				double res = 0.0;
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						res = FootingIsolated_Property.PlateBase_Get_LengthIncrement((ASObjectsAPI.PlateBase*)pThis);
				}
				return res;
			}
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			set
			{
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						FootingIsolated_Property.PlateBase_Set_LengthIncrement((ASObjectsAPI.PlateBase*)pThis, (double)value);

				}
			}
		}

		#endregion

		#region Property Radius
		/// <summary>
		/// Radius of plate.
		/// </summary>
		public double Radius
		{
			[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			get
			{
				// A detached wrapper reports a radius of 0.0.
				double res = 0.0;
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						res = FootingIsolated_Property.PlateBase_Get_Radius((ASObjectsAPI.PlateBase*)pThis);
				}
				return res;
			}
		}

		/// <summary>
		/// Set radius.
		/// </summary>
		/// <param name="dRadius">Value to set.</param>
		/// <param name="bIgnoreRaster">Enable if plate should be resized without considering Raster caluclation possibility.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public void setRadius(double dRadius, [MarshalAs(UnmanagedType.I1)] bool bIgnoreRaster)
		{
			unsafe
			{
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)
					FootingIsolated_Property.PlateBase_setRadius((ASObjectsAPI.PlateBase*)pThis, (double)dRadius,
						 (int)((bIgnoreRaster == true) ? (int)1 : (int)0));
			}
		}
		#endregion

		#region Property RadIncrement
		/// <summary>
		/// Definition at which increment the rounded corners may be edited.
		/// </summary>
		public double RadIncrement
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get
			{
				// A detached wrapper reports an increment of 0.0.
				double res = 0.0;
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						res = FootingIsolated_Property.PlateBase_Get_RadIncrement((ASObjectsAPI.PlateBase*)pThis);
				}
				return res;
			}
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			set
			{
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						FootingIsolated_Property.PlateBase_Set_RadIncrement((ASObjectsAPI.PlateBase*)pThis, (double)value);
				}
			}
		}
		#endregion

		#region Property Offset

		/// <summary>
		/// Offset of plate.
		/// </summary>
		public Autodesk.AdvanceSteel.Geometry.Vector2d Offset
		{
			// Write-only; value.Native is dereferenced, so a null vector throws before any native
			// call.
			[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			set
			{
				unsafe
				{
					ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
					if (pThis != null)
						FootingIsolated_Property.PlateBase_Set_Offset((ASObjectsAPI.PlateBase*)pThis, (AstGeomVector2d*)value.Native);

				}
			}
		}
		#endregion

		#region GetArea methods
		/// <summary>
		/// Area of faceplate.
		/// </summary>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public double GetArea()
		{ return GetArea(-1); }

		/// <summary>
		/// Get area of plate.
		/// </summary>
		/// <param name="mode">Which area to get.Value according <see cref="Database.Manager.ENUM_GET_AREA_MODE"/></param>
		/// <returns></returns>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public double GetArea(int mode)
		{
			unsafe
			{
				// A detached wrapper reports an area of 0.0 whatever the mode.
				double res = 0.0;
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)
					res = FootingIsolated_Property.PlateBase_GetArea((ASObjectsAPI.PlateBase*)pThis, (int)mode);

				return res;
			}
		}

		#endregion

		#region GetWeight methods
		/// <summary>
		/// Weight.
		/// </summary>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public double GetWeight()
		{ return GetWeight(1); }

		/// <summary>
		/// Get weight of the plate.
		/// </summary>
		/// <param name="code">Code.</param>
		/// <returns></returns>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public double GetWeight(int code)
		{
			unsafe
			{
				// A detached wrapper reports a weight of 0.0.
				double res = 0.0;
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)
					res = FootingIsolated_Property.PlateBase_GetWeight((ASObjectsAPI.PlateBase*)pThis, (int)code);

				return res;
			}
		}
		#endregion

		#region Property GetCircumference
		/// <summary>
		/// Circumference.
		/// </summary>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		public double GetCircumference()
		{
			unsafe
			{
				// A detached wrapper reports a circumference of 0.0.
				double res = 0.0;
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)
					res = FootingIsolated_Property.PlateBase_GetCircumference((ASObjectsAPI.PlateBase*)pThis);

				return res;
			}
		}
		#endregion

		#region Property IsRectangular
		/// <summary>  
		/// Checks whether profile of plate is rectangular.
		/// </summary>
		/// <returns></returns>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		[return: MarshalAs(UnmanagedType.I1)]
		public bool IsRectangular()
		{
			unsafe
			{
				// A detached wrapper reports false, so "not rectangular" and "no native object"
				// look the same.
				bool res = false;
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)
					res = FootingIsolated_Property.PlateBase_IsRectangular((ASObjectsAPI.PlateBase*)pThis);

				return res;
			}
		}
		#endregion

		#region Property IsPntInSys
		/// <summary>
		/// Checks whether the given point is in the plane of the sketch.
		/// </summary>
		/// <param name="ptCheck">Point to check.</param>
		/// <returns>True on success.</returns>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		[return: MarshalAs(UnmanagedType.I1)]
		public bool IsPntInSys(Autodesk.AdvanceSteel.Geometry.Point3d ptCheck)
		{
			unsafe
			{
				// False covers both a point outside the plane and a detached wrapper.
				bool res = false;
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)

					res = (FootingIsolated_Property.PlateBase_IsPntInSys((ASObjectsAPI.PlateBase*)pThis,
						 (AstGeomPoint3d*)ptCheck.Native) != 0) ? true : false;


				return res;
			}
		}
		#endregion

		#region Property IsVertexManipulationPossible
		/// <summary>
		/// Checks whether the vertices of the plate can be manipulated.
		/// </summary>
		/// <returns>True on success.</returns>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		[return: MarshalAs(UnmanagedType.I1)]
		public bool IsVertexManipulationPossible()
		{
			unsafe

			{
				// False covers both "vertices locked" and "no native object".
				bool res = false;
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)
					res = (FootingIsolated_Property.PlateBase_IsVertexManipulationPossible((ASObjectsAPI.PlateBase*)pThis) != 0) ? true : false;

				return res;

			}
		}
		#endregion

		#region RemoveVertexNear methods

		/// <summary>
		/// Removes a vertex of the exterior profile that is near to the given point. The distance between the point and the vertex is calculated in WCS<br/>
		/// coordinates and must be less than the current Plates resolution.
		/// </summary>
		/// <param name="ptWCS">Distance point in WCS.</param>
		/// <returns>True on success.</returns>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		[return: MarshalAs(UnmanagedType.I1)]
		public bool RemoveVertexNear(Autodesk.AdvanceSteel.Geometry.Point3d ptWCS)
		{ 
			unsafe
			{
				// False covers both "no vertex within resolution" and a detached wrapper.
				bool res = false;
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)
					res = FootingIsolated_Property.PlateBase_RemoveVertexNear((ASObjectsAPI.PlateBase*)pThis,
						 (AstGeomPoint3d*)ptWCS.Native);
					     
				return res;
			}
		}
		#endregion

		#region SplitEdgeNear methods
		/// <summary>
		/// Splits a contour edge of the exterior profile that is near to the given point. The distance <br/>
		/// between the point and the edge is calculated in WCS coordinates and must be less<br/>
		/// than the current Plates resolution.
		/// </summary>
		/// <param name="ptWCS">Distance point.</param>
		/// <returns>True on success.</returns>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		[return: MarshalAs(UnmanagedType.I1)]
		public bool SplitEdgeNear(Autodesk.AdvanceSteel.Geometry.Point3d ptWCS)
		{
			unsafe
			{
				// False covers both "no edge within resolution" and a detached wrapper.
				bool res = false;
				ASObjectsAPI.FilerObject* pThis = m_pFilerObject;
				if (pThis != null)

					res = (FootingIsolated_Property.PlateBase_SplitEdgeNear((ASObjectsAPI.PlateBase*)pThis,
						 (AstGeomPoint3d*)ptWCS.Native));

				return res;
			}
		}
		#endregion

        /// <summary>
        /// Double dispatch: the visitor gets the overload for PlateBase itself.
        /// </summary>
        public override void Accept(IVisitor visitor)
		{ visitor.visit_PlateBase(this); }
    }

	/// <summary>
	/// Functions for accessing a footing_isolated .<br/> 
	/// <p> The parent class for isolated footings. </p> There are a lot of properties and functions that are only supported by this class.
	/// </summary>
	public class FootingIsolated : PlateBase
	{
		public override eObjectType Type()
		{ return eObjectType.kFootingIsolated; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public override bool IsKindOf(eObjectType objType)
		{
			// Adds kFootingIsolated on top of the PlateBase chain, so a footing also answers true
			// for kPlateBase.
			if (objType == eObjectType.kFootingIsolated)
				return true;

			return base.IsKindOf(objType);
		}

		/// <summary>
		/// Internal: a footing wrapper is built only inside this assembly, around a native object
		/// it already has.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		unsafe internal FootingIsolated(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
		{ }

		internal FootingIsolated() : base()
		{ }

		public override void Accept(IVisitor visitor)
		{ visitor.visit_FootingIsolated(this); }
	}
}

/*
 * Wraps a native camera held in the inherited m_pFilerObject pointer, forwarding each setter,
 * getter and transform to a Native call after casting that pointer to the camera type. Every
 * member checks the pointer first. When it is null, the member does nothing or returns a fixed
 * default: 0 for Scale, -1 for DetailStyle and DetailStyleLocation, false for the two flags. Type
 * and IsKindOf report kCamera and defer other kinds to the base class, and Accept dispatches to
 * the visitor's camera method.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;


namespace Autodesk.AdvanceSteel.ConstructionHelper
	{
	public class Camera : FilerObject, ICamera
		{
		/// <summary>
		/// setXYExtents casts these values straight to the native eXYExtents enum, so kAutomatic
		/// (0) and kFixed (3) must keep the same numbers as the native members.
		/// </summary>
		public enum eXYExtents
			{
			kAutomatic,
			kFixed = 3
			}

		// NOT EXPOSED TO .NET API!
		public override Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType Type()
			{
			return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kCamera;
			}
		// NOT EXPOSED TO .NET API!
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(FilerObject.eObjectType objType)
			{
			if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kCamera)
				{
				return true;
				}
			return base.IsKindOf(objType);
			}

		unsafe public Camera(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj) { }

		// NOT EXPOSED TO .NET API!
		#region Methods
		private void Distructor()
			{
			}

		/// <summary>
		/// xLength and yLength go to the native call unchanged along with the extents mode; no
		/// range check is made here.
		/// </summary>
		unsafe public void setXYExtents(eXYExtents eExtentsType, double xLength, double yLength)
			{
			ASObjectsAPI.FilerObject* filerObject = m_pFilerObject;
			if (filerObject != null)
				{
				Native.SetXYExtents((ASObjectsAPI.Camera*)filerObject, (ASObjectsAPI.Camera.eXYExtents)eExtentsType, xLength, yLength);
				}
			}

		unsafe public void setZClipping(eZClip eSide, double upper, double lower)
			{
			ASObjectsAPI.FilerObject* filerObject = m_pFilerObject;
			if (filerObject != null)
				{
				Native.SetZClipping((ASObjectsAPI.Camera*)filerObject, (ASObjectsAPI.Camera.eZClip)eSide, upper, lower);
				}
			}
		#endregion // Methods

		// NOT EXPOSED TO .NET API!
		#region Properties
		public virtual unsafe double Scale
			{
			get
				{
				ASObjectsAPI.FilerObject* filerObject = m_pFilerObject;
				double getScale = 0;
				if (filerObject != null)
					{
					getScale = Native.GetScale((ASObjectsAPI.Camera*)filerObject);
					}
				return getScale;
				}
			set
				{
				ASObjectsAPI.FilerObject* filerObject = m_pFilerObject;
				if (filerObject != null)
					{
					Native.SetScale((ASObjectsAPI.Camera*)filerObject, value);
					}
				}
			}

		public virtual unsafe int DetailStyle
			{
			get
				{
				ASObjectsAPI.FilerObject* filerObject = m_pFilerObject;
				int getDetailStyle = -1;
				if (filerObject != null)
					{
					getDetailStyle = Native.GetDetailStyle((ASObjectsAPI.Camera*)filerObject);
					}
				return getDetailStyle;
				}
			}

		public virtual unsafe int DetailStyleLocation
			{
			get
				{
				ASObjectsAPI.FilerObject* filerObject = m_pFilerObject;
				int getDetailStyleLocation = -1;
				if (filerObject != null)
					{
					getDetailStyleLocation = Native.GetDetailStyleLocation((ASObjectsAPI.Camera*)filerObject);
					}
				return getDetailStyleLocation;
				}
			}

		public virtual unsafe bool SupportsDetailingDisable
			{
			[return: MarshalAs(UnmanagedType.U1)]
			get
				{
				ASObjectsAPI.FilerObject* filerObject = m_pFilerObject;
				bool getSupportsDetailingDisable = false;
				if (filerObject != null)
					{
					getSupportsDetailingDisable = Native.GetSupportsDetailingDisable((ASObjectsAPI.Camera*)filerObject);
					}
				return getSupportsDetailingDisable;
				}
			}


		public virtual unsafe bool DisableDetailing
			{
			[return: MarshalAs(UnmanagedType.U1)]
			get
				{
				ASObjectsAPI.FilerObject* filerObject = m_pFilerObject;
				bool getDisableDetailing = false;
				if (filerObject != null)
					{
					getDisableDetailing = Native.GetDisableDetailing((ASObjectsAPI.Camera*)filerObject);
					}
				return getDisableDetailing;
				}
			[param: MarshalAs(UnmanagedType.U1)]
			set
				{
				ASObjectsAPI.FilerObject* filerObject = m_pFilerObject;
				if (filerObject != null)
					{
					Native.SetDisableDetailing((ASObjectsAPI.Camera*)filerObject, value);
					}
				}
			}
		#endregion // Properties

		unsafe public void transformBy(Autodesk.AdvanceSteel.Geometry.Matrix3d mat)
			{
			ASObjectsAPI.FilerObject* filerObject = m_pFilerObject;
			if (filerObject != null)
				{
				// Passes the matrix's own native pointer, so the native camera is transformed in
				// place; nothing happens without a native camera.
				Native.TransformBy((ASObjectsAPI.Camera*)filerObject, (AstGeomMatrix3d*)mat.Native);
				}
			}

		#region visitor
		public override void Accept(IVisitor visitor)
			{
			visitor.visit_Camera(this);
			}
		#endregion

        #region Public Methods

        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            // The disposing branch has no camera-specific cleanup. The finally makes
            // base.Dispose(true) run regardless, and the other branch forwards false.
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
        #endregion Methods
    }
}

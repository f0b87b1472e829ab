/*
 * Managed wrapper over a native construction element that keeps no state of its own. Each member
 * casts the inherited native pointer to the element type and forwards to an ObjectsApiEntry call.
 * When that pointer is null, a member returns a default (-1, false or null) or does nothing.
 * Representation modes, transforms and the driving passive construction object all live on the
 * native side. Type, IsKindOf and Accept plug the class into FilerObject's type-check chain and
 * visitor dispatch.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using ASObjectsAPI;
using Autodesk.AdvanceSteel.CADAccess;
using FilerObject = Autodesk.AdvanceSteel.CADAccess.FilerObject;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
	public class ConstructionElement : FilerObject
	{
		#region Public Enums

		/// <summary>
		/// Explicit values 0 to 4; kNotSet is 0, so a zero-initialised value of this enum reads as
		/// kNotSet.
		/// </summary>
		public enum eApprovalStatus
		{
			kNotSet		= 0,
			kRevised		= 1,
			kComment		= 2,
			kApproved	= 3,
			kRejected	= 4
		};

		#endregion
		#region Constructon
		unsafe protected ConstructionElement(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
		{
		}

		protected ConstructionElement() { }
		#endregion

		#region IDisposable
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
			}
			else
			{
				base.Dispose(false);
			}
		}

			private void DisposeManaged() { }
        #endregion

		/// <summary>
		/// Does nothing without a native object; mat.Native is reinterpreted as the native matrix
		/// type before forwarding.
		/// </summary>
		unsafe public void TransformBy(Geometry.Matrix3d mat)
		{
			if( m_pFilerObject != null ) 
				ObjectsApiEntry.ConstructionElementTransformBy((ASObjectsAPI.ConstructionElement*)m_pFilerObject, (AstGeomMatrix3d*)mat.Native);
		}

		/// <summary>
		/// Reads -1 when there is no native object. The setter narrows to short, so values outside
		/// -32768..32767 wrap; for example, 70000 becomes 4464.
		/// </summary>
		unsafe public int ReprMode
		{
			get 
			{ 
				int reprModeVal = -1;
				if( m_pFilerObject != null ) 
					reprModeVal = ObjectsApiEntry.ConstructionElementGetReprMode((ASObjectsAPI.ConstructionElement*)m_pFilerObject);
				return reprModeVal;
			}
			set 
			{ 
				if( m_pFilerObject != null ) 
					ObjectsApiEntry.ConstructionElementSetReprMode((ASObjectsAPI.ConstructionElement*)m_pFilerObject, (short)value);
			}
		}

		unsafe public int NumberOfReprModes
		{
			get 
			{ 
				int numReprModes = -1;
				if( m_pFilerObject != null ) 
					numReprModes = ObjectsApiEntry.ConstructionElementGetNumberOfReprModes((ASObjectsAPI.ConstructionElement*)m_pFilerObject);
				return numReprModes;
			}
		}

		/// <summary>
		/// Returns -1 without a native object; nCurrentMode is narrowed to short before the native
		/// call, as in ReprMode.
		/// </summary>
		unsafe public int GetNextVisibleReprMode(int nCurrentMode)
		{
			int nextVisibleReprMode = -1;
			if( m_pFilerObject != null ) 
				nextVisibleReprMode = ObjectsApiEntry.ConstructionElementGetNextVisibleReprMode((ASObjectsAPI.ConstructionElement*)m_pFilerObject, (short)nCurrentMode);
			return nextVisibleReprMode;
		}

		unsafe public void SetNextVisibleReprMode()
		{
			if( m_pFilerObject != null ) 
				ObjectsApiEntry.ConstructionElementSetNextVisibleReprMode((ASObjectsAPI.ConstructionElement*)m_pFilerObject);
		}

		/// <summary>
		/// Same -1 default and short narrowing as ReprMode, applied to the compound mode.
		/// </summary>
		unsafe public int CompoundReprMode
		{
			get
			{
				int reprMode = -1;
				if ( m_pFilerObject != null ) reprMode = ObjectsApiEntry.ConstructionElementGetCompoundReprMode((ASObjectsAPI.ConstructionElement*)m_pFilerObject);

				return reprMode;
			}
			set
			{
				if (m_pFilerObject != null) ObjectsApiEntry.ConstructionElementSetCompoundReprMode((ASObjectsAPI.ConstructionElement*)m_pFilerObject, (short)value);
			}
		}

        /// <summary>
        /// Virtual so PassiveConstructionObject can add a second lookup; false when there is no
        /// native object.
        /// </summary>
        virtual unsafe public bool HasDrivingPassiveConstructionObject
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool bHasDriving = false;
				if ( m_pFilerObject != null ) bHasDriving = ObjectsApiEntry.ConstructionElementHasDrivingPassiveConstructionObject((ASObjectsAPI.ConstructionElement*)m_pFilerObject);

				return bHasDriving;
			}
		}

        unsafe public bool IsGeometryNotEditable
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool bNotEditable = false;
				if ( m_pFilerObject != null ) bNotEditable = ObjectsApiEntry.ConstructionElementIsGeometryNotEditable((ASObjectsAPI.ConstructionElement*)m_pFilerObject);

				return bNotEditable;
			}
		}

        /// <summary>
        /// Null when either the native object or the native driving pointer is null. Otherwise
        /// FilerObject.GetFilerObject maps the pointer to its managed wrapper, and the cast throws
        /// InvalidCastException if that wrapper is not a PassiveConstructionObject.
        /// </summary>
        virtual unsafe public PassiveConstructionObject DrivingPassiveConstructionObject
		{
			get
			{
				PassiveConstructionObject drivingConstruct = null;
				if ( m_pFilerObject != null )
				{
					ASObjectsAPI.PassiveConstructionObject* pDriving = ObjectsApiEntry.ConstructionElementGetDrivingPassiveConstructionObject((ASObjectsAPI.ConstructionElement*)m_pFilerObject);
					if ( pDriving != null )
						drivingConstruct = (PassiveConstructionObject)FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)pDriving);
				}
				return drivingConstruct;
			}
			set
			{
				if ( m_pFilerObject != null ) ObjectsApiEntry.ConstructionElementSetDrivingPassiveConstructionObject((ASObjectsAPI.ConstructionElement*)m_pFilerObject, (ASObjectsAPI.PassiveConstructionObject*)value.GetFilerObject());
			}
		}

		/// <summary>
		/// Forwards only when a native object exists; otherwise nothing happens.
		/// </summary>
		unsafe public void DelReference()
		{
			if (m_pFilerObject != null) ObjectsApiEntry.ConstructionElementDelReference((ASObjectsAPI.ConstructionElement*)m_pFilerObject);
		}

		public override FilerObject.eObjectType Type() { return FilerObject.eObjectType.kConstructionElem; }		
		
		/// <summary>
		/// Answers true for kConstructionElem and hands every other type to FilerObject, so
		/// subclasses walk up this chain.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(FilerObject.eObjectType objType)
		{
		if( objType == FilerObject.eObjectType.kConstructionElem )
				return true;

			return base.IsKindOf(objType);
		}

      /// <summary>
      /// Double dispatch: the visitor picks its handling through visit_ConstructionElement.
      /// </summary>
      public override void Accept(Modelling.IVisitor visitor)
      {
          visitor.visit_ConstructionElement(this);
      }
    }
}

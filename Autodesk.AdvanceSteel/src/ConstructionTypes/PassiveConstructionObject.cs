/*
 * Adds passive-construction behaviour on top of ConstructionElement: an auto-update flag, a
 * delete-driven-on-joint flag, an explicit Update and a second way to find the driving object.
 * Getters and setters forward to ObjectsApiEntry when the native pointer is set, and fall back to
 * false or null, or drop the write, otherwise. The driving-object overrides first ask the base
 * element lookup and only then the passive-specific native query.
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
	public class PassiveConstructionObject : ConstructionElement
	{
		#region Construction
		unsafe protected PassiveConstructionObject(ASObjectsAPI.FilerObject* pFilerObj) : base(pFilerObj) { }
		protected PassiveConstructionObject() { }
		#endregion

		#region IDisposable
		/// <summary>
		/// Same order as ConstructionElement.Dispose: the base cleanup runs even if DisposeManaged
		/// throws.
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
			}
			else
			{
				base.Dispose(false);
			}
		}
			private void DisposeManaged() { }
		#endregion

		/// <summary>
		/// False without a native object; in that case the setter drops the value.
		/// </summary>
		unsafe public bool AutoUpdate
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool bAutoUpdate = false;
				if ( m_pFilerObject != null ) bAutoUpdate = ObjectsApiEntry.PassiveConstructionObjectGetAutoUpdate((ASObjectsAPI.PassiveConstructionObject*)m_pFilerObject);

				return bAutoUpdate;
			}
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				if ( m_pFilerObject != null ) ObjectsApiEntry.PassiveConstructionObjectSetAutoUpdate((ASObjectsAPI.PassiveConstructionObject*)m_pFilerObject, value);
			}
		}

		/// <summary>
		/// Forwards only when a native object exists.
		/// </summary>
		unsafe public void Update()
		{
			if( m_pFilerObject != null ) 
				ObjectsApiEntry.PassiveConstructionObjectUpdate((ASObjectsAPI.PassiveConstructionObject*)m_pFilerObject);
		}

		/// <summary>
		/// True if either lookup finds a driver: first the base element check, then the full
		/// DrivingPassiveConstructionObject getter below. The (object) cast forces a reference
		/// comparison with null.
		/// </summary>
		public override unsafe bool HasDrivingPassiveConstructionObject
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool bHasDriving = base.HasDrivingPassiveConstructionObject;

				// passive construct object can have driving construct
				if ( !bHasDriving && (object)this.DrivingPassiveConstructionObject != null )
					bHasDriving = true;

				return bHasDriving;
			}
		}

		/// <summary>
		/// The passive-specific native query runs only when the base lookup returned null. If both
		/// come back empty, the result is null.
		/// </summary>
		unsafe public override PassiveConstructionObject DrivingPassiveConstructionObject
		{
			get
			{
				PassiveConstructionObject drivingConstruct =  base.DrivingPassiveConstructionObject;
				if ( drivingConstruct == null )
				{
					ASObjectsAPI.PassiveConstructionObject *pDriving = null;
					if( m_pFilerObject != null ) 
						pDriving = ObjectsApiEntry.PassiveConstructionObjectGetDrivingPassiveConstructionObject((ASObjectsAPI.PassiveConstructionObject*)m_pFilerObject);
					if( pDriving != null ) 
						drivingConstruct = (PassiveConstructionObject)FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)pDriving) ;
				}
				return drivingConstruct;
			}
		}

		/// <summary>
		/// False without a native object; in that case the setter drops the value.
		/// </summary>
		unsafe public bool ShouldDeleteDrivenWhenDeleteJoint
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool bShouldDelete = false;
				if ( m_pFilerObject != null ) bShouldDelete = ObjectsApiEntry.PassiveConstructionObjectGetShouldDeleteDrivenWhenDeleteJoint((ASObjectsAPI.PassiveConstructionObject*)m_pFilerObject);

				return bShouldDelete;
			}
			[param:MarshalAs(UnmanagedType.U1)]
			set
			{
				if ( m_pFilerObject != null ) ObjectsApiEntry.PassiveConstructionObjectSetShouldDeleteDrivenWhenDeleteJoint((ASObjectsAPI.PassiveConstructionObject*)m_pFilerObject, value);
			}
		}

		public override FilerObject.eObjectType Type() { return FilerObject.eObjectType.kPassiveConstructionObject; }

		/// <summary>
		/// Example: IsKindOf(kConstructionElem) fails this test, reaches
		/// ConstructionElement.IsKindOf and returns true there.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(FilerObject.eObjectType objType)
		{
			if( objType == FilerObject.eObjectType.kPassiveConstructionObject )
				return true;

			return base.IsKindOf(objType);
		}

		/// <summary>
		/// Routes the visitor to visit_PassiveConstructionObject, so this type gets its own
		/// handling instead of the ConstructionElement one.
		/// </summary>
		public override void Accept(Modelling.IVisitor visitor)
      {
          visitor.visit_PassiveConstructionObject(this);
      }
    }
}

/*
 * Exposes a native plate feature as a managed FeatureObject. It reports kPlateFeat as its type and
 * answers kind checks for that type before deferring to the base chain. It finds the plate the
 * feature belongs to by asking the native feature and turning the returned pointer into a managed
 * object through FilerObject.GetFilerObject. Disposal runs the empty managed cleanup, then hands
 * release to the base class.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.AdvanceSteel.Utils;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADLink.Database;

namespace Autodesk.AdvanceSteel.Modelling
{
	/// <summary>
	/// Plate feature wrapper; members return defaults once the native object is gone.
	/// </summary>
	public partial class PlateFeat : FeatureObject
	{
		public override FilerObject.eObjectType Type()
		{
			return FilerObject.eObjectType.kPlateFeat;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(FilerObject.eObjectType objType)
		{
			if (objType == FilerObject.eObjectType.kPlateFeat)
			{
				return true;
			}
			return base.IsKindOf(objType);
		}

		/// <summary>
		/// Protected, so only derived feature wrappers build an instance; the pointer is handed to
		/// the base unchanged.
		/// </summary>
		protected unsafe PlateFeat(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
		{
		}

		protected PlateFeat()
		{
		}

		private void DisposeManaged()
		{
		}

		/// <summary>
		/// Passes false, the same as calling GetPlate(false).
		/// </summary>
		public PlateBase GetPlate()
		{
			return this.GetPlate(false);
		}

		public unsafe PlateBase GetPlate([MarshalAs(UnmanagedType.U1)] bool bGetFoldedPlate)
		{
			PlateBase result = null;
			// The pointer is read once into a local, and that copy is both checked and used.
			ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
			if (pFilerObject != null)
			{
				// This is a direct cast, so a non-plate object throws InvalidCastException instead
				// of giving null.
				result = (PlateBase)FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)Module1.PlateFeat_GetPlate((ASObjectsAPI.PlateFeat*)pFilerObject, bGetFoldedPlate));
			}
			return result;
		}

		public override void Accept(IVisitor visitor)
		{
			visitor.visit_PlateFeat(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeManaged();
				}
				finally
				{
					// Runs in finally so the base still releases the native object when managed
					// cleanup throws.
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
	}
}

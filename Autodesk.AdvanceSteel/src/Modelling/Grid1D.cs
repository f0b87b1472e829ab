/*
 * Specializes Grid without adding state or accessors. Type reports kGrid1D, IsKindOf accepts
 * kGrid1D before deferring to Grid, and visitors are routed to visit_Grid1D. Its Dispose runs its
 * own empty cleanup inside try and reaches Grid's Dispose through finally.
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
	public class Grid1D : Grid
	{
		internal unsafe Grid1D(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
		{
		}

		internal Grid1D()
		{
		}

		public override FilerObject.eObjectType Type()
		{
			return FilerObject.eObjectType.kGrid1D;
		}

		/// <summary>
		/// Checking kGrid1D first and then calling Grid's IsKindOf means a Grid1D also reports true
		/// for kGrid.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(FilerObject.eObjectType objType)
		{
			if (objType == FilerObject.eObjectType.kGrid1D)
			{
				return true;
			}
			return base.IsKindOf(objType);
		}

		private void DisposeManaged()
		{
		}

		public override void Accept(IVisitor visitor)
		{
			visitor.visit_Grid1D(this);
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
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
	}
}

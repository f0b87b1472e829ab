/*
 * Represents a weld point as a kind of WeldPattern. Type and IsKindOf report kWeldLevel and defer
 * other kinds to the base, Accept calls visit_WeldPoint, and Dispose runs OnDispose before handing
 * off to the base.
 */
using Autodesk.AdvanceSteel.CADAccess;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.Modelling
{
	public partial class WeldPoint : WeldPattern
	{
		/// <summary>
		/// Returns kWeldLevel, so checks made through Type or IsKindOf see this kind and not a
		/// point-named one.
		/// </summary>
		public override FilerObject.eObjectType Type()
		{
			return FilerObject.eObjectType.kWeldLevel;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(FilerObject.eObjectType objType)
		{
			if (objType == FilerObject.eObjectType.kWeldLevel)
			{
				return true;
			}
			return base.IsKindOf(objType);
		}

		internal unsafe WeldPoint(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
		{
		}

		internal WeldPoint()
		{
		}

		/// <summary>
		/// Empty hook; any code added here runs only on explicit Dispose, not on finalization.
		/// </summary>
		private void OnDispose()
		{
		}

		public override void Accept(IVisitor visitor)
		{
			visitor.visit_WeldPoint(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// The finally block ensures base.Dispose(true) still runs if OnDispose throws.
				try
				{
					OnDispose();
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

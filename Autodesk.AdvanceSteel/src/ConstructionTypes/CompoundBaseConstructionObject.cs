/*
 * Marks a compound base construction object in the filer-object kind hierarchy. Type reports
 * kCompoundBaseConstructionObject, IsKindOf accepts that kind and otherwise defers to
 * UserAutoConstructionObject, Accept calls visit_CompoundBaseConstructionObject, and Dispose only
 * forwards its flag to the base.
 */
using Autodesk.AdvanceSteel.CADAccess;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
	public class CompoundBaseConstructionObject : UserAutoConstructionObject
	{
		public override FilerObject.eObjectType Type()
		{
			return FilerObject.eObjectType.kCompoundBaseConstructionObject;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(FilerObject.eObjectType objType)
		{
			if (objType == FilerObject.eObjectType.kCompoundBaseConstructionObject)
			{
				return true;
			}
			return base.IsKindOf(objType);
		}

		/// <summary>
		/// Protected, so only derived types such as CompoundConstructionObject can wrap a native
		/// pointer through it.
		/// </summary>
		protected unsafe CompoundBaseConstructionObject(ASObjectsAPI.FilerObject* pTrueObject) : base(pTrueObject)
		{
		}

		public override void Accept(Modelling.IVisitor visitor)
		{
			visitor.visit_CompoundBaseConstructionObject(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				base.Dispose(true);
				return;
			}
			base.Dispose(false);
		}
	}
}

/*
 * Adds the compound construction kind on top of CompoundBaseConstructionObject. IsKindOf answers
 * true for kCompoundConstructionObject and otherwise asks the base, so the base kinds also match.
 * Accept calls visit_CompoundConstructionObject, and Dispose only forwards its flag to the base.
 */
using Autodesk.AdvanceSteel.CADAccess;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
	public class CompoundConstructionObject : CompoundBaseConstructionObject
	{
		public override FilerObject.eObjectType Type()
		{
			return FilerObject.eObjectType.kCompoundConstructionObject;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(FilerObject.eObjectType objType)
		{
			if (objType == FilerObject.eObjectType.kCompoundConstructionObject)
			{
				return true;
			}
			return base.IsKindOf(objType);
		}

		/// <summary>
		/// Internal, so wrappers of this type are created only within this assembly from an
		/// existing native object.
		/// </summary>
		internal unsafe CompoundConstructionObject(ASObjectsAPI.FilerObject* pTrueObject) : base(pTrueObject)
		{
		}

		public override void Accept(Modelling.IVisitor visitor)
		{
			visitor.visit_CompoundConstructionObject(this);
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

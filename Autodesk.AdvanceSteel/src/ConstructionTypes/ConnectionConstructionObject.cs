/*
 * Wraps a native connection construction object and leads from it to its Connection. Type and
 * IsKindOf add kConnectionConstructionObject to the kinds inherited from
 * PassiveConstructionObject, Accept calls visit_ConnectionConstructionObject, and Dispose only
 * forwards its flag.
 */
using Autodesk.AdvanceSteel.CADAccess;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
	public class ConnectionConstructionObject : PassiveConstructionObject
	{
		public override FilerObject.eObjectType Type()
		{
			return FilerObject.eObjectType.kConnectionConstructionObject;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(FilerObject.eObjectType objType)
		{
			if (objType == FilerObject.eObjectType.kConnectionConstructionObject)
			{
				return true;
			}
			return base.IsKindOf(objType);
		}

		public unsafe ConnectionConstructionObject(ASObjectsAPI.FilerObject* pTrueObject) : base(pTrueObject)
		{
		}

		/// <summary>
		/// Leaves the native pointer to the base's parameterless constructor, and GetConnection
		/// then returns null while m_pFilerObject stays null.
		/// </summary>
		public ConnectionConstructionObject()
		{
		}

		/// <summary>
		/// Maps the native pointer from Module1.cyj back to its managed wrapper; the direct cast
		/// throws InvalidCastException if that wrapper is not a Connection.
		/// </summary>
		public unsafe Connection.Connection GetConnection()
		{
			Connection.Connection result = null;
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				result = (Connection.Connection)FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)Module1.cyj((ASObjectsAPI.ConnectionConstructionObject*)pFilerObject));
			}
			return result;
		}

		public override void Accept(Modelling.IVisitor visitor)
		{
			visitor.visit_ConnectionConstructionObject(this);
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

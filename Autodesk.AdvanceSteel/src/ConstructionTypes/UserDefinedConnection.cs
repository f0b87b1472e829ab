/*
 * Managed wrapper that exposes a native user-defined connection as a PassiveConstructionObject. It
 * adds only type identification, disposal and visitor dispatch. Type and IsKindOf let callers test
 * for kUserDefinedConnection before casting, and IsKindOf falls back to the base class chain for
 * other type codes.
 */
using System;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.ConstructionHelper;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Connection;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
	/// <summary>
	/// of class UserDefinedConnection .
	/// </summary>
	public class UserDefinedConnection : PassiveConstructionObject
	{
		override public FilerObject.eObjectType Type()
		{
			return eObjectType.kUserDefinedConnection;
		}

		// Casting support
		override public Boolean IsKindOf(FilerObject.eObjectType objType)
		{
			if (objType == FilerObject.eObjectType.kUserDefinedConnection)
				return true;
			return base.IsKindOf(objType);
		}

		/// <summary>
		/// Both branches only call base.Dispose, since this class holds nothing of its own to
		/// release.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override unsafe void Dispose(bool disposing)
		{
			if (disposing == true)
			{
				try
				{
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
			{
				base.Dispose(disposing);
			}
		}


		/*** FilerObject - Conversion from native ObjectId ***/

		internal unsafe UserDefinedConnection(ASObjectsAPI.FilerObject* pTrueObject) : base(pTrueObject)
		{
		}

		/// <summary>
		/// Creates the wrapper through the base default constructor, with no native object passed
		/// in.
		/// </summary>
		public UserDefinedConnection()
		{
		}

  		public override void Accept(IVisitor visitor)
		{
			visitor.visit_UserDefinedConnection(this);
		}
	}
}

/*
 * Managed wrapper for a native user-defined connection instance, derived from
 * AutoConstructionObject. Besides type checks, disposal and visitor dispatch, it exposes one flag,
 * AllowObjectModification. The flag is read and written through AstObjectsWrapper on the native
 * pointer m_pFilerObject. When that pointer is null, reads give false and writes do nothing.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.ConstructionHelper;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
	/// <summary>
	/// of class UserDefinedConnectionInstance.
	/// </summary>
	public class UserDefinedConnectionInstance : AutoConstructionObject
	{
	    override public FilerObject.eObjectType Type()
		{
			return eObjectType.kUserDefinedConnectionInstance;
		}

		// Casting support
		override public Boolean IsKindOf(FilerObject.eObjectType objType)
		{
			// Returns true for its own type code and otherwise defers to the
			// AutoConstructionObject chain, so a query for a base type code succeeds when that
			// chain accepts it.
			if (objType == FilerObject.eObjectType.kUserDefinedConnectionInstance)
				return true;
			return base.IsKindOf(objType);
		}

		/// <summary>
		/// Disposal only forwards to the base class in both branches; no state of this class is
		/// released here.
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

		internal unsafe UserDefinedConnectionInstance(ASObjectsAPI.FilerObject* pTrueObject) : base(pTrueObject)
		{
		}

		public UserDefinedConnectionInstance()
		{
		}

        /// <summary>
        /// Marshalled as a one-byte value (U1) in both directions, matching the native boolean.
        /// </summary>
        public unsafe Boolean AllowObjectModification
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Boolean result = false;
                ASObjectsAPI.FilerObject* nativeThis = m_pFilerObject;
                // Without a native object the getter reports false instead of calling into native
                // code.
                if (nativeThis != null)
                {
					result = AstObjectsWrapper.UserDefinedConnectionInstance_get_AllowObjectModification(
						(ASObjectsAPI.UserDefinedConnectionInstance*) nativeThis);
                }
                return result;
            }

            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                ASObjectsAPI.FilerObject* nativeThis = m_pFilerObject;
                // Setting the flag on a wrapper without a native object is silently ignored.
                if (nativeThis != null)
                {
					AstObjectsWrapper.UserDefinedConnectionInstance_set_AllowObjectModification(
						(ASObjectsAPI.UserDefinedConnectionInstance*) nativeThis, value);
                }
            }
        }

        /// <summary>
        /// Double dispatch: the visitor receives this object through its
        /// UserDefinedConnectionInstance-specific method.
        /// </summary>
        public override void Accept(IVisitor visitor)
		{
			visitor.visit_UserDefinedConnectionInstance(this);
		}
	}
}

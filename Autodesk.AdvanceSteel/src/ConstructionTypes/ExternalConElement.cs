/*
 * Wraps a native filer object as an external connection element. It reports its own object type,
 * matches that type in kind checks, sends visitors to visit_ExternalConElement and leaves disposal
 * to the base class.
 */
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADAccess;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
namespace Autodesk.AdvanceSteel.ConstructionTypes
{
	/// <summary>
	/// Managed wrapper for an external connection element; type checks put its own kind first, then
	/// defer to the base class.
	/// </summary>
	public partial class ExternalConElement : ActiveConstructionElement
	{
		public override FilerObject.eObjectType Type()
		{
			return FilerObject.eObjectType.kExternalConElement;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(FilerObject.eObjectType objType)
		{
			if (objType == FilerObject.eObjectType.kExternalConElement)
			{
				return true;
			}
			return base.IsKindOf(objType);
		}

		public unsafe ExternalConElement(ASObjectsAPI.FilerObject* pFilerObj)
			: base(pFilerObj)
		{
		}

		private void Cleanup()
		{
		}

		/// <summary>
		/// Passes this to the visitor's ExternalConElement overload, so the visitor handles the
		/// concrete type.
		/// </summary>
		public override void Accept(IVisitor visitor)
		{
			visitor.visit_ExternalConElement(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				// The try is empty, and the finally still makes sure base.Dispose(true) runs on
				// the managed path.
				try
				{
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				// On the finalizer path, managed cleanup is skipped and false is passed to the
				// base class.
				base.Dispose(false);
			}
		}
	}
}

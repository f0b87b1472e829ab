/*
 * Holds a native transaction pointer supplied by internal callers. Both branches of Dispose(bool)
 * end in ReleaseNative, either directly or through Cleanup.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
namespace Autodesk.AdvanceSteel.CADAccess
{
	public partial class Transaction : IDisposable
	{
		private unsafe ASObjectsAPI.Transaction* m_pTransaction;

		internal unsafe Transaction(ASObjectsAPI.Transaction* pTrans)
		{
			m_pTransaction = pTrans;
		}

		private void Cleanup()
		{
			ReleaseNative();
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				Cleanup();
			}
			else
			{
				ReleaseNative();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			// Runs after the release so that a finalizer, if any, does not repeat it.
			GC.SuppressFinalize(this);
		}
	}
}

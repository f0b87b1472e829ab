/*
 * Abstract base for area handlers that subclasses drive through Refresh, which takes extents and a
 * level-of-detail number, and Deactivate. It keeps a native intermediary pointer that
 * GetAreaHandlerCPP exposes. Both dispose paths end in ReleaseNative.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
namespace Autodesk.AdvanceSteel.ConstructionHelper
{
	public abstract partial class WorkAreaHandler : IDisposable
	{
		private unsafe WorkAreaHandlerCPP* m_pIntermediary;

		public abstract void Refresh(double[] extents, int nLOD);

		public abstract void Deactivate();

		private void Cleanup()
		{
			ReleaseNative();
		}

		/// <summary>
		/// Returns the stored pointer as is, with no null check, so callers must handle a null
		/// result themselves.
		/// </summary>
		public unsafe WorkAreaHandlerCPP* GetAreaHandlerCPP()
		{
			return this.m_pIntermediary;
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
			GC.SuppressFinalize(this);
		}
	}
}

/*
 * Exception whose message is picked from a numeric code. Only code 100 has text, and every other
 * code gives an empty message.
 */
using System;
using System.Runtime.InteropServices;
namespace Autodesk.AdvanceSteel.Exceptions
{
	public class ASAPIException : Exception, IDisposable
	{
		public ASAPIException(int nCode)
			: base(ExceptionMessageFor(nCode))
		{
		}

		/// <summary>
		/// Uses the default message of the base Exception.
		/// </summary>
		public ASAPIException()
		{
		}

		public string getExceptionMessage(int nCode)
		{
			return ExceptionMessageFor(nCode);
		}

		private static string ExceptionMessageFor(int nCode)
		{
			string result = "";
			if (nCode == 100)
			{
				result = "Compound elements are already created.";
			}
			return result;
		}

		private void Cleanup()
		{
		}

		/// <summary>
		/// Disposing only reaches the empty Cleanup, so it has no effect.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				Cleanup();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

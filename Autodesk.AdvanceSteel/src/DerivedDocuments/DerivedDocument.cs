/*
 * Wraps a pointer to a native derived document, which can be set by the constructor or SetNative
 * and read back by GetNative. The two enums name the document kinds and subtypes. Cleanup,
 * ReleaseNative and Dispose(bool) have empty bodies, so disposing leaves the native object
 * untouched.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
namespace Autodesk.AdvanceSteel.DerivedDocuments
{
	public class DerivedDocument : IDisposable
	{
		public enum eDocType
		{
			kDetail,
			kBOM,
			kNC,
			kAll
		}

		public enum eDocSubType
		{
			kDStV,
			kDSTVExtension,
			kOtherNC,
			kNone,
			kAllSub
		}

		private unsafe AstDerivedDocument* m_pNative;

		public unsafe DerivedDocument(AstDerivedDocument* pNative)
		{
			this.m_pNative = pNative;
		}

		/// <summary>
		/// Private, so only code inside the class can create an instance that starts with a null
		/// pointer.
		/// </summary>
		private unsafe DerivedDocument()
		{
			this.m_pNative = null;
		}

		private void Cleanup()
		{
		}

		private void ReleaseNative()
		{
		}

		/// <summary>
		/// Replaces the pointer without releasing the previous one and accepts any value, including
		/// null.
		/// </summary>
		public unsafe void SetNative(AstDerivedDocument* pNative)
		{
			this.m_pNative = pNative;
		}

		public unsafe AstDerivedDocument* GetNative()
		{
			return this.m_pNative;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

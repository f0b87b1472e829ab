/*
 * Wraps a native document pointer that starts null and is set later by one of two setDocument
 * overloads, one of which takes the address as a long. Equality compares the file names of the two
 * documents' current databases, not their pointers, so two wrappers around one document are equal.
 * getBuildingManagerObjectIdAsOldId brackets a native read between opening and closing a
 * transaction, and between the same lock and unlock calls that DocumentManager uses.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
namespace Autodesk.AdvanceSteel.DocumentManagement
{
	public partial class Document : IDisposable
	{
		private unsafe ASObjectsAPI.Document* m_pDocument;

		public unsafe Document()
		{
			m_pDocument = null;
		}

		private void Cleanup()
		{
			ReleaseNative();
		}

		public unsafe void setDocument(long doc)
		{
			// Reinterprets the 64-bit value as a native document address; nothing checks that a
			// document really lives there.
			m_pDocument = (ASObjectsAPI.Document*)(void*)doc;
		}

		public unsafe void setDocument(ASObjectsAPI.Document* pDocument)
		{
			m_pDocument = pDocument;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool Equals(Document doc)
		{
			// A null argument is never equal; otherwise only the file names matter.
			if (ReferenceEquals(doc, null))
			{
				return false;
			}
			return CurrentDatabase.getFileName().Equals(doc.CurrentDatabase.getFileName());
		}

		[SpecialName]
		[return: MarshalAs(UnmanagedType.U1)]
		public static bool op_Equality(Document doc1, Document doc2)
		{
			// The same reference, including both null, is equal. A null left side with a non-null
			// right side is unequal. Anything else goes to Equals.
			if (ReferenceEquals(doc1, doc2))
			{
				return true;
			}
			if (ReferenceEquals(doc1, null))
			{
				return false;
			}
			return doc1.Equals(doc2);
		}

		public unsafe long getBuildingManagerObjectIdAsOldId()
		{
			// Order: open a transaction with false, lock, read the id, unlock, then close the
			// transaction with true.
			ASObjectsAPI.Transaction* ptr = Module1.ecm(m_pDocument, false);
			Module1.ecl(m_pDocument);
			long result = Module1.eck(m_pDocument);
			Module1.ecj(m_pDocument);
			Module1.dkh(ptr, true);
			return result;
		}

		/// <summary>
		/// Null until setDocument is called.
		/// </summary>
		public unsafe ASObjectsAPI.Document* Native => m_pDocument;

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

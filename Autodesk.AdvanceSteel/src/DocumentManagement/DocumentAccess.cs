/*
 * Gives scoped access to a document. Each constructor locks the document and starts a transaction.
 * Disposing commits that transaction with the stored propagate flag, disposes it and unlocks the
 * document. DiscardAllChanges aborts the transaction, but the release still calls Commit
 * afterwards. Wrap an instance in a using block so the unlock runs.
 */
using System;
using System.Runtime.CompilerServices;
using Autodesk.AdvanceSteel.CADAccess;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
namespace Autodesk.AdvanceSteel.DocumentManagement
{
	public partial class DocumentAccess : IDisposable
	{
		private Transaction _trans;

		private Document _doc;

		private bool _bPropagateChanges;

		public DocumentAccess(Document doc, [MarshalAs(UnmanagedType.U1)] bool bReadOnly, [MarshalAs(UnmanagedType.U1)] bool bPropagateChanges)
		{
			DocumentManager.LockDocument(doc);
			_trans = TransactionManager.StartTransaction(doc, bReadOnly);
			_doc = doc;
			_bPropagateChanges = bPropagateChanges;
		}

		public DocumentAccess(Document doc, [MarshalAs(UnmanagedType.U1)] bool bReadOnly)
		{
			DocumentManager.LockDocument(doc);
			_trans = TransactionManager.StartTransaction(doc, bReadOnly);
			_doc = doc;
			_bPropagateChanges = true;
		}

		public DocumentAccess(Document doc)
		{
			DocumentManager.LockDocument(doc);
			_trans = TransactionManager.StartTransaction(doc);
			_doc = doc;
			_bPropagateChanges = true;
		}

		/// <summary>
		/// Starts the transaction before locking, unlike the other constructors, and leaves the
		/// propagate flag at its default of false. _doc stays null, so UnlockDocument later unlocks
		/// with a zero handle, the same handle LockCurrentDocument locks.
		/// </summary>
		public DocumentAccess()
		{
			_trans = TransactionManager.StartTransaction();
			DocumentManager.LockCurrentDocument();
			_doc = null;
		}

		public void DiscardAllChanges()
		{
			_trans.Abort();
		}

		private void Cleanup()
		{
			ReleaseNative();
		}

		private void ReleaseNative()
		{
			// On a second release the null check skips the commit, but the unlock still runs each
			// time.
			if (null != _trans)
			{
				_trans.Commit(_bPropagateChanges);
				_trans.Dispose();
				_trans = null;
			}
			DocumentManager.UnlockDocument(_doc);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches perform the same release.
			if (disposing)
			{
				ReleaseNative();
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

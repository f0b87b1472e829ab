using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using Autodesk.AdvanceSteel.CADLink.Database;

namespace Autodesk.AdvanceSteel.CADAccess
{
	/// <summary>
	/// Database iterator used to iterate over all the objects in the ASDB database.
	/// </summary>
	public partial class DatabaseIterator : IDisposable
	{
		/// <summary>
		/// Starts null and is not checked before use; Next and NumberOfObjects need a native
		/// iterator first.
		/// </summary>
		unsafe ASObjectsAPI.DatabaseIterator* m_pNative = null;

		/// <param name="pNative"></param>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		unsafe public DatabaseIterator(ASObjectsAPI.DatabaseIterator* pNative)
		{ m_pNative = pNative; }

		#region Property Next
		/// <summary>
		/// Locates next document object.
		/// </summary>
		unsafe public FilerObject Next
		{
			// Each read moves the iterator forward, so reading the property twice skips an object.
			[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			get
			{
				// GetFilerObject picks the matching wrapper type for whatever object the native
				// iterator returns.
				return FilerObject.GetFilerObject(StorageManager_Property.DatabaseIterator_Next(m_pNative));
			}
		}
		#endregion

		#region Property NumberOfObjects
		unsafe public int NumberOfObjects
		{
			[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
			get
			{
				// The count comes straight from the native iterator and is not cached.
				return StorageManager_Property.DatabaseIterator_NumberOfObjects(m_pNative);
			}
		}
		#endregion

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		unsafe public void SetNative(ASObjectsAPI.DatabaseIterator* pNative)
		{ m_pNative = pNative; }

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		unsafe public ASObjectsAPI.DatabaseIterator* GetNative()
		{ return m_pNative; }

		/// <summary>
		/// Disposes the object (called automatically by .NET when the object is disposed).
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
		{
			// Both paths release native state the same way, since there is no managed state to
			// free.
			if (disposing)
			{
				// dispose managed state (managed objects).
				_destructhelper();
			}
			else
			{
				_destructhelper();
			}
		}

		/// <summary>
		/// Disposes the object (the access to the underlying AS entities released).
		/// </summary>
		public void Dispose()
		{
			// Suppressing the finalizer keeps the native release from running a second time.
			Dispose(true);
			GC.SuppressFinalize(this);
		}

	}
}

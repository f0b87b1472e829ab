using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Autodesk.AdvanceSteel.CADAccess
{
	/// <summary>
	/// Class filter object passed to database iterator CreateIterator method to specify the criteria to be used by an iterator.
	/// </summary>
	public partial class ClassTypeFilter : IDisposable
	{
		/// <summary>
		/// Starts null; every filter call passes this pointer on without checking it, so a native
		/// filter must be set before use.
		/// </summary>
		unsafe ASObjectsAPI.ClassTypeFilter* m_pNative = null;

		/// <param name="pNative"></param>
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		unsafe public ClassTypeFilter(ASObjectsAPI.ClassTypeFilter* pNative)
		{ m_pNative = pNative; }

		/// <summary>
		/// Specifies that all filer object types are accepted, except those in the reject list. <br/>
		/// Result is NULL if class type is not accepted, otherwise filter type is returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		unsafe public void AcceptAllFirst()
		{ StorageManager_Property.ClassTypeFilter_AcceptAllFirst(m_pNative); }   // end AcceptAllFirst

		/// <summary>
		/// Specifies that no filer object types are accepted, except those in the accept list.<br/> 
		/// Result is NULL if class type is not accepted, otherwise filter type is returned.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		unsafe public void RejectAllFirst()
		{ StorageManager_Property.ClassTypeFilter_RejectAllFirst(m_pNative); }   // end RejectAllFirst

		/// <summary>
		/// Appends the filer object type to the's accept list.
		/// </summary>
		/// <param name="classType">Filter object type.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		unsafe public void AppendAcceptedClass(FilerObject.eObjectType classType)
		{ StorageManager_Property.ClassTypeFilter_AppendAcceptedClass(m_pNative, (ASObjectsAPI.FilerObject.eObjectType)classType); }   // end AppendAcceptedClass

		/// <summary>
		/// Appends the filer object type to the rejet list.  
		/// </summary>
		/// <param name="classType">Filter object type.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		unsafe public void AppendRejectedClass(FilerObject.eObjectType classType)
		{ StorageManager_Property.ClassTypeFilter_AppendRejectedClass(m_pNative, (ASObjectsAPI.FilerObject.eObjectType)classType); }   // end AppendRejectedClass

		/// <summary>
		/// Appends the filer object type to its accept list. <br/>
		/// The difference between AppendAcceptedBaseClass and AppendAcceptedClass is that this method takes all filer objects deriving<br/>
		/// from this class into account.
		/// </summary>
		/// <param name="classType">Filter object type.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		unsafe public void AppendAcceptedBaseClass(FilerObject.eObjectType classType)
		{ StorageManager_Property.ClassTypeFilter_AppendAcceptedBaseClass(m_pNative, (ASObjectsAPI.FilerObject.eObjectType)classType); }   // end AppendAcceptedBaseClass

		/// <summary>
		/// Appends the filer object type to its reject list. <br/>
		/// The difference between AppendRejectedBaseClass and AppendRejectedClass is that this method takes all filer objects <br/>
		/// deriving from this class into account.
		/// </summary>
		/// <param name="classType">Filter object type.</param>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		unsafe public void AppendRejectedBaseClass(FilerObject.eObjectType classType)
		{ StorageManager_Property.ClassTypeFilter_AppendRejectedBaseClass(m_pNative, (ASObjectsAPI.FilerObject.eObjectType)classType); }   // end AppendRejectedBaseClass

		/// <summary>
		/// Removes all FilerObject class types from this classes accept and reject lists.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		unsafe public void Reset()
		{ StorageManager_Property.ClassTypeFilter_Reset(m_pNative); }   // end Reset

		/// <summary>
		/// Checks if the specified FilerObject class type belongs to the acceptance class fields. <br/>
		/// The provided method is used to check the class type instance against the defined accepted or rejected lists <br/>
		/// and respective "first rules". The need to check a factory class was an output of the architecture adopted in AS <br/>
		/// 2012 where the destination of newly created entities is defined by the place of instance creation and is not known <br/>
		/// beforehand as a constructor argumentset. There are many places created FilerObjects which need a filter to check <br/>
		/// whether a certain derived type can be accepted and hence the filter alone is not useful outside ASI code.
		/// </summary>
		/// <param name="classType">Type to check.</param>
		/// <returns>The filter object type if accepted or FilerObject_KindOf_NONE otherwise.</returns> 
		[MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
		[return: MarshalAs(UnmanagedType.I4)]
		unsafe public FilerObject.eObjectType Filter(FilerObject.eObjectType classType)
		{
			// The managed and native enums are cast by number, so their values must stay in step;
			// an unaccepted type comes back as the NONE kind.
			return (FilerObject.eObjectType)StorageManager_Property.ClassTypeFilter_Filter(m_pNative,
				 (ASObjectsAPI.FilerObject.eObjectType)classType);
		}   // end Filter

		/// <summary>
		/// Replaces the pointer without releasing the old one; the caller keeps ownership of both.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		unsafe public void SetNative(ASObjectsAPI.ClassTypeFilter* pNative)
		{ m_pNative = pNative; }

		/// <summary>
		/// Returns the raw pointer; it must not be kept past Dispose.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		unsafe public ASObjectsAPI.ClassTypeFilter* GetNative()
		{ return m_pNative; }

		/// <summary>
		/// Disposes the object (called automatically by .NET when the object is disposed).
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.I1)] bool disposing)
		{
			// Both branches do the same work, because only native state is released; a finalizer
			// path would do the same.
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
			// The finalizer is suppressed because the native release has already run here.
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}	//end namespace Autodesk.AdvanceSteel.CADAccess

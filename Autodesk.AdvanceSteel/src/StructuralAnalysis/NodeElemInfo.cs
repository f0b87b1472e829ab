/*
 * Wraps an ASObjectsAPI.NodeElemInfo pointer kept in m_pNative and manages an indexed list of
 * Effort objects through Module1. Efforts can be added, read, replaced, removed and counted by
 * index. Every member checks m_pNative first: without it GetEffort returns null, Count and the int
 * results are 0, and AddEffort does nothing.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.AdvanceSteel.Utils;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADLink.Database;

namespace Autodesk.AdvanceSteel.StructuralAnalysis
{
	public partial class NodeElemInfo : IDisposable
	{
		protected unsafe ASObjectsAPI.NodeElemInfo* m_pNative;

		private void DisposeManaged()
		{
			this.ReleaseNative();
		}

		/// <summary>
		/// Each call wraps the returned pointer in a new Effort, so repeated reads give distinct
		/// wrappers.
		/// </summary>
		public unsafe Effort GetEffort(int index)
		{
			ASObjectsAPI.NodeElemInfo* pNative = this.m_pNative;
			if (pNative != null)
			{
				return new Effort(Module1.NodeElemInfo_GetEffort(pNative, index));
			}
			return null;
		}

		/// <summary>
		/// A null effort is ignored rather than passed on.
		/// </summary>
		public unsafe void AddEffort(Effort effort)
		{
			if (this.m_pNative != null && effort != null)
			{
				Module1.NodeElemInfo_AddEffort(this.m_pNative, effort.Native);
			}
		}

		/// <summary>
		/// Returns 0 when skipped because of a null effort or a missing object; otherwise returns
		/// Module1's int result.
		/// </summary>
		public unsafe int SetEffort(int index, Effort effort)
		{
			int result = 0;
			if (this.m_pNative != null && effort != null)
			{
				result = Module1.NodeElemInfo_SetEffort(this.m_pNative, index, effort.Native);
			}
			return result;
		}

		public unsafe int RemoveEffort(int index)
		{
			int result = 0;
			ASObjectsAPI.NodeElemInfo* pNative = this.m_pNative;
			if (pNative != null)
			{
				result = Module1.NodeElemInfo_RemoveEffort(pNative, index);
			}
			return result;
		}

		public unsafe int Count
		{
			get
			{
				int result = 0;
				ASObjectsAPI.NodeElemInfo* pNative = this.m_pNative;
				if (pNative != null)
				{
					result = Module1.NodeElemInfo_get_Count(pNative);
				}
				return result;
			}
		}

		public unsafe ASObjectsAPI.NodeElemInfo* Native
		{
			get
			{
				return this.m_pNative;
			}
		}

		/// <summary>
		/// Both paths end in ReleaseNative: disposing goes through DisposeManaged, which calls it,
		/// while false calls it directly.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				this.DisposeManaged();
				return;
			}
			this.ReleaseNative();
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

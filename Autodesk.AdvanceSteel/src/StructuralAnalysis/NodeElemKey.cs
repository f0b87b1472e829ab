/*
 * Wraps an ASObjectsAPI.NodeElemKey pointer in m_pNative and exposes an element index, an element
 * end and a validity flag through Module1. Without a pointer, IsValid reads false, ElementIndex
 * reads 0 and ElementEnd reads -1, and the setters do nothing. Either Dispose path ends in
 * ReleaseNative.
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
	public partial class NodeElemKey : IDisposable
	{
		protected unsafe ASObjectsAPI.NodeElemKey* m_pNative;

		private void DisposeManaged()
		{
			this.ReleaseNative();
		}

		/// <summary>
		/// Reads false for a detached key, so a check of IsValid also covers a null m_pNative.
		/// </summary>
		public unsafe bool IsValid
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				ASObjectsAPI.NodeElemKey* pNative = this.m_pNative;
				if (pNative != null)
				{
					return Module1.NodeElemKey_get_IsValid(pNative);
				}
				return false;
			}
		}

		public unsafe int ElementIndex
		{
			get
			{
				ASObjectsAPI.NodeElemKey* pNative = this.m_pNative;
				if (pNative != null)
				{
					return Module1.NodeElemKey_get_ElementIndex(pNative);
				}
				return 0;
			}
			set
			{
				ASObjectsAPI.NodeElemKey* pNative = this.m_pNative;
				if (pNative != null)
				{
					Module1.NodeElemKey_set_ElementIndex(pNative, value);
				}
			}
		}

		/// <summary>
		/// num starts at -1, so a detached key yields (Node.eNodeElemEnd)(-1) rather than the
		/// enum's zero value; both directions convert between the managed and ASObjectsAPI enums by
		/// numeric cast.
		/// </summary>
		public unsafe Node.eNodeElemEnd ElementEnd
		{
			get
			{
				int num = -1;
				ASObjectsAPI.NodeElemKey* pNative = this.m_pNative;
				if (pNative != null)
				{
					num = (int)Module1.NodeElemKey_get_ElementEnd(pNative);
				}
				return (Node.eNodeElemEnd)num;
			}
			set
			{
				ASObjectsAPI.NodeElemKey* pNative = this.m_pNative;
				if (pNative != null)
				{
					Module1.NodeElemKey_set_ElementEnd(pNative, (ASObjectsAPI.Node.eNodeElemEnd)value);
				}
			}
		}

		/// <summary>
		/// Returns m_pNative as is, which may be null.
		/// </summary>
		public unsafe ASObjectsAPI.NodeElemKey* Native
		{
			get
			{
				return this.m_pNative;
			}
		}

		/// <summary>
		/// When disposing is true, DisposeManaged calls ReleaseNative; when false, ReleaseNative is
		/// called directly.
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

/*
 * Holds an optional ASObjectsAPI.GridElement pointer and defines eLocation, which
 * Grid.setTextLocation casts to the ASObjectsAPI enum by number.
 */
using System;
using System.Runtime.InteropServices;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.Profiles;
using Autodesk.AdvanceSteel.Utils;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADLink.Database;

namespace Autodesk.AdvanceSteel.Modelling
{
	public partial class GridElement : IDisposable
	{
		public enum eLocation
		{
			kNone = -1,
			kStart,
			kEnd,
			kBoth,
			kMidArc
		}

		private unsafe ASObjectsAPI.GridElement* m_natGridElement;

		/// <summary>
		/// Starts detached, with a null pointer.
		/// </summary>
		public unsafe GridElement()
		{
            this.m_natGridElement = (ASObjectsAPI.GridElement*)0;
		}

		public unsafe GridElement(ASObjectsAPI.GridElement* natObject)
		{
			this.m_natGridElement = natObject;
		}

		/// <summary>
		/// Only the disposing path does work, by calling DisposeManaged; a false argument returns
		/// without touching the pointer.
		/// </summary>
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeManaged();
				return;
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}

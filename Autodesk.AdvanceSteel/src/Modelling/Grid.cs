/*
 * Wraps a grid object reached through the inherited m_pFilerObject pointer and forwards its
 * queries and edits to Module1 functions, casting that pointer to ASObjectsAPI.Grid* for each
 * call. Each pointer-based member first copies the pointer into a local and calls through it only
 * when it is non-null. Otherwise getters return a default (0, false, 0.0 or enum value 0) and
 * setters do nothing. Sequences are addressed by index: AddSequence and GetNumSequences work on
 * the whole set, and the per-sequence members take a sequenceIndex. Type, IsKindOf and Accept
 * identify the object to type checks and visitors.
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
using System.Runtime.ExceptionServices;

namespace Autodesk.AdvanceSteel.Modelling
{
	public class Grid : ConstructionElement
	{
		/// <summary>
		/// Values are not contiguous (0, 2, 4), and GridType casts Module1's int straight to this
		/// enum, so these numbers must stay aligned with what that call returns.
		/// </summary>
		public enum eGridType
		{
			kUndefined = 0,
			k1DGrid = 2,
			kCircle = 4
		}

		/// <summary>
		/// NumberingType converts to and from ASObjectsAPI.Grid.eNumberingType by numeric cast, so
		/// this order (kUserDefined = 0 through kNumber = 3) must match that type.
		/// </summary>
		public enum eNumberingType
		{
			kUserDefined,
			kLowerLetter,
			kUpperLetter,
			kNumber
		}

		internal unsafe Grid(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
		{
		}

		internal Grid()
		{
		}

		public override FilerObject.eObjectType Type()
		{
			return FilerObject.eObjectType.kGrid;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(FilerObject.eObjectType objType)
		{
			if (objType == FilerObject.eObjectType.kGrid)
			{
				return true;
			}
			return base.IsKindOf(objType);
		}

		private void DisposeManaged()
		{
		}

		/// <summary>
		/// Returns 0 when no object is attached, which looks the same as a grid with no elements.
		/// </summary>
		public unsafe int getNumElements()
		{
			int result = 0;
			ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
			if (pFilerObject != null)
			{
				result = Module1.Grid__getNumElements((ASObjectsAPI.Grid*)pFilerObject);
			}
			return result;
		}

		public unsafe int GetNumSequences()
		{
			int result = 0;
			ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
			if (pFilerObject != null)
			{
				result = Module1.Grid_GetNumSequences((ASObjectsAPI.Grid*)pFilerObject);
			}
			return result;
		}

		/// <summary>
		/// Returns Module1's int result, or 0 without any call when no object is attached.
		/// </summary>
		public unsafe int AddSequence(int numElements, double distance)
		{
			int result = 0;
			ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
			if (pFilerObject != null)
			{
				result = Module1.Grid_AddSequence((ASObjectsAPI.Grid*)pFilerObject, numElements, distance);
			}
			return result;
		}

		/// <summary>
		/// With no object attached, the default 0 maps to kUndefined.
		/// </summary>
		public unsafe Grid.eGridType GridType
		{
			get
			{
				int result = 0;
				ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					result = (int)Module1.Grid_get_GridType((ASObjectsAPI.Grid*)pFilerObject);
				}
				return (Grid.eGridType)result;
			}
		}

		/// <summary>
		/// No range check happens here; sequenceIndex goes to Module1 unchanged.
		/// </summary>
		public unsafe void setNumElementPerSequence(int sequenceIndex, int numElements)
		{
			ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
			if (pFilerObject != null)
			{
				Module1.Grid__setNumElementPerSequence((ASObjectsAPI.Grid*)pFilerObject, sequenceIndex, numElements);
			}
		}

		/// <summary>
		/// Yields 0.0 when no object is attached.
		/// </summary>
		public unsafe double getDeltaXInSequence(int sequenceIndex)
		{
			double result = 0.0;
            ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
			if (pFilerObject != null)
			{
				result = Module1.Grid__getDeltaXInSequence((ASObjectsAPI.Grid*)pFilerObject, sequenceIndex);
			}
			return result;
		}

		public unsafe void setDeltaXInSequence(int sequenceIndex, double deltaX)
		{
			ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
			if (pFilerObject != null)
			{
				Module1.Grid__setDeltaXInSequence((ASObjectsAPI.Grid*)pFilerObject, sequenceIndex, deltaX);
			}
		}

		/// <summary>
		/// updateLength and updateWidth pass the value through unchanged, with no validation or
		/// unit conversion in this wrapper.
		/// </summary>
		public unsafe void updateLength(double length)
		{
			ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
			if (pFilerObject != null)
			{
				Module1.Grid__updateLength((ASObjectsAPI.Grid*)pFilerObject, length);
			}
		}

		public unsafe void updateWidth(double width)
		{
			ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
			if (pFilerObject != null)
			{
				Module1.Grid__updateWidth((ASObjectsAPI.Grid*)pFilerObject, width);
			}
		}

		public unsafe bool AxisFrame
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = false;
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					result = Module1.Grid_get_AxisFrame((ASObjectsAPI.Grid*)pFilerObject);
				}
				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.Grid_set_AxisFrame((ASObjectsAPI.Grid*)pFilerObject, value);
				}
			}
		}

		/// <summary>
		/// The getter falls back to 0, which is kUserDefined, when no object is attached.
		/// </summary>
		public unsafe Grid.eNumberingType NumberingType
		{
			get
			{
				int result = 0;
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
                    result = (int)Module1.Grid_get_NumberingType((ASObjectsAPI.Grid*)pFilerObject);
				}
				return (Grid.eNumberingType)result;
			}
			set
			{
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
                    Module1.Grid_set_NumberingType((ASObjectsAPI.Grid*)pFilerObject, (ASObjectsAPI.Grid.eNumberingType)value);
				}
			}
		}

		/// <summary>
		/// Only a setter exists; the managed eLocation is cast by number to
		/// ASObjectsAPI.GridElement.eLocation, so kNone passes through as -1.
		/// </summary>
		public unsafe void setTextLocation(GridElement.eLocation location)
		{
			ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
			if (pFilerObject != null)
			{
				Module1.Grid__setTextLocation((ASObjectsAPI.Grid*)pFilerObject, (ASObjectsAPI.GridElement.eLocation)location);
			}
		}

		public unsafe bool VerticalSeries
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = false;
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					result = Module1.Grid_get_VerticalSeries((ASObjectsAPI.Grid*)pFilerObject);
				}
				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
                ASObjectsAPI.FilerObject* pFilerObject = this.m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.Grid_set_VerticalSeries((ASObjectsAPI.Grid*)pFilerObject, value);
				}
			}
		}

		/// <summary>
		/// Double dispatch: the visitor's visit_Grid overload receives this instance.
		/// </summary>
		public override void Accept(IVisitor visitor)
		{
			visitor.visit_Grid(this);
		}

		/// <summary>
		/// try/finally makes base.Dispose(true) run even if DisposeManaged throws; when disposing
		/// is false only base.Dispose(false) is called.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					this.DisposeManaged();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
	}
}

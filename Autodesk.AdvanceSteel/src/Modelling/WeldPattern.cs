/*
 * Wraps a native weld pattern object that the base class holds in m_pFilerObject. Each accessor
 * copies that pointer into a local, checks it for null, casts it to the native weld pattern type
 * and forwards to a Module1 function. When the wrapper is unbound, the accessor falls back to 0,
 * 0.0, false or a fixed enum value. Enums are cast by number between the managed and native types
 * in both directions, so their numeric values must stay aligned. Seam-dependent values take an
 * eSeamPosition, and the Main/Double properties fix it to the upper or lower seam.
 */
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.Modelling
{
	/// <summary>
	/// Weld pattern wrapper; getters return defaults and setters do nothing while unbound.
	/// </summary>
	public class WeldPattern : AtomicElement
	{
		/// <summary>
		/// Cast to the native eExecType in SetSeamExecuting and back in GetSeamExecuting;
		/// kUndefined (0) is also what an unbound wrapper reports.
		/// </summary>
		public enum eExecType
		{
			kUndefined,
			kRootElaborated,
			kSeamSmoothed,
			kSeamTransitionsWrought,
			kAddendumUsed,
			kPadUsed
		}

		/// <summary>
		/// There are only two distinct values, 0 and 1, and the other names are aliases for them,
		/// so a switch can list just one name per value.
		/// </summary>
		public enum eSeamPosition
		{
			kUpper,
			kLower,
			kMain = kUpper,
			kDouble = kLower,
			Double = kLower
		}

		/// <summary>
		/// kUndefined (0) doubles as the result GetFaceShape gives while unbound.
		/// </summary>
		public enum eWeldSurface
		{
			kUndefined,
			kFlat,
			kConvex,
			kConcav
		}

		/// <summary>
		/// Single-sided types run from 1; two-sided variants start at 1001, so the values are not
		/// contiguous.
		/// </summary>
		public enum eWeldType
		{
			/// <summary>
			/// Values count up from here, so kIWeld is 2 and kCounterWeld is 20; the two-sided run
			/// goes from 1001 for the flange butt joint to 1011 for kDoubleFilletWeld.
			/// </summary>
			kFlangeButtWelding = 1,
			kIWeld,
			kVWeld,
			kHVWeld,
			kYWeld,
			kHYWeld,
			kUWeld,
			kHUWeld,
			kTWeld,
			kPerforationWeld,
			kSpotWeld,
			kLineWeld,
			kSquareEdgeWeld,
			kHalfSquareEdgeWeld,
			kFrontFlushWeld,
			kProfileWeld,
			kSlantWeld,
			kSeamWeld,
			kResufaceWeld,
			kCounterWeld,
			kFlangeButtWeldingJointWithCounterWeld = 1001,
			kDIWeld,
			kVWeldWithCounterWeld,
			kXWeld,
			kKWeld,
			kDYWeld,
			kKWebWeld,
			kDUWeld,
			kDHUWeld,
			kVUWeld,
			kDoubleFilletWeld,
			/// <summary>
			/// Declared last but set explicitly to 0, so it sorts below kFlangeButtWelding.
			/// </summary>
			kNone = 0
		}

		/// <summary>
		/// Returns the fixed tag whether or not a native object is bound; WeldPoint overrides it
		/// with its own tag.
		/// </summary>
		public override FilerObject.eObjectType Type()
		{
			return FilerObject.eObjectType.kWeldPattern;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool IsKindOf(FilerObject.eObjectType objType)
		{
			// Matches its own tag first, then defers to the base chain, so a weld pattern also
			// answers true for every tag its base classes accept.
			if (objType == FilerObject.eObjectType.kWeldPattern)
			{
				return true;
			}
			return base.IsKindOf(objType);
		}

		/// <summary>
		/// Hands the native pointer to the base constructor, which owns the binding that every
		/// accessor below reads.
		/// </summary>
		protected unsafe WeldPattern(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj)
		{
		}

		protected WeldPattern()
		{
		}

		/// <summary>
		/// Empty hook called by Dispose(true) before the base releases anything.
		/// </summary>
		private void OnDispose()
		{
		}

		/// <summary>
		/// The native enum value is cast to int and then to eWeldType; for example, a native 1004
		/// comes back as kXWeld.
		/// </summary>
		public unsafe eWeldType GetWeldType(eSeamPosition seamPos)
		{
			// An unbound wrapper reports 20, which is kCounterWeld in this enum, not an unknown
			// value.
			int result = 20;
			// The pointer is read into a local once, so the null check and the native call use the
			// same value.
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				result = (int)Module1.erc((ASObjectsAPI.WeldPattern*)pFilerObject, (ASObjectsAPI.WeldPattern.eSeamPosition)seamPos);
			}
			return (eWeldType)result;
		}

		/// <summary>
		/// Both enums are cast straight to their native types with no range check in this method.
		/// </summary>
		public unsafe void SetWeldType(eSeamPosition seamPos, eWeldType weldType)
		{
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				Module1.erb((ASObjectsAPI.WeldPattern*)pFilerObject, (ASObjectsAPI.WeldPattern.eSeamPosition)seamPos, (ASObjectsAPI.WeldPattern.eWeldType)weldType);
			}
		}

		/// <summary>
		/// Marshaled as a one-byte bool in both directions; it reads false while unbound.
		/// </summary>
		public unsafe bool IsClosed
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = false;
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					result = Module1.eqz((ASObjectsAPI.WeldPattern*)pFilerObject);
				}
				return result;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.era((ASObjectsAPI.WeldPattern*)pFilerObject, value);
				}
			}
		}

		/// <summary>
		/// Thickness goes through the same native accessors as Get/SetSeamThickness, without a seam
		/// position.
		/// </summary>
		public unsafe double Thickness
		{
			get
			{
				double result = 0.0;
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					result = Module1.eqr((ASObjectsAPI.WeldPattern*)pFilerObject);
				}
				return result;
			}
			set
			{
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.eqs((ASObjectsAPI.WeldPattern*)pFilerObject, value);
				}
			}
		}

		/// <summary>
		/// Read-only; the length is computed natively.
		/// </summary>
		public unsafe double Length
		{
			get
			{
				double result = 0.0;
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					result = Module1.eqy((ASObjectsAPI.WeldPattern*)pFilerObject);
				}
				return result;
			}
		}

		public unsafe AtomicElement.eAssemblyLocation AssemblyLocation
		{
			get
			{
				// Converted through a raw int in both directions, so the enums must stay in step.
				int result = 0;
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					result = Module1.eqw((ASObjectsAPI.WeldPattern*)pFilerObject);
				}
				// While unbound this yields whichever eAssemblyLocation member has the value 0.
				return (AtomicElement.eAssemblyLocation)result;
			}
			set
			{
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.eqx((ASObjectsAPI.WeldPattern*)pFilerObject, (int)value);
				}
			}
		}

		/// <summary>
		/// Reads 0.0 while unbound, which a caller cannot tell apart from a stored zero distance.
		/// </summary>
		public unsafe double SeamDistance
		{
			get
			{
				double result = 0.0;
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					result = Module1.eql((ASObjectsAPI.WeldPattern*)pFilerObject);
				}
				return result;
			}
			set
			{
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.eqm((ASObjectsAPI.WeldPattern*)pFilerObject, value);
				}
			}
		}

		/// <summary>
		/// Same pattern as SeamDistance: 0.0 while unbound, and writes are dropped.
		/// </summary>
		public unsafe double SingleSeamLength
		{
			get
			{
				double result = 0.0;
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					result = Module1.eqj((ASObjectsAPI.WeldPattern*)pFilerObject);
				}
				return result;
			}
			set
			{
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.eqk((ASObjectsAPI.WeldPattern*)pFilerObject, value);
				}
			}
		}

		/// <summary>
		/// Calls the same native getter as the Thickness property, but with a seam position, so the
		/// upper and lower seams can differ.
		/// </summary>
		public unsafe double GetSeamThickness(eSeamPosition seamPos)
		{
			double result = 0.0;
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				result = Module1.eqr((ASObjectsAPI.WeldPattern*)pFilerObject, (ASObjectsAPI.WeldPattern.eSeamPosition)seamPos);
			}
			return result;
		}

		/// <summary>
		/// Per-seam counterpart of the Thickness setter; it goes through the same native setter
		/// overload family.
		/// </summary>
		public unsafe void SetSeamThickness(eSeamPosition seamPos, double dThick)
		{
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				Module1.eqs((ASObjectsAPI.WeldPattern*)pFilerObject, (ASObjectsAPI.WeldPattern.eSeamPosition)seamPos, dThick);
			}
		}

		/// <summary>
		/// Returns kUndefined while unbound; otherwise it casts the native surface value by number.
		/// </summary>
		public unsafe eWeldSurface GetFaceShape(eSeamPosition seamPos)
		{
			int result = 0;
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				result = (int)Module1.eqp((ASObjectsAPI.WeldPattern*)pFilerObject, (ASObjectsAPI.WeldPattern.eSeamPosition)seamPos);
			}
			return (eWeldSurface)result;
		}

		public unsafe void SetFaceShape(eSeamPosition seamPos, eWeldSurface weldSurface)
		{
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				Module1.eqq((ASObjectsAPI.WeldPattern*)pFilerObject, (ASObjectsAPI.WeldPattern.eSeamPosition)seamPos, (ASObjectsAPI.WeldPattern.eWeldSurface)weldSurface);
			}
		}

		/// <summary>
		/// Returns kUndefined while unbound; the native exec type is converted through int.
		/// </summary>
		public unsafe eExecType GetSeamExecuting(eSeamPosition seamPos)
		{
			int result = 0;
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				result = (int)Module1.eqn((ASObjectsAPI.WeldPattern*)pFilerObject, (ASObjectsAPI.WeldPattern.eSeamPosition)seamPos);
			}
			return (eExecType)result;
		}

		public unsafe void SetSeamExecuting(eSeamPosition seamPos, eExecType execType)
		{
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				Module1.eqo((ASObjectsAPI.WeldPattern*)pFilerObject, (ASObjectsAPI.WeldPattern.eSeamPosition)seamPos, (ASObjectsAPI.WeldPattern.eExecType)execType);
			}
		}

		/// <summary>
		/// Returned as an int flag, not a bool; 0 also means the wrapper is unbound.
		/// </summary>
		public unsafe int IsCombiWelding()
		{
			int result = 0;
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				result = Module1.eqf((ASObjectsAPI.WeldPattern*)pFilerObject);
			}
			return result;
		}

		/// <summary>
		/// Like IsCombiWelding, this is an int flag, so callers should treat any nonzero value as
		/// true.
		/// </summary>
		public unsafe int IsLowerWeldingChangeable()
		{
			int result = 0;
			ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
			if (pFilerObject != null)
			{
				result = Module1.eqe((ASObjectsAPI.WeldPattern*)pFilerObject);
			}
			return result;
		}

		/// <summary>
		/// Reads 0.0 while unbound; the setter forwards the value unchanged without validation
		/// here.
		/// </summary>
		public unsafe double Pitch
		{
			get
			{
				double result = 0.0;
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					result = Module1.eqd((ASObjectsAPI.WeldPattern*)pFilerObject);
				}
				return result;
			}
			set
			{
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.eqc((ASObjectsAPI.WeldPattern*)pFilerObject, value);
				}
			}
		}

		/// <summary>
		/// Main values read the upper seam and Double values the lower seam through the same
		/// accessors.
		/// </summary>
		public unsafe double MainRootOpening
		{
			get
			{
				double result = 0.0;
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					// The native kUpper corresponds to the managed kUpper/kMain value 0.
					result = Module1.epz((ASObjectsAPI.WeldPattern*)pFilerObject, ASObjectsAPI.WeldPattern.eSeamPosition.kUpper);
				}
				return result;
			}
			set
			{
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.epy((ASObjectsAPI.WeldPattern*)pFilerObject, ASObjectsAPI.WeldPattern.eSeamPosition.kUpper, value);
				}
			}
		}

		public unsafe double DoubleRootOpening
		{
			get
			{
				double result = 0.0;
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					// The native kLower corresponds to the managed kLower/kDouble value 1.
					result = Module1.epz((ASObjectsAPI.WeldPattern*)pFilerObject, ASObjectsAPI.WeldPattern.eSeamPosition.kLower);
				}
				return result;
			}
			set
			{
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.epy((ASObjectsAPI.WeldPattern*)pFilerObject, ASObjectsAPI.WeldPattern.eSeamPosition.kLower, value);
				}
			}
		}

		/// <summary>
		/// Same upper/lower split as the root openings.
		/// </summary>
		public unsafe double MainEffectiveThroat
		{
			get
			{
				double result = 0.0;
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					// Reads the upper seam throat; DoubleEffectiveThroat uses the same accessor
					// with kLower.
					result = Module1.epx((ASObjectsAPI.WeldPattern*)pFilerObject, ASObjectsAPI.WeldPattern.eSeamPosition.kUpper);
				}
				return result;
			}
			set
			{
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.epw((ASObjectsAPI.WeldPattern*)pFilerObject, ASObjectsAPI.WeldPattern.eSeamPosition.kUpper, value);
				}
			}
		}

		public unsafe double DoubleEffectiveThroat
		{
			get
			{
				double result = 0.0;
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					result = Module1.epx((ASObjectsAPI.WeldPattern*)pFilerObject, ASObjectsAPI.WeldPattern.eSeamPosition.kLower);
				}
				return result;
			}
			set
			{
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.epw((ASObjectsAPI.WeldPattern*)pFilerObject, ASObjectsAPI.WeldPattern.eSeamPosition.kLower, value);
				}
			}
		}

		/// <summary>
		/// Same upper/lower split as the root openings and throats.
		/// </summary>
		public unsafe double MainPreparationDepth
		{
			get
			{
				double result = 0.0;
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					// Reads the upper seam preparation depth; DoublePreparationDepth uses the same
					// accessor with kLower.
					result = Module1.epv((ASObjectsAPI.WeldPattern*)pFilerObject, ASObjectsAPI.WeldPattern.eSeamPosition.kUpper);
				}
				return result;
			}
			set
			{
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.epu((ASObjectsAPI.WeldPattern*)pFilerObject, ASObjectsAPI.WeldPattern.eSeamPosition.kUpper, value);
				}
			}
		}

		public unsafe double DoublePreparationDepth
		{
			get
			{
				double result = 0.0;
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					result = Module1.epv((ASObjectsAPI.WeldPattern*)pFilerObject, ASObjectsAPI.WeldPattern.eSeamPosition.kLower);
				}
				return result;
			}
			set
			{
				ASObjectsAPI.FilerObject* pFilerObject = m_pFilerObject;
				if (pFilerObject != null)
				{
					Module1.epu((ASObjectsAPI.WeldPattern*)pFilerObject, ASObjectsAPI.WeldPattern.eSeamPosition.kLower, value);
				}
			}
		}

		/// <summary>
		/// Double dispatch: the visitor receives this object through its weld pattern overload, and
		/// WeldPoint overrides this to call its own overload.
		/// </summary>
		public override void Accept(IVisitor visitor)
		{
			visitor.visit_WeldPattern(this);
		}

		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// The finally block still releases the base if OnDispose throws.
			if (disposing)
			{
				try
				{
					OnDispose();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			// The finalizer path skips OnDispose and only lets the base release its native state.
			base.Dispose(false);
		}
	}
}

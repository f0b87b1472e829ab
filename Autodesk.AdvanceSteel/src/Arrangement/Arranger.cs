/*
 * Wraps a pointer to a native arranger object and exposes its settings as properties, each getter
 * and setter passing m_pNative to a Module1 function, so the managed object keeps none of these
 * values itself. The pointer comes from the protected constructor, from Module1.dqj in GetCopy, or
 * stays null with the parameterless constructor. Dispose() and the finalizer both end in
 * Dispose(bool), and both of its branches reach ffr.
 */
using Autodesk.AdvanceSteel.Geometry;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Autodesk.AdvanceSteel.Arrangement
{
	public partial class Arranger : IDisposable
	{
		/// <summary>
		/// The last five members are aliases: kInvalid is 0 like kUndefined, kCircular and
		/// kCircularArrangerType are 1 like kCircle, and so on, so switching on this enum cannot
		/// tell aliases apart.
		/// </summary>
		public enum eArrangerType
		{
			kUndefined,
			kCircle,
			kRectangular,
			kBounded,
			kMiddleLineArrangerType,
			kIncludedAngle,
			kInvalid = kUndefined,
			kCircular = kCircle,
			kCircularArrangerType = kCircle,
			kBoltedRectangularArrangerType = kRectangular,
			kBoundedRectangular = kBounded
		}

		/// <summary>
		/// kNoBounded equals kUndefinedBounding (0) and kBoundedSides equals kAll (1), so only
		/// three distinct values exist.
		/// </summary>
		public enum eBoundedSide
		{
			kUndefinedBounding,
			kAll,
			kLowerLeft,
			kNoBounded = kUndefinedBounding,
			kBoundedSides = kAll
		}

		/// <summary>
		/// Cast by number to the native enum in SetWidth and SetLength, so reordering these members
		/// changes which side is sent.
		/// </summary>
		public enum eFixSide
		{
			kLeft,
			kMid,
			kRight
		}

		/// <summary>
		/// Set by the protected constructors and passed to every Module1 call below; it is null
		/// after the parameterless constructor.
		/// </summary>
		protected unsafe ASObjectsAPI.Arranger* m_pNative;

		protected unsafe Arranger(ASObjectsAPI.Arranger* pNative)
		{
			m_pNative = pNative;
		}

		protected unsafe Arranger()
		{
			m_pNative = null;
		}

		~Arranger()
		{
			Dispose(false);
		}

		private void DisposeNative()
		{
			ffr();
		}

		/// <summary>
		/// The returned wrapper is a separate IDisposable with its own finalizer, so it must be
		/// disposed independently of this one.
		/// </summary>
		public unsafe Arranger GetCopy()
		{
			return new Arranger(Module1.dqj(m_pNative));
		}

		/// <summary>
		/// Reads source.m_pNative directly, so a null source throws NullReferenceException before
		/// any native call.
		/// </summary>
		public unsafe void SetFrom(Arranger source)
		{
			Module1.dqi(m_pNative, source.m_pNative);
		}

		/// <summary>
		/// The native integer is cast without a range check; an unknown value becomes an unnamed
		/// eArrangerType.
		/// </summary>
		public unsafe eArrangerType Type => (eArrangerType)Module1.dqh(m_pNative);

		/// <summary>
		/// Any non-zero result from Module1.dqg counts as true, e.g. 2 gives num = 1 and then true;
		/// a null other throws NullReferenceException.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool IsSameWith(Arranger other)
		{
			int num;
			ASObjectsAPI.Arranger* pNative = m_pNative;
			ASObjectsAPI.Arranger* pOther = other.m_pNative;
			bool result;
			if (Module1.dqg(pNative, pOther) == 0)
			{
				num = 0;
			}
			else
			{
				num = 1;
			}
			result = (num != 0);
			return result;
		}

		public unsafe int NumberOfElements
		{
			get
			{
				return Module1.dqb(m_pNative);
			}
			set
			{
				Module1.dqa(m_pNative, value);
			}
		}

		public unsafe double Wx
		{
			get
			{
				return Module1.dpz(m_pNative);
			}
			set
			{
				Module1.dpy(m_pNative, value);
			}
		}

		public unsafe double Wy
		{
			get
			{
				return Module1.dpx(m_pNative);
			}
			set
			{
				Module1.dpw(m_pNative, value);
			}
		}

		public unsafe double Dx
		{
			get
			{
				return Module1.dpv(m_pNative);
			}
			set
			{
				Module1.dpu(m_pNative, value);
			}
		}

		public unsafe double Dy
		{
			get
			{
				return Module1.dpt(m_pNative);
			}
			set
			{
				Module1.dps(m_pNative, value);
			}
		}

		public unsafe int Nx
		{
			get
			{
				return Module1.dpr(m_pNative);
			}
			set
			{
				Module1.dpq(m_pNative, value);
			}
		}

		public unsafe int Ny
		{
			get
			{
				return Module1.dpp(m_pNative);
			}
			set
			{
				Module1.dpo(m_pNative, value);
			}
		}

		public unsafe eBoundedSide BoundedSide
		{
			get
			{
				return (eBoundedSide)Module1.dpn(m_pNative);
			}
			set
			{
				Module1.dpm(m_pNative, (ASObjectsAPI.Arranger.eBoundedSide)value);
			}
		}

		/// <summary>
		/// The setter always fixes kMid; use SetWidth to keep the left or right side fixed instead.
		/// </summary>
		public unsafe double Width
		{
			get
			{
				return Module1.dpl(m_pNative);
			}
			set
			{
				Module1.dpk(m_pNative, value, ASObjectsAPI.Arranger.eFixSide.kMid);
			}
		}

		public unsafe void SetWidth(double dWidth, eFixSide fixSide)
		{
			Module1.dpk(m_pNative, dWidth, (ASObjectsAPI.Arranger.eFixSide)fixSide);
		}

		/// <summary>
		/// Like Width, the setter always fixes kMid; SetLength lets the caller choose the fixed
		/// side.
		/// </summary>
		public unsafe double Length
		{
			get
			{
				return Module1.dpj(m_pNative);
			}
			set
			{
				Module1.dpi(m_pNative, value, ASObjectsAPI.Arranger.eFixSide.kMid);
			}
		}

		public unsafe void SetLength(double dLength, eFixSide fixSide)
		{
			Module1.dpi(m_pNative, dLength, (ASObjectsAPI.Arranger.eFixSide)fixSide);
		}

		public unsafe double Radius
		{
			get
			{
				return Module1.dph(m_pNative);
			}
			set
			{
				Module1.dpg(m_pNative, value);
			}
		}

		/// <summary>
		/// iElement is passed unchanged; no check against NumberOfElements happens here.
		/// </summary>
		public unsafe double GetAngleTo(int iElement)
		{
			return Module1.dpf(m_pNative, iElement);
		}

		/// <summary>
		/// Write-only; the matrix's Native pointer is reinterpreted as AstGeomMatrix2d* and handed
		/// over as is.
		/// </summary>
		public unsafe Matrix2d MatLocal2ObjectCS
		{
			set
			{
				Module1.dpc(m_pNative, (AstGeomMatrix2d*)(void*)value.Native);
			}
		}

		public unsafe ASObjectsAPI.Arranger* Native => m_pNative;

		/// <summary>
		/// Both branches call ffr, one through DisposeNative; no flag is set here, so a repeated
		/// call reaches ffr again.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeNative();
				return;
			}
			ffr();
		}

		public void Dispose()
		{
			Dispose(true);
			// Stops the finalizer from running Dispose(false) after Dispose(true) has already run.
			GC.SuppressFinalize(this);
		}
	}
}

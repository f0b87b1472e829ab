/*
 * Wraps a native multi-contour notch. Every property and method checks that the native pointer
 * m_pFilerObject is set and then forwards to a Module1 function, so a wrapper with no native
 * object reads as defaults and ignores writes. Reads return doubles, ints or enums cast from
 * native values. GetBeam turns the native owner pointer back into a managed Beam. Type, IsKindOf,
 * Accept and Dispose fit the class into the type-test, visitor and cleanup scheme of its
 * FeatureObject base.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Autodesk.AdvanceSteel.Modelling
{
	public partial class BeamMultiContourNotch : Autodesk.AdvanceSteel.ConstructionTypes.FeatureObject
    {
		public override Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType Type()
            { 
			return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBeamMultiContourNotch; 
			}
            
      [return: MarshalAs(UnmanagedType.U1)]
            public override bool IsKindOf (Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType objType)
		{
			// IsKindOf(kBeamMultiContourNotch) returns true here; any other code, such as the
			// FeatureObject one, is answered by the base chain.
			if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBeamMultiContourNotch)
				return true;
			return base.IsKindOf (objType);
		}

internal unsafe BeamMultiContourNotch (ASObjectsAPI.FilerObject* pTrueObj) : base (pTrueObj)
	{
		
	}

public unsafe Beam GetBeam ()
	{
		// The native owner pointer is cast to FilerObject* so that FilerObject.GetFilerObject can
		// map it to a managed wrapper. The explicit cast to Beam throws InvalidCastException if
		// that wrapper is another type. The result stays null when this wrapper has no native
		// object.
		Beam beam = null;
		
		if (this.m_pFilerObject != null)
			beam = (Beam)Autodesk.AdvanceSteel.CADAccess.FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)Module1.cui ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject));
		
		
		return beam;
	}

public unsafe double Gap
	{
		get
		{
			// With no native object the getter returns 0 and the setter silently does nothing. The
			// same rule holds for Width, Length, LengthIncrement, Radius and RadIncrement below,
			// so a read of 0 cannot tell a missing object from a stored zero.
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.cud ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cue ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject, value);
		}
	}

public unsafe double Width
	{
		get
		{
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.cub ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cuc ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject, value);
		}
	}

public unsafe double Length
	{
		get
		{
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.ctz ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cua ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject, value);
		}
	}

public unsafe double LengthIncrement
	{
		get
		{
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.ctx ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cty ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject, value);
		}
	}

public unsafe double Radius
	{
		get
		{
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.ctv ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.ctw ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject, value);
		}
	}

public unsafe double RadIncrement
	{
		get
		{
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.ctt ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.ctu ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject, value);
		}
	}

public unsafe int BoringOut
	{
		get
		{
			// Passed to and from native code as a plain int, with no range check in this wrapper.
			int val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.ctr ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cts ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject, value);
		}
	}

/// <summary>
/// This property is write-only. The managed enum is cast by numeric value to the native
/// eContourTypes, so both enums must keep the same numbering.
/// </summary>
public unsafe Autodesk.AdvanceSteel.CADAccess.FilerObject.eContourTypes ContourType
	{
		
		set
		{
			if (m_pFilerObject != null)
				Module1.ctk ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject, (ASObjectsAPI.FilerObject.eContourTypes)value);
		}
	}

public unsafe Beam.eEnd End
	{
		get
		{
			// The fallback value 3 is cast to Beam.eEnd when no native object exists. Writes cast
			// the managed eEnd to the native one by value.
			int val = 3;
			
			if (this.m_pFilerObject != null)
				val = (int)Module1.cth ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject);
			
			
			return (Beam.eEnd)val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cti ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject, (ASObjectsAPI.Beam.eEnd)value);
		}
	}

public unsafe Autodesk.AdvanceSteel.ConstructionHelper.eZClip ClipType
	{
		get
		{
			// ClipType is read-only here, and a null native pointer yields eZClip value 0. The
			// clip values change through the Add and Del methods below.
			int val = 0;
			
			if (this.m_pFilerObject != null)
				val = (int)Module1.ctj ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject);
			
			
			return (Autodesk.AdvanceSteel.ConstructionHelper.eZClip)val;
		}
	}

/// <summary>
/// Upper and lower clips each have an add, a delete and a get call. All six do nothing when the
/// native pointer is null, and in that case the getters return 0.
/// </summary>
public unsafe void AddUpperClip (double val)
	{
		if (this.m_pFilerObject != null)
			Module1.cte ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject, val);
		
	}

public unsafe void DelUpperClip ()
	{
		if (this.m_pFilerObject != null)
			Module1.ctd ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject);
		
	}

public unsafe double GetUpperClip ()
	{
		double val = 0;
		
		if (this.m_pFilerObject != null)
			val = Module1.ctc ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject);
		
		
		return val;
	}

public unsafe void AddLowerClip (double val)
	{
		if (this.m_pFilerObject != null)
			Module1.ctb ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject, val);
		
	}

public unsafe void DelLowerClip ()
	{
		if (this.m_pFilerObject != null)
			Module1.cta ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject);
		
	}

public unsafe double GetLowerClip ()
	{
		double val = 0;
		
		if (this.m_pFilerObject != null)
			val = Module1.csz ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject);
		
		
		return val;
	}

/// <summary>
/// The count comes back as Int16 and is 0 when the native pointer is null.
/// </summary>
public unsafe Int16 GetNumberOfEcs ()
	{
		Int16 val = 0;
		
		if (this.m_pFilerObject != null)
			val = Module1.css ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject);
		
		
		return val;
	}

/// <summary>
/// MarshalAs U1 passes the bool as one byte. Nothing is sent if the native pointer is null.
/// </summary>
public unsafe void SetUseGap ([MarshalAs(UnmanagedType.U1)] bool bUseGap)
	{
		if (this.m_pFilerObject != null)
			Module1.csy ((ASObjectsAPI.BeamMultiContourNotch*)m_pFilerObject, bUseGap);
		
	}

/// <summary>
/// Calling the type-specific visit method lets the visitor handle this concrete type rather than a
/// FeatureObject.
/// </summary>
public override void Accept (Autodesk.AdvanceSteel.Modelling.IVisitor visitor)
	{
		visitor.visit_BeamMultiContourNotch (this);
	}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// This class has no cleanup of its own. Disposing reaches base.Dispose(true) through
			// the finally block; otherwise only base.Dispose(false) runs.
			if (disposing)
				try
		    {
		        return;
		    }
		    finally
		    {
		        base.Dispose(true);
		    }
			base.Dispose(false);
			
		}
}
}

/*
 * Base wrapper for native beam notches. It exposes the reference length and depth, the corner type
 * with its radius, and a read-only end and side. Each value is read or written through a Module1
 * call on m_pFilerObject, but only when that pointer is set. BeamNotchEx and BeamNotch2Ortho
 * derive from it, so its IsKindOf answers for them when their own codes do not match.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Autodesk.AdvanceSteel.Modelling
{
	public class BeamNotch : Autodesk.AdvanceSteel.ConstructionTypes.FeatureObject
    {
		public override Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType Type()
            { 
			return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBeamNotch; 
			}
            
      [return: MarshalAs(UnmanagedType.U1)]
            public override bool IsKindOf (Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType objType)
		{
			if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBeamNotch)
				return true;
			return base.IsKindOf (objType);
		}

/// <summary>
/// Clip and Round are aliases that share the values of kStraight (0) and kRound (1), so comparisons
/// treat each pair as equal.
/// </summary>
public enum eBeamNotchCornerType
    { 	
	kStraight	=	0,
	kRound	=	1,
	kBoringOut	=	2,
	Clip = kStraight,
	Round = kRound 
    }

public unsafe Beam GetBeam ()
	{
		Beam beam = null;
		
		// GetBeam maps the native owner pointer to its managed wrapper. It returns null with no
		// native object, and the explicit cast throws InvalidCastException if the wrapper is not a
		// Beam.
		if (this.m_pFilerObject != null)
			beam = (Beam)Autodesk.AdvanceSteel.CADAccess.FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)Module1.cuy ((ASObjectsAPI.BeamNotch*)m_pFilerObject));
		
		
		return beam;
	}

public unsafe double ReferenceLength
	{
		get
		{
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.cux ((ASObjectsAPI.BeamNotch*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cuw ((ASObjectsAPI.BeamNotch*)m_pFilerObject, value);
		}
	}

public unsafe double ReferenceDepth
	{
		get
		{
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.cuv ((ASObjectsAPI.BeamNotch*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cuu ((ASObjectsAPI.BeamNotch*)m_pFilerObject, value);
		}
	}

public unsafe BeamNotch.eBeamNotchCornerType CornerType
	{
		get
		{
			// Corner type and radius are read-only and change together only through SetCorner.
			// With no native object they read as value 0 (kStraight) and 0.0.
			int val = 0;
			
			if (this.m_pFilerObject != null)
				val = (int)Module1.cut ((ASObjectsAPI.BeamNotch*)m_pFilerObject);
			
			
			return (BeamNotch.eBeamNotchCornerType)val;
		}
	}

public unsafe double CornerRadius
	{
		get
		{
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.cus ((ASObjectsAPI.BeamNotch*)m_pFilerObject);
			
			
			return val;
		}
	}

public unsafe void SetCorner (BeamNotch.eBeamNotchCornerType type, double radius)
	{
		// The managed enum is cast by numeric value to the native one; for example, kBoringOut
		// reaches native code as 2.
		if (this.m_pFilerObject != null)
			Module1.cur ((ASObjectsAPI.BeamNotch*)m_pFilerObject, (ASObjectsAPI.BeamNotch.eBeamNotchCornerType)type, radius);
		
	}

public unsafe Beam.eEnd End
	{
		get
		{
			// The fallback here is 1, not the 3 that BeamShortening and BeamMultiContourNotch use,
			// and End has no setter in this class.
			int val = 1;
			
			if (this.m_pFilerObject != null)
				val = (int)Module1.cup ((ASObjectsAPI.BeamNotch*)m_pFilerObject);
			
			
			return (Beam.eEnd)val;
		}
	}

public unsafe Beam.eSide Side
	{
		get
		{
			// Side also falls back to 1 and is read-only.
			int val = 1;
			
			if (this.m_pFilerObject != null)
				val = (int)Module1.cun ((ASObjectsAPI.BeamNotch*)m_pFilerObject);
			
			
			return (Beam.eSide)val;
		}
	}

/// <summary>
/// This constructor passes no native pointer to the base constructor.
/// </summary>
internal BeamNotch ()
	{
		
	}

internal unsafe BeamNotch (ASObjectsAPI.FilerObject* pTrueObj) : base (pTrueObj)
	{
		
	}

public override void Accept (Autodesk.AdvanceSteel.Modelling.IVisitor visitor)
	{
		visitor.visit_BeamNotch (this);
	}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// No extra cleanup is needed: disposing reaches base.Dispose(true) through the finally
			// block; otherwise base.Dispose(false) runs.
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

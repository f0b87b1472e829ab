/*
 * Wraps a native beam shortening feature, using the same null-guarded forwarding as the notch
 * wrappers. Each accessor calls a Module1 function on m_pFilerObject when it is set, and otherwise
 * returns a default or skips the write. Offsets and angles pass through as doubles, and
 * CutStraight and CutStraightType as ints. End is a Beam.eEnd mapped by value to the native enum.
 * GetBeam resolves the owning Beam wrapper through FilerObject.GetFilerObject.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Autodesk.AdvanceSteel.Modelling
{
	public partial class BeamShortening : Autodesk.AdvanceSteel.ConstructionTypes.FeatureObject
    {
		public override Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType Type()
            { 
			return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBeamShortening; 
			}
            
      [return: MarshalAs(UnmanagedType.U1)]
            public override bool IsKindOf (Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType objType)
		{
			if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBeamShortening)
				return true;
			return base.IsKindOf (objType);
		}

internal unsafe BeamShortening (ASObjectsAPI.FilerObject* pTrueObj) : base (pTrueObj)
	{
		
	}

public unsafe Beam GetBeam ()
	{
		Beam beam = null;
		
		// GetBeam returns null without a native object. Otherwise the explicit Beam cast throws
		// InvalidCastException if the mapped wrapper is not a Beam.
		if (this.m_pFilerObject != null)
			beam = (Beam)Autodesk.AdvanceSteel.CADAccess.FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)Module1.cwd ((ASObjectsAPI.BeamShortening*)m_pFilerObject));
		
		
		return beam;
	}

public unsafe double InsLength
	{
		get
		{
			// This getter returns 0 and the setter does nothing when the native pointer is null.
			// The offset and angle properties below follow the same rule.
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.cwb ((ASObjectsAPI.BeamShortening*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cwc ((ASObjectsAPI.BeamShortening*)m_pFilerObject, value);
		}
	}

public unsafe double CutStraightOffset
	{
		get
		{
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.cvz ((ASObjectsAPI.BeamShortening*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cwa ((ASObjectsAPI.BeamShortening*)m_pFilerObject, value);
		}
	}

public unsafe double CutStraightRelativeOffset
	{
		get
		{
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.cvx ((ASObjectsAPI.BeamShortening*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cvy ((ASObjectsAPI.BeamShortening*)m_pFilerObject, value);
		}
	}

public unsafe int CutStraight
	{
		get
		{
			int val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.cvp ((ASObjectsAPI.BeamShortening*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			// The native side takes a bool. Any nonzero int, for example 5 or -1, is sent as true
			// and 0 as false, while the getter returns whatever int the native call gives.
			if (m_pFilerObject != null)
				Module1.cvq ((ASObjectsAPI.BeamShortening*)m_pFilerObject, value != 0);
		}
	}

public unsafe int CutStraightType
	{
		get
		{
			int val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.cvn ((ASObjectsAPI.BeamShortening*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			// Any int is forwarded unchecked to native code.
			if (m_pFilerObject != null)
				Module1.cvo ((ASObjectsAPI.BeamShortening*)m_pFilerObject, value);
		}
	}

public unsafe Beam.eEnd End
	{
		get
		{
			// The fallback value 3 is cast to Beam.eEnd when no native object exists. The setter
			// casts the managed eEnd to the native enum by numeric value.
			int val = 3;
			
			if (this.m_pFilerObject != null)
				val = (int)Module1.cvr ((ASObjectsAPI.BeamShortening*)m_pFilerObject);
			
			
			return (Beam.eEnd)val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cvs ((ASObjectsAPI.BeamShortening*)m_pFilerObject, (ASObjectsAPI.Beam.eEnd)value);
		}
	}

public unsafe double AngleOnY
	{
		get
		{
			// Angles pass through unconverted; this wrapper applies no unit or range change.
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.cvv ((ASObjectsAPI.BeamShortening*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cvw ((ASObjectsAPI.BeamShortening*)m_pFilerObject, value);
		}
	}

public unsafe double AngleOnZ
	{
		get
		{
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.cvt ((ASObjectsAPI.BeamShortening*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cvu ((ASObjectsAPI.BeamShortening*)m_pFilerObject, value);
		}
	}

public unsafe Int16 GetNumberOfEcs ()
	{
		Int16 val = 0;
		
		// The count comes back as Int16 and is 0 when the native pointer is null.
		if (this.m_pFilerObject != null)
			val = Module1.cvm ((ASObjectsAPI.BeamShortening*)m_pFilerObject);
		
		
		return val;
	}

public override void Accept (Autodesk.AdvanceSteel.Modelling.IVisitor visitor)
	{
		visitor.visit_BeamShortening (this);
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

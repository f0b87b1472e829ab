/*
 * Extends the notch wrapper with rotation data: an X angle, an XRotation mode, a Z angle and an
 * axis angle. Each is forwarded to a Module1 function on m_pFilerObject when that pointer is set.
 * Everything else, including the corner and GetBeam, comes from BeamNotch.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Autodesk.AdvanceSteel.Modelling
{
	public partial class BeamNotchEx : BeamNotch
    {
		public override Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType Type()
            { 
			return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBeamNotchEx; 
			}
            
      [return: MarshalAs(UnmanagedType.U1)]
            public override bool IsKindOf (Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType objType)
		{
			if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBeamNotchEx)
				return true;
			return base.IsKindOf (objType);
		}

/// <summary>
/// RotateXZ equals kAroundNotch (0), and RotateZX and kCCW both equal kAroundBeam (1), so a value
/// read back as 1 matches all three names.
/// </summary>
public enum eXRotation
    { 	
	kAroundNotch	=	0,
	kAroundBeam	=	1,
	RotateXZ = kAroundNotch,
	RotateZX = kAroundBeam,
	kCCW = kAroundBeam 
    }

internal unsafe BeamNotchEx (ASObjectsAPI.FilerObject* pTrueObj) : base (pTrueObj)
	{
		
	}

public unsafe double XAngle
	{
		get
		{
			// The angle getters return 0 and the setters do nothing when the native pointer is
			// null.
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.cvh ((ASObjectsAPI.BeamNotchEx*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cvg ((ASObjectsAPI.BeamNotchEx*)m_pFilerObject, value);
		}
	}

public unsafe BeamNotchEx.eXRotation XRotation
	{
		get
		{
			// XRotation is cast by numeric value in both directions, so the managed and native
			// enums must keep the same numbering.
			int val = 0;
			
			if (this.m_pFilerObject != null)
				val = (int)Module1.cvf ((ASObjectsAPI.BeamNotchEx*)m_pFilerObject);
			
			
			return (BeamNotchEx.eXRotation)val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cve ((ASObjectsAPI.BeamNotchEx*)m_pFilerObject, (ASObjectsAPI.BeamNotchEx.eXRotation)value);
		}
	}

public unsafe double ZAngle
	{
		get
		{
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.cvd ((ASObjectsAPI.BeamNotchEx*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cvc ((ASObjectsAPI.BeamNotchEx*)m_pFilerObject, value);
		}
	}

public unsafe double AxisAngle
	{
		get
		{
			double val = 0;
			
			if (this.m_pFilerObject != null)
				val = Module1.cvb ((ASObjectsAPI.BeamNotchEx*)m_pFilerObject);
			
			
			return val;
		}
		set
		{
			if (m_pFilerObject != null)
				Module1.cva ((ASObjectsAPI.BeamNotchEx*)m_pFilerObject, value);
		}
	}

public override void Accept (Autodesk.AdvanceSteel.Modelling.IVisitor visitor)
	{
		// Dispatches to visit_BeamNotchEx instead of the inherited visit_BeamNotch.
		visitor.visit_BeamNotchEx (this);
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

/*
 * Gives BeamNotch a distinct type code and visitor entry for this notch variant. All notch data
 * access, such as the reference sizes, the corner and GetBeam, is inherited unchanged.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Autodesk.AdvanceSteel.Modelling
{
	public class BeamNotch2Ortho : BeamNotch
    {
		public override Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType Type()
            { 
			return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBeamNotch2Ortho; 
			}
            
      [return: MarshalAs(UnmanagedType.U1)]
            public override bool IsKindOf (Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType objType)
		{
			// Example: IsKindOf(kBeamNotch) does not match here, so it falls to
			// BeamNotch.IsKindOf, which returns true.
			if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kBeamNotch2Ortho)
				return true;
			return base.IsKindOf (objType);
		}

internal unsafe BeamNotch2Ortho (ASObjectsAPI.FilerObject* pTrueObj) : base (pTrueObj)
	{
		
	}

public override void Accept (Autodesk.AdvanceSteel.Modelling.IVisitor visitor)
	{
		// Overriding keeps visitors from receiving this object through the inherited
		// visit_BeamNotch.
		visitor.visit_BeamNotch2Ortho (this);
	}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// As in BeamNotch, no extra cleanup is needed; the finally block still calls
			// base.Dispose(true) when disposing.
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

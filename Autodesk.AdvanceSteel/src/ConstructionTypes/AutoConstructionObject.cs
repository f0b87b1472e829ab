/*
 * Wraps a native auto construction object. It reports its own type code, and it answers type
 * queries by checking that code before asking PassiveConstructionObject. It routes visitors to
 * visit_AutoConstructionObject and runs an empty disposal hook before handing cleanup to the base
 * class.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
	public class AutoConstructionObject : Autodesk.AdvanceSteel.ConstructionTypes.PassiveConstructionObject
    {
		public override Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType Type()
            { 
			return Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kAutoConstructionObject; 
			}
            
      [return: MarshalAs(UnmanagedType.U1)]
            public override bool IsKindOf (Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType objType)
		{
			// Only this class's own code is matched here, and anything else is passed to the base,
			// so a query for any ancestor type still succeeds up the chain.
			if (objType == Autodesk.AdvanceSteel.CADAccess.FilerObject.eObjectType.kAutoConstructionObject)
				return true;
			return base.IsKindOf (objType);
		}

/// <summary>
/// Both constructors only forward to the base; they are protected, so only derived wrappers can
/// create instances.
/// </summary>
protected unsafe AutoConstructionObject (ASObjectsAPI.FilerObject* pTrueObject) : base (pTrueObject)
	{
		
	}

protected AutoConstructionObject ()
	{
		
	}

		private void OnDisposing() {}
        

public override void Accept (Autodesk.AdvanceSteel.Modelling.IVisitor visitor)
	{
		visitor.visit_AutoConstructionObject (this);
	}

[HandleProcessCorruptedStateExceptions]
protected override void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// When disposing, the finally block makes base.Dispose(true) run even though the try
			// returns, and also if OnDisposing throws. The return skips base.Dispose(false), so
			// each path makes exactly one base call.
			if (disposing)
				try
		    {
		        OnDisposing();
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

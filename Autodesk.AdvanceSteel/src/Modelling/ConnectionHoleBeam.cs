using System;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.CADAccess;

namespace Autodesk.AdvanceSteel.Modelling
{
  /// <summary>
  /// Initializes a new beam connection hole object.
  /// The ConnectionHoleBeam is an object that defines the properties of holes drilled on a particular beam.
  /// </summary>
  public partial class ConnectionHoleBeam : ConnectionHoleFeature
  {
    #region general virtual methods
    /// <summary>
    /// Wraps a hole set on a beam. It exposes the chosen beam end and the owning beam.
    /// </summary>
    public override FilerObject.eObjectType Type()
    {
      return FilerObject.eObjectType.kConnectionHoleBeam;
    }

    public override bool IsKindOf(FilerObject.eObjectType objType)
    {
      if (objType == FilerObject.eObjectType.kConnectionHoleBeam)
        return true;
      return base.IsKindOf(objType);
    }

    internal unsafe ConnectionHoleBeam(ASObjectsAPI.FilerObject* pNative) : base(pNative)
    {
    }

    /// <summary>
    /// Deletes this ConnectionHoleBeam.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        try
        {
        }
        finally
        {
          base.Dispose(true);
        }

        return;
      }
      base.Dispose(false);
      return;
    }
    #endregion

    #region general methods
    /// <summary>
    /// Returns a value with the chosen beam end for the hole.
    /// </summary>
    public Beam.eEnd GetEnd()
    {
      // When there is no native object, 3 is cast to Beam.eEnd as the default.
      int ret = 3;
      unsafe
      {
        ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
        if (pTrueObj != null)
          ret = (int)ASObjectsAPI.CADAccess.ConnectionHoleBeam_GetEnd((ASObjectsAPI.ConnectionHoleBeam*)pTrueObj);
      }
      // A native value outside the enum is still cast, so the result may not be a named member.
      return (Beam.eEnd)ret;
    }

    /// <summary>
    /// Returns the family or the main beam to which the hole belongs.
    /// </summary>
    public Beam GetBeam()
    {
      unsafe
      {
        ASObjectsAPI.FilerObject* pTrueObj = m_pFilerObject;
        // The cast to Beam throws if GetFilerObject returns a non-Beam wrapper. It does not return
        // null in that case.
        if (pTrueObj != null)
          return (Beam)FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)ASObjectsAPI.CADAccess.ConnectionHoleBeam_GetBeam((ASObjectsAPI.ConnectionHoleBeam*)pTrueObj));
        return null;
      }
    }

    public override void Accept(IVisitor visitor)
    {
      visitor.visit_ConnectionHoleBeam(this);
    }
    #endregion
  }
}

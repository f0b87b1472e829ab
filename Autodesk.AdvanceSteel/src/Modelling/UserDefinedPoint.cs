using System;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.CADLink;
using Autodesk.AdvanceSteel.CADAccess;

using static Autodesk.AdvanceSteel.CADAccess.FilerObject;
 
namespace Autodesk.AdvanceSteel.Modelling
{
  /// <summary>
  /// A point placed by the user, modelled as an active construction element. It adds only type
  /// identity, visitor dispatch and disposal.
  /// </summary>
  public class UserDefinedPoint : Autodesk.AdvanceSteel.ConstructionTypes.ActiveConstructionElement
  {
    /// <summary>
    /// AutoCAD entity custom type
    /// </summary>
    public override eObjectType Type()
    {
      return eObjectType.kUserDefinedPoint;
    }

    /// <summary>
    /// IsKindOf type check
    /// </summary>
    public override bool IsKindOf(eObjectType objType)
    {
      // Matches kUserDefinedPoint first, then defers to ActiveConstructionElement.
      if (objType == eObjectType.kUserDefinedPoint)
        return true;
      return base.IsKindOf(objType);
    }

    internal unsafe UserDefinedPoint(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj) { }

    internal UserDefinedPoint() { }

    private unsafe void DisposeMembers()
    {}

    /// <summary>
    /// Allows the implementation of the Visitor software design pattern.
    /// </summary>
    /// <param name="visitor">Visitor object.</param>
    public override void Accept(IVisitor visitor)
    {
      // Double dispatch to the visitor's handler for user-defined points.
      visitor.visit_UserDefinedPoint(this);
    }

    #region IDispose Members

    /// <summary>
    /// DisposableObject overridden method.
    /// </summary>
    protected override void Dispose(bool disposing)
    {

      // Members are released before the base frees the native object, and finally guarantees the
      // base call.
      if (disposing)
      {
          try
          {
              DisposeMembers();

          }
          finally
          {
              base.Dispose(true);
          }

      }
      else
      {
          base.Dispose(false);
      }
    }

    #endregion

  }
}

#region Usings
using System;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink;
using Autodesk.AdvanceSteel.CADLink.Database;

using static Autodesk.AdvanceSteel.CADAccess.FilerObject;
#endregion //Usings

namespace Autodesk.AdvanceSteel.Modelling
{
  /// <summary>
  /// Straight weld line. It adds nothing to WeldPattern beyond the type identity, visitor dispatch
  /// and disposal.
  /// </summary>
  public class WeldLine : WeldPattern
  {
    /// <summary>
    /// AutoCAD entity custom type
    /// </summary>
    public override eObjectType Type()
    {
      // The type value is kWeldStraight, not a WeldLine name; dispatch code compares against this
      // value.
      return eObjectType.kWeldStraight;
    }

    /// <summary>
    /// IsKindOf type check
    /// </summary>
    public override bool IsKindOf(eObjectType objType)
    {
      if (objType == eObjectType.kWeldStraight)
        return true;
      return base.IsKindOf(objType);
    }

    internal unsafe WeldLine(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj) { }

    internal WeldLine() { }

    private unsafe void DisposeMembers()
    {}

    /// <summary>
    /// Allows the implementation of the Visitor software design pattern.
    /// </summary>
    /// <param name="visitor">Visitor object.</param>
    public override void Accept(IVisitor visitor)
    {
      // Visitors are called through visit_WeldLine, not through a weld pattern handler.
      visitor.visit_WeldLine(this);
    }

    #region IDispose Members

    /// <summary>
    /// DisposableObject overridden method.
    /// </summary>
    protected override void Dispose(bool disposing)
    {

      // Same ordered disposal: members, then the base inside finally.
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

#region Usings
using System;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink;

using static Autodesk.AdvanceSteel.CADAccess.FilerObject;

#endregion //Usings

namespace Autodesk.AdvanceSteel.Modelling
{
  /// <summary>
  /// Slab adds no properties of its own; it only fixes the type identity, visitor dispatch and
  /// disposal on top of PlateBase.
  /// </summary>
  public class Slab : PlateBase
  {
    #region Overrides PlateBase

    /// <summary>
    /// Returns object type of this Slab.
    /// </summary>
    /// <returns>Returns eObjectType.kSlab</returns>
    public override eObjectType Type()
    {
      return eObjectType.kSlab;
    }

    /// <summary>
    /// Determines whether Slab is a specified type or not.
    /// </summary>
    /// <param name="objType">The type to compare</param>
    /// <returns>True if objType is equal eObjectType.kSlab</returns>
    public override bool IsKindOf(eObjectType objType)
    {
      // Type checks for a slab first match kSlab, then defer to PlateBase.
      if (objType == eObjectType.kSlab)
        return true;
      return base.IsKindOf(objType);
    }
    /// <summary>
    /// Normal constructor
    /// </summary>
    internal unsafe Slab(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj) { }

    /// <summary>
    /// Default constructor
    /// </summary>
    internal Slab() { }


    #endregion

    #region IDispose Members

    private unsafe void DisposeMembers() {}

    /// <summary>
    /// Allows the implementation of the Visitor software design pattern.
    /// </summary>
    /// <param name="visitor">Visitor object.</param>
    public override void Accept(IVisitor visitor)
    {
      // The visitor sees a Slab and not a generic PlateBase.
      visitor.visit_Slab(this);
    }
    /// <summary>
    /// The dispose method.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // Cleanup of members runs before the base releases the native object.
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

    #endregion // IDispose Members

  }
}

#region Usings
using System;
using System.Linq;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink;
using System.Runtime.InteropServices;
using static Autodesk.AdvanceSteel.CADAccess.FilerObject;
#endregion //Usings

namespace Autodesk.AdvanceSteel.Modelling
{
  public partial class Wall : PlateBase
  {
    #region Overrides PlateBase

    /// <summary>
    /// Returns object type of this Wall.
    /// </summary>
    /// <returns>Returns eObjectType.kWall</returns>
    public override eObjectType Type()
    {
      // Type identity used by IsKindOf and the model dispatch.
      return  eObjectType.kWall;
    }

    /// <summary>
    /// Determines whether Wall is a specified type or not.
    /// </summary>
    /// <param name="objType">The type to compare</param>
    /// <returns>True if objType is equal eObjectType.kWall</returns>
    public override bool IsKindOf(eObjectType objType)
    {
      if (objType == eObjectType.kWall)
        return true;
      return base.IsKindOf(objType);
    }

    /// <summary>
    /// Normal constructor
    /// </summary>
    internal unsafe Wall(ASObjectsAPI.FilerObject* pTrueObj) : base(pTrueObj) { }

    /// <summary>
    /// Default constructor
    /// </summary>
    internal Wall() { }

    private unsafe void DisposeMembers()
    {}

    #endregion
    #region Methods

    /// <summary>
    /// Gets the end points of linear wall.
    /// end points of arc wall can be obtained from base class
    /// </summary>
    public void GetLinearEnds(out Point3d ptStart, out Point3d ptEnd)
    {
      // Passes false, so the wall is not turned to get vertical ending faces.
      GetLinearEnds(out ptStart, out ptEnd, false);
    }

    /// <summary>
    /// Sets the end points of linear wall
    /// end points of given type of the arc wall can be obtained from base class
    /// </summary>
    public void SetLinearEnds(Point3d ptStart, Point3d ptEnd)
    {
      // The two-argument form never turns the wall; call the three-argument overload with true for
      // that.
      SetLinearEnds(ptStart, ptEnd, false);
    }

    /// <summary>
    /// Sets the ending points of linear wall, the ending faces of other types of wall can be set from base class
    /// </summary>
    /// <param name="ptStart">Start point</param>
    /// <param name="ptEnd">End point</param>
    /// <param name="bSetVerticalEnds">When true, the wall will be automatically turned if it has no vertical ending faces</param>
    public unsafe void SetLinearEnds(Point3d ptStart, Point3d ptEnd, bool bSetVerticalEnds)
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      if (pFilerObj != null)
        Module1.epo((ASObjectsAPI.Wall*)pFilerObj,
            (AstGeomPoint3d*)ptStart.Native,
            (AstGeomPoint3d*)ptEnd.Native,
            bSetVerticalEnds);
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the height of the wall, this is wall's graphical height which corresponds to the actual boundary of wall
    /// It does not necessarily corresponds to the designed height, that is the final floor distance of the wall if there is a ceiling defined.
    /// </summary>
    public unsafe double Height
    {
      // The graphical height of the boundary, which may differ from the designed floor-to-ceiling
      // height.
      get 
      {
        ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
        double height = 0;
        if (pFilerObj != null)
          height = Module1.epn((ASObjectsAPI.Wall*)pFilerObj);
        return height;
      }
    }

    /// <summary>
    /// Sets the height of the wall
    /// </summary>
    public unsafe void SetHeight(double dHeight, [MarshalAs(UnmanagedType.U1)] bool bIgnoreRaster)
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      if (pFilerObj != null)
        Module1.epm((ASObjectsAPI.Wall*)pFilerObj, dHeight, bIgnoreRaster);
    }

    /// <summary>
    /// Determines whether this wall is a free wall
    /// </summary>
    /// <returns>True if this is a free wall</returns>
    public unsafe bool IsFree()
    {
      ASObjectsAPI.FilerObject* pFilerObj = m_pFilerObject;
      // A detached wrapper reports false, the same as a wall that is not free.
      bool bIsFree = false;
      if (pFilerObj != null)
        bIsFree = Module1.epl((ASObjectsAPI.Wall*)pFilerObj);
      return bIsFree;
    }
    #endregion

    #region IDispose Members

    /// <summary>
    /// Allows the implementation of the Visitor software design pattern.
    /// </summary>
    /// <param name="visitor">Visitor object.</param>
    public override void Accept(IVisitor visitor)
    {
      visitor.visit_Wall(this);
    }

    /// <summary>
    /// DisposableObject overridden method.
    /// </summary>
    protected override void Dispose(bool disposing)
    {

      // Members are released before the base, and the base release is guaranteed by finally.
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

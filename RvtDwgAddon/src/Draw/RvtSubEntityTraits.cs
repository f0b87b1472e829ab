using System;
 
#if WINDOWS_NT
using GXAPI = Autodesk.AutoCAD.GraphicsInterface;
using DB = Autodesk.AutoCAD.DatabaseServices;
using EC = Autodesk.AutoCAD.Colors;
#else
using GXAPI = Teigha.GraphicsInterface;
using DB = Teigha.DatabaseServices;
using EC = Teigha.Colors;
#endif

namespace RvtDwgAddon.Draw
{
  class RvtSubEntityTraits : GXAPI.SubEntityTraits
  {
    #region local variables
    short _color;
    int _drawFlags;
    GXAPI.Fill _fill;
    GXAPI.FillType _fillType = GXAPI.FillType.FillNever;
    DB.ObjectId _layer;
    DB.ObjectId _lineType;
    double _lineTypeScale = 1.0;
    DB.LineWeight _lineWeight = DB.LineWeight.ByLayer;
    DB.ObjectId _material;
    GXAPI.Mapper _mapper;
    DB.PlotStyleDescriptor _plotStyleDescriptor;
    bool _sectionable = true;
    bool _selectionOnlyGeometry;
    GXAPI.ShadowFlags _shadowFlags = GXAPI.ShadowFlags.ShadowsIgnore;
    double _thickness = 1.0;
    EC.Transparency _transparency;
    EC.EntityColor _trueColor;
    DB.ObjectId _visualStyle;
    #endregion

    public override short Color
    {
      set
      {
        _color = value;
      }
      get
      {
        return _color;
      }
    }
    public override int DrawFlags
    {
      set
      {
        _drawFlags = value;
      }
      get
      {
        return _drawFlags;
      }
    }
    public override GXAPI.Fill Fill
    {
      set
      {
        _fill = value;
      }
      get
      {
        return _fill;
      }
    }
    public override GXAPI.FillType FillType
    {
      set
      {
        _fillType = value;
      }
      get
      {
        return _fillType;
      }
    }
    public override DB.ObjectId Layer
    {
      set
      {
        _layer = value;
      }
      get
      {
        return _layer;
      }
    }
    public override DB.ObjectId LineType
    {
      set
      {
        _lineType = value;
      }
      get
      {
        return _lineType;
      }
    }
    public override double LineTypeScale
    {
      set
      {
        _lineTypeScale = value;
      }
      get
      {
        return _lineTypeScale;
      }
    }
    public override DB.LineWeight LineWeight
    {
      set
      {
        _lineWeight = value;
      }
      get
      {
        return _lineWeight;
      }
    }
    public override GXAPI.Mapper Mapper
    {
      set
      {
        _mapper = value;
      }
      get
      {
        return _mapper;
      }
    }
    public override DB.ObjectId Material
    {
      set
      {
        _material = value;
      }
      get
      {
        return _material;
      }
    }
    public override DB.PlotStyleDescriptor PlotStyleDescriptor
    {
      set
      {
        _plotStyleDescriptor = value;
      }
      get
      {
        return _plotStyleDescriptor;
      }
    }
    public override bool Sectionable
    {
      set
      {
        _sectionable = value;
      }
      get
      {
        return _sectionable;
      }
    }
    public override bool SelectionOnlyGeometry
    {
      set
      {
        _selectionOnlyGeometry = value;
      }
      get
      {
        return _selectionOnlyGeometry;
      }
    }
    public override GXAPI.ShadowFlags ShadowFlags
    {
      set
      {
        _shadowFlags = value;
      }
      get
      {
        return _shadowFlags;
      }
    }
    public override double Thickness
    {
      set
      {
        _thickness = value;
      }
      get
      {
        return _thickness;
      }
    }
    public override void SetSelectionMarker(IntPtr markerId)
    {

    }
    public override EC.Transparency Transparency
    {
      set
      {
        _transparency = value;
      }
      get
      {
        return _transparency;
      }
    }
    public override EC.EntityColor TrueColor
    {
      set
      {
        _trueColor = value;
      }
      get
      {
        return _trueColor;
      }
    }
    public override DB.ObjectId VisualStyle
    {
      set
      {
        _visualStyle = value;
      }
      get
      {
        return _visualStyle;
      }
    }
  };
}

#if WINDOWS_NT
using GXAPI = Autodesk.AutoCAD.GraphicsInterface;
using DB = Autodesk.AutoCAD.DatabaseServices;
#else
using GXAPI = Teigha.GraphicsInterface;
using DB = Teigha.DatabaseServices;
#endif

namespace RvtDwgAddon.Draw
{
  class RvtContext : GXAPI.Context
  {
    DB.Database _db = null;
    public RvtContext(DB.Database db) : base()
    {
      _db = db;
    }
    public override DB.Database Database
    {
      get
      {
        return _db;
      }
    }
    public override bool IsBoundaryClipping
    {
      get
      {
        return false;
      }
    }
    public override bool IsPlotGeneration
    {
      get
      {
        return false;
      }
    }
    public override bool IsPostScriptOut
    {
      get
      {
        return false;
      }
    }
  }
}

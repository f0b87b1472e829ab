/*
 * Pairs a header name, empty by default, with a new Filer that receives a version and named items.
 */
using Autodesk.AdvanceSteel.ConstructionTypes;

namespace RvtDwgAddon
{
  internal class SteelConnectionParameters
  {
    internal SteelConnectionParameters()
    {
      HeaderName = string.Empty;
      Filer = new Filer();
    }

    internal string HeaderName { get; set; }
    internal IFiler Filer { get; set; }
  }
}

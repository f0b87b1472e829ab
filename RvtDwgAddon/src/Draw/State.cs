/*
 * Two states: about to start a new loop, or inside one.
 */
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;

namespace RvtDwgAddon.Draw
{
  enum State
  {
    kStartNewLoop,
    kInLoop
  }
}

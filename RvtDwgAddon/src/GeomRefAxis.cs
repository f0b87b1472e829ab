/*
 * Ten reference positions: a three-by-three grid plus the contour center.
 */
namespace RvtDwgAddon
{
  enum GeomRefAxis
  {
    eTopLeft,
    eTop,
    eTopRight,
    eMidLeft,
    eCenter,
    eMidRight,
    eBottomLeft,
    eBottom,
    eBottomRight,
    eContourCenter
  }
}

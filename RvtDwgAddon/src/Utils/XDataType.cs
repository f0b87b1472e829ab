/*
 * Enumerates two XDataType values, GraphicalData then SubelementsIds, numbered 0 and 1 by C#
 * default enum numbering.
 */
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;

using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace RvtDwgAddon.Utils
{
   enum XDataType
   {
      GraphicalData,
      SubelementsIds,
   }
}

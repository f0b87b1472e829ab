/*
 * Holds one node's origin, end flags, integer drivers and result rows grouped by integer key, and
 * turns one result row into an Effort holding force and moment vectors.
 */
using System;
using System.Collections.Generic;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.StructuralAnalysis;
using Autodesk.AdvanceSteel.Geometry;

namespace RvtDwgAddon
{
  class NodeData
  {
    internal NodeData()
    {
      Origin = Point3d.kOrigin;
      NodeEnd = new List<bool>();
      Drivers = new List<int>();
      Results = new Dictionary<int, List<object[]>>();
    }

    internal Point3d Origin { get; set; }
    internal List<bool> NodeEnd { get; set; }
    internal List<int> Drivers { get; set; }
    internal Dictionary<int, List<object[]>> Results { get; set; }

    /// <summary>
    /// Index 0 is the load case name. The end flag picks the odd slots 1 to 11 or the even slots 2
    /// to 12, each divided by 1000, so 5000.0 becomes 5.0. Null or empty input, a row shorter than
    /// 13, or a value not boxed as double returns null.
    /// </summary>
    internal static Effort GetEffort(object[] results, bool isNodeEnd)
    {
      if (null == results || results.Length == 0)
      {
        return null;
      }
      Effort effort = null;
      try
      {
        effort = new Effort();
        effort.LoadCaseName = (string)results[0];
        if (isNodeEnd)
        {
          effort.F = new Vector3d((double)results[1] / 1000, (double)results[3] / 1000, (double)results[5] / 1000);
          effort.M = new Vector3d((double)results[7] / 1000, (double)results[9] / 1000, (double)results[11] / 1000);
        }
        else
        {
          effort.F = new Vector3d((double)results[2] / 1000, (double)results[4] / 1000, (double)results[6] / 1000);
          effort.M = new Vector3d((double)results[8] / 1000, (double)results[10] / 1000, (double)results[12] / 1000);
        }
      }
      catch (Exception)
      {
        effort = null;
      }
      return effort;
    }
  }
}

using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;

namespace Autodesk.AdvanceSteel.Utils
{
    /// <summary>
    /// Simple tools to deal with geometry.
    /// Can be extended by adding additional methods and usings of
    /// different geometry related classes.
    /// </summary>
    public class GeomUtils
    {
    }
}

/*
 * Read-only two-dimensional point exposing X and Y coordinates as doubles.
 */
namespace PE.Model.Common.Interfaces
{
    public interface IPoint2D
    {
        double X { get; }
        double Y { get; }
    }
}

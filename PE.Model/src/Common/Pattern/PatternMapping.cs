/*
 * Data record pairing an anchor layout id with Nx, Ny, a rotation flag and a pattern type.
 */
namespace PE.Model.Common.Pattern
{
    public class PatternMapping
    {
        public int AnchorLayoutId { get; set; }
        public int Nx { get; set; }
        public int Ny { get; set; }
        public bool IsRotated { get; set; }
        public PatternType PatternType { get; set; }
    }
}

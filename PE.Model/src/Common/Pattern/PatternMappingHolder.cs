/*
 * Keeps a list of PatternMapping records that the constructor starts empty; FillLayoutMapping
 * swaps in a fixed table built through CreateMapping, so the list has entries only after that
 * call.
 */
using System.Collections.Generic;

namespace PE.Model.Common.Pattern
{
    public class PatternMappingHolder
    {
        public PatternMappingHolder()
        {
            LayoutMappings = new List<PatternMapping>();
        }

        public List<PatternMapping> LayoutMappings { get; set; }

        public void FillLayoutMapping()
        {
            // Assigns a new list rather than adding, so repeated calls never duplicate entries.
            // Layout ids 8 and 9 differ only in IsRotated, and the Circular entry has Nx and Ny of
            // 0.
            LayoutMappings = new List<PatternMapping>
            {
                CreateMapping(1, 1, 0, PatternType.Rectangular, false),
                CreateMapping(3, 1, 2, PatternType.Rectangular, false),
                CreateMapping(5, 1, 3, PatternType.Rectangular, false),
                CreateMapping(8, 2, 2, PatternType.Rectangular, false),
                CreateMapping(9, 2, 2, PatternType.Rectangular, true),
                CreateMapping(12, 2, 3, PatternType.Rectangular, false),
                CreateMapping(14, 4, 2, PatternType.Rectangular, false),
                CreateMapping(17, 3, 3, PatternType.Rectangular, false),
                CreateMapping(15, 0, 0, PatternType.Circular, false)
            };
        }

        /// <summary>
        /// Arguments run layout id, Nx, Ny, type, rotation; for example (3, 1, 2, Rectangular,
        /// false) gives AnchorLayoutId 3, Nx 1, Ny 2, not rotated.
        /// </summary>
        public PatternMapping CreateMapping(int layoutId, int Nx, int Ny, PatternType type, bool isRotated)
        {
            return new PatternMapping
            {
                AnchorLayoutId = layoutId,
                Nx = Nx,
                Ny = Ny,
                PatternType = type,
                IsRotated = isRotated
            };
        }
    }
}

/*
 * Seismic tension cases numbered 1 to 23 without gaps; None sits at 11, between D3343d (10) and
 * D4353a (12), and zero is Unknown.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum SeismicTensionType
    {
        Unknown = 0,
        B361 = 1,
        B362 = 2,
        B363 = 3,
        D334 = 4,
        D335 = 5,
        D336 = 6,
        D3343a = 7,
        D3343b = 8,
        D3343c = 9,
        D3343d = 10,
        None = 11,
        D4353a = 12,
        D4353b = 13,
        D4353c = 14,
        D4353d = 15,
        t172343a = 16,
        t172343b = 17,
        t172343c = 18,
        t172343d = 19,
        t222343a = 20,
        t222343b = 21,
        t222343c = 22,
        t222343d = 23
    }
}

/*
 * Seismic shear cases; the value 10 is skipped, None is 11, and the later codes run from 12 to 20,
 * with Unknown at zero.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum SeismicShearType
    {
        Unknown = 0,
        B361 = 1,
        B362 = 2,
        B363 = 3,
        D334 = 4,
        D335 = 5,
        D336 = 6,
        D3353a = 7,
        D3353b = 8,
        D3353c = 9,
        None = 11,
        D4363a = 12,
        D4363b = 13,
        D4363c = 14,
        t172353a = 15,
        t172353b = 16,
        t172353c = 17,
        t222353a = 18,
        t222353b = 19,
        t222353c = 20
    }
}

/*
 * Post profile connection kinds, Transverse or Through, with Unknown as the zero default.
 */
namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    public enum HorizontalPostProfileConnectionType
    {
        Unknown = 0,
        Transverse = 1,
        Through = 2
    }
}

/*
 * Source kind of an integrated document; Unknown is the zero default.
 */
namespace PE.Model.Entities.Baseplate.Integration.Enums
{
    public enum DocumentIntegrationType
    {
        Unknown,
        Risa,
        ProfisEngineer
    }
}

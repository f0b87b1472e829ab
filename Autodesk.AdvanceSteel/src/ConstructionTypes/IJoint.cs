namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    /// <summary>
    /// A joint: a construction object built by a rule from its input objects.
    /// </summary>
    public interface IJoint
    {
    }
}

namespace Autodesk.AdvanceSteel.Modelling
{
    /// <summary>
    /// How an object's body is built.
    /// </summary>
    public interface IBodyRecipe
    {
    }
}

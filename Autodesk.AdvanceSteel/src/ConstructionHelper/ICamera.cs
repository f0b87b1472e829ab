namespace Autodesk.AdvanceSteel.ConstructionHelper
{
    /// <summary>
    /// An object that shows a part of the model as a camera does (a camera, a model view).
    /// </summary>
    public interface ICamera
    {
    }

    /// <summary>
    /// Which ends of the view depth are clipped.
    /// </summary>
    public enum eZClip
    {
        kZStart = 1,
        kZEnd = 2,
        kZStartZEnd = 3
    }
}

/*
 * Declares JSONUtils, a public class with no members.
 */
namespace Autodesk.AdvanceSteel.Utils
{
    public class JSONUtils
    {
    }
}

/*
 * Empty common base that lets UpsertAnchors accept any anchor row type.
 */
namespace AstorBase.Model
{
    public class AnchorBase
    {
        public AnchorBase()
        {
        }
    }
}

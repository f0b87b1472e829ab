/*
 * Author row whose two texts start empty rather than null, written by UpsertAnchors into
 * same-named columns of Authors.
 */
namespace AstorBase.Model
{
    public class AnchorAuthors : AnchorBase
    {        
        public AnchorAuthors()
        {
            CompanyText = string.Empty;
            CompanyName = string.Empty;
        }

        public string CompanyText { get; set; }
        public string CompanyName { get; set; }

    }
}

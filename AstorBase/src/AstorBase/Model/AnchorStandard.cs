/*
 * Row of AnchorsStandard; ToAstorBase adds one per distinct family name, with that name as both
 * Key and RunName.
 */
namespace AstorBase.Model
{
    public class AnchorStandard : AnchorBase
    {
        public AnchorStandard()
        {
            Key = string.Empty;
            RunName = string.Empty;
            OwnerText = string.Empty;
        }

        public string Key { get; set; }
        public string RunName { get; set; }

        public string OwnerText { get; set; }
    }
}

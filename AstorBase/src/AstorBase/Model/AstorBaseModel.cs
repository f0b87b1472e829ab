/*
 * Collects the rows of one download, one list per anchor table. The lists start empty so rows can
 * be added without null checks, and UpdateAstorBase writes authors and standards before names and
 * definitions.
 */
using System.Collections.Generic;

namespace AstorBase.Model
{
    public class AstorBaseModel
    {
        public AstorBaseModel()
        {
            AnchorDefinitions = new List<AnchorDefinition>();
            AnchorsName = new List<AnchorsName>();
            AnchorStandard = new List<AnchorStandard>();
            AnchorAuthors = new List<AnchorAuthors>();
        }

        public List<AnchorDefinition> AnchorDefinitions {get; set;}
        public List<AnchorsName> AnchorsName {get; set;}
        public List<AnchorStandard> AnchorStandard { get; set; }
        public List<AnchorAuthors> AnchorAuthors { get; set; }
    }
}

/*
 * Maps a server anchor ID to its local AnchorsName ID, as ReadIdMappings fills it.
 */
using System.Collections.Generic;

namespace AstorBase.Model
{
    public class AstorMapper
    {
        public AstorMapper()
        {
            AnchorNameMapping = new Dictionary<int,int>();
        }
        public IDictionary<int, int> AnchorNameMapping { get; set; }
    }
}

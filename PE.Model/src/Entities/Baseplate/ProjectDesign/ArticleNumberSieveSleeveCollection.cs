/*
 * A Collection<String> with its own collection data contract, so it serializes under the shared
 * contract namespace.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace PE.Model.Entities.Baseplate.ProjectDesign
{
    [CollectionDataContract(Namespace = "http://schemas.vendor.example/PROFIS3")]
    public class ArticleNumberSieveSleeveCollection : Collection<String>
    {
    }
}

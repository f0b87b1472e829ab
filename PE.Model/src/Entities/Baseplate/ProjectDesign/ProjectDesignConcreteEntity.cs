using System.Runtime.Serialization;
using PE.Model.Entities.Baseplate.ProjectDesign.Concrete;

namespace PE.Model.Entities.Baseplate.ProjectDesign
{
    /// <summary>
    /// concrete project design entity
    /// </summary>
    [DataContract(Namespace = EntityBase.Namespace)]
    public class ProjectDesignConcreteEntity : ProjectDesignConcreteCommonEntity<ConcreteBaseMaterialEntity>
    {
        
    }
}

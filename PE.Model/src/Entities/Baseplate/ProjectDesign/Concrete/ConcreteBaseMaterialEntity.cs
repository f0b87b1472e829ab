using System.Runtime.Serialization;

namespace PE.Model.Entities.Baseplate.ProjectDesign.Concrete
{
    /// <summary>
    /// Representation of a base material stored in baseplate elements DB.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/PROFIS3")]
    public class ConcreteBaseMaterialEntity : ConcreteCommonBaseMaterialEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConcreteBaseMaterialEntity"/> class.
        /// </summary>
        public ConcreteBaseMaterialEntity()
        {
        }
    }
}

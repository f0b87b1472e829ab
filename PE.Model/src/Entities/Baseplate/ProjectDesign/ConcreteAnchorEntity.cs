using System.Runtime.Serialization;

namespace PE.Model.Entities.Baseplate.ProjectDesign
{
    /// <summary>
    /// Representation of a concrete anchor.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/PROFIS3")]
    public class ConcreteAnchorEntity : BaseAnchorEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConcreteAnchorEntity" /> class.
        /// </summary>
        public ConcreteAnchorEntity()
        {
        }

        /// <summary>
        /// Fastener dbId. Null if the fastener is a user fastener.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int? FastenerId { get; set; }

        /// <summary>
        /// Anchor elongation calculation.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? ElongationLength { get; set; }
    }
}

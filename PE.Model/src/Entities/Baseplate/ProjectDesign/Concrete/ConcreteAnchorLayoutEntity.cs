using System.Runtime.Serialization;
using PE.Model.Entities.Baseplate.ProjectDesign.Enums;

namespace PE.Model.Entities.Baseplate.ProjectDesign.Concrete
{
    /// <summary>
    /// Representation of an anchor layout stored in baseplate elements DB.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/PROFIS3")]
    public class ConcreteAnchorLayoutEntity : BaseAnchorLayoutEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConcreteAnchorLayoutEntity" /> class.
        /// </summary>
        public ConcreteAnchorLayoutEntity()
        {
        }

        /// <summary>
        /// Gets or sets value indicating the type of filled hole.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public FilledHoleType FilledHoleType { get; set; }

        /// <summary>
        /// Is nut and washer assembly.
        /// </summary>
        [DataMember]
        public bool IsNutAndWasher { get; set; }

        /// <summary>
        /// Washer thickness. Has no meaning, when there is no nut and washer assembly.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? WasherThickness { get; set; }

        /// <summary>
        /// Washer diameter. Has no meaning, when there is no nut and washer assembly.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? WasherDiameter { get; set; }
    }
}

using System.Runtime.Serialization;
using PE.Model.Entities.Baseplate.ProjectDesign.Enums;

namespace PE.Model.Entities.Baseplate.ProjectDesign
{
    /// <summary>
    /// Representation of a common base material stored in baseplate elements DB.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/PROFIS3")]
    public class ConcreteCommonBaseMaterialEntity : BaseConcreteBaseMaterialEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConcreteCommonBaseMaterialEntity"/> class.
        /// </summary>
        public ConcreteCommonBaseMaterialEntity()
        {
        }

        /// <summary>
        /// X-position edge.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? EdgeXPositive { get; set; }

        /// <summary>
        /// Y-position edge.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? EdgeYPositive { get; set; }

        /// <summary>
        /// X-negative edge.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? EdgeXNegative { get; set; }

        /// <summary>
        /// Y-negative edge.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? EdgeYNegative { get; set; }

        /// <summary>
        /// Value indicating if edge at X-axis (positive) is reinforced with stirrups.
        /// </summary>
        [DataMember]
        public bool IsEdgeXPositiveReinforced { get; set; }

        /// <summary>
        /// Value indicating if edge at Y-axis (positive) is reinforced with stirrups.
        /// </summary>
        [DataMember]
        public bool IsEdgeYPositiveReinforced { get; set; }

        /// <summary>
        /// Value indicating if edge at X-axis (negative) is reinforced with stirrups.
        /// </summary>
        [DataMember]
        public bool IsEdgeXNegativeReinforced { get; set; }

        /// <summary>
        /// Value indicating if edge at Y-axis (negative) is reinforced with stirrups.
        /// </summary>
        [DataMember]
        public bool IsEdgeYNegativeReinforced { get; set; }

        /// <summary>
        /// Value indicating if edge at X-axis (positive) is locked with concrete confinement reinforcement.
        /// </summary>
        [DataMember]
        public bool IsEdgeXPositiveLocked { get; set; }

        /// <summary>
        /// Value indicating if edge at Y-axis (positive) is locked with concrete confinement reinforcement.
        /// </summary>
        [DataMember]
        public bool IsEdgeYPositiveLocked { get; set; }

        /// <summary>
        /// Value indicating if edge at X-axis (negative) is locked with concrete confinement reinforcement.
        /// </summary>
        [DataMember]
        public bool IsEdgeXNegativeLocked { get; set; }

        /// <summary>
        /// Value indicating if edge at Y-axis (negative) is locked with concrete confinement reinforcement.
        /// </summary>
        [DataMember]
        public bool IsEdgeYNegativeLocked { get; set; }

        /// <summary>
        /// Value indicating if lightweight concrete use is checked.
        /// </summary>
        [DataMember]
        public bool IsLightweightConcrete { get; set; }

        /// <summary>
        /// Lightweight concrete factor: min = 0.01, max = 1, step = 0.01.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public double? LightweightConcreteLambdaA { get; set; }

        /// <summary>
        /// Value indicating hole relative to anchor position.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HoleCondition HoleCondition { get; set; }

        /// <summary>
        /// Value indicating anchor reinforcement type for tension.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public ReinforcementCondition ReinforcementConditionTension { get; set; }

        /// <summary>
        /// Value indicating anchor reinforcement type for shear.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public ReinforcementCondition ReinforcementConditionShear { get; set; }

        /// <summary>
        /// Value indicating if anchor reinforcement is used. Has no meaning in CSA.
        /// </summary>
        [DataMember]
        public bool IsAnchorReinforcement { get; set; }

        /// <summary>
        /// Value indicating if anchor reinforcement for tension is used. Has no meaning in CSA.
        /// </summary>
        [DataMember]
        public bool IsAnchorReinforcementTension { get; set; }

        /// <summary>
        /// Value indicating if anchor reinforcement for shear is used. Has no meaning in CSA.
        /// </summary>
        [DataMember]
        public bool IsAnchorReinforcementShear { get; set; }    

        /// <summary>
        /// Value indicating if corner reinforcement is used. Has no meaning in CSA.
        /// </summary>
        [DataMember]
        public bool IsCornerReinforcement { get; set; }
    }
}

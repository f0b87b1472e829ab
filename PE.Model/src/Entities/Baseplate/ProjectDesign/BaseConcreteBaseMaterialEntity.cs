/*
 * Non-abstract material entity that adds thickness, concrete characteristic, grade selection type,
 * an optional grade id and hole type to the inherited temperature, drilling and direction
 * settings.
 */
using PE.Model.Entities.Baseplate.ProjectDesign.Enums;
using System;
using System.Runtime.Serialization;

namespace PE.Model.Entities.Baseplate.ProjectDesign
{
    [DataContract(Namespace = "http://schemas.vendor.example/PROFIS3")]
    public class BaseConcreteBaseMaterialEntity : BaseBaseMaterialEntity
    {
        #region Constructors

        public BaseConcreteBaseMaterialEntity()
        {
        }
        #endregion

        #region Public properties

        [DataMember()]
        public Double Thickness
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public ConcreteCharacteristic ConcreteCharacteristic
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public ValueSelectionType ConcreteGradeType
        {
            get;
            set;
        }

        /// <summary>
        /// Nullable with EmitDefaultValue = false, so the grade id is written only when it has a
        /// value, while Thickness is written even when zero.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Nullable<int> ConcreteGradeId
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public HoleType HoleType
        {
            get;
            set;
        }

        #endregion
    }
}

/*
 * Data contract for an anchor plate: its shape, two lengths, thickness, Z rotation, optional
 * outline points, and grout and steel type ids.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

using PE.Model.Entities.Baseplate.ProjectDesign.Enums;

namespace PE.Model.Entities.Baseplate.ProjectDesign
{
    [DataContract(Namespace = "http://schemas.vendor.example/PROFIS3")]
    public class AnchorPlateEntity : EntityBase
    {
        #region Fields

        private Collection<Point2DEntity> _shapePoints;

        #endregion Fields

        #region Public properties
        /// <summary>
        /// With EmitDefaultValue = false, a zero length, thickness or rotation, the enum's zero
        /// value, or a null ShapePoints is omitted from the serialized data and comes back as that
        /// default on read.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public PlateShape PlateShape
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public Double LengthA
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public Double LengthB
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public Double Thickness
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public Double RotationZ
        {
            get;
            set;
        }

        [DataMember(EmitDefaultValue = false)]
        public Collection<Point2DEntity> ShapePoints
        {
            // This getter never creates a collection, so ShapePoints stays null until it is set.
            get
            {
                return _shapePoints;
            }
            set
            {
                _shapePoints = value;
            }
        }

        /// <summary>
        /// GroutId and SteelTypeId are always written, even when zero.
        /// </summary>
        [DataMember()]
        public Int32 GroutId
        {
            get;
            set;
        }

        [DataMember()]
        public Int32 SteelTypeId
        {
            get;
            set;
        }
        #endregion
    }
}

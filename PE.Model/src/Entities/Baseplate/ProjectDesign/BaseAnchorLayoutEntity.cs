/*
 * Abstract data-contract base for anchor layouts: X and Y offsets, a rotation, two optional layout
 * ids and a list of layout points. Offsets and rotation are always serialized; the ids are omitted
 * when null.
 */
using System;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace PE.Model.Entities.Baseplate.ProjectDesign
{
    [DataContract(Namespace = "http://schemas.vendor.example/PROFIS3")]
    public abstract class BaseAnchorLayoutEntity : EntityBase
    {
        #region Fields

        private Collection<AnchorLayoutPointEntity> _anchorLayoutPoints;

        #endregion

        #region Public properties

        [DataMember]
        public double OffsetX { get; set; }

        [DataMember]
        public double OffsetY { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Int32? AnchorLayoutId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public int? AnchorLayoutSlottedId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public Collection<AnchorLayoutPointEntity> AnchorLayoutPoints
        {
            get
            {
                // Creating the list on first read means the getter never returns null, so callers
                // can add points at once, even after deserialization that skipped the member; the
                // list is therefore always emitted, possibly empty.
                if (_anchorLayoutPoints == null)
                {
                    _anchorLayoutPoints = new Collection<AnchorLayoutPointEntity>();
                }
                return _anchorLayoutPoints;
            }
            set
            {
                _anchorLayoutPoints = value;
            }
        }

        [DataMember()]
        public double AnchorLayoutRotation { get; set; }
        #endregion
    }
}

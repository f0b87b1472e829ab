/*
 * Adds an optional Id to an anchor position built on Point2DEntity, and clones it together with
 * its slotting settings.
 */
using PE.Model.Common.Entities;
using System.Runtime.Serialization;

namespace PE.Model.Entities.Baseplate.ProjectDesign {
    [DataContract(Namespace = "http://schemas.acme.example/Design3")]
    public class AnchorLayoutPointEntity : Point2DEntity {

        public AnchorLayoutPointEntity() : base() { }
        public AnchorLayoutPointEntity(double x, double y) : base(x, y) { }
        public AnchorLayoutPointEntity(int? id, double x, double y) : base(x, y) {
            this.Id = id;
        }

        /// <summary>
        /// A null Id is left out of the serialized output.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int? Id { get; set; }

        public override object Clone() {
            // The copy keeps the Id, both coordinates, IsSlotted and SlottingOrientation.
            return new AnchorLayoutPointEntity(this.Id, this.X, this.Y) { IsSlotted = this.IsSlotted, SlottingOrientation = this.SlottingOrientation };
        }
    }
}

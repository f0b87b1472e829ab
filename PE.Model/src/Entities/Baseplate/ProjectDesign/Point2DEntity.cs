using System.Globalization;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using PE.Model.Common.Interfaces;
using PE.Model.Entities.Baseplate.Display.Converters;

namespace PE.Model.Entities.Baseplate.ProjectDesign
{
    /// <summary>
    /// Representation of a point with real (double) values.
    /// </summary>
    [DataContract(Namespace = "http://schemas.example/PROFIS3")]
    public class Point2DEntity : EntityBase, IPoint2D
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Point2DEntity"/> class.
        /// </summary>
        public Point2DEntity()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Point2DEntity"/> class.
        /// </summary>
        /// <param name="x">Horizontal value.</param>
        /// <param name="y">Vertical value.</param>
        public Point2DEntity(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Horizontal value.
        /// </summary>
        [JsonConverter(typeof(NumberDoubleConverter))]
        [DataMember]
        public double X { get; set; }

        /// <summary>
        /// Vertical value.
        /// </summary>
        [DataMember]
        [JsonConverter(typeof(NumberDoubleConverter))]
        public double Y { get; set; }

        [DataMember]
        public bool IsSlotted { get; set; }

        /// <summary>
        /// Omitted from the output when null. Clone copies this and IsSlotted.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public int? SlottingOrientation { get; set; }

        /// <summary>
        /// Clone this object.
        /// </summary>
        /// <returns>Clone of this object.</returns>
        public virtual object Clone() => new Point2DEntity(X, Y) { IsSlotted = IsSlotted, SlottingOrientation = SlottingOrientation };

        /// <summary>
        /// Invariant culture keeps '.' as the decimal point, so X = 1.5, Y = -2 gives "1.5, -2"
        /// under any thread culture. Slot data is not included.
        /// </summary>
        public override string ToString() => 
            string.Format(CultureInfo.InvariantCulture, "{0}, {1}", X, Y);
    }
}

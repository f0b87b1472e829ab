/*
 * Represents a 2D point with value equality on X and Y, serialized as a data contract with X
 * written before Y. Equals, GetHashCode and the == and != operators all agree on that equality.
 */
using PE.Model.Common.Interfaces;
using System;
using System.Runtime.Serialization;

namespace PE.Model.Common.Entities {
    [DataContract]
    public class Point2D : IPoint2D, IEquatable<Point2D> {

        public Point2D(double X, double Y) {
            this.X = X;
            this.Y = Y;
        }

        public Point2D() {
        }

        [DataMember(EmitDefaultValue = true, Order = 0)]
        public double X { get; set; }
        [DataMember(EmitDefaultValue = true, Order = 1)]
        public double Y { get; set; }

        public Point2D Clone() {
            return new Point2D { X = this.X, Y = this.Y };
        }

        public override string ToString() {
            // Invariant culture keeps a period as the decimal separator whatever the current
            // culture, and the doubled braces print literally, so X 1.5 and Y 2 give {X=1.5, Y=2}.
            return String.Format(System.Globalization.CultureInfo.InvariantCulture, "{{X={0}, Y={1}}}", X, Y);
        }

        public bool Equals(Point2D other) {
            if (other is null)
                return false;

            // Exact double comparison, so a coordinate of NaN makes a point unequal even to
            // itself.
            return this.X == other.X && this.Y == other.Y;
        }

        public override bool Equals(Object obj) {
            // Any object that is not a Point2D becomes null here and compares false.
            return Equals(obj as Point2D);
        }

        public override int GetHashCode() {
            unchecked {
                // -0.0 and 0.0 compare equal, so both hash as 0.0.
                return ((X == 0 ? 0.0 : X).GetHashCode() * 397) ^ (Y == 0 ? 0.0 : Y).GetHashCode();
            }
        }

        public static bool operator ==(Point2D n1, Point2D n2) {
            // Also returns true when both sides are null.
            if (ReferenceEquals(n1, n2)) {
                return true;
            }
            if (n1 is null || n2 is null) {
                return false;
            }
            return n1.Equals(n2);
        }

        public static bool operator !=(Point2D n1, Point2D n2) {
            return !(n1 == n2);
        }
    }
}

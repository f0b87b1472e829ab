/*
 * Row of the AnchorsName table: one anchor set with up to six component slots numbered 1 to 6,
 * each holding a DIN, diameter, material and position. Property names are used as column names
 * when written.
 */
namespace AstorBase.Model
{
    public class AnchorsName : AnchorBase
    {
        public AnchorsName()
        {
        }

        /// <summary>
        /// Replaced by a local id from AnchorsMapping before the row is written, and definitions
        /// point to that local id.
        /// </summary>
        public int ID { get; set; }
        public string Standard { get; set; }
        public int ClassID { get; set; }
        public string MaterialKey { get; set; }
        public int Explodable { get; set; }
        public string Source { get; set; }
        public double Diameter { get; set; }
        public string SetName { get; set; }
        public string OwnerText { get; set; }
        /// <summary>
        /// ToAstorBase sets this to 2 when the component has a DIN2 and to 1 otherwise, and fills
        /// only slots 1 and 2.
        /// </summary>
        public int NumItems { get; set; }
        public string DIN1 { get; set; }
        public double? Diameter1 { get; set; }
        public string Material1 { get; set; }
        /// <summary>
        /// Positions are not nullable, so unused slots are written as 0, while their diameters and
        /// materials are written as null.
        /// </summary>
        public int Position1 { get; set; }
        public string DIN2 { get; set; }
        public double? Diameter2 { get; set; }
        public string Material2 { get; set; }
        public int Position2 { get; set; }
        public string DIN3 { get; set; }
        public double? Diameter3 { get; set; }
        public string Material3 { get; set; }
        public int Position3 { get; set; }
        public string DIN4 { get; set; }
        public double? Diameter4 { get; set; }
        public string Material4 { get; set; }
        public int Position4 { get; set; }
        public string DIN5 { get; set; }
        public double? Diameter5 { get; set; }
        public string Material5 { get; set; }
        public int Position5 { get; set; }
        public string DIN6 { get; set; }
        public double? Diameter6 { get; set; }
        public string Material6 { get; set; }
        public int Position6 { get; set; }      
    }
}

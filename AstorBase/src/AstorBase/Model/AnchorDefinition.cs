/*
 * Row of the AnchorsDefinition table: one length variant of an anchor, linked to its AnchorsName
 * row by AnchorID. UpsertAnchors writes each property to the column of the same name, so renaming
 * a property changes the column written.
 */
namespace AstorBase.Model
{
    public class AnchorDefinition : AnchorBase
    {
        public AnchorDefinition()
        {
        }

        /// <summary>
        /// UpdateAstorBase swaps ID and AnchorID for local ids from AnchorsMapping before writing.
        /// </summary>
        public int ID { get; set; }
        public int AnchorID { get; set; }
        public int Length { get; set; }
        public double ThreadLength { get; set; }
        public double? TopDistance { get; set; }
        public double? DistanceF { get; set; }
        public double? DistanceE { get; set; }
        public double? DistanceA { get; set; }
        public double? DistanceO { get; set; }
        public double? DistanceC { get; set; }
        public double? BottomDistance { get; set; }
        public double? HeadHeight { get; set; }
        public double? HeadDiameter { get; set; }
        public int? NumberOfHeadEdges { get; set; }
        public double? HookRadius { get; set; }
        public string PartName { get; set; }
        public double? Weight { get; set; }
        public string OwnerText { get; set; }
    }
}

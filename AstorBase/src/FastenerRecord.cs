/// <summary>
/// Mutable data holder for one fastener: an Id, two DIN values each paired with a position, head
/// geometry and top distance.
/// </summary>
public sealed class FastenerRecord
{
    public int Id { get; set; }
    public string DIN1 { get; set; }
    public double Position1 { get; set; }
    public string DIN2 { get; set; }
    public double Position2 { get; set; }
    public double HeadHeight { get; set; }
    public double HeadDiameter { get; set; }
    public int NumberOfHeadEdges { get; set; }
    public double TopDistance { get; set; }

    /// <summary>
    /// Both positions start at zero, while DIN1 and DIN2 stay null until set.
    /// </summary>
    public FastenerRecord()
    {
        Position1 = 0d;
        Position2 = 0d;
    }
}

/*
 * Object categories for model roles, numbered implicitly from 0 in declaration order.
 */
namespace RvtDwgAddon
{
  enum ModelRoleObjectTypes
  {
    /// <summary>
    /// Value 0. Dimension ends at 34, and any insertion shifts every later value.
    /// </summary>
    NotAssigned,
    Beam,
    Plates,
    Bolts,
    Holes,
    LevelSymbol,
    SpecialPart,
    CurvedBeam,
    ShearStuds,
    Mainparts,
    BoltHoles,
    ManualHoles,
    Grid,
    CompoundBeam,
    FoldedBeam,
    FoldedPlate,
    PolyBeam,
    Title,
    NC,
    Compass,
    Grating,
    Bending,
    ViewTitle,
    Externalobject,
    Wall,
    Slab,
    Concretebeam,
    Camera,
    TimberBeam,
    Concretefooting,
    Anchor,
    Curvedconcretebeam,
    Tapperedbeam,
    Numbering,
    Dimension,
  };
}

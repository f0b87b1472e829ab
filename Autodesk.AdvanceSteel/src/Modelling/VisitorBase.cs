/*
 * Gives every visit method a default that passes the object to the visit method of its parent
 * type, so a subclass overrides only the levels it cares about and inherits routing for the rest.
 * Objects enter through their own Accept, which calls the visit method for their exact type, as
 * WorkArea, UserDefinedConnection and UserDefinedConnectionInstance do. Each default forwards
 * through a virtual call, so an override at an upper level is reached from every lower method that
 * is not itself overridden. An override that does not call its base method stops the climb there,
 * and the ancestor levels never see that object. No state is kept between calls.
 */
using Autodesk.AdvanceSteel.StructuralAnalysis;
using Autodesk.AdvanceSteel.ConstructionHelper;
using Autodesk.AdvanceSteel.BuildingStructure;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;

namespace Autodesk.AdvanceSteel.Modelling
{
  /// <summary>
  /// Class VisitorBase
  /// </summary>
  public class VisitorBase : IVisitor
  {

    #region IVisitor Members

    /// <summary>
    /// Root of the dispatch chain; every default visit method ends here, and by default it does
    /// nothing.
    /// </summary>
    public virtual void visit_FilerObject(FilerObject obj)
    {
    }

    /// <summary>
    /// Each default visit method forwards to the visit method of the next class up the hierarchy,
    /// so overriding one ancestor method also catches all of its subtypes. For example, a Plate
    /// goes to PlateBase, then MainAlias, AtomicElement, ActiveConstructionElement,
    /// ConstructionElement and FilerObject.
    /// </summary>
    public virtual void visit_Camera(Camera obj)
    {
      // Cameras go straight to the root and skip ConstructionElement, so an override of
      // visit_ConstructionElement never sees a Camera.
      visit_FilerObject(obj);
    }

    /// <summary>
    /// Compound objects are handled as auto construction objects and then as passive ones.
    /// </summary>
    public virtual void visit_CompoundBaseConstructionObject(CompoundBaseConstructionObject obj)
    {
      // This is a virtual call, so an override of visit_AutoConstructionObject also receives
      // CompoundConstructionObject and TaperedConstructionObject, unless
      // visit_CompoundBaseConstructionObject is overridden without calling its base.
      visit_AutoConstructionObject(obj);
    }

    /// <summary>
    /// An override of visit_AutoConstructionObject does not receive these objects; only
    /// visit_PassiveConstructionObject and the levels above it do.
    /// </summary>
    public virtual void visit_ConnectionConstructionObject(ConnectionConstructionObject obj)
    {
      // Connection construction objects skip the auto level and go straight to the passive level.
      visit_PassiveConstructionObject(obj);
    }

    /// <summary>
    /// WorkArea derives directly from FilerObject, so its chain is one step long: visit_WorkArea,
    /// then visit_FilerObject.
    /// </summary>
    public virtual void visit_WorkArea(WorkArea obj)
    {
      visit_FilerObject(obj);
    }

    /// <summary>
    /// Most types in this class pass through this level. Camera, WorkArea, ConstructionRule,
    /// ConstructionFeatureRule and RuleParameterSet skip it and go straight to the root.
    /// </summary>
    public virtual void visit_ConstructionElement(ConstructionTypes.ConstructionElement obj)
    {
      visit_FilerObject(obj);
    }

    /// <summary>
    /// Reached from visit_ConstructionFeatureRule as well, so rule objects form a branch that never
    /// touches ConstructionElement.
    /// </summary>
    public virtual void visit_ConstructionRule(ConstructionRule obj)
    {
      visit_FilerObject(obj);
    }

    public virtual void visit_RuleParameterSet(RuleParameterSet obj)
    {
      visit_FilerObject(obj);
    }

    /// <summary>
    /// Five building structure methods go straight to ConstructionElement. LevelObject,
    /// ModelViewObject, ObjectsGroup, ObjectsQuery and WorkingPlane first pass through this item
    /// level.
    /// </summary>
    public virtual void visit_BuildingStructureItem(BuildingStructureItem obj)
    {
      visit_ConstructionElement(obj);
    }

    public virtual void visit_BuildingStructureManager(BuildingStructureManager obj)
    {
      visit_ConstructionElement(obj);
    }

    public virtual void visit_BuildingStructureManagerListObject(BuildingStructureManagerListObject obj)
    {
      visit_ConstructionElement(obj);
    }

    public virtual void visit_BuildingStructureObject(BuildingStructureObject obj)
    {
      visit_ConstructionElement(obj);
    }

    public virtual void visit_BuildingStructureTreeObject(BuildingStructureTreeObject obj)
    {
      visit_ConstructionElement(obj);
    }

    /// <summary>
    /// Connection, AtomicElement, ExternalConElement, FeatureObject and UserDefinedPoint all
    /// forward here, so an override at this level catches every part, bolt, weld and feature type
    /// below them.
    /// </summary>
    public virtual void visit_ActiveConstructionElement(ActiveConstructionElement obj)
    {
      visit_ConstructionElement(obj);
    }

    public virtual void visit_AutoConstructionObject(AutoConstructionObject obj)
    {
      // Auto construction objects are treated as a kind of passive construction object, which in
      // turn ends at ConstructionElement.
      visit_PassiveConstructionObject(obj);
    }

    /// <summary>
    /// There are four direct callers: auto construction objects, connection construction objects,
    /// user-defined connections and nodes. Compound, user-auto and user-defined-connection-instance
    /// objects also arrive here through the auto level.
    /// </summary>
    public virtual void visit_PassiveConstructionObject(PassiveConstructionObject obj)
    {
      visit_ConstructionElement(obj);
    }

    /// <summary>
    /// Grid1D and GridCircle both arrive here before going on to ConstructionElement.
    /// </summary>
    public virtual void visit_Grid(Grid obj)
    {
      visit_ConstructionElement(obj);
    }

    /// <summary>
    /// Plate fold relations go straight to ConstructionElement and do not pass through the plate
    /// methods used by PlateFold.
    /// </summary>
    public virtual void visit_PlateFoldRelation(PlateFoldRelation obj)
    {
      visit_ConstructionElement(obj);
    }

    public virtual void visit_ConstructionFeatureRule(ConstructionFeatureRule obj)
    {
      visit_ConstructionRule(obj);
    }

    public virtual void visit_LevelObject(LevelObject obj)
    {
      visit_BuildingStructureItem(obj);
    }

    public virtual void visit_ModelViewObject(ModelViewObject obj)
    {
      visit_BuildingStructureItem(obj);
    }

    public virtual void visit_ObjectsGroup(ObjectsGroup obj)
    {
      visit_BuildingStructureItem(obj);
    }

    public virtual void visit_ObjectsQuery(ObjectsQuery obj)
    {
      visit_BuildingStructureItem(obj);
    }

    public virtual void visit_WorkingPlane(WorkingPlane obj)
    {
      visit_BuildingStructureItem(obj);
    }

    /// <summary>
    /// Connection.Connection is written in full because the namespace Connection is imported too.
    /// </summary>
    public virtual void visit_Connection(Connection.Connection obj)
    {
      visit_ActiveConstructionElement(obj);
    }

    /// <summary>
    /// MainAlias, BoltPattern, Connector, SpecialPart and WeldPattern, and everything below them,
    /// are routed through this level.
    /// </summary>
    public virtual void visit_AtomicElement(AtomicElement obj)
    {
      visit_ActiveConstructionElement(obj);
    }

    public virtual void visit_ExternalConElement(ExternalConElement obj)
    {
      visit_ActiveConstructionElement(obj);
    }

    /// <summary>
    /// Feature chains can be long. For example, ConnectionHoleBeam goes to ConnectionHoleFeature,
    /// ConnectionFeature, this method, ActiveConstructionElement, ConstructionElement and then
    /// FilerObject: seven calls in total.
    /// </summary>
    public virtual void visit_FeatureObject(FeatureObject obj)
    {
      visit_ActiveConstructionElement(obj);
    }

    public virtual void visit_UserDefinedPoint(UserDefinedPoint obj)
    {
      visit_ActiveConstructionElement(obj);
    }

    /// <summary>
    /// User auto construction objects take the same route as the auto level: auto, then passive,
    /// ConstructionElement and FilerObject.
    /// </summary>
    public virtual void visit_UserAutoConstructionObject(UserAutoConstructionObject obj)
    {
      visit_AutoConstructionObject(obj);
    }

    public virtual void visit_UserDefinedConnection(UserDefinedConnection obj)
    {
      // This matches the base class of UserDefinedConnection: passive.
      visit_PassiveConstructionObject(obj);
    }

    public virtual void visit_UserDefinedConnectionInstance(UserDefinedConnectionInstance obj)
    {
      // This matches the base class of UserDefinedConnectionInstance: auto, then passive.
      visit_AutoConstructionObject(obj);
    }

    /// <summary>
    /// Nodes go straight to the passive level, not through auto.
    /// </summary>
    public virtual void visit_Node(Node obj)
    {
      visit_PassiveConstructionObject(obj);
    }

    public virtual void visit_CompoundConstructionObject(CompoundConstructionObject obj)
    {
      visit_CompoundBaseConstructionObject(obj);
    }

    public virtual void visit_TaperedConstructionObject(TaperedConstructionObject obj)
    {
      visit_CompoundBaseConstructionObject(obj);
    }

    public virtual void visit_Grid1D(Grid1D obj)
    {
      visit_Grid(obj);
    }

    public virtual void visit_GridCircle(GridCircle obj)
    {
      visit_Grid(obj);
    }

    /// <summary>
    /// Both the beam family and the plate base family meet here before the atomic element level.
    /// </summary>
    public virtual void visit_MainAlias(MainAlias obj)
    {
      visit_AtomicElement(obj);
    }

    public virtual void visit_BoltPattern(BoltPattern obj)
    {
      visit_AtomicElement(obj);
    }

    public virtual void visit_Connector(Connector obj)
    {
      visit_AtomicElement(obj);
    }

    public virtual void visit_SpecialPart(SpecialPart obj)
    {
      visit_AtomicElement(obj);
    }

    public virtual void visit_WeldPattern(WeldPattern obj)
    {
      visit_AtomicElement(obj);
    }

    public virtual void visit_ConnectionFeature(ConnectionFeature obj)
    {
      visit_FeatureObject(obj);
    }

    public virtual void visit_BeamFeatEdge(BeamFeatEdge obj)
    {
      visit_FeatureObject(obj);
    }

    public virtual void visit_BeamMultiContourNotch(BeamMultiContourNotch obj)
    {
      visit_FeatureObject(obj);
    }

    public virtual void visit_BeamNotch(BeamNotch obj)
    {
      visit_FeatureObject(obj);
    }

    public virtual void visit_BeamShortening(BeamShortening obj)
    {
      visit_FeatureObject(obj);
    }

    public virtual void visit_PlateFeat(PlateFeat obj)
    {
      visit_FeatureObject(obj);
    }

    /// <summary>
    /// The six beam kinds forward here, and BentBeam and ConcreteBentBeam arrive through
    /// BentBeamBase first.
    /// </summary>
    public virtual void visit_Beam(Beam obj)
    {
      visit_MainAlias(obj);
    }

    public virtual void visit_PlateBase(PlateBase obj)
    {
      visit_MainAlias(obj);
    }

    public virtual void visit_ScrewBoltPattern(ScrewBoltPattern obj)
    {
      visit_BoltPattern(obj);
    }

    public virtual void visit_WeldLine(WeldLine obj)
    {
      visit_WeldPattern(obj);
    }

    public virtual void visit_WeldPoint(WeldPoint obj)
    {
      visit_WeldPattern(obj);
    }

    public virtual void visit_ConnectionHoleFeature(ConnectionHoleFeature obj)
    {
      visit_ConnectionFeature(obj);
    }

    public virtual void visit_BeamNotch2Ortho(BeamNotch2Ortho obj)
    {
      visit_BeamNotch(obj);
    }

    public virtual void visit_BeamNotchEx(BeamNotchEx obj)
    {
      visit_BeamNotch(obj);
    }

    public virtual void visit_PlateFeatContour(PlateFeatContour obj)
    {
      visit_PlateFeat(obj);
    }

    public virtual void visit_PlateFeatEdge(PlateFeatEdge obj)
    {
      visit_PlateFeat(obj);
    }

    public virtual void visit_PlateFeatShortening(PlateFeatShortening obj)
    {
      visit_PlateFeat(obj);
    }

    public virtual void visit_PlateFeatVertex(PlateFeatVertex obj)
    {
      visit_PlateFeat(obj);
    }

    public virtual void visit_BentBeamBase(BentBeamBase obj)
    {
      visit_Beam(obj);
    }

    public virtual void visit_CompoundBeam(CompoundBeam obj)
    {
      visit_Beam(obj);
    }

    public virtual void visit_ConcreteBeam(ConcreteBeam obj)
    {
      visit_Beam(obj);
    }

    public virtual void visit_PolyBeam(PolyBeam obj)
    {
      visit_Beam(obj);
    }

    public virtual void visit_StraightBeam(StraightBeam obj)
    {
      visit_Beam(obj);
    }

    public virtual void visit_TimberBeam(TimberBeam obj)
    {
      visit_Beam(obj);
    }

    public virtual void visit_FootingIsolated(FootingIsolated obj)
    {
      visit_PlateBase(obj);
    }

    public virtual void visit_Plate(Plate obj)
    {
      visit_PlateBase(obj);
    }

    public virtual void visit_Slab(Slab obj)
    {
      visit_PlateBase(obj);
    }

    public virtual void visit_Wall(Wall obj)
    {
      visit_PlateBase(obj);
    }

    /// <summary>
    /// An anchor pattern climbs through ScrewBoltPattern, BoltPattern, AtomicElement and
    /// ActiveConstructionElement before reaching ConstructionElement.
    /// </summary>
    public virtual void visit_AnchorPattern(AnchorPattern obj)
    {
      visit_ScrewBoltPattern(obj);
    }

    public virtual void visit_CircleScrewBoltPattern(CircleScrewBoltPattern obj)
    {
      visit_ScrewBoltPattern(obj);
    }

    public virtual void visit_CountableScrewBoltPattern(CountableScrewBoltPattern obj)
    {
      visit_ScrewBoltPattern(obj);
    }

    public virtual void visit_ConnectionHoleBeam(ConnectionHoleBeam obj)
    {
      visit_ConnectionHoleFeature(obj);
    }

    public virtual void visit_ConnectionHolePlate(ConnectionHolePlate obj)
    {
      visit_ConnectionHoleFeature(obj);
    }

    public virtual void visit_PlateFeatWeldPreparation(PlateFeatWeldPreparation obj)
    {
      visit_PlateFeatEdge(obj);
    }

    public virtual void visit_PlateContourNotch(PlateContourNotch obj)
    {
      visit_PlateFeatVertex(obj);
    }

    public virtual void visit_PlateFeatVertFillet(PlateFeatVertFillet obj)
    {
      visit_PlateFeatVertex(obj);
    }

    public virtual void visit_BentBeam(BentBeam obj)
    {
      visit_BentBeamBase(obj);
    }

    public virtual void visit_ConcreteBentBeam(ConcreteBentBeam obj)
    {
      visit_BentBeamBase(obj);
    }

    /// <summary>
    /// BeamTapered goes through the beam branch, not through TaperedConstructionObject. It passes
    /// CompoundBeam, Beam, MainAlias, AtomicElement, ActiveConstructionElement and
    /// ConstructionElement before FilerObject, which makes eight methods in total.
    /// </summary>
    public virtual void visit_BeamTapered(BeamTapered obj)
    {
      visit_CompoundBeam(obj);
    }

    public virtual void visit_CompoundStraightBeam(CompoundStraightBeam obj)
    {
      visit_CompoundBeam(obj);
    }

    public virtual void visit_UnfoldedStraightBeam(UnfoldedStraightBeam obj)
    {
      visit_StraightBeam(obj);
    }

    /// <summary>
    /// FoldedPlate, Grating and PlateFold all forward to visit_Plate, so an override of visit_Plate
    /// catches all three unless their own methods are overridden without calling base.
    /// </summary>
    public virtual void visit_FoldedPlate(FoldedPlate obj)
    {
      visit_Plate(obj);
    }

    public virtual void visit_Grating(Grating obj)
    {
      visit_Plate(obj);
    }

    public virtual void visit_PlateFold(PlateFold obj)
    {
      visit_Plate(obj);
    }

    /// <summary>
    /// The three countable screw bolt pattern kinds share this route through
    /// CountableScrewBoltPattern and ScrewBoltPattern.
    /// </summary>
    public virtual void visit_FinitRectScrewBoltPattern(FinitRectScrewBoltPattern obj)
    {
      visit_CountableScrewBoltPattern(obj);
    }

    public virtual void visit_InfinitMidScrewBoltPattern(InfinitMidScrewBoltPattern obj)
    {
      visit_CountableScrewBoltPattern(obj);
    }

    public virtual void visit_InfinitRectScrewBoltPattern(InfinitRectScrewBoltPattern obj)
    {
      visit_CountableScrewBoltPattern(obj);
    }

    /// <summary>
    /// Deepest chain in this class: weld fillet, weld preparation, plate feature edge, plate
    /// feature, feature object, active element, then ConstructionElement and FilerObject.
    /// </summary>
    public virtual void visit_PlateFeatWeldFillet(PlateFeatWeldFillet obj)
    {
      // When an override calls its base method, the place of that call sets the order. Code placed
      // before the base call runs before every ancestor level, and code placed after it runs once
      // the whole chain up to visit_FilerObject has returned.
      visit_PlateFeatWeldPreparation(obj);
    }

    #endregion
  }
}

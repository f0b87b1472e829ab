/*
 * Lists one callback per model object type for double dispatch. An object's Accept picks the
 * callback named after its class and passes itself: ConstructionRule.Accept calls
 * visit_ConstructionRule, and ConstructionFeatureRule.Accept calls visit_ConstructionFeatureRule.
 * The visitor therefore receives the object at its runtime type with no casts. Every name is
 * distinct, so each call is bound by name rather than by overload resolution on the argument's
 * static type. An implementer must define every method, and any type added here must also be added
 * to each class that implements the interface.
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
    /// What an object's Accept calls back; VisitorBase forwards each visit to the one of the base
    /// class, down to visit_FilerObject.
    /// </summary>
    public interface IVisitor
    {
        /// <summary>
        /// Takes FilerObject, from which ConstructionRule derives directly and
        /// ConstructionFeatureRule derives through ConstructionRule.
        /// </summary>
        void visit_FilerObject(FilerObject obj);
        void visit_Camera(Camera obj);
        void visit_CompoundBaseConstructionObject(CompoundBaseConstructionObject obj);
        void visit_ConnectionConstructionObject(ConnectionConstructionObject obj);
        void visit_WorkArea(WorkArea obj);
        /// <summary>
        /// Named through its namespace, ConstructionTypes, which is also imported above.
        /// </summary>
        void visit_ConstructionElement(ConstructionTypes.ConstructionElement obj);
        /// <summary>
        /// ConstructionRule.Accept calls this with itself, and derived rules that do not override
        /// Accept arrive here too.
        /// </summary>
        void visit_ConstructionRule(ConstructionRule obj);
        void visit_RuleParameterSet(RuleParameterSet obj);
        void visit_BuildingStructureItem(BuildingStructureItem obj);
        void visit_BuildingStructureManager(BuildingStructureManager obj);
        void visit_BuildingStructureManagerListObject(BuildingStructureManagerListObject obj);
        void visit_BuildingStructureObject(BuildingStructureObject obj);
        void visit_BuildingStructureTreeObject(BuildingStructureTreeObject obj);
        void visit_ActiveConstructionElement(ActiveConstructionElement obj);
        void visit_AutoConstructionObject(AutoConstructionObject obj);
        void visit_PassiveConstructionObject(PassiveConstructionObject obj);
        void visit_Grid(Grid obj);
        void visit_PlateFoldRelation(PlateFoldRelation obj);
        /// <summary>
        /// ConstructionFeatureRule overrides Accept to call this instead of visit_ConstructionRule,
        /// so a feature rule does not reach visit_ConstructionRule through
        /// ConstructionFeatureRule.Accept.
        /// </summary>
        void visit_ConstructionFeatureRule(ConstructionFeatureRule obj);
        void visit_LevelObject(LevelObject obj);
        void visit_ModelViewObject(ModelViewObject obj);
        void visit_ObjectsGroup(ObjectsGroup obj);
        void visit_ObjectsQuery(ObjectsQuery obj);
        void visit_WorkingPlane(WorkingPlane obj);
        /// <summary>
        /// Written as Connection.Connection because the bare name would resolve to the namespace
        /// Autodesk.AdvanceSteel.Connection, which encloses the class.
        /// </summary>
        void visit_Connection(Connection.Connection obj);
        void visit_AtomicElement(AtomicElement obj);
        void visit_ExternalConElement(ExternalConElement obj);
        void visit_FeatureObject(FeatureObject obj);
        void visit_UserDefinedPoint(UserDefinedPoint obj);
        void visit_UserAutoConstructionObject(UserAutoConstructionObject obj);
        void visit_UserDefinedConnection(UserDefinedConnection obj);
        void visit_UserDefinedConnectionInstance(UserDefinedConnectionInstance obj);
        void visit_Node(Node obj);
        void visit_CompoundConstructionObject(CompoundConstructionObject obj);
        void visit_TaperedConstructionObject(TaperedConstructionObject obj);
        void visit_Grid1D(Grid1D obj);
        void visit_GridCircle(GridCircle obj);
        void visit_MainAlias(MainAlias obj);
        void visit_BoltPattern(BoltPattern obj);
        void visit_Connector(Connector obj);
        void visit_SpecialPart(SpecialPart obj);
        void visit_WeldPattern(WeldPattern obj);
        void visit_ConnectionFeature(ConnectionFeature obj);
        void visit_BeamFeatEdge(BeamFeatEdge obj);
        void visit_BeamMultiContourNotch(BeamMultiContourNotch obj);
        void visit_BeamNotch(BeamNotch obj);
        /// <summary>
        /// A BeamShortening holds the beam end and the length it cuts, both set in its constructor.
        /// </summary>
        void visit_BeamShortening(BeamShortening obj);
        void visit_PlateFeat(PlateFeat obj);
        void visit_Beam(Beam obj);
        void visit_PlateBase(PlateBase obj);
        void visit_ScrewBoltPattern(ScrewBoltPattern obj);
        void visit_WeldLine(WeldLine obj);
        /// <summary>
        /// A WeldPoint is made with the kWeldLevel object type and placed like a circular pattern,
        /// from a center and two axes.
        /// </summary>
        void visit_WeldPoint(WeldPoint obj);
        void visit_ConnectionHoleFeature(ConnectionHoleFeature obj);
        void visit_BeamNotch2Ortho(BeamNotch2Ortho obj);
        void visit_BeamNotchEx(BeamNotchEx obj);
        void visit_PlateFeatContour(PlateFeatContour obj);
        void visit_PlateFeatEdge(PlateFeatEdge obj);
        void visit_PlateFeatShortening(PlateFeatShortening obj);
        void visit_PlateFeatVertex(PlateFeatVertex obj);
        void visit_BentBeamBase(BentBeamBase obj);
        void visit_CompoundBeam(CompoundBeam obj);
        void visit_ConcreteBeam(ConcreteBeam obj);
        void visit_PolyBeam(PolyBeam obj);
        void visit_StraightBeam(StraightBeam obj);
        void visit_TimberBeam(TimberBeam obj);
        void visit_FootingIsolated(FootingIsolated obj);
        void visit_Plate(Plate obj);
        void visit_Slab(Slab obj);
        void visit_Wall(Wall obj);
        /// <summary>
        /// Anchor patterns get their own callback, separate from visit_CircleScrewBoltPattern and
        /// visit_FinitRectScrewBoltPattern, though all three are placed through the same
        /// PlacePattern call.
        /// </summary>
        void visit_AnchorPattern(AnchorPattern obj);
        void visit_CircleScrewBoltPattern(CircleScrewBoltPattern obj);
        void visit_CountableScrewBoltPattern(CountableScrewBoltPattern obj);
        void visit_ConnectionHoleBeam(ConnectionHoleBeam obj);
        void visit_ConnectionHolePlate(ConnectionHolePlate obj);
        void visit_PlateFeatWeldPreparation(PlateFeatWeldPreparation obj);
        void visit_PlateContourNotch(PlateContourNotch obj);
        void visit_PlateFeatVertFillet(PlateFeatVertFillet obj);
        void visit_BentBeam(BentBeam obj);
        void visit_ConcreteBentBeam(ConcreteBentBeam obj);
        void visit_BeamTapered(BeamTapered obj);
        void visit_CompoundStraightBeam(CompoundStraightBeam obj);
        void visit_UnfoldedStraightBeam(UnfoldedStraightBeam obj);
        /// <summary>
        /// A FoldedPlate holds its plates or folds as items added by CreateFoldedPlate and
        /// ExtendBy, but this callback receives only the folded plate itself.
        /// </summary>
        void visit_FoldedPlate(FoldedPlate obj);
        void visit_Grating(Grating obj);
        void visit_PlateFold(PlateFold obj);
        void visit_FinitRectScrewBoltPattern(FinitRectScrewBoltPattern obj);
        void visit_InfinitMidScrewBoltPattern(InfinitMidScrewBoltPattern obj);
        void visit_InfinitRectScrewBoltPattern(InfinitRectScrewBoltPattern obj);
        void visit_PlateFeatWeldFillet(PlateFeatWeldFillet obj);
    }
}

// Stand-in for the steel kernel's native classes: opaque objects behind the managed layer's pointers,
// with the enums whose numbers cross between the two halves.
namespace ASObjectsAPI
{
    public unsafe partial struct NodeElemInfo
    {
    }

    public unsafe partial struct FilerObject
    {
        /// <summary>
        /// Empty here, like the other enums without members, so code can use only 0 or a cast
        /// number; the kernel's enums name their values.
        /// </summary>
        public enum eContourTypes {  }
        public enum eFilletTypes {  }
        public enum eObjectType { kActConstructionElem, kAnchorPattern, kAssemblyObj, kAtomicElem, kAttribute, kAttributeDefinition, kAutoConstructionObject, kBeam, kBeamFeatEdge, kBeamGrp, kBeamMultiContourNotch, kBeamNotch, kBeamNotch2Ortho, kBeamNotchEx, kBeamShortening, kBeamTapered, kBendingLine, kBentBeam, kBentBeamBase, kBoltPattern, kBuildingStructureItem, kBuildingStructureManager, kBuildingStructureManagerListObject, kBuildingStructureObject, kBuildingStructureTreeObject, kCamera, kCircleScrewBoltPattern, kColumnObj, kCompoundBaseConstructionObject, kCompoundBeam, kCompoundConstructionObject, kCompoundStraightBeam, kConcreteBeam, kConcreteBentBeam, kConnection, kConnectionConstructionObject, kConnectionFeature, kConnectionHoleBeam, kConnectionHoleFeature, kConnectionHolePlate, kConnectionJDObject, kConnector, kConstructionElem, kCountableScrewBoltPattern, kDimensionRecord, kDimensionRecordGroup, kDynamicProfileItem, kExternalConElement, kFeature, kFeatureNode, kFeatureObject, kFeatureSet, kFinitRectScrewBoltPattern, kFittingGrp, kFoldedPlate, kFootingIsolated, kGenObj, kGrating, kGrid, kGrid1D, kGridCircle, kGroup, kHeightReference, kInfinitMidScrewBoltPattern, kInfinitRectScrewBoltPattern, kLevelObject, kMainAlias, kMarkText, kMarkTextGroup, kMasterModelObject, kModelViewObject, kModelledCopy, kNode, kObjectsGroup, kObjectsQuery, kParametricRootGroup, kPart, kPassiveConstructionObject, kPlate, kPlateBase, kPlateContourNotch, kPlateFeat, kPlateFeatContour, kPlateFeatEdge, kPlateFeatHole, kPlateFeatHoleDiam, kPlateFeatShortening, kPlateFeatVertFillet, kPlateFeatVertex, kPlateFeatWeldFillet, kPlateFeatWeldPreparation, kPlateFold, kPlateFoldRelation, kPolyBeam, kRuleParameterSet, kScrewBoltPattern, kScrewsGrp, kSheetMetalGroup, kSingleElementGrp, kSlab, kSpecialPart, kStraightBeam, kSurfaceElem, kTaperedConstructionObject, kTimberBeam, kUnfoldedStraightBeam, kUserAutoConstructionObject, kUserDefinedConnection, kUserDefinedConnectionInstance, kUserDefinedPoint, kUserPointObject, kWall, kWeldLevel, kWeldPattern, kWeldStraight, kWorkArea, kWorkingPlane,
            kATOMICELEMENT = kAtomicElem, kBeamObj = kBeam, kBeamObject = kBeam, kPlateObj = kPlateBase, kPlateObject = kPlateBase }
    }

    public unsafe partial struct Node
    {
        public enum eNodeElemEnd {  }
        public enum eNodeStatus {  }
    }

    public unsafe partial struct AutoConstructionObject
    {
    }

    public unsafe partial struct Effort
    {
    }

    public unsafe partial struct NodeElemKey
    {
    }

    public unsafe partial struct Document
    {
    }

    public unsafe partial struct Transaction
    {
    }

    public unsafe partial struct OpenDatabase
    {
    }

    public unsafe partial struct Camera
    {
        public enum eXYExtents {  }
        public enum eZClip {  }
    }

    public unsafe partial struct WorkArea
    {
    }

    public unsafe partial struct FilerObjectSaveDescriptor
    {
    }

    public unsafe partial struct UidDictionary
    {
    }

    public unsafe partial struct CADAccess
    {
    }

    public unsafe partial struct ModelViewObject
    {
    }

    public unsafe partial struct BuildingStructureTreeObjectData
    {
    }

    public unsafe partial struct XRef
    {
    }

    public unsafe partial struct BuildingStructureManager
    {
    }

    public unsafe partial struct ConstructionElement
    {
    }

    public unsafe partial struct WorkingPlane
    {
    }

    public unsafe partial struct ClassTypeFilter
    {
    }

    public unsafe partial struct DatabaseIterator
    {
    }

    public unsafe partial struct CloneController
    {
    }

    public unsafe partial struct Arranger
    {
        public enum eArrangerType {  }
        public enum eBoundedSide {  }
        public enum eFixSide { kMid }
    }

    public unsafe partial struct Connection
    {
        public enum eType {  }
    }

    public unsafe partial struct AtomicElement
    {
        public enum eAssemblyLocation {  }
    }

    public unsafe partial struct MainAlias
    {
    }

    public unsafe partial struct UserAutoConstructionObject
    {
    }

    public unsafe partial struct PassiveConstructionObject
    {
    }

    public unsafe partial struct ConnectionConstructionObject
    {
    }

    public unsafe partial struct UserDefinedConnectionInstance
    {
    }

    public unsafe partial struct ActiveConstructionElement
    {
    }

    public unsafe partial struct FeatureObject
    {
    }

    public unsafe partial struct ProjectData
    {
    }

    public unsafe partial struct PlateFeatWeldPreparation
    {
    }

    public unsafe partial struct Connector
    {
    }

    public unsafe partial struct FinitRectScrewBoltPattern
    {
    }

    public unsafe partial struct UnfoldedStraightBeam
    {
    }

    public unsafe partial struct CompoundBeam
    {
    }

    public unsafe partial struct CircleScrewBoltPattern
    {
    }

    public unsafe partial struct Grid
    {
        public enum eNumberingType {  }
    }

    public unsafe partial struct GridElement
    {
        public enum eLocation {  }
    }

    public unsafe partial struct Grating
    {
        public enum eConnectorType {  }
        public enum eGratingType {  }
    }

    public unsafe partial struct ConnectionHoleBeam
    {
    }

    public unsafe partial struct PlateFeatVertex
    {
    }

    public unsafe partial struct BoltPattern
    {
    }

    public unsafe partial struct ScrewBoltPattern
    {
    }

    public unsafe partial struct AnchorPattern
    {
        public enum eBoundedSide {  }
        public enum eOrientationType {  }
    }

    public unsafe partial struct PlateFeatEdge
    {
    }

    public unsafe partial struct BeamNotchEx
    {
        public enum eXRotation {  }
    }

    public unsafe partial struct Plate
    {
    }

    public unsafe partial struct FoldedPlate
    {
    }

    public unsafe partial struct PlateFold
    {
    }

    public unsafe partial struct Beam
    {
        public enum eEnd {  }
        public enum eRefAxis {  }
        public enum eTag {  }
    }

    public unsafe partial struct InfinitRectScrewBoltPattern
    {
    }

    public unsafe partial struct WeldPattern
    {
        public enum eExecType {  }
        public enum eSeamPosition { kLower, kUpper }
        public enum eWeldSurface {  }
        public enum eWeldType {  }
    }

    public unsafe partial struct PlateFeatShortening
    {
    }

    public unsafe partial struct PlateFeatWeldFillet
    {
    }

    public unsafe partial struct SpecialPart
    {
    }

    public unsafe partial struct ConnectionHolePlate
    {
    }

    public unsafe partial struct CountableScrewBoltPattern
    {
    }

    public unsafe partial struct BeamMultiContourNotch
    {
    }

    public unsafe partial struct BeamNotch
    {
        public enum eBeamNotchCornerType {  }
    }

    public unsafe partial struct Wall
    {
    }

    public unsafe partial struct PlateFeatVertFillet
    {
    }

    public unsafe partial struct BeamTapered
    {
    }

    public unsafe partial struct PlateFeat
    {
    }

    public unsafe partial struct BeamShortening
    {
    }

    public unsafe partial struct BeamFeatEdge
    {
    }

    public unsafe partial struct PlateFoldRelation
    {
    }

    public unsafe partial struct PlateBase
    {
    }

    public unsafe partial struct PolyBeam
    {
        public enum eOrientation {  }
    }

    public unsafe partial struct PlateFeatContour
    {
    }

    public unsafe partial struct StraightBeam
    {
    }

    public unsafe partial struct BentBeamBase
    {
    }

    public unsafe partial struct PlateContourNotch
    {
    }

    public unsafe partial struct Hole
    {
    }

    public unsafe partial struct SlottedHole
    {
        public enum eDirection {  }
    }

    public unsafe partial struct ExtendedHole
    {
    }

}

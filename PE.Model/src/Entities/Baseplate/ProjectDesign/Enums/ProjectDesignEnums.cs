/*
 * Enumerations describe the settings of a project design. Most of them start with Unknown = 0, so
 * an unset field reads as Unknown. Some assign explicit, gapped numbers while others rely on
 * declaration order. BrickDataSources and AllowedUsages are bit flags meant to be combined.
 */
using System;

namespace PE.Model.Entities.Baseplate.ProjectDesign.Enums
{
    #region gui staci

    public enum DesignType
    {
        Unknown = 0,
        Concrete = 1, Handrail = 2, Masonry = 3,
        MetalDeck = 4,
        /// <summary>
        /// This evaluates to 105. The value is defined, so it passes the converter's Enum.IsDefined
        /// check, but it is then rejected there because only Concrete is resolved.
        /// </summary>
        Concrete2Concrete = Unknown + 105,
    }

    public enum AnchorTorqueType
    {
        /// <summary>
        /// Torqued is 1 and Untorqued is 2; 0 means the state is not set.
        /// </summary>
        Unknown = 0, Torqued = 1, Untorqued = 2,
    }

    public enum DesignMethodGroup
    {
        /// <summary>
        /// Values 2 and 4 are skipped. Casting either integer yields an undefined
        /// DesignMethodGroup.
        /// </summary>
        Unknown = 0, ETAG = 1, SOFA = 3, STO = 5, ACI31808 = 6, ACI34901 = 7, ACI31811 = 8, ACI31814 = 9, CSAA23314 = 10, ETAG029 = 11, ETA17 = 12, ASD = 13, EN_1992_4 = 14, EN_Based = 15, ETAG_Based = 16, ETA_Based = 17, AS5216 = 18, TW401 = 19, KR = 20, TH = 21,
    }

    public enum AdvancedCalculationType
    {
        Unknown = 0, Rigid = 1, Realistic = 2, AISC = 3, FEM = 4, ASI = 5,
    }

    public enum CalculationMethodState
    {
        /// <summary>
        /// AlwaysAskMe is 1, leaving 0 for an unset state.
        /// </summary>
        Unknown = 0, AlwaysAskMe = 1, WithAdvancedBaseplate = 2, WithoutAdvancedBaseplate = 3,
    }

    public enum AnchorReinforcement
    {
        Unknown = 0, Shear = 1, Tension = 2,
    }

    public enum EdgeDistanceDisplayType
    {
        Unknown = 0, FromWCSOrigin = 1, FromAnchorCenter = 2,
    }

    public enum ConcreteCharacteristic
    {
        Unknown = 0, Cracked = 1, Uncracked = 2,
    }

    public enum ConcreteSafetyFactorGammaC
    {
        Unknown = 0, Default = 1, PreCast = 2, CrashBarrier = 3,
    }

    public enum ConcreteReinforcement
    {
        /// <summary>
        /// None = 1 is a deliberate choice of no reinforcement, distinct from the default Unknown =
        /// 0.
        /// </summary>
        Unknown = 0, None = 1, Wide = 2, Dense = 3,
    }
    #endregion

    public enum BuildingCategory
    {
        /// <summary>
        /// Custom is the zero default. Values 16 and 42 are skipped further down, so they are
        /// undefined.
        /// </summary>
        Custom = 0,
        Private = 1, Public = 2, CrowdedArea = 3, Bridge = 4, CrowdedBridge = 5, ServiceGangway = 6, Industrial = 7,
        Office = 8, IndustrialWithGoods = 9, C1C4CrowdedArea = 10, ConcentrationOfPeople = 11, ShoppingArea = 12,
        WithNoObstacle = 13, WithObstacles = 14, SpectatorFacilities = 15, ServiceLessThan600 = 17,
        ServiceMoreThan600 = 18, LightPedestrianTraffic = 19, APrivate =20,BOffice = 21, ADomesticResidentialAreas=22,
        BOfficeAreas =23,CCongregationAreas =24, DShoppingAreas=25, EStorageAreas = 26, EIndustrialAreas=27,
        C1C4CrowdedAreas=28,C5CrowdedAreas=29,DPublic =30,EIndustrialAreasGoods =31, ServiceGangwaysLess600 =32,
        ServiceGangwaysMore600 = 33, C1Public = 34, C2C4Public =35, C5Crowded = 36, DShopping =37,
        StorageAreas = 38, A1DomesticResidentialExcl = 39, A1DomesticResidentialIncl = 40, A2CommunalResidentialAreas = 41, 
        C1CongregationAreasExl = 43,C1CongregationAreasIncl = 44,
        C2C4CongregationAreas = 45,C5CongregationAreas = 46,
        CategoryA = 47, CategoryB = 48, CategoryC1 = 49, CategoriesC2C4 = 50, CategoryC5 = 51,
        CategoryD = 52, CategoryE= 53, ResidentialCategoryA = 54, OfficesCategoryB = 55, CrowdedAreasCategoryC1C2 = 56,
        CrowdedAreasCategoryC3C4C5 = 57, CommercialAreas = 58, AreaSusceptibleToAccumulationOfGoodsCategoryE1 = 59,
        GarageParkingLightVehiclesImpactExclCategoryF = 60, ResidentalCategoryADomesticService = 61, OfficesCatB1B2 = 62,
        PrivateSingleHousing = 63, PrivateCommunityHousing = 64, OtherSpaces = 65, C1C2GeneralPublicFixedTablesSeating = 66,
        C3StairsLandingsBalconies = 67, C5TheatresGrandstandsEtc = 68, ADomesticAndResidentialSingleDwelling = 69,
        BEOfficesCat1LightAccessStairs = 70, BEOfficesCat2FixedPlatformsWalkways = 71, BEOfficesCat3Other = 72, DRetailAreas = 73,
        FGCarParks = 74
    }
    /// <summary>
    /// some types of anchors are available in some regions, some are not
    /// </summary>
    public enum AnchorFilterType
    {
        /// <summary>
        /// Numbering is implicit, so DMC is 22. Inserting or reordering members changes every
        /// number after the change.
        /// </summary>
        Unknown, Mechanical, Adhesive,
        SteelGalvanized, SheradizedHotDipGalvanized, StainlessSteel, HighCorrosionResistantSteel,
        SAFEsetNoCleaningRequired, SAFEsetAutomaticCleaning, ManualCleaning, CompressedAirCleaning, PreSetting, ThroughFastening,
        ExternalThread, InternalThread, CountersunkHead, PostInstalled,
        CastInPlace, NoThread, VoidsPresent,
        ATTool, EN1992,
        DMC,
    }

    /// <summary>
    /// design standard used for calculation of capacities
    /// </summary>
    public enum DesignStandard
    {
        Unknown = 0,
        /// <summary>
        /// Implicit numbering gives ETAG = 1 up to TH = 9, with NZ = 10.
        /// </summary>
        ETAG, EC2, STO, ACI, CSA, SATS, TW401, KR, TH,
        NZ
    }

    /// <summary>
    /// center of the coordinate system
    /// </summary>
    public enum CoordinateSystemCenter
    {
        Unknown,
        Baseplate, Profile, Custom
    }

    /// <summary>
    /// A category for a custom load definition.
    /// </summary>
    public enum CustomLoadCategory
    {
        /// <summary>
        /// There is no Unknown member, so a default CustomLoadCategory is Bridge (0).
        /// </summary>
        Bridge, //!< Bridge layout.
        Building //!< Building layout.
    }

    /// <summary>
    /// shape and dimensions of cladding
    /// </summary>
    public enum CladdingType
    {
        Unknown = 0,
        /// <summary>
        /// None is 1, separate from Unknown = 0; Glass = 2, HorizontalBars = 3, VerticalBars = 4.
        /// </summary>
        None, Glass, HorizontalBars, VerticalBars
    }

    /// <summary>
    /// pattern of anchors inside the anchor plate
    /// </summary>
    public enum AnchorLayout
    {
        /// <summary>
        /// Only three values are defined. Values 2 to 7 are undefined, and FourAnchorsRect jumps to
        /// 8.
        /// </summary>
        Custom = 0, OneAnchor = 1, FourAnchorsRect = 8
    }

    [Flags]
    public enum BrickDataSources
    {
        /// <summary>
        /// As bit flags, ETA | Elteza gives 0b11 (3), meaning both sources, while None (0) means
        /// neither.
        /// </summary>
        None = 0b0,
        ETA = 0b01,
        Elteza = 0b10,
    }

    public enum BrickStrengthType
    {
        /// <summary>
        /// Unknown is the only member, so every value of this type is 0.
        /// </summary>
        Unknown,
    }

    public enum BrickLayout
    {
        /// <summary>
        /// Implicit numbering runs from Unknown = 0 to StretcherBondDouble = 5.
        /// </summary>
        Unknown,
        StretcherBond,
        HeaderBond,
        EnglishBond,
        FlemishBond,
        StretcherBondDouble,
    }

    public enum BrickStrengthJALLALIA
    {
        /// <summary>
        /// GroutFilledCMU is 1 and SolidBrick is 4.
        /// </summary>
        Unknown, GroutFilledCMU, HollowCMU, HollowBrick, SolidBrick
    }

    public enum DesignMethodJALLALIA
    {
        /// <summary>
        /// The numbers differ from DesignMethodGroup: ASD is 1 here but 13 there, and ACI31808 is 2
        /// here but 6 there. Casting the integer from one enum to the other would therefore not
        /// keep the name.
        /// </summary>
        Unknown, ASD, ACI31808, ACI34901, ACI31811, CSAA23314, ACI31814
    }

    public enum ConcreteInCompressionMethod
    {
        /// <summary>
        /// Zero means no compression method is selected; IS800 is 1 and IS456 is 2.
        /// </summary>
        None, IS800, IS456
    }

    public enum DrillingMethod
    {
        Unknown,
        Hammer, Diamond, AutomaticCleaning,
        /// <summary>
        /// The list continues the count from Automatic Cleaning = 3, so DiamondRoughened = 4,
        /// Rotary = 5 and NoCleaning = 6.
        /// </summary>
        DiamondRoughened, Rotary, NoCleaning
    }

    public enum CleaningMethod
    {
        /// <summary>
        /// Manual is 1 and CompressedAir is 2.
        /// </summary>
        Unknown, Manual, CompressedAir
    }

    [Flags]
    public enum AllowedUsages
    {
        /// <summary>
        /// Each usage is a single bit (1, 2, 4), so Plate | Weld is 5, and None (0) allows nothing.
        /// </summary>
        None = 0,
        Plate = 1 << 0,
        Profile = 1 << 1,
        Weld = 1 << 2
    }
}

-- The steel database's joint calculation tables, created into AISC.sqlite at first use.
CREATE TABLE IF NOT EXISTS [NSAModule] ([JointInternalName] TEXT PRIMARY KEY, [Key] INT, [NSAModuleInternalName] TEXT);
INSERT OR IGNORE INTO [NSAModule] ([JointInternalName], [Key], [NSAModuleInternalName]) VALUES ('baseplate', 1, 'Baseplate');

-- The joint design tables (AstorJointsCalculation): lengths in mm, stresses in N/mm².
-- NSAModuleDescription: a design module's parameters; [NSAModuleInternalName] holds the module's NSAModule [Key].
CREATE TABLE IF NOT EXISTS [NSAModuleDescription] ([NSAModuleInternalName] INT, [ParameterDescription] TEXT, [ParameterName] TEXT, [UnitType] INT);
INSERT INTO [NSAModuleDescription] VALUES (1, 'Base plate thickness', 'BasePlateThickness', 1), (1, 'Anchor diameter', 'AnchorDiameter', 1);

CREATE TABLE IF NOT EXISTS [JointDesignReportPictures] ([ModuleInternalName] TEXT, [ViewName] TEXT);
INSERT INTO [JointDesignReportPictures] VALUES ('Baseplate', 'Top view'), ('Baseplate', 'Front view');

CREATE TABLE IF NOT EXISTS [JointDesignResources] ([Key] TEXT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [JointDesignResources] VALUES ('BoltShear', 'Bolt shear'), ('BoltBearing', 'Bolt bearing');
CREATE TABLE IF NOT EXISTS [JointDesignResources_EC3] ([Key] TEXT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [JointDesignResources_EC3] VALUES ('BoltShear', 'Shear resistance of the bolts'), ('BoltBearing', 'Bearing resistance');

CREATE TABLE IF NOT EXISTS [WeldThickness] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [WeldThickness] VALUES (1, 'Fillet weld 5'), (2, 'Fillet weld 8');
CREATE TABLE IF NOT EXISTS [BoltConnectionStrings] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [BoltConnectionStrings] VALUES (1, 'Bolted'), (2, 'Welded');

-- The coefficients of eccentrically loaded bolt groups: the master table names the table of a column count, column spacing and load angle.
CREATE TABLE IF NOT EXISTS [AISC_CoeffEccLoadedBoltsMasterTable] ([Columns] INT, [ColumnSpacing] DOUBLE, [LoadAngle] DOUBLE, [CoefficientsTableName] TEXT);
INSERT INTO [AISC_CoeffEccLoadedBoltsMasterTable] VALUES (1, 0, 0, 'AISC_CoeffEccLoadedBolts_1_0_0');
CREATE TABLE IF NOT EXISTS [AISC_CoeffEccLoadedBolts_1_0_0] ([Rows] INT, [RowSpacing] DOUBLE, [Eccentricity] DOUBLE, [Coefficient] DOUBLE);
INSERT INTO [AISC_CoeffEccLoadedBolts_1_0_0] VALUES (2, 3, 2, 1.18), (3, 3, 2, 2.23), (4, 3, 2, 3.32);

-- Presizing by the beam's nominal depth: the first row at or above it.
CREATE TABLE IF NOT EXISTS [AISC_SettingsForStructuralMembers] ([NominalDepth] DOUBLE, [BoltDiameter] DOUBLE, [NumberOfRows] INT, [TopOfSteelToFirstHole] DOUBLE);
INSERT INTO [AISC_SettingsForStructuralMembers] VALUES (304.8, 19.05, 2, 76.2), (609.6, 22.23, 4, 76.2);
CREATE TABLE IF NOT EXISTS [AISC_SettingsForShearPlate] ([NominalDepth] DOUBLE, [BoltDiameter] DOUBLE, [Thickness] DOUBLE, [NumberOfRows] INT, [TopOfSteelToFirstHole] DOUBLE);
INSERT INTO [AISC_SettingsForShearPlate] VALUES (304.8, 19.05, 9.53, 2, 76.2), (609.6, 22.23, 12.7, 4, 76.2);

CREATE TABLE IF NOT EXISTS [AISC_Configuration] ([Key] INT PRIMARY KEY, [FEXX_ElectrodeStrength] TEXT, [Index_VR_Cat] INT, [Index_LRFD_ASD] INT,
  [UFL_Options] INT, [Moment_Type] INT, [BoltCheck_Method] INT);
INSERT INTO [AISC_Configuration] VALUES (1, 'FEXX70', 0, 0, 0, 0, 0);
CREATE TABLE IF NOT EXISTS [AISC_WeldElectrodeStress] ([Key] TEXT PRIMARY KEY, [NominalStress] DOUBLE);
INSERT INTO [AISC_WeldElectrodeStress] VALUES ('FEXX60', 413.7), ('FEXX70', 482.6);
CREATE TABLE IF NOT EXISTS [AISC_MapProfileNameToNominalDepth] ([ProfileInternalName] TEXT PRIMARY KEY, [NominalDepth_Imperial] DOUBLE, [NominalDepth_Metric] DOUBLE);
INSERT INTO [AISC_MapProfileNameToNominalDepth] VALUES ('W12X26', 12, 310), ('W24X68', 24, 610);
CREATE TABLE IF NOT EXISTS [AISC_BoltTensileStress] ([Standard] TEXT, [BoltClassStrength] TEXT, [NominalTensileStress] DOUBLE);
INSERT INTO [AISC_BoltTensileStress] VALUES ('A325', 'A325', 620.5), ('A490', 'A490', 779.1);
CREATE TABLE IF NOT EXISTS [AISC_BoltsShearStress] ([Standard] TEXT, [ThreadCondition] TEXT, [NominalShearStress] DOUBLE);
INSERT INTO [AISC_BoltsShearStress] VALUES ('A325', 'N', 372.3), ('A325', 'X', 468.8);

CREATE TABLE IF NOT EXISTS [AISC_GaugeSettingsForClipAngle] ([Key] INT PRIMARY KEY, [AngleClass] TEXT, [AngleSize] TEXT, [LongLegSide] INT, [WeldedAt] INT,
  [UseColumnGaugeLines] INT, [GaugeDistanceAtMain] DOUBLE, [GaugeDistanceAtSec] DOUBLE, [BoltColumnsPerCleatAtMain] INT, [BoltColumnsPerCleatAtSec] INT,
  [IntermDistOnMain] DOUBLE, [IntermDistOnSec] DOUBLE);
INSERT INTO [AISC_GaugeSettingsForClipAngle] VALUES (1, 'AISC Angle equal', 'L4X4X3/8', 0, 0, 0, 50.8, 50.8, 1, 1, 0, 0);
CREATE TABLE IF NOT EXISTS [AISC_SettingsForClipAngle_PositionDefaults] ([Key] INT PRIMARY KEY, [ColumnBeamPositionStartsWith] INT, [BeamBeamPositionStartsWith] INT);
INSERT INTO [AISC_SettingsForClipAngle_PositionDefaults] VALUES (1, 1, 1);
CREATE TABLE IF NOT EXISTS [AISC_GaugeSettingsForEndPlate] ([Key] INT PRIMARY KEY, [EndPlateThickness] DOUBLE, [UseColumnGaugeLines] INT, [GaugeDistanceAtMain] DOUBLE,
  [BoltColumnsPerSidetAtMain] INT, [SpacingOnMain] DOUBLE);
INSERT INTO [AISC_GaugeSettingsForEndPlate] VALUES (1, 12.7, 0, 139.7, 1, 76.2);
CREATE TABLE IF NOT EXISTS [AISC_SettingsForEndPlate_PositionDefaults] ([Key] INT PRIMARY KEY, [ColumnBeamPositionStartsWith] INT, [BeamBeamPositionStartsWith] INT);
INSERT INTO [AISC_SettingsForEndPlate_PositionDefaults] VALUES (1, 1, 1);

-- Minimum edge distance of a bolt hole to the edge of the connected part, by bolt diameter (mm).
CREATE TABLE IF NOT EXISTS [AISC_MinimumBoltEdgeDistance_Metric] ([BoltDiameter] DOUBLE PRIMARY KEY, [EdgeOfConnectedPart] DOUBLE);
INSERT INTO [AISC_MinimumBoltEdgeDistance_Metric] VALUES (16, 22), (20, 26), (22, 28), (24, 30), (27, 34), (30, 38), (36, 46);
CREATE TABLE IF NOT EXISTS [AISC_MinimumBoltEdgeDistance_Imperial] ([BoltDiameter] DOUBLE PRIMARY KEY, [EdgeOfConnectedPart] DOUBLE);
INSERT INTO [AISC_MinimumBoltEdgeDistance_Imperial] VALUES (12.7, 19.05), (15.875, 22.225), (19.05, 25.4), (22.225, 28.575), (25.4, 31.75);

CREATE TABLE IF NOT EXISTS [EC3_BoltsUltimateStrength] ([Standard] TEXT, [BoltClassStrength] TEXT, [NominalUltimateTensileStrength] DOUBLE);
INSERT INTO [EC3_BoltsUltimateStrength] VALUES ('ISO 4014', '8.8', 800), ('ISO 4014', '10.9', 1000);
CREATE TABLE IF NOT EXISTS [EC3_BoltsYieldStrength] ([Standard] TEXT, [BoltClassStrength] TEXT, [NominalYieldStrength] DOUBLE);
INSERT INTO [EC3_BoltsYieldStrength] VALUES ('ISO 4014', '8.8', 640), ('ISO 4014', '10.9', 900);
CREATE TABLE IF NOT EXISTS [EC3_BoltsTensileStressArea] ([Standard] TEXT, [BoltDiameter] DOUBLE, [BoltTensileStressArea] DOUBLE);
INSERT INTO [EC3_BoltsTensileStressArea] VALUES ('ISO 4014', 16, 157), ('ISO 4014', 20, 245), ('ISO 4014', 24, 353);
CREATE TABLE IF NOT EXISTS [EC3_DesignBearingStrength] ([ConcreteClass] TEXT PRIMARY KEY, [fck] DOUBLE, [Ec] DOUBLE);
INSERT INTO [EC3_DesignBearingStrength] VALUES ('C20/25', 20, 30000), ('C30/37', 30, 33000);
CREATE TABLE IF NOT EXISTS [EC3_PartialSafetyFactors] ([SafteyFactor] TEXT PRIMARY KEY, [Value] DOUBLE);
INSERT INTO [EC3_PartialSafetyFactors] VALUES ('GammaM0', 1.0), ('GammaM1', 1.0), ('GammaM2', 1.25), ('GammaC', 1.5);
CREATE TABLE IF NOT EXISTS [EC3_ImperfectionFactorsBucklingCurves] ([BucklingCurve] TEXT PRIMARY KEY, [ImperfectionFactorAlpha] DOUBLE);
INSERT INTO [EC3_ImperfectionFactorsBucklingCurves] VALUES ('a0', 0.13), ('a', 0.21), ('b', 0.34), ('c', 0.49), ('d', 0.76);
CREATE TABLE IF NOT EXISTS [EC3_OversizedHoles] ([BoltDiameter] DOUBLE PRIMARY KEY, [OversizedHoleDiameter] DOUBLE);
INSERT INTO [EC3_OversizedHoles] VALUES (12, 15), (16, 20), (20, 24), (24, 30);
CREATE TABLE IF NOT EXISTS [EC3_FilletWeldCorrelationFactorBeta] ([Material] TEXT PRIMARY KEY, [Beta] DOUBLE);
INSERT INTO [EC3_FilletWeldCorrelationFactorBeta] VALUES ('S235', 0.8), ('S275', 0.85), ('S355', 0.9);
-- The alpha of an effective length: the row whose curve K + A l2 / (1 + (B l2)^C)^(1/C) comes nearest to l1.
CREATE TABLE IF NOT EXISTS [EC3_AlphaCoeffParamForEffLength] ([Alpha] DOUBLE PRIMARY KEY, [K] DOUBLE, [A] DOUBLE, [B] DOUBLE, [C] DOUBLE);
INSERT INTO [EC3_AlphaCoeffParamForEffLength] VALUES (8, 1.25, 1, 1, 1), (6.2832, 0.5, 1, 1, 1);

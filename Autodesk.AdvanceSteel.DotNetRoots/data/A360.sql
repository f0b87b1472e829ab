-- The steel database's base tables (units, bolts, anchors), created into A360.sqlite at first use.
-- Internal values: lengths in mm, weights in g, angles in degrees.
CREATE TABLE IF NOT EXISTS [Units] ([Key] INT PRIMARY KEY, [RunName] TEXT, [FactorToBasis] DOUBLE);
INSERT INTO [Units] VALUES (5, 'Meter', 1000), (20, 'Inch', 25.4), (1009, 'Gram', 1), (1010, 'Ounce', 28.34952),
  (2000, 'Circle', 360), (3005, 'Square meter', 1000000), (3020, 'Square inch', 645.16);

-- UnitsOf*: one row a unit (UnitType: the representation whose precisions apply); UnitsType: the representations of a basis unit.
CREATE TABLE IF NOT EXISTS [UnitsOfDistance] ([Key] INT PRIMARY KEY, [RunName] TEXT, [BasisUnit] INT, [UnitType] INT, [Units] DOUBLE, [Symbol] TEXT);
INSERT INTO [UnitsOfDistance] VALUES (3, 'Millimeter', 5, 3, 0.001, 'mm'), (4, 'Centimeter', 5, 3, 0.01, 'cm'), (5, 'Meter', 5, 3, 1, 'm'),
  (20, 'Inch', 20, 1, 1, 'in'), (1, 'Foot', 20, 1, 12, 'ft');

CREATE TABLE IF NOT EXISTS [UnitsOfAngle] ([Key] INT PRIMARY KEY, [RunName] TEXT, [BasisUnit] INT, [UnitType] INT, [Units] DOUBLE, [Symbol] TEXT);
INSERT INTO [UnitsOfAngle] VALUES (2005, 'Radian', 2000, 2005, 0.0174532925199433, 'rad'), (2006, 'Degree', 2000, 2006, 1, '°'),
  (2007, 'Gon', 2000, 2007, 1.11111111111111, 'gon'), (2008, 'Degree minute second', 2000, 2008, 1, '');

CREATE TABLE IF NOT EXISTS [UnitsOfArea] ([Key] INT PRIMARY KEY, [RunName] TEXT, [BasisUnit] INT, [UnitType] INT, [Units] DOUBLE, [Symbol] TEXT);
INSERT INTO [UnitsOfArea] VALUES (3003, 'Square millimeter', 3005, 3003, 0.000001, 'mm²'), (3004, 'Square centimeter', 3005, 3003, 0.0001, 'cm²'),
  (3005, 'Square meter', 3005, 3003, 1, 'm²'), (3020, 'Square inch', 3020, 3003, 1, 'in'), (3001, 'Square foot', 3020, 3003, 144, 'ft');

CREATE TABLE IF NOT EXISTS [UnitsOfWeight] ([Key] INT PRIMARY KEY, [RunName] TEXT, [BasisUnit] INT, [UnitType] INT, [Units] DOUBLE, [Symbol] TEXT);
INSERT INTO [UnitsOfWeight] VALUES (1002, 'Kilogram', 1009, 3, 1000, 'kg'), (1003, 'Tonne', 1009, 3, 1000000, 't'), (1009, 'Gram', 1009, 3, 1, 'g'),
  (1005, 'Pound', 1010, 3, 16, 'lb'), (1010, 'Ounce', 1010, 3, 1, 'oz');

CREATE TABLE IF NOT EXISTS [UnitsType] ([Key] INT PRIMARY KEY, [RunName] TEXT, [BasisUnitKey] INT);
INSERT INTO [UnitsType] VALUES (3, 'Decimal', 5), (4, 'Fractional', 5), (1, 'Architectural', 20), (2, 'Engineering', 20), (5, 'Decimal inch', 20),
  (2005, 'Radian', 2000), (2006, 'Decimal degrees', 2000), (2007, 'Grads', 2000), (2008, 'Degrees minutes seconds', 2000),
  (3003, 'Decimal', 3005), (3004, 'Fractional', 3005), (3001, 'Architectural', 3020), (3005, 'Decimal inch', 3020),
  (1011, 'Pounds decimal', 1010), (1010, 'Pounds and ounces', 1010);

CREATE TABLE IF NOT EXISTS [UnitsPrecision] ([Key] INT PRIMARY KEY, [RunName] TEXT, [UnitsTypeKey] INT, [Divisor] INT);
INSERT INTO [UnitsPrecision] VALUES (1, '0', 3, 1), (2, '0.0', 3, 10), (3, '0.00', 3, 100), (4, '0.000', 3, 1000), (5, '0.0000', 3, 10000),
  (40, '1', 1, 1), (41, '1/2', 1, 2), (42, '1/4', 1, 4), (43, '1/8', 1, 8), (44, '1/16', 1, 16), (45, '1/32', 1, 32), (46, '1/64', 1, 64),
  (60, '1', 4, 1), (61, '1/2', 4, 2), (62, '1/4', 4, 4), (63, '1/8', 4, 8), (64, '1/16', 4, 16),
  (70, '0', 2005, 1), (71, '0.0', 2005, 10), (72, '0.00', 2005, 100), (73, '0.000', 2005, 1000),
  (80, '0', 2006, 1), (81, '0.0', 2006, 10), (82, '0.00', 2006, 100), (83, '0.000', 2006, 1000),
  (100, '0d', 2008, 1), (101, '0d00''', 2008, 60), (102, '0d00''00"', 2008, 3600), (103, '0d00''00.0"', 2008, 36000),
  (201, '0', 3003, 1), (202, '0.0', 3003, 10), (203, '0.00', 3003, 100);

CREATE TABLE IF NOT EXISTS [Authors] ([CompanyText] TEXT PRIMARY KEY, [CompanyName] TEXT);
INSERT INTO [Authors] VALUES ('Steel', 'Steel database');

CREATE TABLE IF NOT EXISTS [StrengthClass] ([Key] TEXT PRIMARY KEY, [RunName] TEXT, [OwnerText] TEXT);
INSERT INTO [StrengthClass] VALUES ('8.8', '8.8', 'Steel'), ('10.9', '10.9', 'Steel'), ('4.6', '4.6', 'Steel');

CREATE TABLE IF NOT EXISTS [Sources] ([Short] TEXT PRIMARY KEY, [Long] TEXT, [OwnerText] TEXT);
INSERT INTO [Sources] VALUES ('Steel', 'Steel database', 'Steel');

CREATE TABLE IF NOT EXISTS [BoltsDiameters] ([Key] DOUBLE PRIMARY KEY, [RunName] TEXT);
INSERT INTO [BoltsDiameters] VALUES (12, 'M12'), (16, 'M16'), (20, 'M20'), (24, 'M24');

CREATE TABLE IF NOT EXISTS [SetNutsBolts] ([Standard] TEXT, [Material] TEXT, [Diameter] DOUBLE, [Height] DOUBLE, [NumberOfCorners] INT,
  [OutsideDiameter] DOUBLE, [Name] TEXT, [Weight] DOUBLE, [OwnerText] TEXT, [ItemNumber] TEXT, [Source] TEXT, [Type] INT,
  PRIMARY KEY ([Standard], [Material], [Diameter]));
INSERT INTO [SetNutsBolts] VALUES ('ISO 4032', '8.8', 16, 14.8, 6, 24, 'M16', 30.1, 'Steel', '-', 'Steel', 1),
  ('ISO 4032', '8.8', 20, 18, 6, 30, 'M20', 61.7, 'Steel', '-', 'Steel', 1),
  ('ISO 4032', '10.9', 20, 18, 6, 30, 'M20', 61.7, 'Steel', '-', 'Steel', 1),
  ('ISO 7089', '8.8', 20, 3, 0, 37, 'M20', 17.2, 'Steel', '-', 'Steel', 2);

CREATE TABLE IF NOT EXISTS [SetBolts] ([Standard] TEXT, [Material] TEXT, [Diameter] DOUBLE, [Length] DOUBLE, [ScrewHeadOuterDiameter] DOUBLE,
  [HeadHeight] DOUBLE, [NumberOfCorners] INT, [Name] TEXT, [OwnerText] TEXT, [Source] TEXT, [Type] INT, [Weight] DOUBLE,
  PRIMARY KEY ([Standard], [Material], [Diameter], [Length]));
INSERT INTO [SetBolts] VALUES ('ISO 4014', '8.8', 20, 80, 30, 12.5, 6, 'M20x80', 'Steel', 'Steel', 1, 260);

CREATE TABLE IF NOT EXISTS [SetOfBolts] ([Standard] TEXT, [Material] TEXT, [Source] TEXT, [Diameter] DOUBLE, [Explodeable] BOOLEAN, [Set] TEXT, [Length] INT,
  [DIN1] TEXT, [Diameter1 (mm)] DOUBLE, [Material1] TEXT, [Position1] INT, [DIN2] TEXT, [Diameter2 (mm)] DOUBLE, [Material2] TEXT, [Position2] INT,
  [DIN3] TEXT, [Diameter3 (mm)] DOUBLE, [Material3] TEXT, [Position3] INT, [DIN4] TEXT, [Diameter4 (mm)] DOUBLE, [Material4] TEXT, [Position4] INT,
  [DIN5] TEXT, [Diameter5 (mm)] DOUBLE, [Material5] TEXT, [Position5] INT, [DIN6] TEXT, [Diameter6 (mm)] DOUBLE, [Material6] TEXT, [Position6] INT,
  [OwnerText] TEXT, PRIMARY KEY ([Standard], [Material], [Diameter], [Set]));
INSERT INTO [SetOfBolts] ([Standard], [Material], [Source], [Diameter], [Explodeable], [Set], [Length], [DIN1], [Diameter1 (mm)], [Material1], [Position1],
  [DIN2], [Diameter2 (mm)], [Material2], [Position2], [OwnerText])
  VALUES ('ISO 4014', '8.8', 'Steel', 20, 0, 'Nut-Washer', 2, 'ISO 4032', 20, '8.8', 1, 'ISO 7089', 20, '8.8', 2, 'Steel'),
  ('ISO 4014', '8.8', 'Steel', 24, 0, 'Nut-Washer', 2, 'ISO 4032', 24, '8.8', 1, 'ISO 7089', 24, '8.8', 2, 'Steel');

CREATE TABLE IF NOT EXISTS [Sets] ([Key] TEXT PRIMARY KEY, [RunName] TEXT, [OwnerText] TEXT);
INSERT INTO [Sets] VALUES ('Nut-Washer', 'Nut and washer', 'Steel');

CREATE TABLE IF NOT EXISTS [AnchorsStandard] ([Key] TEXT PRIMARY KEY, [RunName] TEXT, [OwnerText] TEXT);
INSERT INTO [AnchorsStandard] VALUES ('HAS', 'HAS', 'Steel');

CREATE TABLE IF NOT EXISTS [AnchorsName] ([ID] INT PRIMARY KEY, [Standard] TEXT, [ClassID] INT, [MaterialKey] TEXT, [Explodable] BOOLEAN,
  [Source] TEXT, [Diameter] DOUBLE, [SetName] TEXT, [OwnerText] TEXT, [NumItems] INT,
  [DIN1] TEXT, [Diameter1] DOUBLE, [Material1] TEXT, [Position1] INT, [DIN2] TEXT, [Diameter2] DOUBLE, [Material2] TEXT, [Position2] INT,
  [DIN3] TEXT, [Diameter3] DOUBLE, [Material3] TEXT, [Position3] INT, [DIN4] TEXT, [Diameter4] DOUBLE, [Material4] TEXT, [Position4] INT,
  [DIN5] TEXT, [Diameter5] DOUBLE, [Material5] TEXT, [Position5] INT, [DIN6] TEXT, [Diameter6] DOUBLE, [Material6] TEXT, [Position6] INT);
INSERT INTO [AnchorsName] ([ID], [Standard], [ClassID], [MaterialKey], [Explodable], [Source], [Diameter], [SetName], [OwnerText], [NumItems],
  [DIN1], [Diameter1], [Material1], [Position1], [DIN2], [Diameter2], [Material2], [Position2])
  VALUES (1, 'HAS', 0, '8.8', 0, 'Steel', 20, 'Nut-Washer', 'Steel', 2, 'ISO 4032', 20, '8.8', 1, 'ISO 7089', 20, '8.8', 2);

CREATE TABLE IF NOT EXISTS [AnchorsDefinition] ([ID] INT PRIMARY KEY, [AnchorID] INT, [Length] DOUBLE, [ThreadLength] DOUBLE,
  [TopDistance] DOUBLE, [DistanceF] DOUBLE, [DistanceE] DOUBLE, [DistanceA] DOUBLE, [DistanceO] DOUBLE, [DistanceC] DOUBLE,
  [BottomDistance] DOUBLE, [HeadHeight] DOUBLE, [HeadDiameter] DOUBLE, [NumberOfHeadEdges] INT, [HookRadius] DOUBLE,
  [PartName] TEXT, [Weight] DOUBLE, [OwnerText] TEXT);
INSERT INTO [AnchorsDefinition] ([ID], [AnchorID], [Length], [ThreadLength], [TopDistance], [HeadHeight], [HeadDiameter], [NumberOfHeadEdges], [PartName], [Weight], [OwnerText])
  VALUES (1, 1, 300, 80, 40, 13, 30, 6, 'HAS M20x300', 0.74, 'Steel');

-- The other tables the base lookups (AstorBase) read, in their plainest form: units of the other quantities, bolt and
-- connector catalogues, welds, object roles and groups, materials and the editable lists.
-- Internal values of the other quantities: forces in N, moments in N mm, stresses in N/mm².
INSERT INTO [Units] VALUES (3101, 'Kilonewton', 1000), (3201, 'Kilonewton meter', 1000000), (3300, 'Newton per square millimeter', 1),
  (4000, 'Gram per meter', 0.001), (4100, 'Square millimeter per meter', 0.001), (5003, 'Cubic meter', 1000000000),
  (5103, 'Meter to the fourth', 1000000000000), (7001, 'Kilogram per cubic meter', 0.000001);
CREATE TABLE IF NOT EXISTS [UnitsOfVolume] ([Key] INT PRIMARY KEY, [RunName] TEXT, [BasisUnit] INT, [UnitType] INT, [Units] DOUBLE, [Symbol] TEXT);
INSERT INTO [UnitsOfVolume] VALUES (5001, 'Cubic millimeter', 5003, 4003, 0.000000001, 'mm³'), (5003, 'Cubic meter', 5003, 4003, 1, 'm³');
CREATE TABLE IF NOT EXISTS [UnitsOfForce] ([Key] INT PRIMARY KEY, [RunName] TEXT, [BasisUnit] INT, [UnitType] INT, [Units] DOUBLE, [Symbol] TEXT);
INSERT INTO [UnitsOfForce] VALUES (3100, 'Newton', 3101, 3, 0.001, 'N'), (3101, 'Kilonewton', 3101, 3, 1, 'kN');
CREATE TABLE IF NOT EXISTS [UnitsOfMoment] ([Key] INT PRIMARY KEY, [RunName] TEXT, [BasisUnit] INT, [UnitType] INT, [Units] DOUBLE, [Symbol] TEXT);
INSERT INTO [UnitsOfMoment] VALUES (3200, 'Newton millimeter', 3201, 3, 0.000001, 'N mm'), (3201, 'Kilonewton meter', 3201, 3, 1, 'kN m');
CREATE TABLE IF NOT EXISTS [UnitsOfStress] ([Key] INT PRIMARY KEY, [RunName] TEXT, [BasisUnit] INT, [UnitType] INT, [Units] DOUBLE, [Symbol] TEXT);
INSERT INTO [UnitsOfStress] VALUES (3300, 'Newton per square millimeter', 3300, 3, 1, 'N/mm²'), (3312, 'Megapascal', 3300, 3, 1, 'MPa');
CREATE TABLE IF NOT EXISTS [UnitsOfWeightPerDistance] ([Key] INT PRIMARY KEY, [RunName] TEXT, [BasisUnit] INT, [UnitType] INT, [Units] DOUBLE, [Symbol] TEXT);
INSERT INTO [UnitsOfWeightPerDistance] VALUES (4001, 'Kilogram per meter', 4000, 3, 1000, 'kg/m');
CREATE TABLE IF NOT EXISTS [UnitsOfAreaPerDistance] ([Key] INT PRIMARY KEY, [RunName] TEXT, [BasisUnit] INT, [UnitType] INT, [Units] DOUBLE, [Symbol] TEXT);
INSERT INTO [UnitsOfAreaPerDistance] VALUES (4102, 'Square meter per meter', 4100, 3, 1000000, 'm²/m');
CREATE TABLE IF NOT EXISTS [UnitsOfSectionModulus] ([Key] INT PRIMARY KEY, [RunName] TEXT, [BasisUnit] INT, [UnitType] INT, [Units] DOUBLE, [Symbol] TEXT);
INSERT INTO [UnitsOfSectionModulus] VALUES (5002, 'Cubic centimeter', 5003, 4003, 0.000001, 'cm³');
CREATE TABLE IF NOT EXISTS [UnitsOfMomentOfInertia] ([Key] INT PRIMARY KEY, [RunName] TEXT, [BasisUnit] INT, [UnitType] INT, [Units] DOUBLE, [Symbol] TEXT);
INSERT INTO [UnitsOfMomentOfInertia] VALUES (5102, 'Centimeter to the fourth', 5103, 5003, 0.00000001, 'cm⁴');
CREATE TABLE IF NOT EXISTS [UnitsOfDensity] ([Key] INT PRIMARY KEY, [RunName] TEXT, [BasisUnit] INT, [UnitType] INT, [Units] DOUBLE, [Symbol] TEXT);
INSERT INTO [UnitsOfDensity] VALUES (7001, 'Kilogram per cubic meter', 7001, 3, 1, 'kg/m³');

CREATE TABLE IF NOT EXISTS [Country] ([Key] INT PRIMARY KEY, [Country] TEXT);
INSERT INTO [Country] VALUES (1, 'Germany'), (2, 'United States');
CREATE TABLE IF NOT EXISTS [HelpButtons] ([Key] TEXT PRIMARY KEY, [ContextId] TEXT);
INSERT INTO [HelpButtons] VALUES ('Units', 'units-dialog');

-- Bolts and anchors beyond their sets: screw types, hole distances, hole definitions, standards.
CREATE TABLE IF NOT EXISTS [ScrewTypes] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [ScrewTypes] VALUES (1, 'Bolt'), (2, 'Anchor');
CREATE TABLE IF NOT EXISTS [BoltsDistances] ([Diameter] DOUBLE PRIMARY KEY, [HoleTolerance] DOUBLE, [along] DOUBLE, [across] DOUBLE, [Description] TEXT);
INSERT INTO [BoltsDistances] VALUES (16, 2, 50, 50, ' '), (20, 2, 60, 60, ' ');
CREATE TABLE IF NOT EXISTS [Standard] ([Key] TEXT PRIMARY KEY, [RunName] TEXT, [OwnerText] TEXT);
INSERT INTO [Standard] VALUES ('ISO 4014', 'ISO 4014', 'Steel');
CREATE TABLE IF NOT EXISTS [ScrewHoleType] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [ScrewHoleType] VALUES (1, 'Round'), (5, 'Slotted'), (6, 'Countersunk');
CREATE TABLE IF NOT EXISTS [ScrewHoleLocation] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [ScrewHoleLocation] VALUES (1, 'All parts'), (2, 'Last part');
CREATE TABLE IF NOT EXISTS [ScrewNew] ([Standard] TEXT, [Material] TEXT, [Diameter] DOUBLE, [Set] TEXT, [Location] INT, [HoleType] INT,
  [HoleTolerance] DOUBLE, [Depth] DOUBLE, [Angle] DOUBLE, [HeadDiameter] DOUBLE, [NumberOfItems] INT,
  [GripLengthMin1] DOUBLE, [GripLengthMax1] DOUBLE, [ScrewLengthBase1] DOUBLE, [ScrewLengthDelta1] DOUBLE, [GripLengthMin2] DOUBLE, [GripLengthMax2] DOUBLE, [ScrewLengthBase2] DOUBLE, [ScrewLengthDelta2] DOUBLE, [GripLengthMin3] DOUBLE, [GripLengthMax3] DOUBLE, [ScrewLengthBase3] DOUBLE, [ScrewLengthDelta3] DOUBLE, [GripLengthMin4] DOUBLE, [GripLengthMax4] DOUBLE, [ScrewLengthBase4] DOUBLE, [ScrewLengthDelta4] DOUBLE, [GripLengthMin5] DOUBLE, [GripLengthMax5] DOUBLE, [ScrewLengthBase5] DOUBLE, [ScrewLengthDelta5] DOUBLE, [GripLengthMin6] DOUBLE, [GripLengthMax6] DOUBLE, [ScrewLengthBase6] DOUBLE, [ScrewLengthDelta6] DOUBLE, [GripLengthMin7] DOUBLE, [GripLengthMax7] DOUBLE, [ScrewLengthBase7] DOUBLE, [ScrewLengthDelta7] DOUBLE);
INSERT INTO [ScrewNew] ([Standard], [Material], [Diameter], [Set], [Location], [HoleType], [HoleTolerance], [Depth], [Angle], [HeadDiameter], [NumberOfItems],
  [GripLengthMin1], [GripLengthMax1], [ScrewLengthBase1], [ScrewLengthDelta1])
  VALUES ('ISO 4014', '8.8', 20, 'Nut-Washer', 1, 1, 2, 0, 0, 0, 1, 0, 50, 80, 10);
CREATE TABLE IF NOT EXISTS [AnchorsClass] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [AnchorsClass] VALUES (0, 'Anchor rod');
CREATE TABLE IF NOT EXISTS [AnchorsOrientation] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [AnchorsOrientation] VALUES (0, 'Normal'), (1, 'Rotated');
CREATE TABLE IF NOT EXISTS [AnchorsHoleDefinition] ([ID] INT PRIMARY KEY, [AnchorNameID] INT, [Location] INT, [HoleType] INT, [HoleTolerance] DOUBLE,
  [Depth] DOUBLE, [Angle] DOUBLE, [HeadDiameter] DOUBLE);
INSERT INTO [AnchorsHoleDefinition] VALUES (1, 1, 1, 1, 2, 0, 0, 0);
CREATE TABLE IF NOT EXISTS [BoltDefinition] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [BoltDefinition] VALUES (1, 'Bolt'), (2, 'Anchor');

-- Shear studs (connectors): standards, diameters, distances, grades and the combinations that exist.
CREATE TABLE IF NOT EXISTS [ConnectorStandard] ([Key] TEXT PRIMARY KEY, [RunName] TEXT, [OwnerText] TEXT);
INSERT INTO [ConnectorStandard] VALUES ('Nelson S3L-Inch', 'Nelson S3L-Inch', 'Steel');
CREATE TABLE IF NOT EXISTS [ConnectorDiameters] ([Key] DOUBLE PRIMARY KEY, [RunName] TEXT, [Description] TEXT);
INSERT INTO [ConnectorDiameters] VALUES (19.05, '3/4"', ' ');
CREATE TABLE IF NOT EXISTS [ConnectorDistances] ([Key] DOUBLE PRIMARY KEY, [Diameter] DOUBLE, [HoleTolerance] DOUBLE, [along] DOUBLE, [across] DOUBLE, [Description] TEXT);
INSERT INTO [ConnectorDistances] VALUES (19.05, 19.05, 0, 114.3, 76.2, ' ');
CREATE TABLE IF NOT EXISTS [ConnectorMaterial] ([Key] TEXT PRIMARY KEY, [RunName] TEXT, [weight] DOUBLE, [OwnerText] TEXT);
INSERT INTO [ConnectorMaterial] VALUES ('Mild Steel', 'Mild Steel', 0, 'Steel');
CREATE TABLE IF NOT EXISTS [ConnectorRelations] ([Key] INT PRIMARY KEY, [ConnectorStandard] TEXT, [ConnectorMaterial] TEXT, [ConnectorDiameter] DOUBLE, [OwnerText] TEXT);
INSERT INTO [ConnectorRelations] VALUES (1, 'Nelson S3L-Inch', 'Mild Steel', 19.05, 'Steel');

-- Welds.
CREATE TABLE IF NOT EXISTS [WeldType] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [WeldType] VALUES (1, 'Fillet'), (2, 'Butt');
CREATE TABLE IF NOT EXISTS [CombiWelding] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [CombiWelding] VALUES (1, 'Double fillet');
CREATE TABLE IF NOT EXISTS [WeldShape] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [WeldShape] VALUES (1, 'Flat'), (2, 'Convex');
CREATE TABLE IF NOT EXISTS [WeldDesign] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [WeldDesign] VALUES (1, 'Shop'), (2, 'Site');

-- Objects' model roles: a role belongs to an object group, and a group to an object type.
CREATE TABLE IF NOT EXISTS [ObjectType] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [ObjectType] VALUES (1, 'Beam'), (2, 'Plate');
CREATE TABLE IF NOT EXISTS [ObjectGroup] ([ObjectGroup] INT, [ObjectType] INT, [RunName] TEXT, [OwnerText] TEXT);
INSERT INTO [ObjectGroup] VALUES (1, 1, 'Beams', 'Steel'), (2, 2, 'Plates', 'Steel');
CREATE TABLE IF NOT EXISTS [ObjectGroupName] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [ObjectGroupName] VALUES (1, 'Beams'), (2, 'Plates');
CREATE TABLE IF NOT EXISTS [ModelRole] ([Key] TEXT PRIMARY KEY, [RunName] TEXT, [ObjectGroup] INT, [OwnerText] TEXT);
INSERT INTO [ModelRole] VALUES ('Column', 'Column', 1, 'Steel'), ('Beam', 'Beam', 1, 'Steel'), ('Base plate', 'Base plate', 2, 'Steel');
CREATE TABLE IF NOT EXISTS [WorkingPlaneLinkMethod] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [WorkingPlaneLinkMethod] VALUES (1, 'Parallel'), (2, 'Perpendicular');

-- Materials (weights in kg/m³, strengths in N/mm²) and the editable lists: coatings, notes, approval comments and states, texts.
CREATE TABLE IF NOT EXISTS [MaterialGroups] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [MaterialGroups] VALUES (1, 'Steel');
CREATE TABLE IF NOT EXISTS [Material] ([Key] TEXT PRIMARY KEY, [RunName] TEXT, [Group] INT, [weight] DOUBLE, [HatchPattern] TEXT, [OwnerText] TEXT,
  [Drawing] TEXT, [Fy] DOUBLE, [Fu] DOUBLE, [E] DOUBLE);
INSERT INTO [Material] VALUES ('S235', 'S235', 1, 7850, 'ANSI31', 'Steel', 'S235', 235, 360, 210000), ('S355', 'S355', 1, 7850, 'ANSI31', 'Steel', 'S355', 355, 510, 210000);
CREATE TABLE IF NOT EXISTS [Coating] ([Key] TEXT PRIMARY KEY, [RunName] TEXT, [OwnerText] TEXT, [Drawing] TEXT);
INSERT INTO [Coating] VALUES ('None', 'None', 'Steel', ''), ('Galvanized', 'Galvanized', 'Steel', 'galv.');
CREATE TABLE IF NOT EXISTS [BoltsCoating] ([Key] TEXT PRIMARY KEY, [RunName] TEXT, [OwnerText] TEXT);
INSERT INTO [BoltsCoating] VALUES ('Galvanized', 'Galvanized', 'Steel');
CREATE TABLE IF NOT EXISTS [Notes] ([Key] TEXT PRIMARY KEY, [Description] TEXT);
INSERT INTO [Notes] VALUES ('1', 'Check on site');
CREATE TABLE IF NOT EXISTS [ApprovalComment] ([Key] TEXT PRIMARY KEY, [Description] TEXT);
INSERT INTO [ApprovalComment] VALUES ('1', 'Approved as noted');
CREATE TABLE IF NOT EXISTS [ApprovalStatus] ([Id] INT PRIMARY KEY, [RunName] TEXT, [Color] INT);
INSERT INTO [ApprovalStatus] VALUES (1, 'Approved', 3), (2, 'Rejected', 1);
CREATE TABLE IF NOT EXISTS [Texts] ([Short] TEXT PRIMARY KEY, [Long] TEXT);
INSERT INTO [Texts] VALUES ('HDG', 'Hot dip galvanized');

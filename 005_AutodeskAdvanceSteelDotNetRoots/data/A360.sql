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
  (3005, 'Square meter', 3005, 3003, 1, 'm²'), (3020, 'Square inch', 3020, 3003, 1, 'in²'), (3001, 'Square foot', 3020, 3003, 144, 'ft²');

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

-- The steel database's grating tables, created into AstorGratings.sqlite at first use (lengths in mm).
-- GratingClasses: one row a grating class, naming the table of its gratings (Name, RunName).
CREATE TABLE IF NOT EXISTS [GratingClasses] ([ClassName] TEXT PRIMARY KEY, [RunName] TEXT, [TableName] TEXT);
INSERT INTO [GratingClasses] VALUES ('Standard', 'Standard gratings', 'StandardGratings');

CREATE TABLE IF NOT EXISTS [StandardGratings] ([Name] TEXT PRIMARY KEY, [RunName] TEXT, [ClassName] TEXT, [Thickness] DOUBLE, [OwnerText] TEXT);
INSERT INTO [StandardGratings] VALUES ('30/3-34/38', '30/3 34/38', 'Standard', 30, 'Steel'), ('40/3-34/38', '40/3 34/38', 'Standard', 40, 'Steel');

-- Bar gratings: a series, and the spacings, bars and widths that each of its gratings combines.
CREATE TABLE IF NOT EXISTS [BarGratingSeries] ([StandardName] TEXT PRIMARY KEY, [RunName] TEXT, [OwnerText] TEXT);
INSERT INTO [BarGratingSeries] VALUES ('W-19-4', 'W-19-4 welded', 'Steel');

CREATE TABLE IF NOT EXISTS [BearingBarSpacing] ([StandardName] INT PRIMARY KEY, [RunName] TEXT, [Distance] DOUBLE, [OwnerText] TEXT);
INSERT INTO [BearingBarSpacing] VALUES (19, '19 (1 3/16")', 30.16, 'Steel');

CREATE TABLE IF NOT EXISTS [CrossBarSpacing] ([StandardName] INT PRIMARY KEY, [RunName] TEXT, [Distance] DOUBLE, [OwnerText] TEXT);
INSERT INTO [CrossBarSpacing] VALUES (4, '4"', 101.6, 'Steel');

CREATE TABLE IF NOT EXISTS [BearingBarThickness] ([StandardName] TEXT PRIMARY KEY, [GratingThickness] DOUBLE, [BarThickness] DOUBLE, [RunName] TEXT, [OwnerText] TEXT);
INSERT INTO [BearingBarThickness] VALUES ('1x3/16', 25.4, 4.76, '1" x 3/16"', 'Steel');

CREATE TABLE IF NOT EXISTS [BearingBarWidth] ([StandardName] TEXT PRIMARY KEY, [RunName] TEXT, [BarQuantity] INT, [OwnerText] TEXT);
INSERT INTO [BearingBarWidth] VALUES ('24', '24 bars', 24, 'Steel');

CREATE TABLE IF NOT EXISTS [CrossBar] ([StandardName] TEXT PRIMARY KEY, [RunName] TEXT, [BarThickness] DOUBLE, [OwnerText] TEXT);
INSERT INTO [CrossBar] VALUES ('1/4 twisted', '1/4" twisted', 6.35, 'Steel');

CREATE TABLE IF NOT EXISTS [BarGrating] ([SeriesName] TEXT, [BearingBarSpacing] INT, [CrossBarSpacing] INT, [BearingBarThicknessName] TEXT,
  [BearingBarWidthName] TEXT, [CrossBarName] TEXT);
INSERT INTO [BarGrating] VALUES ('W-19-4', 19, 4, '1x3/16', '24', '1/4 twisted');

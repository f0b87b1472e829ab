-- The steel database's profile tables, created into Profiles.sqlite at first use (lengths in mm).
-- The profile database's information table (AstorProfiles.InfoTable).
CREATE TABLE IF NOT EXISTS [INFO] ([Key] TEXT PRIMARY KEY, [Value] TEXT);
INSERT INTO [INFO] VALUES ('Version', '1');

CREATE TABLE IF NOT EXISTS [ProfileSubtypes] ([SubtypeName] TEXT PRIMARY KEY, [Description] TEXT);
INSERT INTO [ProfileSubtypes] VALUES ('I', 'I sections');

CREATE TABLE IF NOT EXISTS [ProfileTypeClassDefinition] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [ProfileTypeClassDefinition] VALUES (1, 'I section');

CREATE TABLE IF NOT EXISTS [ProfileMasterTable] ([TypeNameText] TEXT PRIMARY KEY, [TableName] TEXT, [SubTypeName] TEXT, [RunName] TEXT);
INSERT INTO [ProfileMasterTable] VALUES ('HEA', 'HEA', 'I', 'HEA (Euronorm)'),
  ('IPE', 'IPE', 'I', 'IPE (Euronorm)');

CREATE TABLE IF NOT EXISTS [HEA] ([SectionName] TEXT PRIMARY KEY, [StandardName] TEXT, [h = Height] DOUBLE, [b = Width] DOUBLE,
  [A = Sectional Area] DOUBLE, [Iy = y - Moment of inertia] DOUBLE, [Wy-pl = y - plastic section modulus] DOUBLE,
  [Wz-pl = z - plastic section modulus] DOUBLE);
INSERT INTO [HEA] VALUES ('HEA100', 'HEA 100', 96, 100, 2124, 3492000, 83010, 41140),
  ('HEA200', 'HEA 200', 190, 200, 5383, 36920000, 429500, 203800);

CREATE TABLE IF NOT EXISTS [IPE] ([SectionName] TEXT PRIMARY KEY, [StandardName] TEXT, [h = Height] DOUBLE, [b = Width] DOUBLE,
  [A = Sectional Area] DOUBLE, [Iy = y - Moment of inertia] DOUBLE, [Wy-pl = y - plastic section modulus] DOUBLE,
  [Wz-pl = z - plastic section modulus] DOUBLE);
INSERT INTO [IPE] VALUES ('IPE200', 'IPE 200', 200, 100, 2848, 19430000, 220600, 44610),
  ('IPE300', 'IPE 300', 300, 150, 5381, 83560000, 628400, 125200);

CREATE TABLE IF NOT EXISTS [RevitASProfileConversion] ([RevitFamily] TEXT, [ASProfileTable] TEXT);
INSERT INTO [RevitASProfileConversion] VALUES ('HE Sections', 'HEA');

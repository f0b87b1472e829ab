-- The steel database's settings defaults, created into astordb.sqlite at first use.
-- The named sets of defaults (AstorSettings' defaults profiles); one is the current one.
CREATE TABLE IF NOT EXISTS [Default_Profile] ([NameProfile] TEXT PRIMARY KEY, [DefaultProfile] INT);
INSERT INTO [Default_Profile] VALUES ('Standard', 1);

CREATE TABLE IF NOT EXISTS [Default_INT] ([Key] TEXT PRIMARY KEY, [Value] INT);
INSERT INTO [Default_INT] VALUES ('ODBC_NewKeyValueStart', 1000), ('C40_SuppressZeroFeet', 0), ('C40_SuppressZeroInch', 1),
  ('C40_ShowMinusBetweenFeetAndInch', 1);

CREATE TABLE IF NOT EXISTS [Default_STR] ([Key] TEXT PRIMARY KEY, [Value] TEXT);
INSERT INTO [Default_STR] VALUES ('DefaultGrade', 'S235');

CREATE TABLE IF NOT EXISTS [Default_DBL] ([Key] TEXT PRIMARY KEY, [Value] DOUBLE);
INSERT INTO [Default_DBL] VALUES ('BoltHoleTolerance', 2), ('PlateThickness', 20);

CREATE TABLE IF NOT EXISTS [AnchorDefaults] ([Key] INT PRIMARY KEY, [AnchorType] TEXT, [Assembly] TEXT, [Grade] TEXT, [Diameter] DOUBLE, [Length] DOUBLE);
INSERT INTO [AnchorDefaults] VALUES (1, 'HAS', 'Nut-Washer', '8.8', 20, 300);

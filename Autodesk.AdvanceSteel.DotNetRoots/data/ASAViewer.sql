-- The steel database's add-in tables (AstorCurrentAddIn), created into ASAViewer.sqlite at first use: drawing template
-- mapping, detail object qualifiers, preferred sizes, object representation modes and the editable lists.
CREATE TABLE IF NOT EXISTS [TemplateMapping] ([Key] INT PRIMARY KEY, [RunName] TEXT, [TemplateName] TEXT);
INSERT INTO [TemplateMapping] VALUES (1, 'Plate', 'Plate drawing'), (2, 'Beam', 'Beam drawing');
CREATE TABLE IF NOT EXISTS [DetObjQualifierSet] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [DetObjQualifierSet] VALUES (1, 'Main parts'), (2, 'Attached parts');

-- Preferred sizes: a profile (per country) selects items of the types of a category; a type's items come from the tables
-- it relates to, named in PreferredSizesTables (key and display columns).
CREATE TABLE IF NOT EXISTS [PreferredSizesCategories] ([ID] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [PreferredSizesCategories] VALUES (1, 'Sections');
CREATE TABLE IF NOT EXISTS [PreferredSizesTypes] ([ID] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [PreferredSizesTypes] VALUES (1, 'HEA');
CREATE TABLE IF NOT EXISTS [PreferredSizesCategoriesAssignment] ([CategoryID] INT, [TypeID] INT);
INSERT INTO [PreferredSizesCategoriesAssignment] VALUES (1, 1);
CREATE TABLE IF NOT EXISTS [PreferredSizesTypeSubCategories] ([TypeID] INT, [SubCategoryName] TEXT);
INSERT INTO [PreferredSizesTypeSubCategories] VALUES (1, 'I');
CREATE TABLE IF NOT EXISTS [PreferredSizesTables] ([ID] INT PRIMARY KEY, [TableName] TEXT, [DatabaseName] TEXT, [KeyColumnName] TEXT,
  [KeyColumnType] TEXT, [RunNameColumnName] TEXT);
INSERT INTO [PreferredSizesTables] VALUES (1, 'HEA', 'Profiles', 'SectionName', 'string', 'StandardName');
CREATE TABLE IF NOT EXISTS [PreferredSizesTypesRelations] ([TypeID] INT, [TableID] INT);
INSERT INTO [PreferredSizesTypesRelations] VALUES (1, 1);
CREATE TABLE IF NOT EXISTS [PreferredSizesTablesRelations] ([MasterTableID] INT, [SubTableID] INT);
CREATE TABLE IF NOT EXISTS [PreferredSizesGroupBy] ([TableID] INT, [GroupByTableID] INT);
CREATE TABLE IF NOT EXISTS [PreferredSizesProfiles] ([ID] INT PRIMARY KEY, [RunName] TEXT, [Country] INT, [Selected] BOOLEAN);
INSERT INTO [PreferredSizesProfiles] VALUES (1, 'Default', 1, 1);
CREATE TABLE IF NOT EXISTS [PreferredSizesItems] ([TypeID] INT, [CategoryID] INT, [ProfileID] INT, [TableID] INT, [KeyValue] TEXT,
  [MasterTableID] INT, [MasterKeyValue] TEXT, PRIMARY KEY ([TypeID], [CategoryID], [ProfileID], [TableID], [KeyValue]));
INSERT INTO [PreferredSizesItems] VALUES (1, 1, 1, 1, 'HEA200', 0, '');

-- Object representation modes: named profiles (one the default), each giving an object type its mode.
CREATE TABLE IF NOT EXISTS [ReprModeProfiles] ([Key] INTEGER PRIMARY KEY, [ProfileName] TEXT, [DefaultProfile] INT DEFAULT 0);
INSERT INTO [ReprModeProfiles] VALUES (1, 'Standard', 1);
CREATE TABLE IF NOT EXISTS [ObjectReprModes] ([ProfileKey] INT, [ObjectType] INT, [ReprMode] INT, PRIMARY KEY ([ProfileKey], [ObjectType]));
INSERT INTO [ObjectReprModes] VALUES (1, 1, 0), (1, 2, 0);

CREATE TABLE IF NOT EXISTS [ModelRole] ([Key] TEXT PRIMARY KEY, [RunName] TEXT, [ObjectGroup] INT, [OwnerText] TEXT);
INSERT INTO [ModelRole] VALUES ('Column', 'Column', 1, 'Steel'), ('Beam', 'Beam', 1, 'Steel');

-- The lists the add-in edits (materials, coatings, notes, approval comments and states, texts): the edits add their rows.
CREATE TABLE IF NOT EXISTS [Material] ([Key] TEXT PRIMARY KEY, [RunName] TEXT, [Group] INT, [weight] DOUBLE, [HatchPattern] TEXT, [OwnerText] TEXT,
  [Drawing] TEXT, [Fy] DOUBLE, [Fu] DOUBLE, [E] DOUBLE);
CREATE TABLE IF NOT EXISTS [Coating] ([Key] TEXT PRIMARY KEY, [RunName] TEXT, [OwnerText] TEXT, [Drawing] TEXT);
CREATE TABLE IF NOT EXISTS [BoltsCoating] ([Key] TEXT PRIMARY KEY, [RunName] TEXT, [OwnerText] TEXT);
CREATE TABLE IF NOT EXISTS [Notes] ([Key] TEXT PRIMARY KEY, [Description] TEXT);
CREATE TABLE IF NOT EXISTS [ApprovalComment] ([Key] TEXT PRIMARY KEY, [Description] TEXT);
CREATE TABLE IF NOT EXISTS [ApprovalStatus] ([Id] INT PRIMARY KEY, [RunName] TEXT, [Color] INT);
CREATE TABLE IF NOT EXISTS [Texts] ([Short] TEXT PRIMARY KEY, [Long] TEXT);

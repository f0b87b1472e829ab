-- The steel database's project tables (AstorProject), created into Project.sqlite at first use: the DStV export template.
CREATE TABLE IF NOT EXISTS [TemplateDStVObjects] ([Key] INT PRIMARY KEY, [RunName] TEXT, [NameObject] TEXT);
INSERT INTO [TemplateDStVObjects] VALUES (1, 'Beam', 'Beam'), (2, 'Plate', 'Plate');
CREATE TABLE IF NOT EXISTS [TemplateDStVPart] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [TemplateDStVPart] VALUES (1, 'Header');
CREATE TABLE IF NOT EXISTS [TemplateDStVTag] ([Key] INT PRIMARY KEY, [RunName] TEXT, [Type] INT, [Length] INT, [Decimal] INT, [Value] TEXT,
  [Part] INT, [Editable] BOOLEAN);
INSERT INTO [TemplateDStVTag] VALUES (1, 'Order', 0, 20, 0, '', 1, 1), (2, 'Drawing', 0, 20, 0, '', 1, 1);

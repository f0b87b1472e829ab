-- The steel database's current project tables (AstorCurrentProject), created into AstorProject.sqlite at first use: model
-- extracts and the applications that select them, reports and their types.
CREATE TABLE IF NOT EXISTS [ModelSelectionApplications] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [ModelSelectionApplications] VALUES (1, 'Bill of materials');
CREATE TABLE IF NOT EXISTS [ModelExtracts] ([Key] INT PRIMARY KEY, [FileName] TEXT, [SelectionApplication] INT, [Date] TEXT);
INSERT INTO [ModelExtracts] VALUES (1, 'Extract1.xml', 1, '2020-01-01');
CREATE TABLE IF NOT EXISTS [ReportTypes] ([Key] INT PRIMARY KEY, [RunName] TEXT, [Category] INT);
CREATE TABLE IF NOT EXISTS [Reports] ([Key] INT PRIMARY KEY, [RunName] TEXT, [ReportTemplate] INT);
INSERT INTO [Reports] VALUES (1, 'Bill of materials', 1);

-- The steel database's report environment (AstorKernelEnvironment), created into Environment.sqlite at first use.
CREATE TABLE IF NOT EXISTS [TemplateReportObjects] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [TemplateReportObjects] VALUES (1, 'Beam'), (2, 'Plate');
CREATE TABLE IF NOT EXISTS [BomExternTokens] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [BomExternTokens] VALUES (1, 'Weight'), (2, 'Length');

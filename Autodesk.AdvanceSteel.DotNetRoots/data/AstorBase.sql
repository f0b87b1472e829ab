-- The steel database's drawing style tables (AstorDetailsBase), created into AstorBase.sqlite at first use.
CREATE TABLE IF NOT EXISTS [DetViewSystemSources] ([Key] INT PRIMARY KEY, [RunName] TEXT);
CREATE TABLE IF NOT EXISTS [BeamType] ([Key] INT PRIMARY KEY, [RunName] TEXT);
CREATE TABLE IF NOT EXISTS [NecessaryViewsRules] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [DetViewSystemSources] VALUES (1, 'Model'), (2, 'Detail');
INSERT INTO [BeamType] VALUES (1, 'Straight beam'), (2, 'Curved beam');
INSERT INTO [NecessaryViewsRules] VALUES (1, 'Front view'), (2, 'Top view');

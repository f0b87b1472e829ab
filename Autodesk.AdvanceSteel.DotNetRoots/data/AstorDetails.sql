-- The steel database's detail object qualifiers, created into AstorDetails.sqlite at first use.
CREATE TABLE IF NOT EXISTS [DetObjQualifierSet] ([Key] INT PRIMARY KEY, [RunName] TEXT);
INSERT INTO [DetObjQualifierSet] VALUES (1, 'Main parts'), (2, 'Attached parts');

-- The steel database's materials, created into kAuthoringDatabase.sqlite at first use (strengths in N/mm²).
CREATE TABLE IF NOT EXISTS [Material] ([Key] TEXT PRIMARY KEY, [RunName] TEXT, [Fu] DOUBLE, [Fy] DOUBLE, [E] DOUBLE);
INSERT INTO [Material] VALUES ('S235', 'S235', 360, 235, 210000), ('S355', 'S355', 510, 355, 210000);

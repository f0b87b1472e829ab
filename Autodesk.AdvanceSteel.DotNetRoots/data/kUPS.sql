-- The steel database's message tables (integer-keyed strings), created into kUPS.sqlite at first use; no rows ship.
CREATE TABLE IF NOT EXISTS [UPS_PRP] ([Number] INT PRIMARY KEY, [Text] TEXT);
CREATE TABLE IF NOT EXISTS [GUI_PRP] ([Number] INT PRIMARY KEY, [Text] TEXT);
CREATE TABLE IF NOT EXISTS [Prompts] ([Class] TEXT, [Type] TEXT, [Number] INT, [Text] TEXT);

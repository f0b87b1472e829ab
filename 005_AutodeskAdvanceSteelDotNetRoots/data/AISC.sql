-- The steel database's joint calculation tables, created into AISC.sqlite at first use.
CREATE TABLE IF NOT EXISTS [NSAModule] ([JointInternalName] TEXT PRIMARY KEY);
INSERT OR IGNORE INTO [NSAModule] ([JointInternalName]) VALUES ('baseplate');

-- The steel database's joint rules (AstorRules), created into Rules.sqlite at first use: the connection center's joints and
-- categories, and the rule names of joints.
CREATE TABLE IF NOT EXISTS [ConnectionCenter_Categories] ([Key] INT PRIMARY KEY, [RunName] TEXT, [BitmapID] TEXT, [ToolbarIcon] TEXT, [SortOrder] INT);
INSERT INTO [ConnectionCenter_Categories] VALUES (1, 'Base plates', 'baseplates', 'baseplates.png', 1), (2, 'Beam to beam', 'beamtobeam', 'beamtobeam.png', 2);
CREATE TABLE IF NOT EXISTS [ConnectionCenter_Joints] ([InternalName] TEXT PRIMARY KEY, [BitmapID] TEXT, [JointDescription] TEXT,
  [ConnectionCategory] INT, [ToolbarIcon] TEXT, [HRLJoint] INT, [SortOrder] INT);
INSERT INTO [ConnectionCenter_Joints] VALUES ('baseplate', 'baseplate', 'Base plate', 1, 'baseplate.png', 0, 1),
  ('endplate', 'endplate', 'End plate', 2, 'endplate.png', 0, 2);
CREATE TABLE IF NOT EXISTS [HRLDefinition] ([InternalName] TEXT PRIMARY KEY, [RuleRunName] TEXT);
INSERT INTO [HRLDefinition] VALUES ('baseplate', 'Base plate'), ('endplate', 'End plate');
CREATE TABLE IF NOT EXISTS [Rules2nd] ([JointID] TEXT PRIMARY KEY, [JointName] TEXT);
INSERT INTO [Rules2nd] VALUES ('baseplate', 'Base plate');

-- The steel database's bitmaps (AstorBitmaps), created into Bitmaps.sqlite at first use: the images the dialogs name.
CREATE TABLE IF NOT EXISTS [BitmapIndex] ([Key] INT PRIMARY KEY, [RunName] TEXT, [FileName] TEXT);
INSERT INTO [BitmapIndex] VALUES (1, 'Base plate', 'baseplate.png');
CREATE TABLE IF NOT EXISTS [SawCutBitmaps] ([Key] INT PRIMARY KEY, [RunName] TEXT, [FileName] TEXT);
INSERT INTO [SawCutBitmaps] VALUES (1, 'Straight cut', 'sawcut_straight.png');

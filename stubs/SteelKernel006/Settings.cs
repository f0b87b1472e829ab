// Stand-in for the steel kernel's settings store and drawing loader: named settings with their defaults, and the current drawing database with its undo marks.
using System;
using System.Collections.Generic;

namespace Autodesk.AdvanceSteel.ASSettings
{
    public static class ASSettingsUtils
    {
        public const string ASSettingsPath_MachineEnvironment = "MachineEnvironment";
    }

    /// <summary>Settings by path and key; a setting not stored reads as its default.</summary>
    public class ASSettingsHandler
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static ASSettingsHandler Instance { get; } = new ASSettingsHandler();

        private ASSettingsHandler() { }

        /// <summary>The machine's settings name the kernel's data folder: the steel databases' folder, wherever it is now.</summary>
        public object GetValue(string path, string key, object defaultValue)
        {
            if (path == ASSettingsUtils.ASSettingsPath_MachineEnvironment && key == "DataPath" && !_values.ContainsKey(path + "/" + key))
                return ASRepository.DatabaseFactory.DataFolder;
            return _values.TryGetValue(path + "/" + key, out object value) ? value : defaultValue;
        }

        public void SetValue(string path, string key, object value) { _values[path + "/" + key] = value; }
    }
}

namespace Autodesk.AdvanceSteel.ASRealDWGLoader
{
    using Autodesk.AdvanceSteel.CADLink.Database;

    /// <summary>
    /// The drawing runtime of a process: the current database and the undo marks set in each
    /// database (a start and an end around each change).
    /// </summary>
    public class ASRealDWGEnabler
    {
        private readonly Dictionary<Database, Stack<int>> _marks = new Dictionary<Database, Stack<int>>();

        public ASRealDWGEnabler(Database defaultDb, bool withUndo)
        {
            Current = defaultDb;
        }

        public Database Current { get; private set; }

        public void SetCurrentDatabase(Database db) { Current = db; }

        public bool EnableUndo(Database db)
        {
            if (db == null)
                return false;
            if (!_marks.ContainsKey(db))
                _marks[db] = new Stack<int>();
            return true;
        }

        public bool MarkUndoStart(Database db) => EnableUndo(db);

        public bool MarkUndoEnd(Database db)
        {
            if (!EnableUndo(db))
                return false;
            _marks[db].Push(_marks[db].Count);
            return true;
        }

        /// <summary>Steps back over the last marked changes; false when there are not that many.</summary>
        public bool Undo(Database db, int steps)
        {
            if (db == null || !_marks.TryGetValue(db, out var marks) || marks.Count < steps)
                return false;
            for (int i = 0; i < steps; ++i)
                marks.Pop();
            return true;
        }

        public bool Redo(Database db, int steps)
        {
            if (!EnableUndo(db))
                return false;
            for (int i = 0; i < steps; ++i)
                _marks[db].Push(_marks[db].Count);
            return true;
        }
    }
}

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    /// <summary>Finds the host element an external steel object stands for.</summary>
    public interface IExternalElementResolver
    {
        IExternalElement Resolve(ExternalConElement element);
    }

    /// <summary>A host element a steel object stands for: its placement and material.</summary>
    public interface IExternalElement
    {
        Autodesk.AdvanceSteel.Geometry.Matrix3d CS { get; }
        string Material { get; }
    }
}

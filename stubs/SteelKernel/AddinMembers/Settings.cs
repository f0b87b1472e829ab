// Stand-in for the steel kernel's settings store and drawing loader: named settings with their defaults, and the current drawing database with its undo steps.
using System;
using System.Collections.Generic;

namespace Autodesk.AdvanceSteel.ASSettings
{
    public static class ASSettingsUtils
    {
        public const string ASSettingsPath_MachineEnvironment = "MachineEnvironment";
    }

    /// <summary>Settings by path and key; a setting reads as its default, except the machine's DataPath: the steel databases' folder.</summary>
    public class ASSettingsHandler
    {
        public static ASSettingsHandler Instance { get; } = new ASSettingsHandler();

        private ASSettingsHandler() { }

        /// <summary>The machine's settings name the kernel's data folder: the steel databases' folder, wherever it is now.</summary>
        public object GetValue(string path, string key, object defaultValue)
        {
            if (path == ASSettingsUtils.ASSettingsPath_MachineEnvironment && key == "DataPath")
                return ASRepository.DatabaseFactory.DataFolder;
            return defaultValue;
        }
    }
}

namespace Autodesk.AdvanceSteel.ASRealDWGLoader
{
    using Autodesk.AdvanceSteel.CADLink.Database;

    /// <summary>
    /// The drawing runtime of a process: the current database and the undo steps of each database
    /// (its objects as they were at a step's start and at its end).
    /// </summary>
    public class ASRealDWGEnabler
    {
        private sealed class Steps
        {
            public readonly Stack<KernelState> Starts = new Stack<KernelState>();
            public readonly Stack<KeyValuePair<KernelState, KernelState>> Undo = new Stack<KeyValuePair<KernelState, KernelState>>();
            public readonly Stack<KeyValuePair<KernelState, KernelState>> Redo = new Stack<KeyValuePair<KernelState, KernelState>>();
        }

        // By the database's unmanaged object: each CADDatabase read is a new wrapper of it.
        private readonly Dictionary<IntPtr, Steps> _steps = new Dictionary<IntPtr, Steps>();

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
            if (!_steps.ContainsKey(db.UnmanagedObject))
                _steps[db.UnmanagedObject] = new Steps();
            return true;
        }

        public bool MarkUndoStart(Database db)
        {
            if (!EnableUndo(db))
                return false;
            _steps[db.UnmanagedObject].Starts.Push(Snapshot(db));
            return true;
        }

        public bool MarkUndoEnd(Database db)
        {
            if (!EnableUndo(db) || _steps[db.UnmanagedObject].Starts.Count == 0)
                return false;
            Steps steps = _steps[db.UnmanagedObject];
            steps.Undo.Push(new KeyValuePair<KernelState, KernelState>(steps.Starts.Pop(), Snapshot(db)));
            steps.Redo.Clear();
            return true;
        }

        /// <summary>Steps back over the last marked changes; false when there are not that many.</summary>
        public bool Undo(Database db, int steps) { return Step(db, steps, true); }

        /// <summary>Steps forward over the last undone changes; false when there are not that many.</summary>
        public bool Redo(Database db, int steps) { return Step(db, steps, false); }

        private bool Step(Database db, int steps, bool back)
        {
            if (db == null || !_steps.TryGetValue(db.UnmanagedObject, out Steps s) || (back ? s.Undo : s.Redo).Count < steps)
                return false;
            for (int i = 0; i < steps; ++i)
            {
                KeyValuePair<KernelState, KernelState> step = (back ? s.Undo : s.Redo).Pop();
                Restore(db, back ? step.Key : step.Value);
                (back ? s.Redo : s.Undo).Push(step);
            }
            return true;
        }

        private static unsafe KernelState Snapshot(Database db)
        {
            return KernelState.Of(NativeHeap.Cell<KernelDatabase>((void*)db.UnmanagedObject));
        }

        private static unsafe void Restore(Database db, KernelState state)
        {
            state.RestoreTo(NativeHeap.Cell<KernelDatabase>((void*)db.UnmanagedObject));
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

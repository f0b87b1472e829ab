// Stand-in for the host's dockable panes: registered once by id; the provider's setup runs when the host first shows the pane;
// showing and hiding a pane are reported to the add-ins.
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public partial class DockablePaneId : IEquatable<DockablePaneId>
    {
        public DockablePaneId(Guid guid) { Guid = guid; }
        public Guid Guid { get; }

        public bool Equals(DockablePaneId other) => other != null && other.Guid == Guid;
        public override bool Equals(object obj) => Equals(obj as DockablePaneId);
        public override int GetHashCode() => Guid.GetHashCode();
    }

    public enum DockPosition { Top, Bottom, Left, Right, Floating, Tabbed }

    public partial class DockablePaneState
    {
        public DockPosition DockPosition { get; set; } = DockPosition.Right;
        public int MinimumWidth { get; set; }
    }

    public partial class DockablePaneProviderData
    {
        // Held as object so that the host runs where the WPF types are missing.
        private object _element;

        public System.Windows.FrameworkElement FrameworkElement
        {
            get { return (System.Windows.FrameworkElement)_element; }
            set { _element = value; }
        }

        public DockablePaneState InitialState { get; set; } = new DockablePaneState();
    }

    public interface IDockablePaneProvider
    {
        void SetupDockablePane(DockablePaneProviderData data);
    }

    public partial class DockablePane
    {
        private static readonly Dictionary<DockablePaneId, DockablePane> Panes = new Dictionary<DockablePaneId, DockablePane>();
        private readonly IDockablePaneProvider _provider;
        private DockablePaneProviderData _data;
        private bool _shown;

        private DockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            Id = id;
            _title = title;
            _provider = provider;
        }

        private readonly string _title;
        public DockablePaneId Id { get; }

        /// <summary>A pane shown or hidden, for every add-in (the panes are the host's, as their registry is).</summary>
        internal static event EventHandler<DockableFrameVisibilityChangedEventArgs> VisibilityChanged;

        public static bool PaneIsRegistered(DockablePaneId id) { lock (Panes) { return Panes.ContainsKey(id); } }
        public static bool PaneExists(DockablePaneId id) => PaneIsRegistered(id);

        internal static void Register(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            if (id == null || provider == null) throw new ArgumentNullException(id == null ? nameof(id) : nameof(provider));
            lock (Panes)
            {
                if (Panes.ContainsKey(id)) throw new ArgumentException("A pane with this id is already registered.");
                Panes[id] = new DockablePane(id, title, provider);
            }
            Console.WriteLine($"[host] dockable pane registered: {title}");
        }

        internal static DockablePane Get(DockablePaneId id)
        {
            lock (Panes)
            {
                return Panes.TryGetValue(id, out var pane) ? pane : throw new Exceptions.InvalidOperationException("No dockable pane with this id is registered.");
            }
        }

        public bool IsShown() => _shown;

        public void Show()
        {
            if (_data == null)
            {
                var data = new DockablePaneProviderData();
                try
                {
                    _provider.SetupDockablePane(data);
                    _data = data;
                }
                catch (Exception e)
                {
                    // The frame shows empty (as where the WPF types are missing); the next showing tries again.
                    Console.WriteLine($"[host] dockable pane '{_title}' has no content: {e.GetType().Name}: {e.Message}");
                }
            }
            if (_shown) return;
            _shown = true;
            Console.WriteLine($"[host] dockable pane shown: {_title}");
            VisibilityChanged?.Invoke(this, new DockableFrameVisibilityChangedEventArgs(Id, true));
        }

        /// <summary>Hides the pane, as the host does when an add-in asks or the user closes it.</summary>
        public void Hide()
        {
            if (!_shown) return;
            _shown = false;
            Console.WriteLine($"[host] dockable pane hidden: {_title}");
            VisibilityChanged?.Invoke(this, new DockableFrameVisibilityChangedEventArgs(Id, false));
        }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public partial class DockableFrameVisibilityChangedEventArgs : EventArgs
    {
        internal DockableFrameVisibilityChangedEventArgs(DockablePaneId paneId, bool shown)
        {
            PaneId = paneId;
            DockableFrameShown = shown;
        }

        public DockablePaneId PaneId { get; }
        public bool DockableFrameShown { get; }
    }
}

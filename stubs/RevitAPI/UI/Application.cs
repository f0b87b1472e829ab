// Stand-in for the host application's UI side: the session (documents, views, ribbon, panes, commands) that the example drives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Events;

namespace Autodesk.Revit.UI
{
    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public partial class ExternalCommandData
    {
        internal ExternalCommandData(UIApplication application) { Application = application; }
        /// <summary>
        /// This stub's command data carries only the application, unlike Revit's, which also gives
        /// the command the active view and its journal data.
        /// </summary>
        public UIApplication Application { get; }
    }

    public partial class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
            Selection = new Selection.Selection(this);
            ActiveView = new View { Name = document.Title };
        }

        public Document Document { get; }
        public Selection.Selection Selection { get; }
        /// <summary>
        /// In this stub the active view is a new view named after the document's title, and no code
        /// can change it, unlike Revit, where UIDocument.ActiveView can be set to switch views.
        /// </summary>
        public View ActiveView { get; }
    }

    /// <summary>The running host: what the user has open and what the add-ins have put on its ribbon and panes.</summary>
    public partial class UIApplication
    {
        static UIApplication()
        {
            // The host is a WPF application, where pack:// URIs parse; touching PackUriHelper registers the scheme.
            GC.KeepAlive(System.IO.Packaging.PackUriHelper.UriSchemePack);
            // The host's environment names the user's application-data folder, as on the host's own system.
            if (Environment.GetEnvironmentVariable("APPDATA") == null)
            {
                Environment.SetEnvironmentVariable("APPDATA", Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            }
        }

        public UIApplication(ControlledApplication application)
        {
            ControlledApplication = application;
        }

        public ControlledApplication ControlledApplication { get; }
        public UIDocument ActiveUIDocument { get; private set; }
        internal List<RibbonTab> Tabs { get; } = new List<RibbonTab>();

        public event EventHandler<ViewActivatedEventArgs> ViewActivated;

        public IEnumerable<RibbonPanel> GetRibbonPanels(string tabName) => Tabs.FirstOrDefault(t => t.Name == tabName)?.Panels ?? new List<RibbonPanel>();
        public IEnumerable<string> GetRibbonTabNames() => Tabs.Select(t => t.Name);

        public DockablePane GetDockablePane(DockablePaneId id) => DockablePane.Get(id);

        public UIDocument Activate(Document document)
        {
            var previous = ActiveUIDocument?.ActiveView;
            ActiveUIDocument = new UIDocument(document);
            ViewActivated?.Invoke(this, new ViewActivatedEventArgs(document, previous, ActiveUIDocument.ActiveView));
            return ActiveUIDocument;
        }

        public void CloseActiveDocument()
        {
            ActiveUIDocument = null;
        }

        /// <summary>Presses a ribbon button: finds it by its name or text, and runs its command as the host does.</summary>
        public Result PressButton(string nameOrText, out string message)
        {
            message = string.Empty;
            var button = Tabs.SelectMany(t => t.Panels).SelectMany(p => p.GetItems()).OfType<PushButton>()
                .FirstOrDefault(b => string.Equals(b.Name, nameOrText, StringComparison.OrdinalIgnoreCase)
                                     || string.Equals(b.ItemText, nameOrText, StringComparison.OrdinalIgnoreCase));
            if (button == null)
            {
                message = "No such button: " + nameOrText;
                return Result.Failed;
            }
            if (!button.Enabled)
            {
                message = "The button is disabled: " + button.ItemText;
                return Result.Cancelled;
            }

            var type = Assembly.LoadFrom(button.AssemblyName).GetType(button.ClassName, true);
            var command = (IExternalCommand)Activator.CreateInstance(type);
            return command.Execute(new ExternalCommandData(this), ref message, new ElementSet());
        }

        /// <summary>Runs, as the host does when it is idle, the external events raised since the last call; returns how many ran.</summary>
        public int RunPendingExternalEvents() => ExternalEvent.RunPending(this);
    }

    /// <summary>What an add-in gets at start-up.</summary>
    public partial class UIControlledApplication
    {
        public UIControlledApplication(UIApplication application)
        {
            Application = application;
        }

        internal UIApplication Application { get; }

        public ControlledApplication ControlledApplication => Application.ControlledApplication;

        public event EventHandler<ViewActivatedEventArgs> ViewActivated
        {
            add { Application.ViewActivated += value; }
            remove { Application.ViewActivated -= value; }
        }

        public event EventHandler<DockableFrameVisibilityChangedEventArgs> DockableFrameVisibilityChanged
        {
            add { DockablePane.VisibilityChanged += value; }
            remove { DockablePane.VisibilityChanged -= value; }
        }

        public void CreateRibbonTab(string tabName)
        {
            if (string.IsNullOrEmpty(tabName)) throw new ArgumentNullException(nameof(tabName));
            if (Application.Tabs.Any(t => t.Name == tabName)) throw new ArgumentException("The tab already exists: " + tabName);
            Application.Tabs.Add(new RibbonTab(tabName));
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            var tab = Application.Tabs.FirstOrDefault(t => t.Name == tabName) ?? throw new ArgumentException("No such tab: " + tabName);
            if (tab.Panels.Any(p => p.Name == panelName)) throw new ArgumentException("The panel already exists: " + panelName);
            var panel = new RibbonPanel(panelName);
            tab.Panels.Add(panel);
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName) => Application.GetRibbonPanels(tabName).ToList();

        public void RegisterDockablePane(DockablePaneId id, string title, IDockablePaneProvider provider)
        {
            DockablePane.Register(id, title, provider);
        }

        public DockablePane GetDockablePane(DockablePaneId id) => Application.GetDockablePane(id);
    }
}

namespace Autodesk.Revit.UI.Events
{
    public partial class ViewActivatedEventArgs : EventArgs
    {
        internal ViewActivatedEventArgs(Document document, View previous, View current)
        {
            Document = document;
            PreviousActiveView = previous;
            CurrentActiveView = current;
        }

        public Document Document { get; }
        public View PreviousActiveView { get; }
        public View CurrentActiveView { get; }
    }
}

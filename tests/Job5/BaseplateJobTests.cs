using System;
using System.IO;
using System.Linq;
using AstorBase.Model;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PelnoDor.Controller;
using Plugins.Common.ViewModels;
using Revit.Plugin;
using Xunit;

namespace Tests.Job5
{
    /// <summary>
    /// Baseplates and anchors placed from a design on the selected columns, as the host runs it:
    /// the add-ins started, a model opened, columns picked, a design imported on the designs pane
    /// (which raises the builder's event), the host running the event. Each test has a steel
    /// database of its own.
    /// </summary>
    public class BaseplateJobTests : IDisposable
    {
        private readonly string dataFolder = ASRepository.DatabaseFactory.DataFolder;
        private readonly TextWriter console = Console.Out;
        private readonly StringWriter output = new StringWriter();

        public BaseplateJobTests()
        {
            ASRepository.DatabaseFactory.DataFolder = Path.Combine(Path.GetTempPath(), "baseplate-tests-" + Guid.NewGuid().ToString("N"));
            Console.SetOut(output);
        }

        public void Dispose()
        {
            Console.SetOut(console);
            ASRepository.DatabaseFactory.DataFolder = dataFolder;
            SelectedDocument.SelectedDocumentModel = null;
        }

        private static string DataPath(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);

        /// <summary>The anchor of the design (article 100104 of fastener 4) as the update writes it.</summary>
        private static void AddAnchor(string standard, bool withFastener = true)
        {
            var updater = new TechnicalDBController(null);
            updater.UpsertAnchors(new AnchorStandard { Key = standard, RunName = standard }, "AnchorsStandard");
            if (withFastener)
            {
                updater.UpsertAnchors(new AnchorsName { ID = 4, Standard = "Threaded anchor rod", MaterialKey = "5.8", Diameter = 20, SetName = "Nut-Washer" }, "AnchorsName");
            }

            updater.UpsertAnchors(new AnchorDefinition { ID = 4, AnchorID = 4, Length = 260, PartName = "100104" }, "AnchorsDefinition");
            updater.CloseConnection();
        }

        private static UIApplication StartWithColumnSelected()
        {
            var host = new UIApplication(new ControlledApplication("2022", LanguageType.English_GB));
            Assert.Equal(Result.Succeeded, new Startup().OnStartup(new UIControlledApplication(host)));
            host.OpenDocument(DataPath("columns.json")).Selection.SetElementIds(new[] { new ElementId(2) });
            return host;
        }

        /// <summary>What the designs pane does on import: the design's text, then its Notify.</summary>
        private static void Import(string design)
        {
            SelectedDocument.SelectedDocumentModel = design;
            BaseplateAnchorBuilder.RaiseOrWarn(null, EventArgs.Empty);
        }

        [Fact]
        public void Import_WithoutADesign_WarnsAndRaisesNoEvent()
        {
            var host = StartWithColumnSelected();

            Import(null);

            Assert.Equal(0, host.RunPendingExternalEvents());
            Assert.Contains("[task dialog] There is no model: No design is selected.", output.ToString());
        }

        [Theory]
        [InlineData(null, "The design's anchor is not in the anchor database.")]
        [InlineData("Threaded anchor rod", "The design's fastener is not in the anchor database.")]
        [InlineData("Other rod", "The design's anchor standard is not in the anchor database.")]
        public void Design_WhoseAnchorTheDatabaseLacks_IsRejected(string standard, string message)
        {
            if (standard != null)
            {
                AddAnchor(standard, withFastener: standard != "Threaded anchor rod");
            }

            var host = StartWithColumnSelected();

            Import(File.ReadAllText(DataPath("column-foot.xml")));

            Assert.Equal(1, host.RunPendingExternalEvents());
            Assert.Contains("[task dialog] Error: " + message, output.ToString());
            Assert.DoesNotContain(host.ActiveUIDocument.Document.Elements, e => e is Autodesk.Revit.DB.Steel.SteelProxyElement);
        }
    }
}

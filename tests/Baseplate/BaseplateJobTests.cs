/*
 * Drives baseplate placement the way the host does. The add-in is started, a JSON model is opened,
 * a column is selected and given its steel counterpart by Fabricate, and a design's XML is handed
 * to BaseplateAnchorBuilder.RaiseOrWarn. The host then runs the pending external event. Placed
 * maps each steel proxy element in the model back to its Advance Steel object, so the tests can
 * inspect the plate and the anchor pattern. AddAnchor seeds the per-test database with the anchor
 * the design uses, and leaving rows out produces each rejection message. Console output is
 * captured, because the host writes task dialogs there as "[task dialog] ..." text, and the error
 * tests assert on that text.
 */
using System;
using System.IO;
using System.Linq;
using AstorBase.Model;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PelnoDor.Controller;
using Plugins.Common.ViewModels;
using Revit.Plugin;
using Xunit;

namespace Tests.Baseplate
{
    /// <summary>
    /// Baseplates and anchors placed from a design on the selected columns, as the host runs it:
    /// the add-ins started, a model opened, columns picked, a design imported on the designs pane
    /// (which raises the builder's event), the host running the event. Each test has a steel
    /// database of its own.
    /// </summary>
    [Collection("Steel kernel")]
    public class BaseplateJobTests : Tests.SteelAddin.SteelSession
    {
        /// <summary>
        /// Captured by the field initializers before the constructor changes them, so Dispose can
        /// restore both the folder and the console writer.
        /// </summary>
        private readonly string dataFolder = ASRepository.DatabaseFactory.DataFolder;
        private readonly TextWriter console = Console.Out;
        private readonly StringWriter output = new StringWriter();

        public BaseplateJobTests()
        {
            ASRepository.DatabaseFactory.DataFolder = Path.Combine(Path.GetTempPath(), "baseplate-tests-" + Guid.NewGuid().ToString("N"));
            // Redirects the console so that the task dialog text can be searched after each run.
            Console.SetOut(output);
        }

        public override void Dispose()
        {
            Console.SetOut(console);
            ASRepository.DatabaseFactory.DataFolder = dataFolder;
            // Clears the imported design so that the next test does not start with one already
            // selected.
            SelectedDocument.SelectedDocumentModel = null;
            base.Dispose();
        }

        /// <summary>
        /// Test data files are read from the "data" folder under the test output directory.
        /// </summary>
        private static string DataPath(string name) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);

        /// <summary>The anchor of the design (article 100104 of fastener 4) as the update writes it.</summary>
        private static void AddAnchor(string standard, bool withFastener = true)
        {
            // A null authentication service is enough, because these writes stay in the local
            // database.
            var updater = new TechnicalDBController(null);
            updater.UpsertAnchors(new AnchorStandard { Key = standard, RunName = standard }, "AnchorsStandard");
            // Leaving out the AnchorsName row with ID 4 is what makes the design's fastener
            // missing.
            if (withFastener)
            {
                updater.UpsertAnchors(new AnchorsName { ID = 4, Standard = "Threaded anchor rod", MaterialKey = "5.8", Diameter = 20, SetName = "Nut-Washer" }, "AnchorsName");
            }

            // The definition is always written, and it links article 100104 to fastener 4, the
            // anchor the design names.
            updater.UpsertAnchors(new AnchorDefinition { ID = 4, AnchorID = 4, Length = 260, PartName = "100104" }, "AnchorsDefinition");
            updater.CloseConnection();
        }

        private UIApplication StartWithColumnSelected()
        {
            // The add-in must start successfully before a model is opened, since the builder's
            // event is set up during startup.
            Assert.Equal(Result.Succeeded, new Startup().OnStartup(new UIControlledApplication(_host)));
            // Element 2 is column C2 in columns.json.
            _host.OpenDocument(DataPath("columns.json")).Selection.SetElementIds(new[] { new ElementId(2) });
            return _host;
        }

        /// <summary>What the designs pane does on import: the design's text, then its Notify.</summary>
        private static void Import(string design)
        {
            SelectedDocument.SelectedDocumentModel = design;
            // Raised with a null sender and empty arguments, as the pane's notification does.
            BaseplateAnchorBuilder.RaiseOrWarn(null, EventArgs.Empty);
        }

        [Fact]
        public void ImportedDesign_PlacesABaseplateAndAnchors_AtTheFootOfTheSelectedColumn()
        {
            AddAnchor("Threaded anchor rod");
            var host = StartWithColumnSelected();
            var document = host.ActiveUIDocument;
            Document model = document.Document;
            // Column C2 (at 6 m, turned 0.5 rad, 3 m high, of type HEA 200) is given its steel column.
            Element column = model.GetElement(Assert.Single(host.Fabricate(new[] { new ElementId(2) })));
            // The steel column replaces the original in the selection, so the builder places onto
            // it.
            document.Selection.SetElementIds(new[] { column.Id });

            Import(File.ReadAllText(DataPath("column-foot.xml")));
            // Exactly one external event was raised by the import and then run.
            Assert.Equal(1, host.RunPendingExternalEvents());

            var placed = Placed(model);
            var plate = placed.Keys.OfType<Plate>().Single();
            plate.GetBaseContourPolygon(0, out Polyline3d outline);
            // Turned 0.5 rad with the column, about its foot (19.685 ft in the model, 5999.988 mm).
            Assert.True(outline.GravityCenter.DistanceTo(new Point3d(6000, 0, 0)) < 0.1);
            Vector3d firstEdge = outline.Vertices[1] - outline.Vertices[0];
            // The direction of the first edge gives the plate's turn, which must equal the
            // column's 0.5 rad to 6 decimal places.
            Assert.Equal(0.5, Math.Atan2(firstEdge.y, firstEdge.x), 6);
            // Length and width are rounded because turning the plate leaves floating-point error,
            // while the thickness is compared exactly.
            Assert.Equal((300.0, 250.0, 20.0), (Math.Round(plate.Length, 6), Math.Round(plate.Width, 6), plate.Thickness));
            var anchors = placed.Keys.OfType<AnchorPattern>().Single();
            // A 2 by 2 pattern with spacings of 200 and 150.
            Assert.Equal((2, 2, 200.0, 150.0), (anchors.Nx, anchors.Ny, anchors.Dx, anchors.Dy));
            // Every value comes from AddAnchor's rows: grade "5.8" from MaterialKey, the assembly
            // from SetName, diameter 20 from the name row and length 260 from the definition.
            Assert.Equal(("Threaded anchor rod", "5.8", "Nut-Washer", 20.0, 260.0), (anchors.Standard, anchors.Grade, anchors.BoltAssembly, anchors.ScrewDiameter, anchors.ScrewLength));
            // The element name is built from the standard, diameter 20 and length 260.
            Assert.Equal("Threaded anchor rod M20x260", placed[anchors].get_Parameter(BuiltInParameter.STEEL_ELEM_ANCHOR_NAME).AsString());
        }

        [Fact]
        public void BeamPickedBesideARaisedColumn_TheColumnGetsItsBaseplate_TurnedWithIt()
        {
            AddAnchor("Threaded anchor rod");
            Assert.Equal(Result.Succeeded, new Startup().OnStartup(new UIControlledApplication(_host)));
            // Column C2 stands 3 ft up, and a beam (located by a curve) is picked before it.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".json");
            // The first replacement raises C2's third coordinate from 0.0 to 3.0, and the second
            // replacement inserts beam 7 with a curve at the head of the element list.
            File.WriteAllText(path, File.ReadAllText(DataPath("columns.json")).Replace("[19.685, 0.0, 0.0, 0.5]", "[19.685, 0.0, 3.0, 0.5]").Replace("\"elements\": [",
                "\"elements\": [ { \"id\": 7, \"class\": \"Element\", \"category\": \"OST_StructuralFraming\", \"name\": \"B1\", \"curve\": [[0, 0, 9.8], [19.685, 0, 9.8]] },"));
            UIDocument document = _host.OpenDocument(path);
            Element column = document.Document.GetElement(Assert.Single(_host.Fabricate(new[] { new ElementId(2) })));
            // The beam is selected before the column, so the builder must skip the beam and still
            // find the column.
            document.Selection.SetElementIds(new[] { new ElementId(7), column.Id });

            Import(File.ReadAllText(DataPath("column-foot.xml")));
            Assert.Equal(1, _host.RunPendingExternalEvents());

            Placed(document.Document).Keys.OfType<Plate>().Single().GetBaseContourPolygon(0, out Polyline3d outline);
            Vector3d firstEdge = outline.Vertices[1] - outline.Vertices[0];
            // Even when raised, the plate keeps the column's turn of 0.5 rad.
            Assert.Equal(0.5, Math.Atan2(firstEdge.y, firstEdge.x), 6);
        }

        private static System.Collections.Generic.Dictionary<Autodesk.AdvanceSteel.CADAccess.FilerObject, Element> Placed(Document model) =>
            model.Elements.OfType<Autodesk.Revit.DB.Steel.SteelProxyElement>().ToDictionary(e => RvtDwgAddon.SteelModelManager.Instance.GetASObject(model, Autodesk.Revit.DB.Steel.SteelElementProperties.GetExternalId(model, e.Id)), e => (Element)e);

        [Fact]
        public void Import_WithoutADesign_WarnsAndRaisesNoEvent()
        {
            var host = StartWithColumnSelected();

            // A null design must warn instead of raising the event.
            Import(null);

            // No event was raised, so the host runs none.
            Assert.Equal(0, host.RunPendingExternalEvents());
            Assert.Contains("[task dialog] There is no model: No design is selected.", output.ToString());
        }

        [Theory]
        [InlineData(null, "The design's anchor is not in the anchor database.")]
        [InlineData("Threaded anchor rod", "The design's fastener is not in the anchor database.")]
        [InlineData("Other rod", "The design's anchor standard is not in the anchor database.")]
        public void Design_WhoseAnchorTheDatabaseLacks_IsRejected(string standard, string message)
        {
            // A null standard writes no rows at all, so the design's anchor is missing entirely.
            if (standard != null)
            {
                // For "Threaded anchor rod" the fastener row is left out. For "Other rod" the
                // fastener row is written but its standard "Threaded anchor rod" has no standard
                // row, so the standard is reported missing.
                AddAnchor(standard, withFastener: standard != "Threaded anchor rod");
            }

            var host = StartWithColumnSelected();

            Import(File.ReadAllText(DataPath("column-foot.xml")));

            // The event is still run, and the rejection happens inside it.
            Assert.Equal(1, host.RunPendingExternalEvents());
            Assert.Contains("[task dialog] Error: " + message, output.ToString());
            // After a rejection, no steel element is placed.
            Assert.DoesNotContain(host.ActiveUIDocument.Document.Elements, e => e is Autodesk.Revit.DB.Steel.SteelProxyElement);
        }
    }
}

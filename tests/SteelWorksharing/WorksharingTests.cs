using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.UI;
using RvtDwgAddon;
using Xunit;
using AsDocument = Autodesk.AdvanceSteel.DocumentManagement.Document;
using Document = Autodesk.Revit.DB.Document;

namespace Tests.SteelWorksharing
{
    /// <summary>
    /// Users sharing the user's model through local copies of its central model, with steel: what a
    /// synchronization carries and ends, and the steel kinds a workshared document's changes name.
    /// </summary>
    [Collection("Steel kernel")]
    public class WorksharingTests : IDisposable
    {
        private readonly UIApplication _host = new UIApplication(new ControlledApplication("2022", LanguageType.English_USA));
        private readonly Main _addIn = new Main();
        private readonly AsDocument _session = DocumentManager.GetCurrentDocument();
        private readonly Autodesk.AdvanceSteel.CADLink.Database.Database _sessionDb = DocumentManager.GetCurrentDocument().CurrentCADDatabase;
        private readonly string _central = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        private readonly string _mine = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        private readonly string _theirs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

        public WorksharingTests()
        {
            Assert.Equal(ExternalDBApplicationResult.Succeeded, _addIn.OnStartup(_host.ControlledApplication));
        }

        public void Dispose()
        {
            if (_host.ActiveUIDocument != null)
                _host.CloseDocument();
            _addIn.OnShutdown(_host.ControlledApplication);
            DocumentManager.SetCurrentDocument(_session);
            _session.CurrentCADDatabase = _sessionDb;
            foreach (string path in new[] { _central, _mine, _theirs })
                File.Delete(path);
        }

        /// <summary>The add-in's failed assertions, as the journal shows them.</summary>
        private IEnumerable<string> Assertions() => _host.ControlledApplication.JournalLines.Where(line => line.Contains("Assertion failed"));

        /// <summary>The user's model (a beam of its type) becomes the central model; both users take a local copy of it.</summary>
        private void ShareTheModel()
        {
            File.WriteAllText(_central, @"{ ""elements"": [
                { ""id"": 1, ""class"": ""FamilyInstance"", ""category"": ""OST_StructuralFraming"", ""typeId"": 2, ""curve"": [[0, 0, 13], [20, 0, 13]] },
                { ""id"": 2, ""class"": ""FamilySymbol"", ""category"": ""OST_StructuralFraming"", ""name"": ""IPE 300"", ""familyName"": ""IPE"",
                  ""parameters"": { ""b"": 0.49, ""h"": 0.98 } } ] }");
            _host.OpenDocument(_central);
            _host.MakeCentral();
            _host.SaveActiveDocument(_central);
            _host.CloseDocument();
            foreach (string local in new[] { _theirs, _mine })
            {
                _host.OpenLocal(_central, local);
                _host.CloseDocument();
            }
        }

        /// <summary>The user sketches a square plate of the side given (feet) at the point given.</summary>
        private ElementId SketchPlate(double x, double side) => _host.Sketch(GeomObjectType.GEOM_BODY, null, new List<ElementId>(),
            new List<XYZ> { new XYZ(x, 0, 0), new XYZ(x + side, 0, 0), new XYZ(x + side, side, 0), new XYZ(x, side, 0) }, out int key);

        /// <summary>The user opens the local copy and synchronizes it.</summary>
        private void Synchronize(string local)
        {
            _host.OpenLocal(_central, local);
            _host.SynchronizeWithCentral();
        }

        private double PlateArea(ElementId plate) =>
            _host.GetSteelParameters(plate).Single(p => p.Definition.Name == nameof(BuiltInParameter.STEEL_ELEM_PLATE_AREA)).AsDouble();

        [Fact]
        public void LocalSteel_IsKept_SavedUnsynchronized_OrSynchronizedAmongOthersChanges()
        {
            // Their plate, saved unsynchronized, reaches the central model when the copy reopened
            // synchronizes.
            ShareTheModel();
            _host.OpenLocal(_central, _theirs);
            ElementId theirPlate = SketchPlate(0, 2);
            _host.SaveActiveDocument(null);
            _host.CloseDocument();
            Synchronize(_theirs);
            _host.CloseDocument();

            // This user's plate (under the id their plate took, so it comes back under another)
            // is checked in with theirs taken in, and both are in this copy when it is reopened.
            _host.OpenLocal(_central, _mine);
            Assert.Equal(theirPlate, SketchPlate(5, 1));
            _host.SynchronizeWithCentral();
            _host.CloseDocument();
            _host.OpenLocal(_central, _mine);
            Assert.Equal(new[] { 4.0, 1.0 }, new[] { theirPlate, new ElementId(theirPlate.IntegerValue + 1) }.Select(id => Math.Round(PlateArea(id), 9)));
            Assert.Empty(Assertions());
        }

        [Fact]
        public void ASynchronization_EndsTheUndoHistory_KeepingWhatCameIn()
        {
            ShareTheModel();
            Synchronize(_theirs);
            ElementId theirPlate = SketchPlate(0, 2);
            _host.SynchronizeWithCentral();
            _host.CloseDocument();

            _host.OpenLocal(_central, _mine);
            SketchPlate(5, 1);
            _host.SynchronizeWithCentral();
            Assert.False(_host.Undo());
            Assert.False(_host.Redo());
            Assert.Equal(4, PlateArea(theirPlate), 9);
            Assert.Empty(Assertions());
        }

        [Fact]
        public void TheAddInsNamesOfAKind_AreThatKind()
        {
            // A bolt pattern sketched in a workshared document is a bolt to the updater.
            ShareTheModel();
            _host.OpenLocal(_central, _mine);
            ElementId plate = SketchPlate(0, 1);
            Assert.NotNull(_host.Sketch(GeomObjectType.GEOM_PARAMETRIC, null, new List<ElementId> { plate },
                new List<XYZ> { new XYZ(0.25, 0.25, 0), new XYZ(0.75, 0.25, 0), new XYZ(0.75, 0.75, 0), new XYZ(0.25, 0.75, 0) }, out int key));
            Assert.Empty(Assertions());

            // A beam's default material is the structural beam's: it weighs as the steel of it.
            Document doc = _host.ActiveUIDocument.Document;
            using (var transaction = new Transaction(doc, "Material"))
            {
                transaction.Start();
                var asset = doc.AddElement(new PropertySetElement());
                asset.GetStructuralAsset().Density = 490;
                doc.AddElement(new Material { Name = "Steel S235", StructuralAssetId = asset.Id });
                transaction.Commit();
            }
            ElementId beam = Assert.Single(_host.Fabricate(new List<ElementId> { new ElementId(1) }));
            IList<Parameter> parameters = _host.GetSteelParameters(beam);
            double volume = parameters.Single(p => p.Definition.Name == nameof(BuiltInParameter.STEEL_ELEM_BEAM_VOLUME)).AsDouble();
            Assert.Equal(490 * volume, parameters.Single(p => p.Definition.Name == nameof(BuiltInParameter.STEEL_ELEM_BEAM_WEIGHT)).AsDouble(), 6);
        }
    }
}

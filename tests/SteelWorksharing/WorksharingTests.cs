using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Xunit;

namespace Tests.SteelWorksharing
{
    /// <summary>
    /// Users sharing the user's model through local copies of its central model, with steel: what a
    /// synchronization carries and ends, and the steel kinds a workshared document's changes name.
    /// </summary>
    [Collection("Steel kernel")]
    public class WorksharingTests : Tests.SteelAddin.SteelSession
    {
        private readonly string _central = NewModel();
        private readonly string _mine = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        private readonly string _theirs = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

        public override void Dispose()
        {
            base.Dispose();
            foreach (string path in new[] { _central, _mine, _theirs })
                File.Delete(path);
        }

        /// <summary>The user's model becomes the central model; both users take a local copy of it.</summary>
        private void ShareTheModel()
        {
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
        private Document Synchronize(string local)
        {
            Document doc = _host.OpenLocal(_central, local).Document;
            _host.SynchronizeWithCentral();
            return doc;
        }

        private double PlateArea(ElementId plate) =>
            _host.GetSteelParameters(plate).Single(p => p.Definition.Name == nameof(BuiltInParameter.STEEL_ELEM_PLATE_AREA)).AsDouble();

        [Fact]
        public void LocalSteel_IsKept_SavedUnsynchronized_OrSynchronizedAmongOthersChanges()
        {
            // Their plate, saved unsynchronized, reaches the central model when the copy reopened
            // synchronizes.
            ShareTheModel();
            Document doc = _host.OpenLocal(_central, _theirs).Document;
            ElementId theirPlate = SketchPlate(0, 2);
            Guid theirUid = SteelElementProperties.GetExternalId(doc, theirPlate);
            _host.SaveActiveDocument(null);
            _host.CloseDocument();
            Synchronize(_theirs);
            _host.CloseDocument();

            // This user's plate (under the id their plate took, so it comes back under another)
            // is checked in with theirs taken in, and both are in this copy when it is reopened.
            // The synchronization ends the undo history.
            doc = _host.OpenLocal(_central, _mine).Document;
            Assert.Equal(theirPlate, SketchPlate(5, 1));
            Guid myUid = SteelElementProperties.GetExternalId(doc, theirPlate);
            _host.SynchronizeWithCentral();
            Assert.False(_host.Undo());
            Assert.False(_host.Redo());
            Assert.Equal(theirUid, SteelElementProperties.GetExternalId(doc, theirPlate));
            ElementId moved = SteelElementProperties.GetRevitId(doc, myUid);
            Assert.NotEqual(theirPlate, moved);
            _host.CloseDocument();
            Document merged = Document.Load(_central);
            Assert.Equal(theirUid, SteelElementProperties.GetExternalId(merged, theirPlate));
            Assert.Equal(myUid, SteelElementProperties.GetExternalId(merged, moved));
            Assert.NotNull(merged.GetElement(new ElementId(2)));
            _host.OpenLocal(_central, _mine);
            Assert.Equal(new[] { 4.0, 1.0 }, new[] { theirPlate, new ElementId(theirPlate.IntegerValue + 1) }.Select(id => Math.Round(PlateArea(id), 9)));

            // This user's plate gets a bolt pattern, and both reach their copy. This user deletes
            // the plate, its bolts go with it, and their next synchronization erases both.
            ElementId bolts = _host.Sketch(GeomObjectType.GEOM_PARAMETRIC, null, new List<ElementId> { moved },
                new List<XYZ> { new XYZ(5.25, 0.25, 0), new XYZ(5.75, 0.25, 0), new XYZ(5.75, 0.75, 0), new XYZ(5.25, 0.75, 0) }, out int key);
            Guid boltsUid = SteelElementProperties.GetExternalId(doc = _host.ActiveUIDocument.Document, bolts);
            _host.SynchronizeWithCentral();
            _host.CloseDocument();
            doc = Synchronize(_theirs);
            Assert.NotNull(doc.GetElement(SteelElementProperties.GetRevitId(doc, boltsUid)));
            _host.CloseDocument();
            Synchronize(_mine);
            Assert.Equal(2, _host.DeleteElements(new[] { moved }).Count);
            _host.SynchronizeWithCentral();
            _host.CloseDocument();
            doc = Synchronize(_theirs);
            Assert.Null(doc.GetElement(SteelElementProperties.GetRevitId(doc, myUid)));
            Assert.Null(doc.GetElement(SteelElementProperties.GetRevitId(doc, boltsUid)));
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
        }
    }
}

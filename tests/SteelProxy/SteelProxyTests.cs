/*
 * Tests how the host sees steel elements through the add-in's proxies: their geometry, their
 * parameter values, queued parameter changes and undo, moves, materials, and the parameter getter.
 * Each test sketches or opens elements through `_host`, then reads them back from the host
 * document. Geometry and queued work only catch up when `_host.Idle()` runs, so the tests call it
 * between a change and the check. The `Collection` attribute keeps these tests from running in
 * parallel with others in the same collection, since they share `SteelModelManager.Instance`.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.UI;
using RvtDwgAddon;
using Xunit;
using Document = Autodesk.Revit.DB.Document;
using ObjectId = Autodesk.AdvanceSteel.CADLink.Database.ObjectId;
using Plane = Autodesk.AdvanceSteel.Geometry.Plane;
using Transaction = Autodesk.Revit.DB.Transaction;
using SteelModelManager = RvtDwgAddon.SteelModelManager;

namespace Tests.SteelProxy
{
    /// <summary>The host asks the steel add-in's proxies of steel elements for their graphics and parameters.</summary>
    [Collection("Steel kernel")]
    public partial class SteelProxyTests : Tests.SteelAddin.SteelSession
    {
        /// <summary>
        /// Millimetres in one foot. Lengths go to and come back from the host in feet, so values in
        /// millimetres are divided by this.
        /// </summary>
        private const double MMPerFoot = 304.8;

        private readonly Document _doc;

        public SteelProxyTests()
        {
            // xUnit builds a new instance for each test, so every test starts from its own new
            // document.
            _doc = _host.NewDocument().Document;
        }

        /// <summary>The user sketches a 200 x 100 mm plate from the origin and types its thickness, 10 mm; the plate's element.</summary>
        private Element NewPlate()
        {
            // A 200 by 100 mm rectangle, with each corner converted from millimetres to feet.
            var corners = new List<XYZ> { XYZ.Zero, new XYZ(200, 0, 0), new XYZ(200, 100, 0), new XYZ(0, 100, 0) }.Select(c => c / MMPerFoot).ToList();
            ElementId id = _host.Sketch(GeomObjectType.GEOM_BODY, null, new List<ElementId>(), corners, out int key);
            // The thickness goes in as text. The round-trip format with the invariant culture
            // writes a '.' separator and enough digits for the double to parse back exactly.
            Assert.True(_host.SetSteelParameter(id, BuiltInParameter.STEEL_PLATE_THICKNESS, (10 / MMPerFoot).ToString("R", System.Globalization.CultureInfo.InvariantCulture)));
            return _doc.GetElement(id);
        }

        [Fact]
        public void HostShowsASteelElement_WithTheGraphicsAndParametersItsProxyGives()
        {
            Element element = NewPlate();

            Solid body = Assert.IsType<Solid>(Assert.Single(element.get_Geometry(new Options())));
            // 200 × 100 × 10 = 200000 mm³, divided by 304.8³ to give cubic feet, checked to 9
            // decimal places.
            Assert.Equal(200 * 100 * 10 / Math.Pow(MMPerFoot, 3), body.Volume, 9);
            Assert.Equal(200 / MMPerFoot, element.get_Parameter(BuiltInParameter.STEEL_ELEM_PLATE_LENGTH).AsDouble(), 9);
            Assert.Equal(100 / MMPerFoot, element.get_Parameter(BuiltInParameter.STEEL_ELEM_PLATE_WIDTH).AsDouble(), 9);
            // A plate has no bolt grade, so the proxy gives no parameter at all rather than an
            // empty one.
            Assert.Null(element.get_Parameter(BuiltInParameter.STEEL_ELEM_BOLT_GRADE));
        }

        [Fact]
        public void ABoltCountSetThroughTheProxy_IsAppliedAndRedrawnWhenTheHostIsIdle()
        {
            Element plate = NewPlate();
            // The pattern's outline is 100 by 50 mm, lying inside the plate it is attached to.
            var corners = new List<XYZ> { new XYZ(50, 25, 0), new XYZ(150, 25, 0), new XYZ(150, 75, 0), new XYZ(50, 75, 0) }.Select(c => c / MMPerFoot).ToList();
            Element bolts = _doc.GetElement(_host.Sketch(GeomObjectType.GEOM_PARAMETRIC, null, new List<ElementId> { plate.Id }, corners, out int key));
            // The bolts' graphics are only made while the host is idle.
            _host.Idle();
            Assert.Equal(4, bolts.get_Geometry(new Options()).OfType<Solid>().Count());

            // Four solids before and six after setting the X count to 3 fits a 2 by 2 pattern
            // becoming 3 by 2. The new count only shows after the next idle.
            Assert.True(_host.SetSteelParameter(bolts.Id, BuiltInParameter.STEEL_SCREW_PAT_COUNTX, "3"));
            _host.Idle();
            Assert.Equal(6, bolts.get_Geometry(new Options()).OfType<Solid>().Count());
        }

        [Fact]
        public void AnOpenedDocumentsSteelElements_GetTheirGraphicsOnceItsSteelModelIsLoaded()
        {
            ElementId id = NewPlate().Id;
            // A unique temporary name, so runs do not collide. The finally block removes the file.
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            _host.SaveActiveDocument(path);
            _host.CloseDocument();
            try
            {
                Element reopened = _host.OpenDocument(path).Document.GetElement(id);
                Assert.IsType<SteelProxyElement>(reopened);
                // Right after opening, the proxy exists but has no graphics until the idle pass
                // loads the steel model.
                Assert.Empty(reopened.get_Geometry(new Options()));

                _host.Idle();
                Assert.IsType<Solid>(Assert.Single(reopened.get_Geometry(new Options())));
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }

        [Fact]
        public void AUsersBeamWithSteel_ShowsItsProfileAndLength()
        {
            // Drops the document made in the constructor before the model is opened.
            _host.CloseDocument();
            OpenModel();
            _host.Fabricate(new List<ElementId> { new ElementId(3) });

            IList<Parameter> parameters = _host.GetSteelParameters(new ElementId(3));
            Assert.Equal("IPE#@§@#IPE300", parameters.Single(p => p.Definition.Name == nameof(BuiltInParameter.STEEL_ELEM_PROFILE_TYPE)).AsString());
            // A length of 20 feet, and the volume below is the section area in square feet times
            // that length.
            Assert.Equal(20, parameters.Single(p => p.Definition.Name == nameof(BuiltInParameter.STEEL_ELEM_BEAM_LENGTH)).AsDouble(), 9);
            // An IPE 300's section (5381 mm²), not its width times its height.
            Assert.Equal(5381 / (304.8 * 304.8) * 20, parameters.Single(p => p.Definition.Name == nameof(BuiltInParameter.STEEL_ELEM_BEAM_VOLUME)).AsDouble(), 6);
        }

        [Fact]
        public void ANewParameterValue_ReadsBackWhileItWaitsInTheTaskQueuedAsTheTransactionEnds_AndUndoDropsTheTask()
        {
            Element element = NewPlate();
            SteelModelManager.Instance.UIProxy = new Tests.SteelAddin.UserInterface();

            // "1.0" is in feet. The new value reads back at once, although the steel object is not
            // changed yet.
            Assert.True(_host.SetSteelParameter(element.Id, BuiltInParameter.STEEL_ELEM_PLATE_LENGTH, "1.0"));
            Assert.Equal(1.0, element.get_Parameter(BuiltInParameter.STEEL_ELEM_PLATE_LENGTH).AsDouble());
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(_doc);
            // The change is held as one queued task, not as a recorded host change.
            Assert.False(att.RevitChanges.Any());
            Assert.Single(att.Tasks.Tasks);
            // Inside a read-only fabrication transaction the steel plate still has its sketched
            // 200 mm length, because the task has not run.
            using (new FabricationReadOnlyTransaction(_doc))
                Assert.Equal(200, ((Plate)SteelModelManager.Instance.GetASObject(_doc, SteelElementProperties.GetExternalId(_doc, element.Id))).Length, 9);

            // Undoing the transaction that queued the task takes the task away too.
            Assert.True(_host.Undo());
            Assert.Empty(att.Tasks.Tasks);
        }

        [Fact]
        public void APendingHoleType_HoldsBackTheOtherParameters()
        {
            Element plate = NewPlate();
            SteelModelManager.Instance.UIProxy = new Tests.SteelAddin.UserInterface();

            Assert.True(_host.SetSteelParameter(plate.Id, BuiltInParameter.STEEL_ELEM_HOLE_TYPE, "2"));
            // While the hole type waits, the plate length is not offered, and setting it is
            // refused.
            Assert.Equal(2, plate.get_Parameter(BuiltInParameter.STEEL_ELEM_HOLE_TYPE).AsInteger());
            Assert.Null(plate.get_Parameter(BuiltInParameter.STEEL_ELEM_PLATE_LENGTH));
            Assert.False(_host.SetSteelParameter(plate.Id, BuiltInParameter.STEEL_ELEM_PLATE_LENGTH, "1.0"));
        }

        [Fact]
        public void AHostMoveOfASteelElement_IsItsPendingTransform()
        {
            Element element = NewPlate();
            SteelModelManager.Instance.UIProxy = new Tests.SteelAddin.UserInterface();
            Transform placed = element.GetGraphicsTransform();

            using (var transaction = new Transaction(_doc, "Rotate"))
            {
                transaction.Start();
                // A quarter turn about the vertical line through (1, 0, 0).
                ElementTransformUtils.RotateElement(_doc, element.Id, Line.CreateBound(new XYZ(1, 0, 0), new XYZ(1, 0, 1)), Math.PI / 2);
                transaction.Commit();
            }
            // The new transform times the inverse of the old one leaves only the rotation. (2, 0,
            // 0) lies 1 ft from the axis and turns to (1, 1, 0).
            XYZ moved = element.GetGraphicsTransform().Multiply(placed.Inverse).OfPoint(new XYZ(2, 0, 0));
            Assert.Equal(1, moved.X, 9);
            Assert.Equal(1, moved.Y, 9);
        }

        [Fact]
        public void ASteelMaterial_ReadsAsTheHostMaterialThatStandsForIt()
        {
            Material steel;
            using (var transaction = new Transaction(_doc, "Material"))
            {
                transaction.Start();
                steel = _doc.AddElement(new Material { Name = "Steel S355" });
                // Ties the host material to the steel material name "S355".
                SteelElementProperties.RegisterMaterial(_doc, steel.Id, "S355");
                transaction.Commit();
            }
            Element element = NewPlate();
            Assert.True(_host.SetSteelParameter(element.Id, BuiltInParameter.STEEL_ELEM_MATERIAL, "S355"));

            // The material is read as an element id pointing to the registered host material, not
            // as the name that was set.
            Parameter material = element.get_Parameter(BuiltInParameter.STEEL_ELEM_MATERIAL_PARAM);
            Assert.Equal(StorageType.ElementId, material.StorageType);
            Assert.Equal(steel.Id, material.AsElementId());
        }

        [Fact]
        public void AParameterWithNoReaderOrOfAnotherKind_HasNoValue()
        {
            Element plate = NewPlate();
            using (new FabricationReadOnlyTransaction(_doc))
            {
                FilerObject fo = SteelModelManager.Instance.GetASObject(_doc, SteelElementProperties.GetExternalId(_doc, plate.Id));
                // Plate length has a value here. The two other ids, one with no reader and one of
                // another kind, give null, and so does the invalid id.
                Assert.NotNull(SteelParameterGetter.GetValue(fo, new ElementId(BuiltInParameter.STEEL_ELEM_PLATE_LENGTH), _doc));
                Assert.Null(SteelParameterGetter.GetValue(fo, new ElementId(BuiltInParameter.STEEL_ELEM_PROFILE_TYPE), _doc));
                Assert.Null(SteelParameterGetter.GetValue(fo, new ElementId(BuiltInParameter.STEEL_ELEM_CITEM_NAME), _doc));
                Assert.Null(SteelParameterGetter.GetValue(fo, ElementId.InvalidElementId, _doc));
            }
        }
    }
}

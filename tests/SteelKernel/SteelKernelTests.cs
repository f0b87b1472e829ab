using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using RvtDwgAddon;
using Xunit;
using Document = Autodesk.Revit.DB.Document;
using SteelModelManager = RvtDwgAddon.SteelModelManager;

namespace Tests.SteelKernel
{
    /// <summary>
    /// What the steel add-in keeps in the steel model, through the kernel, as the user's actions in
    /// the host reach it: sketched and fabricated elements' values, and all that an object holds
    /// across save and reopen, undo and an aborted transaction.
    /// </summary>
    [Collection("Steel kernel")]
    public class SteelKernelTests : Tests.SteelAddin.SteelSession
    {
        /// <summary>
        /// Host lengths are in feet, and steel values in millimetres.
        /// </summary>
        private const double MMPerFoot = 304.8;

        /// <summary>A length by width rectangle's corners (given in millimetres) from the corner given, in the XY plane, in feet.</summary>
        private static IList<XYZ> Rectangle(double x, double y, double length, double width) =>
            new[] { new XYZ(x, y, 0), new XYZ(x + length, y, 0), new XYZ(x + length, y + width, 0), new XYZ(x, y + width, 0) }.Select(c => c / MMPerFoot).ToList();

        /// <summary>The user sketches a steel element on the parents.</summary>
        private ElementId Sketch(GeomObjectType type, IList<XYZ> points, params ElementId[] parents) =>
            Assert.IsType<ElementId>(_host.Sketch(type, null, parents, points, out int key));

        /// <summary>A circle (given in millimetres) about the centre, in the XY plane, as the user sketches it: two half arcs, in feet.</summary>
        private static IList<Curve> Circle(double x, double y, double radius)
        {
            // Arc.Create takes two ends and a point on the arc: the first arc runs over the top
            // and the second returns under the bottom.
            XYZ c = new XYZ(x, y, 0) / MMPerFoot, r = new XYZ(radius, 0, 0) / MMPerFoot, s = new XYZ(0, radius, 0) / MMPerFoot;
            return new List<Curve> { Arc.Create(c + r, c - r, c + s), Arc.Create(c - r, c + r, c - s) };
        }

        /// <summary>The user sketches a steel element of lines and arcs on the parents.</summary>
        private ElementId Sketch(GeomObjectType type, IList<Curve> outline, params ElementId[] parents) =>
            Assert.IsType<ElementId>(_host.Sketch(type, null, parents, outline, out int key));

        /// <summary>The element's solids, each of a d by d by length box (millimetres); and its lines.</summary>
        private static void AssertBodies(Document doc, ElementId id, int count, double d, double length, int lines)
        {
            IList<GeometryObject> shapes = doc.GetElement(id).get_Geometry(new Options()).ToList();
            Assert.Equal(count, shapes.OfType<Solid>().Count());
            // mm³ to ft³: d·d·length / 304.8³.
            Assert.All(shapes.OfType<Solid>(), s => Assert.Equal(d * d * length / Math.Pow(MMPerFoot, 3), s.Volume, 12));
            Assert.Equal(lines, shapes.OfType<Line>().Count());
        }

        /// <summary>
        /// Every call here is made inside a FabricationReadOnlyTransaction.
        /// </summary>
        private static T Steel<T>(Document doc, ElementId id) where T : class =>
            Assert.IsAssignableFrom<T>(SteelModelManager.Instance.GetASObject(doc, SteelElementProperties.GetExternalId(doc, id)));

        /// <summary>
        /// Matched by the built-in parameter's enum name. Single throws when it is missing or
        /// repeated. The value is in internal units.
        /// </summary>
        private double SteelParameter(ElementId id, BuiltInParameter parameter) =>
            _host.GetSteelParameters(id).Single(p => p.Definition.Name == parameter.ToString()).AsDouble();

        [Fact]
        public void SketchedPlate_HasTheModelsDefaultThickness_AndWeighsAsTheSteelOfItsMaterial()
        {
            Document doc = OpenModel();
            ElementId id = Sketch(GeomObjectType.GEOM_BODY, Rectangle(0, 0, 400, 300));

            using (new FabricationReadOnlyTransaction(doc))
                Assert.Equal(20, Steel<Plate>(doc, id).Thickness);
            // 400 × 300 × 20 = 2,400,000 mm³, compared in ft³.
            Assert.Equal(400 * 300 * 20 / Math.Pow(MMPerFoot, 3), Assert.IsType<Solid>(Assert.Single(doc.GetElement(id).get_Geometry(new Options()))).Volume, 9);
            // 0.0024 m³ × 7850 kg/m³ = 18.84 kg.
            Assert.Equal(18.84, UnitUtils.ConvertFromInternalUnits(SteelParameter(id, BuiltInParameter.STEEL_ELEM_PLATE_WEIGHT), DisplayUnitType.DUT_KILOGRAMS_MASS), 9);
        }

        [Fact]
        public void UsersColumn_TakesItsSectionFromTheProfileTables_WithItsVolumeWeightAndTheDepthOfHolesThroughIt()
        {
            Document doc = OpenModel();
            ElementId column = Assert.Single(_host.Fabricate(new List<ElementId> { new ElementId(1) }));
            Sketch(GeomObjectType.GEOM_NOTCH, Rectangle(-50, -50, 100, 100), column);

            double length;
            using (new FabricationReadOnlyTransaction(doc))
            {
                Beam beam = Steel<Beam>(doc, column);
                length = beam.GetLength(Autodesk.AdvanceSteel.Modeler.BodyContext.eBodyContext.kDetailed);
                Assert.Equal("HEA#@§@#HEA200", beam.GetProfType().InternalName);
                // 5383 mm² of section times length, at 7.85e-6 kg/mm³ (7850 kg/m³).
                Assert.Equal(5383 * length * 7.85e-6, beam.GetStandardWeight(), 9);
                var holes = Assert.IsAssignableFrom<ConnectionHoleFeature>(Autodesk.AdvanceSteel.CADAccess.DatabaseManager.Open(Assert.Single(beam.GetFeatures())));
                Assert.Equal(190, holes.Depth);
            }
            double volume = SteelParameter(column, BuiltInParameter.STEEL_ELEM_BEAM_VOLUME);
            // The same section area times length, in ft³.
            Assert.Equal(5383 * length / Math.Pow(MMPerFoot, 3), volume, 9);
            // A beam's default material is the structural beam's, the model's steel: it weighs as 7850 kg/m3 steel.
            Assert.Equal(UnitUtils.ConvertToInternalUnits(7850, DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER) * volume, SteelParameter(column, BuiltInParameter.STEEL_ELEM_BEAM_WEIGHT), 6);
        }

        [Fact]
        public void ContourOnAPlate_AndNotchOnAUsersBeam_AreTheirFeatures_EachASubelementOfItsElement()
        {
            Document doc = OpenModel();
            ElementId beam = Assert.Single(_host.Fabricate(new List<ElementId> { new ElementId(3) }));
            ElementId plateId = Sketch(GeomObjectType.GEOM_BODY, Rectangle(0, 0, 400, 300));
            // A contour makes no host element of its own. It comes back as a feature with a
            // subelement key.
            Assert.Equal(ElementId.InvalidElementId, _host.Sketch(GeomObjectType.GEOM_PROFILE, null, new[] { plateId }, Rectangle(300, 200, 200, 200), out int contourKey));
            // These points are already in feet, not millimetres.
            IList<XYZ> end = new[] { new XYZ(0, -0.3, 12.5), new XYZ(1, -0.3, 12.5), new XYZ(1, 0.3, 12.5), new XYZ(0, 0.3, 12.5) };
            Assert.Equal(ElementId.InvalidElementId, _host.Sketch(GeomObjectType.GEOM_MULTI_NOTCH, null, new[] { beam }, end, out int notchKey));

            // Each feature is the first subelement of its element, key 1.
            Assert.Equal(new[] { 1, 1 }, new[] { contourKey, notchKey });
            using (new FabricationReadOnlyTransaction(doc))
            {
                Assert.IsType<PlateContourNotch>(Autodesk.AdvanceSteel.CADAccess.DatabaseManager.Open(Assert.Single(Steel<Plate>(doc, plateId).GetFeatures())));
                Assert.IsType<BeamMultiContourNotch>(Autodesk.AdvanceSteel.CADAccess.DatabaseManager.Open(Assert.Single(Steel<Beam>(doc, beam).GetFeatures())));
            }
            Assert.Single(doc.GetElement(plateId).GetSubelements());
            Assert.Empty(Assertions());
        }

        [Fact]
        public void PatternsSketchedOnAPlate_KeepTheirBoltsHolesAndAnchorsAcrossSaveAndReopen()
        {
            Document doc = _host.NewDocument().Document;
            ElementId plateId = Sketch(GeomObjectType.GEOM_BODY, Rectangle(0, 0, 400, 300));
            ElementId boltsId = Sketch(GeomObjectType.GEOM_PARAMETRIC, Rectangle(50, 50, 200, 100), plateId);
            Sketch(GeomObjectType.GEOM_NOTCH, Rectangle(100, 100, 200, 100), plateId);
            ElementId anchorsId = Sketch(GeomObjectType.GEOM_ANCHORPATTERN, Rectangle(20, 20, 360, 260), plateId);

            // A unique temporary file, deleted in finally even if an assertion fails.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            try
            {
                // The same checks run before and after the reopen, through the element ids taken
                // before the save.
                foreach (bool reopened in new[] { false, true })
                {
                    if (reopened)
                    {
                        _host.SaveActiveDocument(path);
                        _host.CloseDocument();
                        doc = _host.OpenDocument(path).Document;
                    }
                    using (new FabricationReadOnlyTransaction(doc))
                    {
                        ScrewBoltPattern bolts = Steel<ScrewBoltPattern>(doc, boltsId);
                        // A 200 × 100 mm rectangle gives one bolt at each corner.
                        Assert.Equal(4, bolts.NumberOfScrews);
                        Assert.Equal(ScrewBoltPattern.eScrewBoltType.kRectangularNoAngle, bolts.ScrewBoltType);
                        AnchorPattern anchors = Steel<AnchorPattern>(doc, anchorsId);
                        Assert.Equal(ScrewBoltPattern.eScrewBoltType.kAnchor, anchors.ScrewBoltType);
                        Assert.Equal(4, anchors.NumberOfScrews);
                        Plate plate = Steel<Plate>(doc, plateId);
                        var holes = Assert.IsAssignableFrom<ConnectionHoleFeature>(Autodesk.AdvanceSteel.CADAccess.DatabaseManager.Open(Assert.Single(plate.GetFeatures())));
                        Assert.Equal(4, holes.Arranger.NumberOfElements);
                        Assert.Equal(24, holes.Hole.Diameter);
                        Assert.Equal(20, plate.Thickness);
                    }
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void PatternsSketchedOnAPlate_HaveABodyToEachBoltAnchorAndStud_AndACircleGivesCircularPatterns()
        {
            Document doc = _host.NewDocument().Document;
            ElementId plateId = Sketch(GeomObjectType.GEOM_BODY, Rectangle(0, 0, 400, 300));
            ElementId boltsId = Sketch(GeomObjectType.GEOM_PARAMETRIC, Rectangle(50, 50, 200, 100), plateId);
            ElementId circleId = Sketch(GeomObjectType.GEOM_PARAMETRIC, Circle(200, 150, 80), plateId);
            ElementId anchorsId = Sketch(GeomObjectType.GEOM_ANCHORPATTERN, Circle(200, 150, 120), plateId);
            ElementId studsId = Sketch(GeomObjectType.GEOM_SHEARSTUD, Rectangle(20, 20, 360, 260), plateId);
            Assert.Equal(ElementId.InvalidElementId, Sketch(GeomObjectType.GEOM_NOTCH, Circle(200, 150, 40), plateId));

            // Bolts as long as their grip (the plate's 20 mm), anchors and studs as long as the add-in makes them; the patterns the add-in draws axes of, an axis to each.
            AssertBodies(doc, boltsId, 4, 16, 20, 4);
            // The 80 mm circle gives three bolts.
            AssertBodies(doc, circleId, 3, 16, 20, 3);
            // 19.05 mm is 3/4 in, and 203.2 and 101.6 mm are 8 and 4 in. The studs get no axis
            // lines.
            AssertBodies(doc, anchorsId, 3, 19.05, 203.2, 3);
            AssertBodies(doc, studsId, 4, 19.05, 101.6, 0);
            using (new FabricationReadOnlyTransaction(doc))
            {
                var centres = new Autodesk.AdvanceSteel.Geometry.Point3d[0];
                Steel<FinitRectScrewBoltPattern>(doc, boltsId).GetMidpoints(ref centres);
                // The corners lie at x 50 and 250 and y 50 and 150. Rounding removes noise from
                // the round trip through feet.
                Assert.Equal(new[] { 50.0, 50.0, 250.0, 250.0 }, centres.Select(c => Math.Round(c.x, 6)).OrderBy(x => x));
                Assert.Equal(new[] { 50.0, 50.0, 150.0, 150.0 }, centres.Select(c => Math.Round(c.y, 6)).OrderBy(y => y));
                CircleScrewBoltPattern circle = Steel<CircleScrewBoltPattern>(doc, circleId);
                Assert.Equal(ScrewBoltPattern.eScrewBoltType.kCircularPattern, circle.ScrewBoltType);
                // The radius comes back in millimetres after the round trip through feet.
                Assert.Equal(80, circle.Radius, 9);
                AnchorPattern anchors = Steel<AnchorPattern>(doc, anchorsId);
                Assert.Equal(Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType.kCircle, anchors.ArrangerType);
                Assert.Equal(120, anchors.Radius, 9);
                var holes = Assert.IsAssignableFrom<ConnectionHoleFeature>(Autodesk.AdvanceSteel.CADAccess.DatabaseManager.Open(Assert.Single(Steel<Plate>(doc, plateId).GetFeatures())));
                Assert.Equal(Autodesk.AdvanceSteel.Arrangement.Arranger.eArrangerType.kCircle, holes.Arranger.Type);
                Assert.Equal(3, holes.Arranger.NumberOfElements);
            }
        }

        [Fact]
        public void PlateSketchedWithAnArc_HasTheAreaWidthAndEdgesOfItsArc()
        {
            Document doc = _host.NewDocument().Document;
            // A half disc of radius 1 ft: its diameter, then the arc back.
            ElementId id = Sketch(GeomObjectType.GEOM_BODY, new List<Curve> { Line.CreateBound(new XYZ(-1, 0, 0), new XYZ(1, 0, 0)), Arc.Create(new XYZ(1, 0, 0), new XYZ(-1, 0, 0), new XYZ(0, 1, 0)) });

            // Half of π·1², in ft².
            Assert.Equal(Math.PI / 2, SteelParameter(id, BuiltInParameter.STEEL_ELEM_PLATE_AREA), 9);
            // 1 ft, the half disc's radius across from its 2 ft diameter.
            Assert.Equal(1, SteelParameter(id, BuiltInParameter.STEEL_ELEM_PLATE_WIDTH), 9);
            // Both faces, and the edges all round: the diameter and the arc, as thick as the plate.
            Assert.Equal(Math.PI + (2 + Math.PI) * 20 / MMPerFoot, SteelParameter(id, BuiltInParameter.STEEL_ELEM_PLATE_PAINT_AREA), 9);
        }

        [Fact]
        public void UndoneStep_TakesTheValuesAndFeaturesItAdded_AndAnAbortedTransactionTheValuesItChanged()
        {
            Document doc = OpenModel();
            ElementId member = Assert.Single(_host.Fabricate(new List<ElementId> { new ElementId(3) }));
            Beam beam;
            using (new FabricationReadOnlyTransaction(doc))
                beam = Steel<Beam>(doc, member);
            double length = beam.GetLength(Autodesk.AdvanceSteel.Modeler.BodyContext.eBodyContext.kDetailed);
            using (var hostTransaction = new Transaction(doc, "Coating"))
            {
                hostTransaction.Start();
                using (var transaction = new FabricationTransaction(doc, false, "Coating", true))
                {
                    beam.Coating = "Zinc";
                    // 150 mm off the end, so the length drops by 150.
                    beam.AddFeature(new BeamShortening(Beam.eEnd.kEnd, 150));
                    transaction.Commit();
                }
                hostTransaction.Commit();
            }
            Assert.Equal(length - 150, beam.GetLength(Autodesk.AdvanceSteel.Modeler.BodyContext.eBodyContext.kDetailed), 9);

            // There is no Commit: the paint and the new end are discarded, while the committed
            // coating stays.
            using (new FabricationTransaction(doc, false, "Cancelled", true))
            {
                beam.Coating = "Paint";
                beam.SetSysEnd(new Autodesk.AdvanceSteel.Geometry.Point3d(9000, 0, 0));
            }
            Assert.Equal("Zinc", beam.Coating);
            Assert.Equal(length - 150, beam.GetLength(Autodesk.AdvanceSteel.Modeler.BodyContext.eBodyContext.kDetailed), 9);

            // Undo reverts the whole committed host step: the default empty coating, no features
            // and the full length.
            Assert.True(_host.Undo());
            Assert.Equal(string.Empty, beam.Coating);
            Assert.Empty(beam.GetFeatures());
            Assert.Equal(length, beam.GetLength(Autodesk.AdvanceSteel.Modeler.BodyContext.eBodyContext.kDetailed), 9);
        }

        [Fact]
        public void ConnectionBetweenMembers_IsOfferedTheTypesThatJoinTwoMembers_AndItsJointIsCheckedIn()
        {
            Document doc = OpenModel();
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            try
            {
                // Saved as a workshared model, so synchronizing with central is possible.
                doc.EnableWorksharing("Shared Levels and Grids", "Workset1");
                _host.SaveActiveDocument(path);
                StructuralConnectionHandler connection = _host.Connect(EndPlate, new List<ElementId> { new ElementId(2), new ElementId(3) });
                Assert.NotEqual(Guid.Empty, SteelElementProperties.GetExternalId(doc, connection.Id));
                // Only one type is offered for a joint between two members.
                Assert.Equal(new[] { "End plate" }, _host.GetConnectionTypes(connection.Id).Select(t => t.Name));

                _host.SynchronizeWithCentral();
                // Synchronizing records one increment of steel model changes, the joint's.
                Assert.Equal(1, SteelModelInfo.Instance(doc).GetExtModelChangesIncrementsCount());
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

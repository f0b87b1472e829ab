using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using RvtDwgAddon;
using Xunit;
using AsDocument = Autodesk.AdvanceSteel.DocumentManagement.Document;
using Document = Autodesk.Revit.DB.Document;
using Line = Autodesk.Revit.DB.Line;
using SteelModelManager = RvtDwgAddon.SteelModelManager;

namespace Tests.SteelKernel
{
    /// <summary>
    /// What the steel add-in keeps in the steel model, through the kernel: sketched elements' values,
    /// and all that an object holds across save and reopen, undo and an aborted transaction.
    /// </summary>
    [Collection("Steel kernel")]
    public class SteelKernelTests : IDisposable
    {
        private const double MMPerFoot = 304.8;

        private readonly UIApplication _host = new UIApplication(new ControlledApplication("2022", LanguageType.English_USA));
        private readonly Main _addIn = new Main();
        private readonly AsDocument _session = DocumentManager.GetCurrentDocument();
        private readonly Autodesk.AdvanceSteel.CADLink.Database.Database _sessionDb = DocumentManager.GetCurrentDocument().CurrentCADDatabase;
        private readonly Document _doc;

        public SteelKernelTests()
        {
            Assert.Equal(ExternalDBApplicationResult.Succeeded, _addIn.OnStartup(_host.ControlledApplication));
            _doc = _host.NewDocument().Document;
        }

        public void Dispose()
        {
            if (_host.ActiveUIDocument != null)
                _host.CloseDocument();
            _addIn.OnShutdown(_host.ControlledApplication);
            DocumentManager.SetCurrentDocument(_session);
            _session.CurrentCADDatabase = _sessionDb;
        }

        /// <summary>The callback the add-in registered with the host (the host's sketch calls it).</summary>
        private static ISteelModelCallback Callback
        {
            get
            {
                var steelHost = Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance();
                return (ISteelModelCallback)steelHost.GetType().GetProperty("Callback", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(steelHost);
            }
        }

        /// <summary>A length by width rectangle (millimetres) from the corner given, in the XY plane.</summary>
        private static CurveLoop Rectangle(double x, double y, double length, double width)
        {
            var corners = new[] { new XYZ(x, y, 0), new XYZ(x + length, y, 0), new XYZ(x + length, y + width, 0), new XYZ(x, y + width, 0) }.Select(c => c / MMPerFoot).ToArray();
            return CurveLoop.Create(corners.Select((c, i) => (Curve)Line.CreateBound(c, corners[(i + 1) % 4])).ToList());
        }

        /// <summary>A circle of the radius given around the point (millimetres), in the XY plane.</summary>
        private static CurveLoop Circle(double x, double y, double radius)
        {
            XYZ c = new XYZ(x, y, 0) / MMPerFoot, r = new XYZ(radius, 0, 0) / MMPerFoot, up = new XYZ(0, radius, 0) / MMPerFoot;
            return CurveLoop.Create(new List<Curve> { Arc.Create(c + r, c - r, c + up), Arc.Create(c - r, c + r, c - up) });
        }

        /// <summary>What the host does when the user sketches a steel element: its element, then the callback with its contour and parent.</summary>
        private ElementId Sketch(GeomObjectType type, CurveLoop contour, Element parent = null)
        {
            using (var transaction = new Transaction(_doc, "Sketch"))
            {
                transaction.Start();
                ElementId id = type == GeomObjectType.GEOM_NOTCH ? ElementId.InvalidElementId : SteelProxyElement.Create(_doc, type).Id;
                var parents = parent == null ? new List<Reference>() : new List<Reference> { new Reference(parent) };
                Assert.True(Callback.CreateExternalElement(_doc, id, type, new List<CurveLoop> { contour }, parents, XYZ.BasisZ, out int key));
                transaction.Commit();
                return id;
            }
        }

        private T Steel<T>(Document doc, ElementId id) where T : class =>
            Assert.IsAssignableFrom<T>(SteelModelManager.Instance.GetASObject(doc, SteelElementProperties.GetExternalId(doc, id)));

        [Fact]
        public void SketchedPlate_HasTheModelsDefaultThickness_AndWeighsAsTheSteelOfItsMaterial()
        {
            using (var transaction = new Transaction(_doc, "Material"))
            {
                transaction.Start();
                var asset = _doc.AddElement(new PropertySetElement());
                asset.GetStructuralAsset().Density = UnitUtils.ConvertToInternalUnits(7850, DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER);
                _doc.AddElement(new Material { Name = "Steel S235", StructuralAssetId = asset.Id });
                transaction.Commit();
            }
            ElementId id = Sketch(GeomObjectType.GEOM_BODY, Rectangle(0, 0, 400, 300));

            using (new FabricationReadOnlyTransaction(_doc))
                Assert.Equal(20, Steel<Plate>(_doc, id).Thickness);
            Element element = _doc.GetElement(id);
            Assert.Equal(400 * 300 * 20 / Math.Pow(MMPerFoot, 3), Assert.IsType<Solid>(Assert.Single(element.get_Geometry(new Options()))).Volume, 9);
            Assert.Equal(18.84, UnitUtils.ConvertFromInternalUnits(element.get_Parameter(BuiltInParameter.STEEL_ELEM_PLATE_WEIGHT).AsDouble(), DisplayUnitType.DUT_KILOGRAMS_MASS), 9);
        }

        [Fact]
        public void BeamMadeWithASectionName_HasThatSection_ItsVolumeAndWeight_AndHolesThroughIt()
        {
            StraightBeam beam = NewBeam();
            Element element = _doc.GetElement(SteelElementProperties.GetRevitId(_doc, beam.GetUniqueId()));
            Sketch(GeomObjectType.GEOM_NOTCH, Rectangle(1000, -50, 200, 100), element);

            ISteelElement proxy = SteelModelManager.Instance.ExtModelCallback.GetObject(_doc, beam.GetUniqueId());
            Assert.Equal(5383 * 4000 / Math.Pow(MMPerFoot, 3), Assert.IsType<DoubleParameterValue>(proxy.GetParameterValue(new ElementId(BuiltInParameter.STEEL_ELEM_BEAM_VOLUME))).Value, 9);
            using (new FabricationReadOnlyTransaction(_doc))
            {
                Assert.Equal(5383 * 4000 * 7.85e-6, beam.GetStandardWeight(), 9);
                var holes = Assert.IsAssignableFrom<ConnectionHoleFeature>(Autodesk.AdvanceSteel.CADAccess.DatabaseManager.Open(Assert.Single(beam.GetFeatures())));
                Assert.Equal(190, holes.Depth);
            }
        }

        [Fact]
        public void PatternsSketchedOnAPlate_KeepTheirBoltsAndHolesAcrossSaveAndReopen()
        {
            ElementId plateId = Sketch(GeomObjectType.GEOM_BODY, Rectangle(0, 0, 400, 300));
            ElementId boltsId = Sketch(GeomObjectType.GEOM_PARAMETRIC, Rectangle(50, 50, 200, 100), _doc.GetElement(plateId));
            Sketch(GeomObjectType.GEOM_NOTCH, Rectangle(100, 100, 200, 100), _doc.GetElement(plateId));
            ElementId anchorsId = Sketch(GeomObjectType.GEOM_ANCHORPATTERN, Rectangle(20, 20, 360, 260), _doc.GetElement(plateId));
            ElementId circleId = Sketch(GeomObjectType.GEOM_PARAMETRIC, Circle(300, 200, 50), _doc.GetElement(plateId));

            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            try
            {
                foreach (bool reopened in new[] { false, true })
                {
                    Document doc = _doc;
                    if (reopened)
                    {
                        _host.SaveActiveDocument(path);
                        _host.CloseDocument();
                        doc = _host.OpenDocument(path).Document;
                    }
                    using (new FabricationReadOnlyTransaction(doc))
                    {
                        ScrewBoltPattern bolts = Steel<ScrewBoltPattern>(doc, boltsId);
                        Assert.Equal(4, bolts.NumberOfScrews);
                        Assert.Equal(ScrewBoltPattern.eScrewBoltType.kRectangularNoAngle, bolts.ScrewBoltType);
                        AnchorPattern anchors = Steel<AnchorPattern>(doc, anchorsId);
                        Assert.Equal(ScrewBoltPattern.eScrewBoltType.kAnchor, anchors.ScrewBoltType);
                        Assert.Equal(4, anchors.NumberOfScrews);
                        ScrewBoltPattern circle = Steel<ScrewBoltPattern>(doc, circleId);
                        Assert.Equal(ScrewBoltPattern.eScrewBoltType.kCircularPattern, circle.ScrewBoltType);
                        Assert.Equal(3, circle.NumberOfScrews);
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

        /// <summary>A steel beam of the document (the add-in gives it its host element), made in a host transaction of its own.</summary>
        private StraightBeam NewBeam(double x0 = 0, double z0 = 0, double x1 = 4000, double z1 = 0)
        {
            using (var hostTransaction = new Transaction(_doc, "Beam"))
            {
                hostTransaction.Start();
                StraightBeam beam;
                using (var transaction = new FabricationTransaction(_doc, false, "Beam", true))
                {
                    beam = new StraightBeam("HEA 200", new Point3d(x0, 0, z0), new Point3d(x1, 0, z1), Vector3d.kZAxis);
                    beam.WriteToDb();
                    transaction.Commit();
                }
                hostTransaction.Commit();
                return beam;
            }
        }

        [Fact]
        public void UndoneStep_TakesTheValuesAndFeaturesItAdded_AndAnAbortedTransactionTheValuesItChanged()
        {
            StraightBeam beam = NewBeam();
            using (var hostTransaction = new Transaction(_doc, "Coating"))
            {
                hostTransaction.Start();
                using (var transaction = new FabricationTransaction(_doc, false, "Coating", true))
                {
                    beam.Coating = "Zinc";
                    beam.AddFeature(new BeamShortening(Beam.eEnd.kEnd, 150));
                    transaction.Commit();
                }
                hostTransaction.Commit();
            }
            Assert.Equal(3850, beam.GetLength(Autodesk.AdvanceSteel.Modeler.BodyContext.eBodyContext.kDetailed), 9);

            using (var transaction = new FabricationTransaction(_doc, false, "Cancelled", true))
            {
                beam.Coating = "Paint";
                beam.SetSysEnd(new Point3d(5000, 0, 0));
            }
            Assert.Equal("Zinc", beam.Coating);
            Assert.Equal(3850, beam.GetLength(Autodesk.AdvanceSteel.Modeler.BodyContext.eBodyContext.kDetailed), 9);

            Assert.True(_host.Undo());
            Assert.Equal(string.Empty, beam.Coating);
            Assert.Empty(beam.GetFeatures());
            Assert.Equal(4000, beam.GetLength(Autodesk.AdvanceSteel.Modeler.BodyContext.eBodyContext.kDetailed), 9);
        }

        [Fact]
        public void ConnectionBetweenMembers_IsOfferedTheTypesThatJoinTwoMembers_AndItsJointIsCheckedIn()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            try
            {
                _doc.EnableWorksharing("Shared Levels and Grids", "Workset1");
                _host.SaveActiveDocument(path);
                var members = new[] { NewBeam(0, 0, 0, 3000), NewBeam(0, 3000, 5000, 3000) }.Select(b => SteelElementProperties.GetRevitId(_doc, b.GetUniqueId())).ToList();
                StructuralConnectionHandler connection;
                using (var transaction = new Transaction(_doc, "Connection"))
                {
                    transaction.Start();
                    var type = StructuralConnectionHandlerType.Create(_doc, "endplate", Guid.NewGuid(), "endplate", new ElementId(BuiltInCategory.OST_StructConnections));
                    connection = StructuralConnectionHandler.Create(_doc, members, type.Id);
                    transaction.Commit();
                }
                Assert.Equal(new[] { "End plate" }, _host.GetConnectionTypes(connection.Id).Select(t => t.Name));

                using (var transaction = new Transaction(_doc, "Joint"))
                {
                    transaction.Start();
                    Assert.True(Callback.CreateExternalElement(_doc, connection.Id, GeomObjectType.GEOM_JOINT, new List<XYZ>(), new List<Guid>()));
                    transaction.Commit();
                }
                _host.SynchronizeWithCentral();
                Assert.Equal(1, SteelModelInfo.Instance(_doc).GetExtModelChangesIncrementsCount());
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}

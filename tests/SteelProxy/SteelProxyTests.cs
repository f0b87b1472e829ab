using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.UI;
using RvtDwgAddon;
using Xunit;
using AsDocument = Autodesk.AdvanceSteel.DocumentManagement.Document;
using Document = Autodesk.Revit.DB.Document;
using ObjectId = Autodesk.AdvanceSteel.CADLink.Database.ObjectId;
using Plane = Autodesk.AdvanceSteel.Geometry.Plane;
using Transaction = Autodesk.Revit.DB.Transaction;
using SteelModelManager = RvtDwgAddon.SteelModelManager;

namespace Tests.SteelProxy
{
    /// <summary>The host asks the steel add-in's proxies of steel elements for their graphics and parameters.</summary>
    [Collection("Steel kernel")]
    public partial class SteelProxyTests : IDisposable
    {
        private const double MMPerFoot = 304.8;

        private readonly UIApplication _host = new UIApplication(new ControlledApplication("2022", LanguageType.English_USA));
        private readonly Main _addIn = new Main();
        private readonly Document _doc;

        // The steel session's document and its database, given back when the test ends.
        private readonly AsDocument _session = DocumentManager.GetCurrentDocument();
        private readonly Autodesk.AdvanceSteel.CADLink.Database.Database _sessionDb = DocumentManager.GetCurrentDocument().CurrentCADDatabase;

        public SteelProxyTests()
        {
            Assert.Equal(ExternalDBApplicationResult.Succeeded, _addIn.OnStartup(_host.ControlledApplication));
            _doc = _host.NewDocument().Document;
        }

        public void Dispose()
        {
            SteelModelManager.Instance.UIProxy = null;
            _host.CloseDocument();
            _addIn.OnShutdown(_host.ControlledApplication);
            DocumentManager.SetCurrentDocument(_session);
            _session.CurrentCADDatabase = _sessionDb;
        }

        /// <summary>An object written to the document's steel model through the add-in's transaction.</summary>
        private T Write<T>(T fo) where T : FilerObject
        {
            using (var transaction = new FabricationTransaction(_doc, false, "Steel"))
            {
                fo.WriteToDb();
                transaction.Commit();
                return fo;
            }
        }

        /// <summary>The host element the add-in makes for a steel object.</summary>
        private Element HostElement(FilerObject fo)
        {
            using (var transaction = new Transaction(_doc, "Steel element"))
            {
                transaction.Start();
                using (new FabricationReadOnlyTransaction(_doc))
                    SteelModelManager.Instance.CreateAssociatedRvtElement(_doc, null, SteelModelManager.Instance.GetAttachments(_doc).RevitLink,
                        SteelModelManager.Instance.GetASObject(_doc, fo.GetUniqueId()), new List<ObjectId>(), new HashSet<string>());
                transaction.Commit();
            }
            return _doc.GetElement(SteelElementProperties.GetRevitId(_doc, fo.GetUniqueId()));
        }

        private Plate NewPlate()
        {
            Plate plate = new Plate(new Plane(new Point3d(), Vector3d.kZAxis), new Point3d(100, 50, 0), 200, 100);
            plate.Thickness = 10;
            return Write(plate);
        }

        private ISteelElement Proxy(FilerObject fo) => SteelModelManager.Instance.ExtModelCallback.GetObject(_doc, fo.GetUniqueId());

        [Fact]
        public void HostShowsASteelElement_WithTheGraphicsAndParametersItsProxyGives()
        {
            Element element = HostElement(NewPlate());

            Solid body = Assert.IsType<Solid>(Assert.Single(element.get_Geometry(new Options())));
            Assert.Equal(200 * 100 * 10 / Math.Pow(MMPerFoot, 3), body.Volume, 9);
            Assert.Equal(200 / MMPerFoot, element.get_Parameter(BuiltInParameter.STEEL_ELEM_PLATE_LENGTH).AsDouble(), 9);
            Assert.Equal(100 / MMPerFoot, element.get_Parameter(BuiltInParameter.STEEL_ELEM_PLATE_WIDTH).AsDouble(), 9);
            Assert.Null(element.get_Parameter(BuiltInParameter.STEEL_ELEM_BOLT_GRADE));
        }

        [Fact]
        public void AnOpenedDocumentsSteelElements_GetTheirGraphicsOnceItsSteelModelIsLoaded()
        {
            ElementId id = HostElement(NewPlate()).Id;
            string path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            _host.SaveActiveDocument(path);
            _host.CloseDocument();
            try
            {
                Element reopened = _host.OpenDocument(path).Document.GetElement(id);
                Assert.IsType<SteelProxyElement>(reopened);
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
        public void ABeamIsTheHostsBeamKind_AndListsItsProfile()
        {
            ISteelElement beam = Proxy(Write(new StraightBeam("HEA 200", new Point3d(0, 0, 0), new Point3d(0, 0, 3000), Vector3d.kXAxis)));

            Assert.Equal(GeomObjectType.Beam, beam.GetObjectType());
            beam.ListParams(out IList<ElementId> shown);
            beam.ListAllParams(out IList<ElementId> computed);
            Assert.Contains(new ElementId(BuiltInParameter.STEEL_ELEM_PROFILE_TYPE), shown);
            Assert.Contains(new ElementId(BuiltInParameter.STEEL_ELEM_BEAM_LENGTH), computed);
            Assert.Equal("HEA 200", Assert.IsType<StringParameterValue>(beam.GetParameterValue(new ElementId(BuiltInParameter.STEEL_ELEM_PROFILE_TYPE))).Value);
            Assert.Equal(3000 / MMPerFoot, Assert.IsType<DoubleParameterValue>(beam.GetParameterValue(new ElementId(BuiltInParameter.STEEL_ELEM_BEAM_LENGTH))).Value, 9);
        }

        [Fact]
        public void ANewParameterValue_ReadsBackWhileItWaitsInTheTaskQueuedAsTheTransactionEnds()
        {
            Plate plate = NewPlate();
            Element element = HostElement(plate);
            SteelModelManager.Instance.UIProxy = new Tests.SteelAddin.UserInterface();

            using (var transaction = new Transaction(_doc, "Length"))
            {
                transaction.Start();
                Assert.True(element.get_Parameter(BuiltInParameter.STEEL_ELEM_PLATE_LENGTH).Set(1.0));
                transaction.Commit();
            }
            Assert.Equal(1.0, element.get_Parameter(BuiltInParameter.STEEL_ELEM_PLATE_LENGTH).AsDouble());
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(_doc);
            Assert.False(att.RevitChanges.Any());
            Assert.Single(att.Tasks.Tasks);
            using (new FabricationReadOnlyTransaction(_doc))
                Assert.Equal(200, ((Plate)SteelModelManager.Instance.GetASObject(_doc, plate.GetUniqueId())).Length, 9);
        }

        [Fact]
        public void APendingHoleType_HoldsBackTheOtherParameters()
        {
            ISteelElement plate = Proxy(NewPlate());
            ElementId holeType = new ElementId(BuiltInParameter.STEEL_ELEM_HOLE_TYPE), length = new ElementId(BuiltInParameter.STEEL_ELEM_PLATE_LENGTH);
            SteelModelManager.Instance.UIProxy = new Tests.SteelAddin.UserInterface();

            Assert.True(plate.SetParameterValue(holeType, new IntegerParameterValue(2)));
            Assert.Equal(2, Assert.IsType<IntegerParameterValue>(plate.GetParameterValue(holeType)).Value);
            Assert.True(plate.IsParameterModifiable(holeType));
            Assert.Null(plate.GetParameterValue(length));
            Assert.False(plate.IsParameterModifiable(length));
        }

        [Fact]
        public void AHostMoveOfASteelElement_IsItsPendingTransform()
        {
            Plate plate = NewPlate();
            Element element = HostElement(plate);
            SteelModelManager.Instance.UIProxy = new Tests.SteelAddin.UserInterface();

            using (var transaction = new Transaction(_doc, "Rotate"))
            {
                transaction.Start();
                ElementTransformUtils.RotateElement(_doc, element.Id, Line.CreateBound(new XYZ(1, 0, 0), new XYZ(1, 0, 1)), Math.PI / 2);
                transaction.Commit();
            }
            XYZ moved = Proxy(plate).GetTrickTransform().OfPoint(new XYZ(2, 0, 0));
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
                SteelElementProperties.RegisterMaterial(_doc, steel.Id, "S355");
                transaction.Commit();
            }
            Plate plate = new Plate(new Plane(new Point3d(), Vector3d.kZAxis), new Point3d(), 200, 100);
            plate.Material = "S355";
            Element element = HostElement(Write(plate));

            Parameter material = element.get_Parameter(BuiltInParameter.STEEL_ELEM_MATERIAL_PARAM);
            Assert.Equal(StorageType.ElementId, material.StorageType);
            Assert.Equal(steel.Id, material.AsElementId());
        }

        [Fact]
        public void AnObjectTheSteelModelDoesNotHold_HasNoProxy()
        {
            NewPlate();
            Assert.Null(SteelModelManager.Instance.ExtModelCallback.GetObject(_doc, Guid.NewGuid()));
        }

        [Fact]
        public void AParameterWithNoReaderOrOfAnotherKind_HasNoValue()
        {
            Plate plate = NewPlate();
            using (new FabricationReadOnlyTransaction(_doc))
            {
                FilerObject fo = SteelModelManager.Instance.GetASObject(_doc, plate.GetUniqueId());
                Assert.NotNull(SteelParameterGetter.GetValue(fo, new ElementId(BuiltInParameter.STEEL_ELEM_PLATE_LENGTH), _doc));
                Assert.Null(SteelParameterGetter.GetValue(fo, new ElementId(BuiltInParameter.STEEL_ELEM_PROFILE_TYPE), _doc));
                Assert.Null(SteelParameterGetter.GetValue(fo, new ElementId(BuiltInParameter.STEEL_ELEM_CITEM_NAME), _doc));
                Assert.Null(SteelParameterGetter.GetValue(fo, ElementId.InvalidElementId, _doc));
            }
        }
    }
}

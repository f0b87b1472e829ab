/*
 * Builds steel base plates and anchor bolt patterns under selected Revit structural columns, using
 * a project design entity and the anchor catalog held in the static catalog field. RaiseOrWarn
 * raises the external event that CreateExternalEvent stored, so CreateExternalEvent has to run
 * first. BuildAnchorsFromSelection gathers references and, for each column, loads and validates a
 * design, finds the column's steel object and places a plate at its lower end, then an anchor
 * pattern connected to that plate. After the fabrication transaction commits, each plate and
 * pattern is rotated to the column's rotation and gets its anchor name. The catalog's current
 * mapping is shared state: CreateAnchorPattern sets it, and the second loop sets it again before
 * rotating.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Diagnostics;
using System.Linq;
using Autodesk.AdvanceSteel.Arrangement;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using PE.Model.Common.Pattern;
using PE.Model.Entities.Baseplate.ProjectDesign;
using PE.Model.Entities.Baseplate.ProjectDesign.Enums;
using Plugins.Common.Interfaces.Services;
using Plugins.Common.Log;
using Plugins.Common.ViewModels;
using RvtDwgAddon;
using Revit.Plugin;
using Revit.Plugin.RevitUtils;
using Document = Autodesk.Revit.DB.Document;
using Plane = Autodesk.AdvanceSteel.Geometry.Plane;
using Transaction = Autodesk.Revit.DB.Transaction;

internal sealed class BaseplateAnchorBuilder
{
    internal static StructuralConnectionHandler GetConnectionHandler()
    {
        // Returns the handler last passed to SetConnectionHandler, or null if none was stored.
        return BaseplateAnchorBuilder.structConnection;
    }

    internal static void SetConnectionHandler(StructuralConnectionHandler handler)
    {
        BaseplateAnchorBuilder.structConnection = handler;
    }

    /// <summary>
    /// Any exception from ExternalEvent.Create is swallowed, so exEvent keeps its earlier value,
    /// which is null if no call has succeeded yet.
    /// </summary>
    internal static void CreateExternalEvent()
    {
        try
        {
            BaseplateAnchorBuilder.exEvent = ExternalEvent.Create(new ExternalEventImp());
        }
        catch
        {
        }
    }

    /// <summary>
    /// The (object, EventArgs) signature lets this be attached directly as a UI event handler.
    /// </summary>
    internal static void RaiseOrWarn(object arg1, EventArgs arg2)
    {
        ILocalizationService instance = IoC.Get<ILocalizationService>();
        string title = instance.GetLocalizedString("PropertiesHelper_CreateConnectionButton_Click_There_is_no_model");
        string message = instance.GetLocalizedString("PropertiesHelper_CreateConnectionButton_Click_Selected_anchor_is_null_");
        try
        {
            if (SelectedDocument.SelectedDocumentModel == null)
            {
                TaskDialog.Show(title, message);
            }
            else
            {
                // If exEvent was never created, this throws and the catch below shows the same
                // no-model dialog.
                BaseplateAnchorBuilder.exEvent.Raise();
            }
        }
        catch
        {
            TaskDialog.Show(title, message);
        }
    }

    /// <summary>
    /// askForDesignFile chooses between prompting for a design file and loading the design of the
    /// selected document for every column. Any early return inside the loop leaves before Commit
    /// and before the rotation loop, so even columns already built get no rotation or anchor name.
    /// </summary>
    internal static void BuildAnchorsFromSelection(UIApplication uiApp, bool askForDesignFile)
    {
        UIDocument activeUIDocument = uiApp.ActiveUIDocument;
        Document document = activeUIDocument.Document;
        Selection selection = activeUIDocument.Selection;

        try
        {
            ILocalizationService localizationService = IoC.Get<ILocalizationService>();
            string message = localizationService.GetLocalizedString("PropertiesHelper_CreateConnectionButton_Click_Select_model_or_create_bases_which_you_want_merge");
            RevitHelper.CreateTaskDialog(localizationService.GetLocalizedString("PropertiesHelper_Task_Select_connection_elements"), string.Empty, message, false).Show();

            // Uses the current selection if it holds columns, framing or foundations, otherwise
            // prompts the user to pick elements.
            List<Reference> elementRefs = SelectFirstBeams(activeUIDocument, document, selection, localizationService);
            List<PlacementContext> placementContexts = new List<PlacementContext>();
            // Records each column's design so the second loop can restore the matching anchor
            // layout mapping.
            Dictionary<PlacementContext, ProjectDesignConcreteEntity> designs = new Dictionary<PlacementContext, ProjectDesignConcreteEntity>();

            using (FabricationTransaction fabricationTransaction = new FabricationTransaction(document, false, "3D Model", false))
            {
                foreach (Reference reference in elementRefs)
                {
                    PlacementContext context = new PlacementContext();
                    // The as-cast yields null for any location that is not a point, and such
                    // elements are skipped entirely and get no context.
                    Autodesk.Revit.DB.LocationPoint locationPoint = (document.GetElement(reference).Location as Autodesk.Revit.DB.LocationPoint);
                    if (locationPoint == null)
                        continue;
                    context.SetLocation(locationPoint.Point);
                    // The point's rotation is stored as the offset and later used as the rotation
                    // angle, in radians, in SecondRotateAnchorPattern.
                    context.SetOffset(locationPoint.Rotation);

                    // Only structural columns get a plate. Framing and foundation elements with a
                    // point location still produce a context holding just the location and rotation.
                    if (document.GetElement(reference).Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns)
                    {
                        // This instance is always replaced by one of the two loads below.
                        ProjectDesignConcreteEntity projectDesignConcreteEntity = new ProjectDesignConcreteEntity();
                        if (askForDesignFile)
                        {
                            projectDesignConcreteEntity = AnchorManager.SelectProjectDesignFile();
                        }
                        else
                        {
                            projectDesignConcreteEntity = AnchorManager.LoadSelectedDocument();
                        }

                        if (projectDesignConcreteEntity == null)
                        {
                            // A cancelled or missing design aborts the whole run, including
                            // columns not yet handled.
                            return;
                        }

                        if (!BaseplateAnchorBuilder.ValidateBaseMaterialNames(projectDesignConcreteEntity, localizationService))
                        {
                            return;
                        }

                        // The design is recorded before the plate is built, so a failure further
                        // down still leaves an entry, but the run then returns.
                        designs[context] = projectDesignConcreteEntity;
                        // Null when no Advance Steel document or database is open. The context
                        // then keeps only location and rotation and is skipped by the second loop.
                        Beam columnBeam = BaseplateAnchorBuilder.GetOrCreateFilerObject(document, reference) as Beam;
                        if (columnBeam != null)
                        {
                            Point3d pt = null;
                            Point3d endPoint = columnBeam.GetPointAtEnd();
                            Point3d startPoint = columnBeam.GetPointAtStart();

                            // The plate goes at the lower end: start z=0 and end z=3 picks the
                            // start point. When both z values are equal the end point is used.
                            if (endPoint.z > startPoint.z)
                            {
                                pt = startPoint;
                            }
                            else
                            {
                                pt = endPoint;
                            }

                            context.SetPlate(BaseplateAnchorBuilder.CreatePlate(pt, projectDesignConcreteEntity));
                            if (context.GetPlate() != null)
                            {
                                // Writes the plate thickness onto the column element named by
                                // reference, not onto the new plate.
                                BaseplateAnchorBuilder.SaveAnchorPlateParameters(document, reference, projectDesignConcreteEntity);
                                context.SetAnchorPattern(BaseplateAnchorBuilder.CreateAnchorPattern(pt, context.GetPlate(), projectDesignConcreteEntity));
                                // A null pattern has already shown a message in
                                // CreateAnchorPattern, so this return just ends the run.
                                if (context.GetAnchorPattern() == null)
                                    return;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }

                    placementContexts.Add(context);
                }

                fabricationTransaction.Commit();
            }

            // Only contexts that carry both a plate and an anchor pattern are processed. Contexts for
            // framing or foundation elements, or for columns with no steel object, have neither
            // set.
            foreach (PlacementContext obj in placementContexts)
            {
                if (obj.GetPlate() == null || obj.GetAnchorPattern() == null)
                    continue;
                // The plate's Advance Steel unique id is mapped back to a Revit reference. If none
                // is found, this context and all later ones are left unrotated.
                Guid uniqueId = obj.GetPlate().GetUniqueId();
                Reference anchorPlateReference = SteelElementProperties.GetReference(document, uniqueId);
                if (anchorPlateReference == null)
                {
                    return;
                }

                // The first loop left the catalog on the last column's mapping, so each context
                // restores its own before SecondRotateAnchorPattern reads AnchorLayoutId.
                BaseplateAnchorBuilder.catalog.SetCurrentMapping(AnchorManager.GetPatternMappings().FirstOrDefault(pm => pm.AnchorLayoutId == designs[obj].AnchorLayout.AnchorLayoutId));
                BaseplateAnchorBuilder.SecondRotateAnchorPattern(document, obj.GetAnchorPattern(), obj.GetOffset(), obj.GetLocation(), anchorPlateReference);
                Guid uniqueId2 = obj.GetAnchorPattern().GetUniqueId();
                // Looks up the pattern's Revit element by its unique id and writes the pattern's
                // part name into its anchor name parameter in its own transaction.
                Parameter parameter = document.GetElement(SteelElementProperties.GetReference(document, uniqueId2)).get_Parameter(BuiltInParameter.STEEL_ELEM_ANCHOR_NAME);
                using (Transaction transaction = new Transaction(document))
                {
                    transaction.Start("ConnectAssembly");
                    parameter.Set(obj.GetAnchorPattern().AnchorPartName);
                    transaction.Commit();
                }
            }
        }
        catch (Exception e)
        {
            // Only the innermost frame is logged. GetFileLineNumber yields 0 when no debug symbols
            // are available.
            StackFrame frame = new StackTrace(e).GetFrame(0);
            FileLogger.Log(string.Format("FAILED!!! Message: {0}, Method: {1}, program line number: {2}", e.Message, frame.GetMethod().Name, frame.GetFileLineNumber()), LogBase.LogState.Error);
        }
    }

    /// <summary>
    /// Keeps only selected elements whose category is structural column, framing or foundation.
    /// When none qualify, it falls back to an interactive pick with a localized prompt.
    /// </summary>
    private static List<Reference> SelectFirstBeams(UIDocument uiDoc, Document doc, Selection selection, ILocalizationService localizationService)
    {
        List<Reference> result = new List<Reference>();

        foreach (ElementId elementId in selection.GetElementIds())
        {
            Autodesk.Revit.DB.Element element = doc.GetElement(elementId);
            if (!(element.Category.Id == null))
            {
                if (!(element.Category.Id == ElementId.InvalidElementId))
                {
                    if (element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralColumns || element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFraming || element.Category.Id.IntegerValue == (int)BuiltInCategory.OST_StructuralFoundation)
                    {
                        result.Add(new Reference(element));
                    }
                }
            }
        }

        if (result.Count == 0)
        {
            string localizedString = localizationService.GetLocalizedString("PropertiesHelper_CreateConnectionButton_Click_Please_select_a_connection_element_");
            result = RevitHelper.SelectConnectionElements(uiDoc, localizedString);
        }

        return result;
    }

    /// <summary>
    /// Places a plate on a horizontal plane through point, its normal being the Z axis. Rectangular
    /// uses LengthA by LengthB, circular uses LengthA, custom uses the design's polygon points. Any
    /// other shape leaves plate null, so the Thickness assignment throws and the catch logs a
    /// warning and returns null. If WriteToDb throws, the catch returns the plate as built but not
    /// written.
    /// </summary>
    private static Plate CreatePlate(Point3d point, ProjectDesignConcreteEntity connection)
    {
        Plane plane = new Plane(point, Vector3d.kZAxis);
        Plate plate = null;

        Plate result;
        try
        {
            if (connection.AnchorPlate.PlateShape == PlateShape.Rectangular)
            {
                double lengthA = connection.AnchorPlate.LengthA;
                double lengthB = connection.AnchorPlate.LengthB;
                plate = new Plate(plane, point, lengthA, lengthB);
            }
            else if (connection.AnchorPlate.PlateShape == PlateShape.Circular)
            {
                double lengthA2 = connection.AnchorPlate.LengthA;
                plate = new Plate(plane, point, lengthA2);
            }
            else if (connection.AnchorPlate.PlateShape == PlateShape.Custom)
            {
                // Polygon points are design offsets relative to the column end point and are
                // shifted onto it.
                Point3d[] points = BaseplateAnchorBuilder.GetModifiedPolygonPlatePoints(point, connection.CalculatedData.AnchorPlatePoints);
                plate = new Plate(plane, points);
            }

            plate.Thickness = connection.AnchorPlate.Thickness;

            if (plate != null)
            {
                plate.WriteToDb();
            }
            result = plate;
        }
        catch (Exception e)
        {
            StackFrame frame = new StackTrace(e).GetFrame(0);
            FileLogger.Log(string.Format("FAILED!!! Message: {0}, Method: {1}, program line number: {2}", e.Message, frame.GetMethod().Name, frame.GetFileLineNumber()), LogBase.LogState.Warning);
            result = plate;
        }

        return result;
    }

    /// <summary>
    /// Returns null after showing a message when the design has neither a mechanical nor a chemical
    /// article number, or when no catalog mapping matches its anchor layout id.
    /// </summary>
    private static AnchorPattern CreateAnchorPattern(Point3d anchorPatInsertPoint, Plate anchorPatReferencePlate, ProjectDesignConcreteEntity connection)
    {
        if (string.IsNullOrEmpty(connection.CalculatedData.ArticleNumberMechanical) && string.IsNullOrEmpty(connection.CalculatedData.ArticleNumberChemical))
        {
            string msg = IoC.Get<ILocalizationService>().GetLocalizedString("PropertiesHelper_CreateAnchorPattern_Click_Connection_has_no_anchor_rods_");
            TaskDialog.Show("Information", msg);
            return null;
        }

        // Sets the shared current mapping, which CreateAnchorPatternArrangementTypeInParts and
        // SecondRotateAnchorPattern both read.
        BaseplateAnchorBuilder.catalog.SetCurrentMapping(AnchorManager.GetPatternMappings().FirstOrDefault(pm => pm.AnchorLayoutId == connection.AnchorLayout.AnchorLayoutId));

        if (BaseplateAnchorBuilder.catalog.GetCurrentMapping() == null)
        {
            string msg = IoC.Get<ILocalizationService>().GetLocalizedString("PropertiesHelper_CreateAnchorPattern_Click_Please_select_an_anchor_layout_for_your_connection_");
            TaskDialog.Show("Information", msg);
            return null;
        }

        AnchorPattern anchorPattern = BaseplateAnchorBuilder.CreateAnchorPatternArrangementTypeInParts(anchorPatInsertPoint, connection);
        if (anchorPattern == null)
        {
            return null;
        }

        // The pattern is written to the database before its catalog properties are set below.
        anchorPattern.WriteToDb();

        List<string> boltIdList = BaseplateAnchorBuilder.GetBoltIdList(connection);
        // Same lookup as ValidateBaseMaterialNames, which already returned false when either row
        // was missing, so both rows are expected here.
        DataRow entityRow = BaseplateAnchorBuilder.catalog.FindAnchorRow(boltIdList, connection.Anchor.FastenerId);
        DataRow datarow = BaseplateAnchorBuilder.catalog.FindAnchorRowById(entityRow.Field<int>("FastenerId"));
        anchorPattern.Standard = datarow.Field<string>("Standard");
        anchorPattern.Grade = datarow.Field<string>("Grade");
        anchorPattern.BoltAssembly = datarow.Field<string>("Name");
        // Value on a nullable with no value throws. Nothing here catches it, so it reaches the
        // catch in BuildAnchorsFromSelection.
        anchorPattern.ScrewDiameter = connection.CalculatedData.Diameter.Value;
        anchorPattern.ScrewLength = connection.CalculatedData.InsertLength.Value;
        BaseplateAnchorBuilder.SetPatternDetails(connection, anchorPattern);
        HashSet<FilerObject> inputObjects = new HashSet<FilerObject>
        {
           anchorPatReferencePlate
        };
        // Connecting the pattern to the plate attaches it with shop assembly location.
        anchorPattern.Connect(inputObjects, AtomicElement.eAssemblyLocation.kInShop);

        return anchorPattern;
    }

    /// <summary>
    /// Rotates the plate and the pattern about a vertical axis through insertPoint, the column
    /// location, by rotation radians. For anchor layout 9 the pattern alone turns an extra π/4: a
    /// column rotation of 0.5 rad turns the plate by 0.5 and the pattern by about 1.285. Requires
    /// the catalog's current mapping to be non-null.
    /// </summary>
    private static void SecondRotateAnchorPattern(Document doc, AnchorPattern anchorPattern, double rotation, XYZ insertPoint, Reference plateReference)
    {
        Autodesk.Revit.DB.Element plateElement = doc.GetElement(plateReference);

        Guid anchorPatternUid = anchorPattern.GetUniqueId();
        Autodesk.Revit.DB.Reference anchorPatternReference = SteelElementProperties.GetReference(doc, anchorPatternUid);

        Autodesk.Revit.DB.Element anchorPatternElement = doc.GetElement(anchorPatternReference);

        using (Transaction transaction = new Transaction(doc))
        {
            transaction.Start("RotateElements");
            // The axis runs from the insert point to a point 1.0 straight above it, so it always
            // points upward and CreateBound gets two distinct points.
            Autodesk.Revit.DB.Line line = Autodesk.Revit.DB.Line.CreateBound(insertPoint, new Autodesk.Revit.DB.XYZ(insertPoint.X, insertPoint.Y, insertPoint.Z + 1.0));

            ElementTransformUtils.RotateElement(doc, plateElement.Id, line, rotation);
            if (BaseplateAnchorBuilder.catalog.GetCurrentMapping().AnchorLayoutId == 9)
            {
                rotation = rotation + 0.7853981633974483;
            }
            ElementTransformUtils.RotateElement(doc, anchorPatternElement.Id, line, rotation);

            transaction.Commit();
        }
    }

    /// <summary>
    /// Sets the base thickness parameter from the design's thickness in millimetres, converted to
    /// feet by ConvertFromMMToFeet. The document is then regenerated. Missing elements or
    /// parameters are skipped silently.
    /// </summary>
    private static void SaveAnchorPlateParameters(Document doc, Reference anchorPlateReference, ProjectDesignConcreteEntity connection)
    {
        Autodesk.Revit.DB.Element element = doc.GetElement(anchorPlateReference);
        if (element != null)
        {
            BuiltInParameter bip = BuiltInParameter.STEEL_ELEM_BASE_THICKNESS;
            Autodesk.Revit.DB.Parameter param = element.get_Parameter(bip);
            if (param != null)
            {
                param.Set(connection.AnchorPlate.Thickness.ConvertFromMMToFeet());
            }
            doc.Regenerate();
        }
    }

    /// <summary>
    /// Builds the pattern shape from the current mapping's pattern type. For any type other than
    /// rectangular or circular it returns null, which CreateAnchorPattern passes on as null.
    /// </summary>
    private static AnchorPattern CreateAnchorPatternArrangementTypeInParts(Point3d point, ProjectDesignConcreteEntity connection)
    {
        AnchorPattern anchorPattern = null;

        if (BaseplateAnchorBuilder.catalog.GetCurrentMapping().PatternType == PatternType.Rectangular)
        {
            // Rectangular corners mirror the absolute values of the first layout point around the
            // insert point: a first point (-100, -60) at insert (0, 0, z) gives corners (-100,
            // -60, z) and (100, 60, z).
            anchorPattern =
                new AnchorPattern(new Point3d(point.x - Math.Abs(connection.CalculatedData.AnchorLayoutPoints.FirstOrDefault().X), point.y - Math.Abs(connection.CalculatedData.AnchorLayoutPoints.FirstOrDefault().Y), point.z),
                new Point3d(point.x + Math.Abs(connection.CalculatedData.AnchorLayoutPoints.FirstOrDefault().X), point.y + Math.Abs(connection.CalculatedData.AnchorLayoutPoints.FirstOrDefault().Y), point.z),
                    new Vector3d(1.0, 0.0, 0.0), new Vector3d(0.0, 1.0, 0.0));

            anchorPattern.Nx = BaseplateAnchorBuilder.catalog.GetCurrentMapping().Nx;
            anchorPattern.Ny = BaseplateAnchorBuilder.catalog.GetCurrentMapping().Ny;
        }
        else if (BaseplateAnchorBuilder.catalog.GetCurrentMapping().PatternType == PatternType.Circular)
        {
            // The circular radius is the first layout point's distance from the origin, so (30,
            // 40) gives 50. The screw count is the number of layout points.
            anchorPattern = (
                new AnchorPattern(new Point3d(point.x, point.y, point.z), new Vector3d(1.0, 0.0, 0.0), new Vector3d(0.0, 1.0, 0.0))
                {
                    Radius =
                new Point2d(connection.CalculatedData.AnchorLayoutPoints.FirstOrDefault().X,
                           connection.CalculatedData.AnchorLayoutPoints.FirstOrDefault().Y).DistanceTo(
                               new Point2d(0.0, 0.0)),
                    NumberOfScrews = connection.CalculatedData.AnchorLayoutPoints.Count(),
                    ArrangerType = Arranger.eArrangerType.kCircle,
                }
                       );
        }
        return anchorPattern;
    }

    /// <summary>
    /// With Nx above 1, Dx is the distance from point 0 to point 1 and Dy from point 0 to point Nx,
    /// so points are expected row by row. For example Nx=2 with (0,0), (200,0), (0,150), (200,150)
    /// gives Dx=200 and Dy=150. With Nx equal to 1 only Dy is set, from point 0 to point 1. Nx of 0
    /// or less, as for circular patterns, changes nothing.
    /// </summary>
    private static void SetPatternDetails(ProjectDesignConcreteEntity connection, AnchorPattern anchorPattern)
    {
        if (anchorPattern.Nx > 1)
        {
            anchorPattern.Dx = new Point2d(connection.CalculatedData.AnchorLayoutPoints.ElementAtOrDefault(0).X,
                connection.CalculatedData.AnchorLayoutPoints.ElementAtOrDefault(0).Y).DistanceTo(new Point2d(connection.CalculatedData.AnchorLayoutPoints.ElementAtOrDefault(1).X,
                    connection.CalculatedData.AnchorLayoutPoints.ElementAtOrDefault(1).Y));
            anchorPattern.Dy = new Point2d(connection.CalculatedData.AnchorLayoutPoints.ElementAtOrDefault(0).X,
                connection.CalculatedData.AnchorLayoutPoints.ElementAtOrDefault(0).Y).DistanceTo(new Point2d(connection.CalculatedData.AnchorLayoutPoints.ElementAtOrDefault(anchorPattern.Nx).X,
                    connection.CalculatedData.AnchorLayoutPoints.ElementAtOrDefault(anchorPattern.Nx).Y));
            return;
        }
        else if (anchorPattern.Nx == 1)
        {
            anchorPattern.Dy = new Point2d(connection.CalculatedData.AnchorLayoutPoints.ElementAtOrDefault(0).X,
                connection.CalculatedData.AnchorLayoutPoints.ElementAtOrDefault(0).Y).DistanceTo(new Point2d(connection.CalculatedData.AnchorLayoutPoints.ElementAtOrDefault(1).X,
                    connection.CalculatedData.AnchorLayoutPoints.ElementAtOrDefault(1).Y));
            return;
        }
    }

    /// <summary>
    /// Holds only the mechanical article number when no chemical article number exists. Otherwise
    /// it holds the mechanical article number and then ChemName, not the chemical article number.
    /// Exceptions are swallowed, so the list may come back partial or empty.
    /// </summary>
    private static List<string> GetBoltIdList(ProjectDesignConcreteEntity connection)
    {
        List<string> list = new List<string>();
        try
        {
            if (string.IsNullOrEmpty(connection.CalculatedData.ArticleNumberChemical))
            {
                list.Add(connection.CalculatedData.ArticleNumberMechanical);
            }
            else
            {
                string item = connection.CalculatedData.ArticleNumberMechanical;
                string item2 = connection.CalculatedData.ChemName;
                list.Add(item);
                list.Add(item2);
            }
        }
        catch (Exception)
        {
        }

        return list;
    }

    /// <summary>
    /// Lifts each 2D offset onto the insert point's height: insert (1000, 500, 0) with offset
    /// (-150, 100) gives (850, 600, 0). On any exception it returns null, since points is only
    /// assigned after the loop.
    /// </summary>
    private static Point3d[] GetModifiedPolygonPlatePoints(Point3d Insertpoint, Collection<Point2DEntity> platePoints)
    {
        Point3d[] points = null;
        try
        {
            List<Point3d> platePointsLst = new List<Point3d>();
            foreach (Point2DEntity PP in platePoints)
            {
                Point3d tempPlatePoint = new Point3d(Insertpoint.x + PP.X, Insertpoint.y + PP.Y, Insertpoint.z);

                platePointsLst.Add(tempPlatePoint);
            }

            points = platePointsLst.ToArray();
            return points;
        }
        catch
        {
            return points;
        }
    }

    /// <summary>
    /// Returns null when no Advance Steel document or database is current. Otherwise it adds
    /// fabrication information for the element, reads its fabrication unique id, and resolves the
    /// id through the database's uid dictionary to a handle and then to the object.
    /// </summary>
    public static FilerObject GetOrCreateFilerObject(Document revitDoc, Reference revitRef)
    {
        FilerObject filerObject = null;

        Autodesk.AdvanceSteel.DocumentManagement.Document currentDocument = DocumentManager.GetCurrentDocument();

        if (currentDocument is null)
        {
            return filerObject;
        }

        OpenDatabase currentDatabase = currentDocument.CurrentDatabase;
        if (currentDatabase is null)
        {
            return filerObject;
        }

        SteelElementProperties.AddFabricationInformationForRevitElements(revitDoc, new List<ElementId>
        {
            revitRef.ElementId
        });

        Guid fabricationUniqueID = SteelElementProperties.GetFabricationUniqueID(revitDoc, revitRef);
        string handle = currentDatabase.getUidDictionary().GetHandle(fabricationUniqueID);
        filerObject = FilerObject.GetFilerObjectByHandle(handle);
        return filerObject;
    }

    /// <summary>
    /// Repeats the catalog lookups of CreateAnchorPattern before anything is built, showing an
    /// error and returning false if the anchor row or fastener row is missing. If the fastener's
    /// standard fails CheckStandard, the generic cannot-save message is shown.
    /// </summary>
    private static bool ValidateBaseMaterialNames(ProjectDesignConcreteEntity connection, ILocalizationService localizationService)
    {
        List<string> boltIdList = BaseplateAnchorBuilder.GetBoltIdList(connection);
        string message = localizationService.GetLocalizedString("PropertiesHelper_ValidateConnection_Cannot_save");
        DataRow entityRow = BaseplateAnchorBuilder.catalog.FindAnchorRow(boltIdList, connection.Anchor.FastenerId);
        if (entityRow == null)
        {
            message = localizationService.GetLocalizedString("PropertiesHelper_ValidateConnection_No_material");
            TaskDialog.Show("Error", message);
            return false;
        }

        DataRow fastener = BaseplateAnchorBuilder.catalog.FindAnchorRowById(entityRow.Field<int>("FastenerId"));
        if (fastener == null)
        {
            message = localizationService.GetLocalizedString("PropertiesHelper_ValidateConnection_No_fastener");
            TaskDialog.Show("Error", message);
            return false;
        }

        string text = fastener.Field<string>("Standard");
        bool flag = BaseplateAnchorBuilder.catalog.CheckStandard(text);
        if (!flag)
        {
            TaskDialog.Show("Error", message);
        }

        return flag;
    }

    /// <summary>
    /// Set and read only through SetConnectionHandler and GetConnectionHandler.
    /// </summary>
    private static StructuralConnectionHandler structConnection;

    /// <summary>
    /// Assigned by CreateExternalEvent and raised by RaiseOrWarn.
    /// </summary>
    private static ExternalEvent exEvent;

    /// <summary>
    /// Must be assigned from outside before any build runs, since every lookup and mapping here
    /// dereferences it.
    /// </summary>
    internal static AnchorManager catalog;
}

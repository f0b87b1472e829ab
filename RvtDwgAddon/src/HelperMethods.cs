/*
 * Static helpers that carry Revit elements into Advance Steel terms and back. They find a member's
 * end points and a normal for its cross section, map Revit Y/Z justification to an Advance Steel
 * reference axis and back, resolve and register materials in the steel-element material map, and
 * pull planar outlines from walls, floors, family symbols and solids. They also parse concrete
 * section sizes, handle XML files and the process PATH, and create structural connections from
 * connection types. GetNormalFromAngle and CreateConnectionByTypeImpl both depend on GetEndPoints,
 * and CreateConnectionByType2 funnels into CreateConnectionByTypeImpl. The only shared mutable
 * state is the bEnvSet flag used by SetAddinEnvironment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Geometry;
using RvtASGeomConversions;
using RvtElementManager = Autodesk.Revit.DB.Steel.SteelElementProperties;

using Plane = Autodesk.AdvanceSteel.Geometry.Plane;
using IASTask = RvtDwgAddon.Tasks.IASTask;
using TasksQueue = RvtDwgAddon.Tasks.TasksQueue;

namespace RvtDwgAddon
{
    /// <summary>
    /// Different tools.
    /// </summary>
    internal static class HelperMethods
    {
        #region Revit related methods

        /// <summary>
        /// Gives a member's axis as two points. A curve-based element yields its curve ends 0 and
        /// 1. A point-based element (e.g. a column) yields a vertical segment at the point's X,Y
        /// between its base and top levels. Example: point Z 0, base level project elevation 10,
        /// base offset 1 gives start Z 11; top level 20 with offset -0.5 gives end Z 19.5.
        /// </summary>
        internal static void GetEndPoints(FamilyInstance element, Document doc, out XYZ startPoint, out XYZ endPoint) 
        {
            // Both outputs start as the zero vector, so a null element, missing location, null
            // curve or unresolved level leaves callers with two coincident origin points rather
            // than nulls.
            startPoint = new XYZ(); 
            endPoint = new XYZ();

            if (element == null || element.Location == null) 
                return;

            Location loc = element.Location;
            // If the curve is null, this branch does not return and the points keep their zero
            // defaults.
            if (loc is LocationCurve) 
            {
                Curve l = (loc as LocationCurve).Curve;
                if (l != null)
                {
                    startPoint = l.GetEndPoint(0);
                    endPoint = l.GetEndPoint(1);
                    return;
                }
            }
            else if (loc is LocationPoint) 
            {
                var lp = (loc as LocationPoint).Point;
                // Both the base and the top level parameters must exist, and both ids must resolve
                // to elements; otherwise the point-based case leaves the defaults untouched.
                Parameter baseRef    = element.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_PARAM);
                Parameter topRef  = element.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_PARAM);
                if (baseRef != null && topRef != null)
                {
                    Element baseE = doc.GetElement(baseRef.AsElementId()); 
                    Element topE = doc.GetElement(topRef.AsElementId());
                    if(baseE != null && topE != null)
                    {
                        var offsetBase = ParameterUtils.GetParameterValue<double>(element.get_Parameter(BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM));
                        var offsetTop = ParameterUtils.GetParameterValue<double>(element.get_Parameter(BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM));
                        // The resulting Z adds three terms: the location point's own Z, the
                        // level's ProjectElevation and the level offset parameter.
                        startPoint = new XYZ(lp.X, lp.Y, lp.Z + (baseE as Level).ProjectElevation + offsetBase);
                        endPoint = new XYZ(lp.X, lp.Y, lp.Z + (topE as Level).ProjectElevation + offsetTop);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the direction a profile's web should face for a member rotated by angle about its
        /// own axis. The axis runs from the end point toward the start point. The reference
        /// direction is rotated about that axis by angle through GeometryConversion.RotateBy, then
        /// normalized.
        /// </summary>
        internal static XYZ GetNormalFromAngle(FamilyInstance element, Document doc, double angle)
        {
            XYZ start, end;
            HelperMethods.GetEndPoints(element, doc, out start, out end);

            // The axis depends on GetEndPoints, so an element with no resolvable location produces
            // a zero-length difference here.
            XYZ axis = start.Subtract(end).Normalize();

            Transform t = element.GetTransform();

            // check if element is a vertical element
            XYZ normal;
            // A vertical member has an axis parallel to the instance's local Z, so local Z cannot
            // give a perpendicular direction and local X is used instead.
            if (RvtASGeomConversions.GeometryConversion.IsParallelTo(axis, t.BasisZ, 1e-08))
            {
                normal = t.BasisX;
            }
            else
            {
                // (axis × Z) × axis equals Z minus axis·(axis·Z) for a unit axis, i.e. local Z
                // with its along-axis part removed. Example: axis (-1,0,0) and Z (0,0,1) give
                // (0,1,0), then (0,0,1), so a horizontal beam's normal starts as world up.
                normal = axis.CrossProduct(t.BasisZ).CrossProduct(axis);
            }

            normal = RvtASGeomConversions.GeometryConversion.RotateBy(normal, axis, angle);
            return normal.Normalize();
        }

        /// <summary>
        /// True only when first lies below second by more than an absolute tol plus tol scaled by
        /// |second|. Example: with second 100 and the default tol, first must be below about
        /// 99.99999899.
        /// </summary>
        internal static bool ISSMALLER(double first, double second, double tol = 1e-08) { return (first < (second - tol - tol * Math.Abs(second))); }

        /// <summary>
        /// Compares the squared difference against tol, so the default 0.0001 accepts differences
        /// under 0.01. Example: 180.005 vs 180 gives 0.000025 (equal); 180.02 gives 0.0004 (not
        /// equal).
        /// </summary>
        internal static bool ISEQUAL(this double first, double second, double tol = 0.0001) {
            return ((first - second) * (first - second) < tol);
        }

        #region Alignment

        /// <summary>
        /// Maps Revit Y (horizontal) and Z (vertical) justification to the Advance Steel reference
        /// axis. isMirror swaps every left result for right and vice versa. A Y of Origin is
        /// treated like Center, except that Origin with Origin gives eContourCenter.
        /// </summary>
        internal static GeomRefAxis ConvertToGeomRefAxis(bool isMirror, Autodesk.Revit.DB.Structure.YJustification yjust, Autodesk.Revit.DB.Structure.ZJustification zjust)
        {
            // eCenter is returned for any Z justification not listed below.
            GeomRefAxis ret = GeomRefAxis.eCenter;

            switch (zjust)
            {
                case Autodesk.Revit.DB.Structure.ZJustification.Top:
                    if (yjust == Autodesk.Revit.DB.Structure.YJustification.Left)
                    {
                        ret = isMirror ? GeomRefAxis.eTopRight : GeomRefAxis.eTopLeft;
                    }
                    else if (yjust == Autodesk.Revit.DB.Structure.YJustification.Center)
                    {
                        ret = GeomRefAxis.eTop;
                    }
                    else if (yjust == Autodesk.Revit.DB.Structure.YJustification.Right)
                    {
                        ret = isMirror ? GeomRefAxis.eTopLeft : GeomRefAxis.eTopRight;
                    }
                    else if (yjust == Autodesk.Revit.DB.Structure.YJustification.Origin)
                    {
                        ret = GeomRefAxis.eTop;
                    }
                    break;

                case Autodesk.Revit.DB.Structure.ZJustification.Center:
                    if (yjust == Autodesk.Revit.DB.Structure.YJustification.Left)
                    {
                        ret = isMirror ? GeomRefAxis.eMidRight : GeomRefAxis.eMidLeft;
                    }
                    else if (yjust == Autodesk.Revit.DB.Structure.YJustification.Center)
                    {
                        ret = GeomRefAxis.eCenter;
                    }
                    else if (yjust == Autodesk.Revit.DB.Structure.YJustification.Right)
                    {
                        ret = isMirror ? GeomRefAxis.eMidLeft : GeomRefAxis.eMidRight;
                    }
                    else if (yjust == Autodesk.Revit.DB.Structure.YJustification.Origin)
                    {
                        ret = GeomRefAxis.eCenter;
                    }
                    break;

                // A Z of Origin behaves like Center for Left, Center and Right; only Origin/Origin
                // is mapped on its own.
                case Autodesk.Revit.DB.Structure.ZJustification.Origin:
                    if (yjust == Autodesk.Revit.DB.Structure.YJustification.Left)
                    {
                        ret = isMirror ? GeomRefAxis.eMidRight : GeomRefAxis.eMidLeft;
                    }
                    else if (yjust == Autodesk.Revit.DB.Structure.YJustification.Center)
                    {
                        ret = GeomRefAxis.eCenter;
                    }
                    else if (yjust == Autodesk.Revit.DB.Structure.YJustification.Origin)
                    {
                        ret = GeomRefAxis.eContourCenter;
                    }
                    else if (yjust == Autodesk.Revit.DB.Structure.YJustification.Right)
                    {
                        ret = (isMirror ? GeomRefAxis.eMidLeft : GeomRefAxis.eMidRight);
                    }
                    break;

                case Autodesk.Revit.DB.Structure.ZJustification.Bottom:
                    if (yjust == Autodesk.Revit.DB.Structure.YJustification.Left)
                    {
                        ret = (isMirror ? GeomRefAxis.eBottomRight : GeomRefAxis.eBottomLeft);
                    }
                    else if (yjust == Autodesk.Revit.DB.Structure.YJustification.Center)
                    {
                        ret = GeomRefAxis.eBottom;
                    }
                    else if (yjust == Autodesk.Revit.DB.Structure.YJustification.Right)
                    {
                        ret = (isMirror ? GeomRefAxis.eBottomLeft : GeomRefAxis.eBottomRight);
                    }
                    else if (yjust == Autodesk.Revit.DB.Structure.YJustification.Origin)
                    {
                        ret = GeomRefAxis.eBottom;
                    }
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Reverses ConvertToGeomRefAxis, applying the same left/right swap when isMirror is set.
        /// eCenter and any value not listed keep the Center/Center defaults. The round trip is
        /// lossy: (Origin Y, Top Z) becomes eTop, which comes back as (Center Y, Top Z).
        /// </summary>
        internal static void ConvertRefAxis2Justification(bool isMirror, GeomRefAxis refAxis, out Autodesk.Revit.DB.Structure.YJustification yjust, out Autodesk.Revit.DB.Structure.ZJustification zjust)
        {
            yjust = Autodesk.Revit.DB.Structure.YJustification.Center;
            zjust = Autodesk.Revit.DB.Structure.ZJustification.Center;
            switch (refAxis)
            {
                // This is the only reference axis that gives Origin justification on either axis.
                case GeomRefAxis.eContourCenter:
                    yjust = Autodesk.Revit.DB.Structure.YJustification.Origin;
                    zjust = Autodesk.Revit.DB.Structure.ZJustification.Origin;
                    break;

                case GeomRefAxis.eTopLeft:
                    yjust = isMirror ? Autodesk.Revit.DB.Structure.YJustification.Right : Autodesk.Revit.DB.Structure.YJustification.Left;
                    zjust = Autodesk.Revit.DB.Structure.ZJustification.Top;
                    break;
        
                case GeomRefAxis.eTop:
                    zjust = Autodesk.Revit.DB.Structure.ZJustification.Top;
                    break;

                case GeomRefAxis.eTopRight:
                    yjust = isMirror ? Autodesk.Revit.DB.Structure.YJustification.Left : Autodesk.Revit.DB.Structure.YJustification.Right;
                    zjust = Autodesk.Revit.DB.Structure.ZJustification.Top;
                    break;
        
                case GeomRefAxis.eMidLeft:
                    yjust = isMirror ? Autodesk.Revit.DB.Structure.YJustification.Right : Autodesk.Revit.DB.Structure.YJustification.Left;
                    break;

                case GeomRefAxis.eMidRight:
                    yjust = isMirror ? Autodesk.Revit.DB.Structure.YJustification.Left : Autodesk.Revit.DB.Structure.YJustification.Right;
                break;
        
                case GeomRefAxis.eBottomLeft:
                    yjust = isMirror ? Autodesk.Revit.DB.Structure.YJustification.Right : Autodesk.Revit.DB.Structure.YJustification.Left;
                    zjust = Autodesk.Revit.DB.Structure.ZJustification.Bottom;
                    break;

                case GeomRefAxis.eBottom:
                    zjust = Autodesk.Revit.DB.Structure.ZJustification.Bottom;
                    break;

                case GeomRefAxis.eBottomRight:
                    yjust = isMirror ? Autodesk.Revit.DB.Structure.YJustification.Left : Autodesk.Revit.DB.Structure.YJustification.Right;
                    zjust = Autodesk.Revit.DB.Structure.ZJustification.Bottom;
                    break;
            }
        }
        
        /// <summary>
        /// Remaps a reference axis for a profile turned about its axis, as from GetAngle. The angle
        /// is matched with ISEQUAL, so it counts as 180 or 90 when it is within 0.01 of it. Every
        /// other angle, including 0 and the -90 GetAngle can return, takes the final mapping.
        /// eCenter and eContourCenter are never changed.
        /// </summary>
        internal static void RotateReferenceAxis(double angle, ref GeomRefAxis refAxis)
        {
            // rotation by 90 or 180 degree
            if (ISEQUAL(angle, 180.0))
            {
                // At 180 only top and bottom are swapped, keeping the side. The mid positions are
                // unchanged.
                if ( refAxis == GeomRefAxis.eTopLeft)
                {
                    refAxis = GeomRefAxis.eBottomLeft;
                }
                else if (refAxis == GeomRefAxis.eTopRight)
                {
                    refAxis = GeomRefAxis.eBottomRight;
                }
                else if (refAxis == GeomRefAxis.eTop)
                {
                    refAxis = GeomRefAxis.eBottom;
                }
                else if (refAxis == GeomRefAxis.eBottomLeft)
                {
                    refAxis = GeomRefAxis.eTopLeft;
                }
                else if (refAxis == GeomRefAxis.eBottomRight)
                {
                    refAxis = GeomRefAxis.eTopRight;
                }
                else if (refAxis == GeomRefAxis.eBottom)
                {
                    refAxis = GeomRefAxis.eTop;
                }
            }
            else if (ISEQUAL(angle, 90.0))
            {
                // At 90, eBottomRight and eTopLeft swap, and Bottom goes to MidLeft, Top to
                // MidRight and back. eBottomLeft and eTopRight stay as they are.
                if (refAxis == GeomRefAxis.eBottomRight) refAxis = GeomRefAxis.eTopLeft;
                else if (refAxis == GeomRefAxis.eBottom) refAxis = GeomRefAxis.eMidLeft;
                else if (refAxis == GeomRefAxis.eTopLeft) refAxis = GeomRefAxis.eBottomRight;
                else if (refAxis == GeomRefAxis.eTop) refAxis = GeomRefAxis.eMidRight;
                else if (refAxis == GeomRefAxis.eMidLeft) refAxis = GeomRefAxis.eBottom;
                else if (refAxis == GeomRefAxis.eMidRight) refAxis = GeomRefAxis.eTop;
            }
            else
            {
                // The four corners cycle BottomRight→TopRight→TopLeft→BottomLeft→BottomRight, and
                // the edge midpoints cycle Bottom→MidRight→Top→MidLeft→Bottom.
                if (refAxis == GeomRefAxis.eBottomRight) refAxis = GeomRefAxis.eTopRight;
                else if (refAxis == GeomRefAxis.eBottom) refAxis = GeomRefAxis.eMidRight;
                else if (refAxis == GeomRefAxis.eBottomLeft) refAxis = GeomRefAxis.eBottomRight;
                else if (refAxis == GeomRefAxis.eTopLeft) refAxis = GeomRefAxis.eBottomLeft;
                else if (refAxis == GeomRefAxis.eTop) refAxis = GeomRefAxis.eMidLeft;
                else if (refAxis == GeomRefAxis.eTopRight) refAxis = GeomRefAxis.eTopLeft;
                else if (refAxis == GeomRefAxis.eMidLeft)   refAxis = GeomRefAxis.eBottom;
                else if (refAxis == GeomRefAxis.eMidRight)   refAxis = GeomRefAxis.eTop;
            }
        }

        #endregion

        /// <summary>
        /// Returns 0 for anything that is not a column. A column gets 90 when its family section
        /// shape is wide flange, tee or tube, and -90 otherwise. The otherwise case includes a null
        /// symbol and a symbol that cannot have a structural section.
        /// </summary>
        internal static double GetAngle(FamilyInstance element)
        {
            double retAngle = 0.0;

            // AS is turning wide flange columns around Z by default
            if (element.IsColumn())
            {
                // check shape type
                string retShape = String.Empty;
                FamilySymbol symbol = element.Symbol;                
                if (symbol != null && symbol.CanHaveStructuralSection())
                {
                    var structShape = symbol.Family.StructuralSectionShape;
                    switch (structShape)
                    {
                        case Autodesk.Revit.DB.Structure.StructuralSections.StructuralSectionShape.WideFlange:
                            // These short codes exist only for the check below; tee and tube share
                            // a code because they take the same angle.
                            retShape = "W";
                            break;
                        case Autodesk.Revit.DB.Structure.StructuralSections.StructuralSectionShape.Tee:
                        case Autodesk.Revit.DB.Structure.StructuralSections.StructuralSectionShape.Tube:
                            retShape = "T";
                            break;
                    }
                }

                if (retShape == "W" || retShape == "T")
                {
                    retAngle = 90.0;
                }
                else
                {
                    retAngle = -90.0;
                }
            }

            return retAngle;
        }

        /// <summary>
        /// Resolves a material from its unique-id string and registers it in the steel-element
        /// material map if it is not there yet. When no Material has that id, an invalid id is
        /// passed on and the result is an empty string.
        /// </summary>
        internal static string RegisterMaterialForASElement(string materialGuid, Document doc)
        {
            ElementId rvtMaterialId = ElementId.InvalidElementId;

            var mat = doc.GetElement(materialGuid) as Material;
            if (mat != null)
            {
                rvtMaterialId = mat.Id;
            }

            return GetMaterialForASElement(rvtMaterialId, doc, true);
        }
        
        /// <summary>
        /// Returns the external material id that Advance Steel elements use for a Revit material.
        /// An invalid id gives an empty string at once. Otherwise the map entry is read and checked
        /// against the material's UniqueId. An unmapped material is registered under its UniqueId
        /// only when bRegisterIfNotFound is set; without it the assertion fires and an empty string
        /// is returned.
        /// </summary>
        internal static string GetMaterialForASElement(ElementId rvtMaterialId, Document doc, bool bRegisterIfNotFound)
        {
            string retGuid = String.Empty;
            if(rvtMaterialId == ElementId.InvalidElementId)
            {
                return retGuid;
            }

            // The map is read before the material element is confirmed to exist; that existence
            // check follows.
            string origGuid = RvtElementManager.GetExternalMaterial(doc, rvtMaterialId);

            // process source case
            Material rvtMaterial = doc.GetElement(rvtMaterialId) as Material;
            if (rvtMaterial != null)
            {
                // nothing found -> add to map & use Revit material id
                if (String.IsNullOrEmpty(origGuid))
                {
                    if (bRegisterIfNotFound)
                    {
                        RvtElementManager.RegisterMaterial(doc, rvtMaterialId, rvtMaterial.UniqueId);
                        retGuid = rvtMaterial.UniqueId;
                    }
                    else
                    {
                        SCAssert.Assert(false, "Revit model extension error: AS material not registered in maps");
                    }
                }
                else
                {
                    // A mapped entry must equal the material's current UniqueId. Whether or not
                    // the assertion passes, the mapped value is the one returned.
                    SCAssert.Assert(origGuid == rvtMaterial.UniqueId, "Revit model extension error: Material from maps differs from Revit one!");
                    retGuid = origGuid;
                }
            }
            else
            {
                SCAssert.Assert(false, "Revit model extension error: No Revit material!");
            }

            return retGuid;
        }

        /// <summary>
        /// Chooses the element's steel (bSteel) or concrete material and returns its id string,
        /// also giving its ElementId through matId. The structural material parameter comes first
        /// and is accepted only when its structural asset class matches the requested kind.
        /// Otherwise the element's own materials are searched. With no match the result is empty
        /// and matId stays invalid.
        /// </summary>
        internal static string GetMaterial(Element element, Document doc, bool bSteel, out ElementId matId)
        {
            matId = ElementId.InvalidElementId;
            Material selectedMat = null;
            
            // check element type
            Parameter structParam = element.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.STRUCTURAL_MATERIAL_PARAM);
            if (structParam != null)
            {
                Element mat = doc.GetElement(structParam.AsElementId());
                if (mat != null && mat is Material)
                {
                    Material aMaterial = mat as Material;
                    // A material with no structural asset cannot be classified, so it is skipped
                    // here and left to the fallback search.
                    if (aMaterial.StructuralAssetId != ElementId.InvalidElementId)
                    {
                        PropertySetElement propEl = doc.GetElement(aMaterial.StructuralAssetId) as PropertySetElement;
                       
                        if (propEl != null)
                        {                              
                            // For Steel 
                            if (bSteel)
                            {          
                                if(propEl.GetStructuralAsset().StructuralAssetClass == Autodesk.Revit.DB.StructuralAssetClass.Metal)
                                {
                                    selectedMat = aMaterial;
                                }
                            }
                            // For Concrete
                            else
                            {
                                if (propEl.GetStructuralAsset().StructuralAssetClass == Autodesk.Revit.DB.StructuralAssetClass.Concrete)
                                {
                                    selectedMat = aMaterial;
                                }
                            }
                        }
                    }
                }
            }            

            // if no element type or type material selected => take element material
            if (selectedMat == null)
            {
                // for Steel  
                if (bSteel)
                {             
                    // Takes the first material, in GetMaterialIds order, that has a structural
                    // asset of class Metal. The concrete branch below is identical except that it
                    // asks for class Concrete.
                    var result = element.GetMaterialIds(true)
                        .Select(x => doc.GetElement(x))
                        .OfType<Material>()
                        .Where(y => y != null && y.StructuralAssetId != ElementId.InvalidElementId)
                        .Select(x => new { Item = x, Asset = doc.GetElement(x.StructuralAssetId) as PropertySetElement })
                        .Where(x => x.Asset != null && x.Asset.GetStructuralAsset().StructuralAssetClass == Autodesk.Revit.DB.StructuralAssetClass.Metal)
                        .FirstOrDefault();

                    if(result != null)
                    {
                        selectedMat = result.Item;
                    }
                }
                // for Concrete
                else
                {
                    var result = element.GetMaterialIds(true)
                        .Select(x => doc.GetElement(x))
                        .OfType<Material>()
                        .Where(y => y != null && y.StructuralAssetId != ElementId.InvalidElementId)
                        .Select(x => new { Item = x, Asset = doc.GetElement(x.StructuralAssetId) as PropertySetElement })
                        .Where(x => x.Asset != null && x.Asset.GetStructuralAsset().StructuralAssetClass == Autodesk.Revit.DB.StructuralAssetClass.Concrete)
                        .FirstOrDefault();

                    if (result != null)
                    {
                        selectedMat = result.Item;
                    }                  
                }
            }

            string retGuid = String.Empty;
            if (selectedMat != null)
            {
                // set material
                retGuid = selectedMat.UniqueId;
                // matId is set whenever a material was selected, even if the id string then has to
                // come from the map.
                matId = selectedMat.Id;

                // if guid is not available => search in map!
                if (String.IsNullOrEmpty(retGuid))
                {
                    // Only when the material's UniqueId is empty is the map consulted, and the
                    // assertion then requires it to hold an entry.
                    retGuid = RvtElementManager.GetExternalMaterial(doc, matId);
                    SCAssert.Assert(!String.IsNullOrEmpty(retGuid), "Revit model extension error: material for AS element not registered in map!");
                }
            }

            return retGuid;
        }

        /// <summary>
        /// Gives a wall's or floor's outline as an Advance Steel polyline plus an offset. A wall
        /// uses its first exterior side face, a floor its first bottom face; any other element type
        /// leaves an empty contour and zero offset. Face loops are projected onto a plane shifted
        /// half the type thickness against the face normal. An analytical contour, when present,
        /// replaces that outline and defines the offset.
        /// </summary>
        internal static void GetContourFromElement(Element element, out Polyline3d contour, out double offset)
        {
            contour = new Polyline3d();
            offset = 0.0;

            if (element == null)
                return;

            Parameter widthParam = null;
            IList<Reference> references = null;

            // Any exception is swallowed, so the outputs keep whatever values they had reached
            // when it was thrown.
            try
            {
                if (element is Wall)
                {
                    references = HostObjectUtils.GetSideFaces((element as Wall) as HostObject, ShellLayerType.Exterior);
                    widthParam = (element as Wall).WallType.get_Parameter(BuiltInParameter.WALL_ATTR_WIDTH_PARAM);
                }
                else if (element is Floor)
                {
                    references = HostObjectUtils.GetBottomFaces(element as Floor);
                    widthParam = (element as Floor).FloorType.get_Parameter(BuiltInParameter.FLOOR_ATTR_THICKNESS_PARAM);
                }

                // Only the first face reference is used, and only a planar face is processed; a
                // curved face leaves the defaults.
                if (references != null && references.Count > 0)
                {
                    Reference faceRef = references.First();
                    GeometryObject geomObj = element.GetGeometryObjectFromReference(faceRef);
                    if (geomObj != null && geomObj is PlanarFace)
                    {
                        PlanarFace face = geomObj as PlanarFace;
                        BoundingBoxUV bbox = face.GetBoundingBox();
                        // The normal is taken at the centre of the face's UV bounding box.
                        UV midPos = bbox.Min + 0.5 * (bbox.Max - bbox.Min);
                        Vector3d normal = face.ComputeNormal(midPos).ToVector().Normalize();
                            
                        Plane plane = new Plane(face.Origin.ToPoint(), normal);

                        double width = 0.0;
                        if (widthParam != null)
                        {
                            width = widthParam.AsDouble();
                        }

                        Matrix3d shift = new Matrix3d();
                        // The plane moves by -width/2 along the face normal, i.e. half the wall
                        // width or floor thickness away from the face. A missing width parameter
                        // leaves width 0 and the plane on the face.
                        shift.SetToTranslation((-width / 2.0) * normal);
                        plane.TransformBy(shift);

                        // get outline
                        var resultRevitContour = face.EdgeLoops.Cast<EdgeArray>()
                            .Select(x =>
                            {
                                CurveArray curveArray = new CurveArray();
                                foreach(Edge y in x)
                                {
                                    curveArray.Append(y.AsCurve());
                                }

                                // Each edge loop becomes a polyline, is converted by ScaleToFeet
                                // and is projected onto the shifted plane along its own normal.
                                Polyline3d loopContour = curveArray.ToPolyline().ScaleToFeet();
                                if(loopContour != null)
                                {
                                    loopContour.Project(plane, loopContour.Normal);
                                }
                                return loopContour;
                            }).Where(x => x != null).OrderByDescending(x => x.Area).ToList();

                        if(resultRevitContour.Count > 0)
                        {
                            contour = resultRevitContour[0];
                        }

                        // A non-null analytical contour overrides the face loop, and its first
                        // vertex is the reference for the offset.
                        var poly = HelperMethods.GetAnalyticalContour(element);
                        if(poly != null)
                        {
                            Point3d startPoint = poly.Vertices[0];
                            contour = poly;

                            Point3d planePoint = plane.Origin;
                            Vector3d normalCurve = plane.Normal.Normalize();

                            Tol tol = new Tol();
                            tol.EqualVector = 0.0001;
                            tol.EqualPoint = 0.0001;

                            // If the analytical contour faces the other way from the plane, the
                            // offset vector points +width/2 along the plane normal; if
                            // codirectional, -width/2. The tolerance is 0.0001 for vectors and
                            // points.
                            if (!contour.Normal.IsCodirectionalTo(plane.Normal, tol))
                            {
                                normalCurve *= width / 2.0;
                            }
                            else
                            {
                                normalCurve *= (-width / 2.0);
                            }

                            // workaround, use Analytical Curve instead of desired Workplane
                            planePoint.Add(normalCurve);
                            Plane analyticalPlane = new Plane(planePoint, normalCurve);
                            // offset is the distance from the analytical start vertex to a plane
                            // through planePoint whose normal is normalCurve.
                            offset = analyticalPlane.DistanceTo(startPoint);
                            // If |offset| exceeds the thickness, the sign is flipped only when the
                            // start vertex lies on the contour-normal side of the face plane.
                            // Within the thickness it is always flipped.
                            if (Math.Abs(offset) > width)
                            {
                                // one level up
                                Point3d projectedPoint = startPoint;
                                projectedPoint.OrthoProject(plane);

                                Vector3d dist = startPoint.Subtract(projectedPoint);
                                if (contour.Normal.IsCodirectionalTo(dist))
                                {
                                    offset *= -1.0;
                                }
                            }
                            else
                            {
                                offset *= -1.0;

                            }

                        }
                        else
                        {
                            // Without an analytical model the offset is half the thickness,
                            // negative.
                            offset = -width / 2.0;
                        }
                    }
                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Returns the analytical model's raw curves joined into one polyline and converted by
        /// ScaleToFeet, or null when the element has no analytical model.
        /// </summary>
        internal static Polyline3d GetAnalyticalContour(Element element)
        {
            Polyline3d poly = null;
            var analyticalModel = element.GetAnalyticalModel();
            if (analyticalModel != null)
            {
                CurveArray cArray = new CurveArray();
                var curveSet = analyticalModel.GetCurves(AnalyticalCurveType.RawCurves);

                foreach (var x in curveSet)
                {
                    cArray.Append(x);
                }

                // The boundary loop of an analytical surface is used only when there are no raw
                // curves, and only the first such loop is taken.
                if (cArray.Size == 0 && analyticalModel is AnalyticalModelSurface)
                {
                    var aSurface = analyticalModel as AnalyticalModelSurface;
                    if (aSurface != null)
                    {
                        var loop = aSurface.GetLoops(AnalyticalLoopType.Boundary).FirstOrDefault();
                        if (loop != null)
                        {
                            CurveLoopIterator ci = loop.GetCurveLoopIterator();
                            while (ci.MoveNext())
                            {
                                Curve c = ci.Current;
                                cArray.Append(c);
                            }
                        }
                    }
                }

                poly = RvtASGeomConversions.GeometryConversion.ScaleToFeet(cArray.ToPolyline());
            }

            return poly;
        }

        /// <summary>
        /// Finds, on a family symbol's geometry, a face whose normal matches direction and returns
        /// that face's first edge loop as a polyline. No ScaleToFeet conversion is applied. The
        /// result is null for a null symbol, when no face matches, or when an exception is thrown.
        /// </summary>
        internal static Polyline3d GetContourByDirection(FamilySymbol symbol, XYZ direction)
        {
            if (symbol == null)
                return null;

            Polyline3d contour = null;
            try
            {
                Options op = new Options();
                // Undefined detail level and non-visible objects are included, so solids hidden in
                // views are searched too.
                op.DetailLevel = ViewDetailLevel.Undefined;
                op.IncludeNonVisibleObjects = true;

                var geom = symbol.get_Geometry(op);
                if (geom != null)
                {
                    // Empty solids (no faces or no edges) are dropped before the search.
                    var solids = (from x in geom.OfType<Solid>() where x != null && x.Faces.Size > 0 && x.Edges.Size > 0 select x).ToList();

                    // The contour is reassigned for each solid that has a matching face, so the
                    // last such solid in geometry order gives the result.
                    foreach (var solid in solids)
                    {
                        Face foundFace = null;
                        var faces = from f in solid.Faces.OfType<Face>() select f;
                        foreach (Face x in faces)
                        {
                            BoundingBoxUV bbox = x.GetBoundingBox();
                            UV midPos = bbox.Min + 0.5 * (bbox.Max - bbox.Min);
                            var normal = x.ComputeNormal(midPos);

                            // IsAlmostEqualTo compares the vectors themselves, and the face normal
                            // is a unit vector, so direction must be a unit vector in the symbol's
                            // coordinates to match.
                            if (normal.IsAlmostEqualTo(direction))
                            {
                                foundFace = x;
                                break;
                            }
                        }

                        if (foundFace != null)
                        {
                            EdgeArray edgeLoop = foundFace.EdgeLoops.get_Item(0);
                            CurveArray cArray = new CurveArray();
                            foreach (Edge x in edgeLoop)
                            {
                                cArray.Append(x.AsCurve());
                            }
                            contour = cArray.ToPolyline();
                        }
                    }
                }
            }
            catch (Exception ex) { }

            return contour;
        }

        /// <summary>
        /// Returns the horizontal planar face of a solid with the highest origin Z (bTopFace) or
        /// the lowest. A face counts as horizontal when its normal is +Z or -Z. Ties keep the face
        /// found first. Null means no such face, a null solid or an exception. Example: faces at Z
        /// 0 and 3 give 3 for top and 0 for bottom.
        /// </summary>
        internal static PlanarFace GetPlanarFace(Solid solid, bool bTopFace)
        {
            if (solid == null)
                return null;

            PlanarFace foundFace = null;
            try
            {
                var planarFaces = solid.Faces.OfType<PlanarFace>().ToList();
                foreach (var face in planarFaces)
                {
                    BoundingBoxUV bbox = face.GetBoundingBox();
                    UV midPos = bbox.Min + 0.5 * (bbox.Max - bbox.Min);
                    var normal = face.ComputeNormal(midPos);

                    if (normal.IsAlmostEqualTo(XYZ.BasisZ) || normal.Negate().IsAlmostEqualTo(XYZ.BasisZ))
                    {
                        if (foundFace == null)
                        {
                            foundFace = face;
                        }
                        else if (foundFace != null)
                        {
                            // take face with lowest/highest z coordinate
                            if ((bTopFace && face.Origin.Z > foundFace.Origin.Z) || (!bTopFace && face.Origin.Z < foundFace.Origin.Z))
                            {
                                foundFace = face;
                            }
                        }
                    }
                }
            }
            catch (Exception ex) { }

            return foundFace;
        }

        /// <summary>
        /// Finds a concrete section's width and height in millimetres. It reads the type parameters
        /// b, then h or d, through ScaleToMM. When one is still unknown, it parses a name such as
        /// "12X24" as inches. Non-positive results default to 200. It returns false only when a
        /// name match has fewer than three groups; otherwise it returns true.
        /// </summary>
        internal static bool GetConcreteSectionInformation(Element element, out double width, out double height)
        {
            width = -1;
            height = -1;
            
            // find dimensions by parameters
            string name = element.Name.ToUpperInvariant();
            Parameter wParam = element.LookupParameter("b");
            if (wParam != null)
            {
                width = ParameterUtils.GetParameterValue<double>(wParam).ScaleToMM();
            }

            Parameter hParam = element.LookupParameter("h");
            if (hParam != null)
            {
                height = ParameterUtils.GetParameterValue<double>(hParam).ScaleToMM();                 
            }
            else
            {
                // try "d"
                hParam = element.LookupParameter("d");
                if (hParam != null)
                {
                    height = ParameterUtils.GetParameterValue<double>(hParam).ScaleToMM();
                }
                else if (wParam != null && name.Contains("X"))
                {
                    // With no h or d, a name containing X makes height copy the b value; without
                    // an X, height copies width.
                    height = ParameterUtils.GetParameterValue<double>(wParam).ScaleToMM();
                }
                else
                {
                    height = width;
                }
            }
                     

            // open up type name (vary between Revit versions)
            if (width == -1 || height == -1)
            {
                // check regex (name can contain more than rectangular shape!)
                System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"^(\d\d*)\s*[xX]\s*(\d\d*)\s*\w*");
                var match = regex.Match(name);

                if (match.Success)
                {
                    int count = match.Groups.Count;
                    if (count < 3)
                        return false;

                    var group1 = match.Groups[1];
                    var group2 = match.Groups[2];

                    // A failed TryParse writes 0. A match replaces both values, even one already
                    // read from a parameter. Example: "12X24" gives 304.8 by 609.6.
                    double.TryParse(group1.ToString(), out width);
                    double.TryParse(group2.ToString(), out height);

                    // if one can't parse -> set the other dimension
                    if (width <= 0)
                    {
                        width = height;
                    }
                    else if (height <= 0)
                    {
                        height = width;
                    }

                    // always inch!!!
                    width *= 25.4;
                    height *= 25.4;
                }
            }

            // A dimension left at -1 or 0 (for example no parameters and no matching name) falls
            // back to 200 mm.
            if (width <= 0)
            {
                width = 200;
            }

            if (height <= 0)
            {
                height = 200;
            }

            return true;
        }
        #endregion

        #region Other

        /// <summary>
        /// Reads a value from AstCrtlDb for the given prompt number; any exception yields an empty
        /// string.
        /// </summary>
        internal static string ReadUPS_PRP(int promptNumber)
        {
            string aspath = string.Empty;
            try
            {
                aspath = Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstCrtlDb.Instance.readUPS_PRP(promptNumber);
            }
            catch(Exception)
            {
                // do nothing
            }

            return aspath;
        }

        /// <summary>
        /// Writes inputObject as XML using the serializer for T. A null or empty file name does
        /// nothing. An existing file is overwritten, and the writer is disposed even if
        /// serialization throws.
        /// </summary>
        internal static void Serialize<T>(string fileName, T inputObject)
        {
            if(String.IsNullOrEmpty(fileName))
            {
                return;
            }

            System.Xml.Serialization.XmlSerializer serializer =
                new System.Xml.Serialization.XmlSerializer(typeof(T));
            using (System.IO.TextWriter writer = new System.IO.StreamWriter(fileName))
            {
                serializer.Serialize(writer, inputObject);
            }
        }

        /// <summary>
        /// Reads a T from an XML file. It returns null when the name is empty or the file is
        /// missing; exceptions from malformed content are not caught.
        /// </summary>
        internal static T Deserialize<T>(string fileName) where T : class
        {
            if(String.IsNullOrEmpty(fileName) || !System.IO.File.Exists(fileName))
            {
                return null;
            }

            using (System.IO.FileStream sr = System.IO.File.OpenRead(fileName))
            {
                System.Xml.Serialization.XmlSerializer serializer =
                    new System.Xml.Serialization.XmlSerializer(typeof(T));
                return serializer.Deserialize(sr) as T;
            }
        }

        /// <summary>
        /// The trailing ";" makes the add-in folder a complete PATH entry that can be placed
        /// directly in front of the existing value.
        /// </summary>
        private static string GetAddinPath()
        {
            string dllPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + ";";
            return dllPath;
        }

        /// <summary>
        /// Set and read only by SetAddinEnvironment; EnsureAddinEnvironmentSet does not look at it.
        /// </summary>
        private static bool bEnvSet = false;

        /// <summary>
        /// Prepends the add-in folder to the process PATH only when that entry (with its ";") is
        /// not already present, so repeated calls add it just once.
        /// </summary>
        internal static void EnsureAddinEnvironmentSet()
        {
            // for some reason Addin does not find RvtModeler4AS dll in AutoCAD - workaround, set path globally
            String pathEnv = System.Environment.GetEnvironmentVariable("PATH", System.EnvironmentVariableTarget.Process);    

            String dllPath = GetAddinPath();
            if (!pathEnv.Contains(dllPath))
            {
                System.Environment.SetEnvironmentVariable("PATH", dllPath + (pathEnv), EnvironmentVariableTarget.Process);
            }
        }

        /// <summary>
        /// Prepends the add-in folder to the process PATH once per process, guarded by bEnvSet
        /// rather than by checking PATH. The flag is set before PATH is changed.
        /// </summary>
        internal static void SetAddinEnvironment()
        {
            // do it only once
            if (!bEnvSet)
            {
                bEnvSet = true;

                // workaround, set path globally
                String pathEnv = System.Environment.GetEnvironmentVariable("PATH", System.EnvironmentVariableTarget.Process);

                String dllPath = GetAddinPath();
                System.Environment.SetEnvironmentVariable("PATH", dllPath + (pathEnv), EnvironmentVariableTarget.Process);
            }
        }

        internal static void SwapValues<T>(ref T first, ref T second) {
            var temp = first;
            first = second;
            second = temp;
        }
                
        // determine path to use for app data collection
        // will also check if the directory exist - if not it creates it
        // path example: AppData\Local\Autodesk\SteelConnections\2018
        internal static string GetOrCreateUserApplicationPath() {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // The folder name is fixed and does not follow the running host's version;
            // CreateDirectory also creates any missing parent folders.
            path += "\\Autodesk\\SteelConnections\\2018";
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }

            return path;
        }

        /// <summary>
        /// Builds an Advance Steel connection object for a Revit connection type. For a detailed or
        /// custom handler type, the command name comes from ConnectionTypesContainer and the stored
        /// parameters are deserialized into a filer. Any other case still returns an object, with
        /// an empty command and a null filer.
        /// </summary>
        internal static UserAutoConstructionObject CreateConnectionByType(Document doc, ElementId connTypeId, List<Tuple<FilerObject, Point3d>> connInput)
        {
            UserAutoConstructionObject ret = null;
            IFiler filer = null;
            string commandName = "";
            StructuralConnectionHandlerType handler = doc.GetElement(connTypeId) as StructuralConnectionHandlerType;
            if (handler != null)
            {
                if (handler.IsDetailed() || handler.IsCustom())
                {
                    commandName = ConnectionTypesContainer.Instance.GetConnectionByType(handler.ConnectionGuid).Command;

                    IntPtr buffer = System.IntPtr.Zero;
                    // A zero buffer size means no stored parameters, so the filer stays null.
                    int bufferSize = handler.GetDetailedParametersBufferSize();

                    if (bufferSize != 0)
                    {
                        using (Utils.MarshalBufferManager bufferManager = new Utils.MarshalBufferManager(bufferSize))
                        {
                            // The handler copies its parameter bytes into the marshal buffer, and
                            // the filer is read from the start of those bytes.
                            handler.GetDetailedParameters(bufferManager.Buffer, bufferSize);
                            int offset = 0;
                            filer = Utils.SteelModelUtilities.DeserializeFiler(bufferManager.GetBytes(), ref offset);
                        }
                    }
                }
            }

            ret = new UserAutoConstructionObject(commandName, connInput, filer);

            return ret;
        }

        /// <summary>
        /// Creates a Revit structural connection of the given type for the steel elements in
        /// connInput and returns its external id. Guid.Empty is returned when there is no
        /// RevitLink, the type is not detailed or custom, an input is unresolved, or creation
        /// fails.
        /// </summary>
        internal static Guid CreateConnectionByType2(Document doc, ElementId connTypeId, List<Tuple<Guid, Point3d>> connInput, bool bSync)
        {
            Guid ret = Guid.Empty;

            // check already used steel files
            StructuralConnectionHandler scHandler = null;

            var attDoc = SteelModelManager.Instance.GetAttachments(doc);
            var to = attDoc != null ? attDoc.RevitLink : null;

            if (to != null)
            {
                StructuralConnectionHandlerType handler = doc.GetElement(connTypeId) as StructuralConnectionHandlerType;
                if (handler !=  null)
                {
                    if (handler.IsDetailed() || handler.IsCustom())
                    {
                        List<ElementId> elemIds = new List<ElementId>();
                        foreach (var connGuid in connInput)
                        {
                            // Each Advance Steel guid is turned into a Revit element id through
                            // the RevitLink; unresolved ones are skipped.
                            ElementId guid = to.GetRevitId(connGuid.Item1);
                            if (ElementId.InvalidElementId != guid)
                            {
                                elemIds.Add(guid);
                            }
                        }

                        // if revit element(s) are available 
                        if (connInput.Count == elemIds.Count)
                        {
                            if (bSync)
                            {
                                var state = SteelModelSyncState.GetState(doc);
                                if (state != null)
                                {
                                    // In sync mode the call runs inside a ScopedReset built with
                                    // ForceSyncExecution's getter, its setter and true. A null
                                    // sync state means no connection is created.
                                    using (new ScopedReset<bool>(() => SteelModelSyncState.GetState(doc).ForceSyncExecution, (bool value) => SteelModelSyncState.GetState(doc).ForceSyncExecution = value, true))
                                    {
                                        scHandler = CreateConnectionByTypeImpl(doc, elemIds, connTypeId, connInput);
                                    }
                                }
                            }
                            else
                            {
                                scHandler = CreateConnectionByTypeImpl(doc, elemIds, connTypeId, connInput);
                            }
                        }

                        if (scHandler != null)
                        {
                            ret = RvtElementManager.GetExternalId(doc, scHandler.Id);
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Creates the handler with the document's generic connection type, then switches it to the
        /// requested type. Default handler types are created when no generic type is found yet. For
        /// a single input element, it records which member end the connection point is nearer to.
        /// </summary>
        private static StructuralConnectionHandler CreateConnectionByTypeImpl(Document doc, List<ElementId> elemIds, ElementId connTypeId, List<Tuple<Guid, Point3d>> connInput)
        {
            //create instance
            ElementId typeId = Autodesk.Revit.DB.Structure.StructuralConnectionHandlerType.FindGenericConnectionType(doc);
            if (typeId == ElementId.InvalidElementId)
            {
                Autodesk.Revit.DB.Structure.StructuralConnectionHandlerType.CreateDefaultStructuralConnectionHandlerType(doc);
                typeId = Autodesk.Revit.DB.Structure.StructuralConnectionHandlerType.FindGenericConnectionType(doc);
            }

            StructuralConnectionHandler scHandler = null;
            if (typeId != ElementId.InvalidElementId)
            {
                scHandler = StructuralConnectionHandler.Create(doc, elemIds, typeId);
                if (scHandler != null)
                {
                    if (connInput.Count == 1)
                    {
                        FamilyInstance fi = doc.GetElement(elemIds[0]) as FamilyInstance;
                        XYZ startPoint, endPoint;
                        HelperMethods.GetEndPoints(fi, doc, out startPoint, out endPoint);

                        // is input start or end point?
                        Point3d fiBegin = startPoint.ToPoint();
                        Point3d fiEnd = endPoint.ToPoint();
                        // The input point goes through ScaleToFeet before its distance to the
                        // member's end points is compared.
                        Point3d cp = connInput[0].Item2.ScaleToFeet();
                        // The nearer end wins, and a tie gives end 1. Example: ends at (0,0,0) and
                        // (10,0,0) with the point at (2,0,0) give end index 0.
                        if (cp.DistanceTo(fiBegin) < cp.DistanceTo(fiEnd))
                        {
                            scHandler.SingleElementEndIndex = 0;
                        }
                        else
                        {
                            scHandler.SingleElementEndIndex = 1;
                        }
                    }

                    scHandler.ChangeTypeId(connTypeId);
                }
            }

            return scHandler;
        }

        /// <summary>
        /// True when any queued ChangesFromRvt task holds a change of changeType that targets
        /// steelElemId. Other task types are ignored. The attachments for doc must exist, since
        /// their task queue is read directly.
        /// </summary>
        internal static bool IsTaskOfTypeXInProgressForSteelElement(Document doc, Guid steelElemId, SteelElementChangeType changeType)
        {
            bool ret = false;

            var attDoc = SteelModelManager.Instance.GetAttachments(doc);
            TasksQueue queue = attDoc.Tasks;

            foreach (IASTask task in queue.Tasks)
            {
                ChangesFromRvt changeTask = task as ChangesFromRvt;
                if (changeTask != null)
                {
                    foreach (var aChange in changeTask.Changes)
                    {
                        if (aChange.ChangeType == changeType && aChange.TargetSteelElementIds.Contains(steelElemId))
                        {
                            ret = true;
                            // This break leaves only the inner loop; later tasks are still
                            // scanned, but ret stays true.
                            break;
                        }
                    }
                }
            }

            return ret;
        }
        #endregion
    }
}

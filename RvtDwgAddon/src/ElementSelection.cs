/*
 * Gathers the Revit and Advance Steel elements the add-on works with. Revit-side methods build
 * element filters from class and category filters and run them through a FilteredElementCollector.
 * IsConcreteObject is used to drop concrete, wood and certain named non-structural family
 * instances from the steel set. AS-side methods read object ids from the AS database inside a
 * read-only fabrication transaction, optionally adding each atomic element's features.
 * GetNumberOfRelevantRevitElements combines both sides, checking each connection handler against
 * its linked AS object before counting it.
 */
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Steel;

#pragma warning disable 0168  // variable declared but not used.
#pragma warning disable 0219  // variable assigned but not used.
#pragma warning disable 4014

namespace RvtDwgAddon
{
    class ElementSelection
    {
        /// <summary>
        /// Walls, wall foundations and floors count as concrete outright. A family instance counts
        /// when it is a footing, when it is non-structural and its symbol name contains COLUMN or
        /// BEAM in any letter case, or when it is a column, beam or brace whose structural material
        /// is concrete, precast concrete or wood. Anything else, including null, returns false.
        /// </summary>
        internal static bool IsConcreteObject(Element rvtElem)
        {
            bool isConcreteObject = rvtElem is Wall || rvtElem is WallFoundation || rvtElem is Floor;
            if (!isConcreteObject && (rvtElem is FamilyInstance))
            {
                var fi = rvtElem as FamilyInstance;
                isConcreteObject = (fi.StructuralType == StructuralType.Footing);
                if (!isConcreteObject)
                {
                    var structCategory = fi.StructuralType;
                    var isStructCategoryColumnOrBeam = structCategory == StructuralType.Column || structCategory == StructuralType.Beam || structCategory == StructuralType.Brace;
                    var bIsStructMaterialTypeSteel = fi.StructuralMaterialType == StructuralMaterialType.Concrete || fi.StructuralMaterialType == StructuralMaterialType.PrecastConcrete || fi.StructuralMaterialType == StructuralMaterialType.Wood;
                    // Example: a non-structural instance whose symbol is named "Round Column 300"
                    // upper-cases to contain COLUMN, so it is treated as concrete whatever its
                    // material.
                    var isTypeS7Column = (structCategory == StructuralType.NonStructural) && fi.Symbol != null && ((fi.Symbol.Name.ToUpperInvariant().Contains("COLUMN")) || (fi.Symbol.Name.ToUpperInvariant().Contains("BEAM")));
                    isConcreteObject = (isTypeS7Column || (isStructCategoryColumnOrBeam && bIsStructMaterialTypeSteel));
                }
            }
            return isConcreteObject;
        }

        /// <summary>
        /// The filter keeps non-type elements that match any of three branches. The first is a
        /// steel proxy element, or a structural connection handler when bAlsoSCH is true. The
        /// second is any element in the framing, column, wall or floor categories. The third is a
        /// structural foundation element that is also a FamilyInstance, WallFoundation or Floor.
        /// </summary>
        internal static ElementFilter GetRevitElementsThatCanHaveCellFilter(bool bAlsoSCH = true)
        {
            var classFilterList = new List<System.Type> { };
            if (bAlsoSCH)
                classFilterList.Add(typeof(Autodesk.Revit.DB.Structure.StructuralConnectionHandler));
            classFilterList.Add(typeof(Autodesk.Revit.DB.Steel.SteelProxyElement));
            var steelProxyPresent = new ElementMulticlassFilter(classFilterList);

            var catFilterList = new List<BuiltInCategory> { };
            catFilterList.Add(BuiltInCategory.OST_StructuralFraming); //-2001320
            catFilterList.Add(BuiltInCategory.OST_StructuralColumns); //-2001330
            catFilterList.Add(BuiltInCategory.OST_Walls); //-2000011
            catFilterList.Add(BuiltInCategory.OST_Floors); //-2000032
            var asCategorySteelPresent = new ElementMulticategoryFilter(catFilterList);

            var catFilterList2 = new List<BuiltInCategory> { };
            catFilterList2.Add(BuiltInCategory.OST_StructuralFoundation); //-2001300
            var asCategoryConcretePresent = new ElementMulticategoryFilter(catFilterList2);

            var classFilterList2 = new List<System.Type> { };
            classFilterList2.Add(typeof(Autodesk.Revit.DB.FamilyInstance));
            classFilterList2.Add(typeof(Autodesk.Revit.DB.WallFoundation));
            classFilterList2.Add(typeof(Autodesk.Revit.DB.Floor));
            var asClassConcretePresent = new ElementMulticlassFilter(classFilterList2);

            var concreteObjects = new LogicalAndFilter(asCategoryConcretePresent, asClassConcretePresent);

            IList<ElementFilter> vectorFilter = new List<ElementFilter>();

            vectorFilter.Add(steelProxyPresent);
            vectorFilter.Add(asCategorySteelPresent);
            vectorFilter.Add(concreteObjects);

            var steelFilters = new LogicalOrFilter(vectorFilter);

            // Passing true inverts the type filter, so element types are excluded and only placed
            // instances remain.
            ElementIsElementTypeFilter instancesOnlyFilter = new ElementIsElementTypeFilter(true);
            var retFilter = new LogicalAndFilter(steelFilters, instancesOnlyFilter);
            return retFilter;
        }

        internal static List<Element> GetActiveViewRevitElementsThatCanHaveCell(Document doc)
        {
            FilteredElementCollector collector = null;
            var listOfElements = new List<Element> { };
            // Scoping the collector to the active view limits the results to that view; without a
            // valid active view the whole document is searched.
            if (doc.ActiveView != null && doc.ActiveView.Id != ElementId.InvalidElementId)
            {
                collector = new FilteredElementCollector(doc, doc.ActiveView.Id);
            }
            else
            {
                collector = new FilteredElementCollector(doc);
            }

            if (collector != null)
                listOfElements = collector.WherePasses(GetRevitElementsThatCanHaveCellFilter(false)).ToList();

            return listOfElements;
        }

        /// <summary>
        /// Collects framing and column family instances plus every connection handler and steel
        /// proxy element, then removes those IsConcreteObject classifies as concrete. For example,
        /// a concrete beam family instance drops out while a steel one stays. Walls, floors and
        /// foundations are not collected here, unlike with the cell filter.
        /// </summary>
        internal static IList<Element> GetAllRelevantRevitElements(Document doc)
        {
            var collector = new FilteredElementCollector(doc);
            var classFilterList = new List<System.Type> { };
            classFilterList.Add(typeof(Autodesk.Revit.DB.Structure.StructuralConnectionHandler));
            classFilterList.Add(typeof(Autodesk.Revit.DB.Steel.SteelProxyElement));
            var steelProxyPresent = new ElementMulticlassFilter(classFilterList);

            var catFilterList = new List<BuiltInCategory> { };
            catFilterList.Add(BuiltInCategory.OST_StructuralFraming); //-2001320
            catFilterList.Add(BuiltInCategory.OST_StructuralColumns); //-2001330
            var asCategoryPresent = new ElementMulticategoryFilter(catFilterList);
            var classFilterList3 = new ElementClassFilter(typeof(Autodesk.Revit.DB.FamilyInstance));
            var asClassPresent = new LogicalAndFilter(classFilterList3, asCategoryPresent);

            var steelFilters = new LogicalOrFilter(asClassPresent, steelProxyPresent);

            var listOfWall = collector.WherePasses(steelFilters).ToList();
            return listOfWall.Where(x => !IsConcreteObject(x)).ToList();
        }

        /// <summary>
        /// Provide AS model elements that pass the given filter, optionally together with their features.
        /// </summary>
        internal static ObjectId[] GetASElements(Document doc, ClassTypeFilter filter, bool bIncludeFeatures)
        {
            ObjectId[] objectsArray;
            // The whole read, including opening each object to get its features, happens inside
            // the read-only fabrication transaction. The transaction is disposed before the array
            // is returned.
            using (var ascadTransaction = new FabricationReadOnlyTransaction(doc))
            {
                DatabaseManager.GetModelObjectIds(out objectsArray, filter);
                if(bIncludeFeatures)
                {
                    // The capacity assumes about five features per object; the list grows if there
                    // are more.
                    List<ObjectId> moreObjectIds = new List<ObjectId>(objectsArray.Count() * 5);
                    foreach (var objId in objectsArray)
                    {
                        var fo = DatabaseManager.Open(objId);
                        if (fo != null)
                        {
                            if (fo is AtomicElement ae)
                            {
                                var features = ae.GetFeatures(false);
                                if(features != null)
                                    moreObjectIds.AddRange(features);
                            }
                        }
                    }
                    // Features come first and the original ids are appended after them. When no
                    // object has features, the array from the database is returned unchanged.
                    // Example: objects [A, B], where A has features f1 and f2, give [f1, f2, A,
                    // B].
                    if(moreObjectIds.Count > 0)
                    {
                        moreObjectIds.AddRange(objectsArray);
                        objectsArray = moreObjectIds.ToArray();
                    }
                }
            }

            return objectsArray;
        }

        internal static ObjectId[] GetAllRelevantASElements(Document doc, bool bIncludeFeatures = false)
        {
            // Uses the filter for objects relevant to the Revit user; features are left out unless
            // they are requested.
            return GetASElements(doc, SteelDwgServices.GetFilterForRvtUserRelevantObjects(), bIncludeFeatures);
        }

        /// <summary>
        /// Provide all AS model elements not only Revit User relevant but all independent on Revit elements from AS model,
        /// including their features.
        /// </summary>
        internal static ObjectId[] GetAllASElements(Document doc)
        {
            return GetASElements(doc, SteelDwgServices.GetFilterForAllRelevantObjectsInAllCases(), true);
        }

        internal static IEnumerable<Element> GetAllRevitElements(Document doc)
        {
            var collector = new FilteredElementCollector(doc);
            ElementIsElementTypeFilter instancesOnlyFilter = new ElementIsElementTypeFilter(true);
            // The collector is returned without being materialized into a list.
            var result = collector.WherePasses(instancesOnlyFilter);
            return result;
        }

        /// <summary>
        /// Get Number of steel elements in Revit model known to AS as related to AS model.
        /// </summary>
        internal static int GetNumberOfRelevantRevitElements(Document doc, bool includingSubelements)
        {
            // Elements without steel properties are skipped. A connection handler is counted only
            // if it maps to an external id whose AS object exists and can be opened. Each counted
            // element adds 1, or 1 plus its subelement count when includingSubelements is true;
            // for example, a handler with 3 subelements adds 4.
            int nelem = 0;
            using (new FabricationReadOnlyTransaction(doc))
            {
                var listOfElements = GetAllRelevantRevitElements(doc);
                foreach (var elem in listOfElements)
                {
                    var steelProps = SteelElementProperties.GetSteelElementProperties(elem);
                    if (steelProps == null)
                        continue;

                    if (elem is StructuralConnectionHandler)
                    {
                        var linkElemId = elem.GetExtObjectId(doc);
                        if (linkElemId == null || !SteelModelManager.Instance.ObjectExists(doc, linkElemId.ExtId))
                            continue;
                        var obj = SteelModelManager.Instance.GetASObject(doc, linkElemId);
                        if (obj == null)
                            continue;
                    }
                    nelem += (includingSubelements == true) ? elem.GetSubelements().Count + 1 : 1;
                }
            }
            return nelem;
        }
    }
}

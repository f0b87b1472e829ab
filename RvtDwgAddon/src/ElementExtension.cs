/*
 * Extension methods that look up the external object id of a Revit element or element id in a
 * given document through the SteelModelManager singleton.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;

#pragma warning disable 0168  // variable declared but not used.
#pragma warning disable 0219  // variable assigned but not used.
#pragma warning disable 4014

namespace RvtDwgAddon
{
    internal static class ElementExtension
    {
        public static ExtObjectId GetExtObjectId(this Autodesk.Revit.DB.Element elem, Document doc)
        {
            ExtObjectId id = null;
            // A null element yields null without calling the manager.
            if (elem != null)
                id = SteelModelManager.Instance.GetExtObjectId(doc, elem.Id);
            return id;
        }
        public static ExtObjectId GetExtObjectId(this Autodesk.Revit.DB.ElementId id, Document doc)
        {
            return SteelModelManager.Instance.GetExtObjectId(doc, id);
        }
    }
}

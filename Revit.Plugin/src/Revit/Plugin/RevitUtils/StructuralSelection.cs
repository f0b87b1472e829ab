/*
 * Selection filter for pick operations that accepts elements in the structural framing, column or
 * foundation categories. The category filter is built once per instance. AllowReference rejects
 * every reference, so users can pick whole elements but not faces, edges or points.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;
using System.Collections.Generic;

namespace Revit.Plugin.RevitUtils
{
    public class StructuralSelection : ISelectionFilter
    {
        private LogicalOrFilter _orFilter;

        public StructuralSelection() {
            _orFilter = new LogicalOrFilter(new List<ElementFilter>
            {
                new ElementCategoryFilter(BuiltInCategory.OST_StructuralFraming),
                new ElementCategoryFilter(BuiltInCategory.OST_StructuralColumns),
                new ElementCategoryFilter(BuiltInCategory.OST_StructuralFoundation)
            });
        }

        public bool AllowElement(Element element) {
            if (_orFilter.PassesFilter(element)) {
                return true;
            }
            return false;
        }

        public bool AllowReference(Reference refer, XYZ point) {
            return false;
        }
    }
}

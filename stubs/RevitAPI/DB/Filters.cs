// Stand-in for the host API's element collectors and filters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public abstract partial class ElementFilter
    {
        public abstract bool PassesFilter(Element element);
    }

    public partial class ElementCategoryFilter : ElementFilter
    {
        private readonly ElementId _categoryId;

        public ElementCategoryFilter(BuiltInCategory category) { _categoryId = new ElementId(category); }

        public override bool PassesFilter(Element element) => element?.Category != null && element.Category.Id == _categoryId;
    }

    public partial class ElementClassFilter : ElementFilter
    {
        private readonly Type _type;

        public ElementClassFilter(Type type) { _type = type; }

        public override bool PassesFilter(Element element) => _type.IsInstanceOfType(element);
    }

    public partial class LogicalOrFilter : ElementFilter
    {
        private readonly List<ElementFilter> _filters;

        public LogicalOrFilter(IList<ElementFilter> filters) { _filters = filters.ToList(); }

        public override bool PassesFilter(Element element) => _filters.Any(f => f.PassesFilter(element));
    }

    public partial class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document _document;
        private readonly List<ElementFilter> _filters = new List<ElementFilter>();

        public FilteredElementCollector(Document document) { _document = document; }

        public FilteredElementCollector WherePasses(ElementFilter filter) { _filters.Add(filter); return this; }
        public FilteredElementCollector OfClass(Type type) => WherePasses(new ElementClassFilter(type));

        public ICollection<ElementId> ToElementIds() => this.Select(e => e.Id).ToList();

        /// <summary>
        /// With no filter added, this stub yields every element of the document, unlike Revit,
        /// which throws when a collector with no filter applied is read.
        /// </summary>
        public IEnumerator<Element> GetEnumerator() => _document.Elements.Where(e => _filters.All(f => f.PassesFilter(e))).ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

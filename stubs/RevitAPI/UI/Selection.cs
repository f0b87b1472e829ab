// Stand-in for the host's selection: the elements the user has picked (the example's `select`).
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType { Nothing, Element, PointOnElement, Edge, Face }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);
        bool AllowReference(Reference reference, XYZ position);
    }

    public partial class Selection
    {
        private readonly UIDocument _document;
        private List<ElementId> _ids = new List<ElementId>();

        internal Selection(UIDocument document) { _document = document; }

        public ICollection<ElementId> GetElementIds() => _ids.ToList();

        public void SetElementIds(ICollection<ElementId> ids) { _ids = ids.ToList(); }

        /// <summary>The user's pick: the selected elements the filter allows; picking none cancels.</summary>
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter filter, string statusPrompt)
        {
            System.Console.WriteLine($"[host] {statusPrompt}");
            // Revit waits for the user to pick. This stub answers at once with the selected
            // elements the filter allows, and ignores objectType and AllowReference.
            var picked = _ids.Select(id => _document.Document.GetElement(id)).Where(e => e != null && (filter == null || filter.AllowElement(e)))
                .Select(e => new Reference(e)).ToList();
            if (picked.Count == 0)
            {
                throw new Exceptions.OperationCanceledException("The user cancelled the pick.");
            }
            return picked;
        }

        public Reference PickObject(ObjectType objectType, ISelectionFilter filter, string statusPrompt) => PickObjects(objectType, filter, statusPrompt)[0];
    }
}

using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.Revit.DB;

namespace RvtDwgAddon
{
    /// <summary>
    /// Tells the steel kernel which Revit element an external steel object stands for: its
    /// placement and material come from that element.
    /// </summary>
    internal class ExternalElementResolverImpl : IExternalElementResolver
    {
        public IExternalElement Resolve(ExternalConElement element)
        {
            if (element == null)
                return null;
            using (Autodesk.AdvanceSteel.DocumentManagement.Document asDoc = DocumentManager.GetCurrentDocument())
            {
                SteelAttDocument att = asDoc != null ? SteelModelManager.Instance.GetAttachments(asDoc.CurrentCADDatabase) : null;
                if (att == null || att.RevitLink == null)
                    return new ExternalConElemenImpl(null, null);
                Element rvtElem = att.RvtDoc.GetElement(att.RevitLink.GetRevitId(element.GetUniqueId()));
                return new ExternalConElemenImpl(rvtElem, att.RvtDoc);
            }
        }
    }
}

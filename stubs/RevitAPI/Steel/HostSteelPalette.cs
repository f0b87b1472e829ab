// Stand-in for the host's property palette listing the choices of a steel parameter (weld types, hole types, hole angles, ...): the steel add-in's library gives their keys and descriptions.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;

namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
        /// <summary>The choices the palette lists for the steel parameter of the elements, as the library describes them; none without a library.</summary>
        public IList<string> GetSteelParameterChoices(SteelElementParamType parameter, IList<ElementId> elementIds)
        {
            ISteelModelLibrary library = Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().Library;
            if (library == null)
                return new List<string>();
            Document document = ActiveUIDocument?.Document;
            List<System.Guid> uids = elementIds.Select(id => SteelElementProperties.GetExternalId(document, id)).ToList();
            return library.GetIntKeys(parameter, document, uids).Select(key => library.GetParamDescription(parameter, key))
                .Concat(library.GetKeys(parameter, document, uids).Select(key => library.GetParamDescription(parameter, key))).ToList();
        }
    }
}

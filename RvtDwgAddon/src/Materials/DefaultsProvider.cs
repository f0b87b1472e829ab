using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

namespace RvtDwgAddon.Materials
{
    /// <summary>
    /// The Revit materials a document's steel objects use by default: the project's steel material
    /// unless one was named for the document (a task's worker gets it from the task).
    /// </summary>
    internal class DefaultsProvider
    {
        private readonly Document _doc;
        private string _defaultMaterial;
        private ElementId _defaultMaterialId;

        internal DefaultsProvider(Document doc)
        {
            _doc = doc;
        }

        internal string DefaultMaterial
        {
            get
            {
                if (_defaultMaterial == null)
                {
                    Material material = _doc.GetElement(DefaultMaterialId) as Material;
                    _defaultMaterial = material != null ? material.Name : string.Empty;
                }
                return _defaultMaterial;
            }
            set { _defaultMaterial = value; }
        }

        /// <summary>
        /// The named default material, else the project's first steel (metal) material.
        /// </summary>
        internal ElementId DefaultMaterialId
        {
            get
            {
                if (_defaultMaterialId == null || _defaultMaterialId == ElementId.InvalidElementId)
                {
                    List<Material> materials = new FilteredElementCollector(_doc).OfClass(typeof(Material)).Cast<Material>().ToList();
                    Material material = null;
                    if (!string.IsNullOrEmpty(_defaultMaterial))
                        material = materials.FirstOrDefault(m => m.Name == _defaultMaterial);
                    if (material == null)
                        material = materials.FirstOrDefault(m => m.Name.ToLowerInvariant().Contains("steel"));
                    return material != null ? material.Id : ElementId.InvalidElementId;
                }
                return _defaultMaterialId;
            }
            set { _defaultMaterialId = value; }
        }

        /// <summary>
        /// The default material of a property of a steel object kind; all kinds use the steel material.
        /// </summary>
        internal ElementId GetDefaultMaterialId(int objectType, string propertyName)
        {
            return DefaultMaterialId;
        }
    }
}

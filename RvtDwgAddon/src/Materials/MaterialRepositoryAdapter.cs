/*
 * Supplies Advance Steel material records built from the Revit materials of the Revit document
 * attached to the current Advance Steel CAD database. Lookups first fill a per-instance
 * dictionary, keyed by material key, from every Revit material id listed by the attachment's
 * default provider, and then answer from it. A key missing from the dictionary is converted on
 * demand from its matching Revit material. Each conversion reads the Revit structural asset and
 * turns its strength, stiffness and density into N/mm² and kg/mm³ values. The add, remove and save
 * members only assert and change nothing.
 */
using System.Collections.Generic;
using System.Linq;

using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;

using ASRepository;
using ASRepository.Criteria;
using ASDataObjects.AstorBase;

using Material = ASDataObjects.AstorBase.Material;

namespace RvtDwgAddon.Materials
{
  class MaterialRepositoryAdapter : IRepository<Material>
  {
    /// <summary>
    /// current materials in project
    /// put them in a map to no create them multiple times
    /// - ultimately let them in the steel project all, even if not used - else we have to check which are reference and why deep down below
    /// </summary>
    Dictionary<string, Material> _materials = new Dictionary<string, Material>();

    /// <summary>
    /// No repository context backs this adapter, so the getter asserts and returns null.
    /// </summary>
    public IRepositoryContext Context
    {
      get 
      { 
        SCAssert.Assert(false, "who wants this?"); 
        return null;
      }
    }
    /// <summary>
    /// Materials come only from the Revit project, so adding, removing and saving all assert and
    /// leave the cache untouched.
    /// </summary>
    public void Add(Material entity)
    {
      SCAssert.Assert(false, "we should not add materials through here");
    }

    public void AddRange(IEnumerable<Material> entity)
    {
      SCAssert.Assert(false, "we should not add materials through here");
    }

    public void Dispose()
    {
    }

    public void Remove(Material entity)
    {
      SCAssert.Assert(false, "we should not remove materials through here");
    }

    public void RemoveRange(IEnumerable<Material> entities)
    {
      SCAssert.Assert(false, "we should not remove materials through here");
    }

    public void SaveChanges()
    {
      SCAssert.Assert(false, "there should be nothing to save about this repository ever");
    }

    /// <summary>
    /// Accepts only a string criterion on the Key property; any other criterion type, or a null
    /// value, yields null. The cache is filled first, so a cached key is answered from the
    /// dictionary, and only a miss falls back to FillASMaterialData, whose result is returned
    /// without being stored.
    /// </summary>
    public Material Select(ISingleSelectCriteria<Material> criteria)
    {
      Material material = null;
      if(criteria is SingleSelByPropValue<Material, string>)
      {
        SingleSelByPropValue<Material, string> keyCriteria = criteria as SingleSelByPropValue<Material, string>;
        SCAssert.Assert("Key" == keyCriteria.PropName as string, "what are we looking after?");
        if(keyCriteria.Value != null)
        {
          string key = (string)keyCriteria.Value;
          LoadAllRevitMaterialsFromCurrentProject();
          if(_materials.ContainsKey(key))
          {
            material = _materials[key];
          }
          if(material == null)
          {
            material = FillASMaterialData(key);
          }
        }
        else
        {
          SCAssert.Assert(false, "what are we looking after?");
        }
      }
      else
      {
        SCAssert.Assert(false, "complex criteria handling is not impelmented here yet - but is it realy required?");
      }
      return material;
    }

    /// <summary>
    /// Handles three criterion kinds. A string Key match gives zero or one result, from the cache
    /// first and then the on-demand conversion. An int Group match gives every cached material of
    /// that group, and SelectAll gives a list copy of the cache. Any other criterion returns an
    /// empty queryable. Materials made only by FillASMaterialData are not cached, so they never
    /// appear in Group or SelectAll results.
    /// </summary>
    public IQueryable<Material> Select(ICriteria<Material> criteria)
    {
     List<Material> materials = new List<Material>();
     if(criteria is SelByPropValue<Material, string>)
     {
       SelByPropValue<Material, string> keyCriteria = criteria as SelByPropValue<Material, string>;
       SCAssert.Assert("Key" == keyCriteria.PropName, "what are we looking after?");
       string key = keyCriteria.Value;
       Material match = null;
       LoadAllRevitMaterialsFromCurrentProject();
       if(_materials.ContainsKey(key))
       {
         match = _materials[key];
       }
       if(match == null)
       {
         match = FillASMaterialData(key);
       }
       if(match != null)
       {
         materials.Add(match);
       }
     }
     else if(criteria is SelByPropValue<Material, int>)
     {
       // Group is 1 for assets of class Metal and 2 for all others (see GetASMaterial), so asking
       // for 1 returns only the cached metal materials.
       SelByPropValue<Material, int> groupCriteria = criteria as SelByPropValue<Material, int>;
       SCAssert.Assert("Group" == groupCriteria.PropName, "what are we looking after?");
       int group = groupCriteria.Value;
       LoadAllRevitMaterialsFromCurrentProject();
       foreach(Material material in _materials.Values)
       {
         if(material.Group == group)
         {
           materials.Add(material);
         }
       }
     }
     else if(criteria is SelectAll<Material>)
     {
       LoadAllRevitMaterialsFromCurrentProject();
       materials = _materials.Values.ToList<Material>();
     }
      return materials.AsQueryable<Material>();
    }

    /// <summary>
    /// Maps the key to a Revit material id through SteelElementProperties and, if that id resolves
    /// to no element, falls back to the provider's default material. The result is null when there
    /// is no current document, no attachment, no element, the element is not a Revit Material, or
    /// GetASMaterial rejects it.
    /// </summary>
    Material FillASMaterialData(string matKey)
    {
      Material material = null;
      using(Autodesk.AdvanceSteel.DocumentManagement.Document document = DocumentManager.GetCurrentDocument())
      {
        if(document != null)
        {
          Autodesk.AdvanceSteel.CADLink.Database.Database database = document.CurrentCADDatabase;
          SteelAttDocument attachedInstance = SteelModelManager.Instance.GetAttachments(database);
          if(attachedInstance != null && attachedInstance.RvtDoc != null)
          {
            ElementId materialId = SteelElementProperties.GetRevitMaterialId(attachedInstance.RvtDoc, matKey);
            Autodesk.Revit.DB.Element material_ = attachedInstance.RvtDoc.GetElement(materialId);
            if(material_ == null)
            {
              material_ = attachedInstance.RvtDoc.GetElement(attachedInstance.DefProvider.GetDefaultMaterialId(200, "Material"));
            }
            SCAssert.Assert(material_ != null, "Coresponding Revit material to AS one could not be found!");
            if(material_ != null && material_ is Autodesk.Revit.DB.Material)
            {
              material = GetASMaterial(attachedInstance.RvtDoc, material_ as Autodesk.Revit.DB.Material);
            }
          }
          else
          {
            SCAssert.Assert(false, "we are not attached to the cad current database? who asks about material then?");
          }
        }
      }
      return material;
    }

    /// <summary>
    /// Fills the cache once. As soon as it holds an entry, later calls return a copy of its values
    /// without querying Revit again, so materials added to the project afterwards are not picked
    /// up. If nothing converts, the cache stays empty and the next call tries again.
    /// </summary>
    List<Material> LoadAllRevitMaterialsFromCurrentProject()
    {
      if(_materials.Count > 0)
      {
        return _materials.Values.ToList<Material>();
      }
      List<Material> materials = new List<Material>();
      using(Autodesk.AdvanceSteel.DocumentManagement.Document document = DocumentManager.GetCurrentDocument())
      {
        if(document != null)
        {
          Autodesk.AdvanceSteel.CADLink.Database.Database database = document.CurrentCADDatabase;
          SteelAttDocument attachedInstance = SteelModelManager.Instance.GetAttachments(database);
          if(attachedInstance != null && attachedInstance.RvtDoc != null)
          {
            ICollection<ElementId> attIds = attachedInstance.DefProvider.GetAllRevitMaterialIds();
            foreach(ElementId id in attIds)
            {
              Autodesk.Revit.DB.Material material = attachedInstance.RvtDoc.GetElement(id) as Autodesk.Revit.DB.Material;
              if(material != null)
              {
                Material revMaterial = GetASMaterial(attachedInstance.RvtDoc, material);
                if(revMaterial != null)
                {
                  // Keys are unique in the cache; a material whose key is already present is
                  // skipped and the first one is kept.
                  if(!_materials.ContainsKey(revMaterial.Key))
                  {
                    _materials.Add(revMaterial.Key, revMaterial);
                    materials.Add(revMaterial);
                  }
                }
              }
            }
          }
        }
      }
      return materials;
    }

    Material GetASMaterial(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.Material material)
    {
      // A material without a structural asset has no strength or density to read, so it is skipped
      // rather than converted with missing values.
      if(doc == null || material == null || material.StructuralAssetId == ElementId.InvalidElementId)
      {
        return null;
      }
      PropertySetElement el = doc.GetElement(material.StructuralAssetId) as PropertySetElement;
      if(el == null)
      {
        return null;
      }
      StructuralAsset asset = el.GetStructuralAsset();
      if(asset == null)
      {
        return null;
      }
      Material asMat = new Material();
      asMat.Group = (asset.StructuralAssetClass == StructuralAssetClass.Metal) ? 1 : 2;
      // The key uses the external material key stored for this material when one is set, and
      // otherwise the string form of the Revit element id.
      string extMatKey = SteelElementProperties.GetExternalMaterial(doc, material.Id);
      if(string.IsNullOrEmpty(extMatKey))
      {
        asMat.Key = material.Id.ToString();
      }
      else
      {
        asMat.Key = extMatKey;
      }
      asMat.RunName = material.Name;
      // Stresses and the Young modulus come from Revit internal units in N/mm²; only the X
      // component of the Young modulus is used.
      asMat.Fu = UnitUtils.ConvertFromInternalUnits(asset.MinimumTensileStrength, DisplayUnitType.DUT_NEWTONS_PER_SQUARE_MILLIMETER);
      asMat.Fy = UnitUtils.ConvertFromInternalUnits(asset.MinimumYieldStress, DisplayUnitType.DUT_NEWTONS_PER_SQUARE_MILLIMETER);
      asMat.E = UnitUtils.ConvertFromInternalUnits(asset.YoungModulus.X, DisplayUnitType.DUT_NEWTONS_PER_SQUARE_MILLIMETER);
      // Density is read in kg/m³ and scaled by 1e-9 to kg/mm³, so for example 7850 kg/m³ becomes
      // 7.85e-6.
      asMat.weight = UnitUtils.ConvertFromInternalUnits(asset.Density, DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER) * 1e-9;
      asMat.HatchPattern = string.Empty;
      return asMat;
    }

  }
}

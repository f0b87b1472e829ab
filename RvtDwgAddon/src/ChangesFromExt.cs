/*
 * Collects pending changes made through SteelDwgServices to external models, keyed by external
 * model id: item additions, changes and erasures (handle plus Guid) in one map, and element
 * warnings in another. Each model's entry is created the first time something is recorded for it.
 * A Revit Document is mapped to its model id through the attachment that SteelModelManager returns
 * for it. IntegrateAndResetChanges merges a model's pending item changes into the attachment's
 * ModelChanges and then drops that model's entries, so a second call finds nothing left to merge.
 * The Clear methods drop pending state without merging it.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace RvtDwgAddon
{
  ///<summary>
  ///This class stores all changes made by the external class (in managed application) in the external model.
  ///They are integrated into SteelAttDocument.ModelChanges by IntegrateAndResetChanges.
  ///</summary>
  class ChangesFromExt
  {
    /// <summary>
    /// Pending item changes per external model id; entries are removed once merged or cleared.
    /// </summary>
    Dictionary<string, SteelModelChanges> _modelsChanges
      = new Dictionary<string, SteelModelChanges>();

    /// <summary>
    /// Pending warning changes per external model id, removed together with the item changes on
    /// integration and by ClearChanges.
    /// </summary>
    Dictionary<string, Warnings.WarningsChanges> _modelsWarningsChanges
      = new Dictionary<string, Warnings.WarningsChanges>();

    /// <summary>
    /// The setter replaces the whole map, so changes held in the previous dictionary are no longer
    /// seen here.
    /// </summary>
    internal Dictionary<string, SteelModelChanges> ModelsChanges
    {
      get
      {
        return _modelsChanges;
      }
      set
      {
        _modelsChanges = value;
      }
    }
    internal Dictionary<string, Warnings.WarningsChanges> WarningsChanges
    {
      get
      {
        return _modelsWarningsChanges;
      }
      set
      {
        _modelsWarningsChanges = value;
      }
    }

    /// <summary>
    /// Unlike GetWarningsChanges, this stores an empty SteelModelChanges when the id has none, so
    /// the result is never null and can be written to directly.
    /// </summary>
    internal SteelModelChanges GetChanges(string strModelId)
    {
      SteelModelChanges steelModelChanges = null;
      _modelsChanges.TryGetValue(strModelId, out steelModelChanges);
      if (steelModelChanges == null)
      {
        steelModelChanges = new SteelModelChanges();
        _modelsChanges.Add(strModelId, steelModelChanges);
      }
      return steelModelChanges;
    }

    
    /// <summary>
    /// Returns null when no warnings were recorded for the id, and adds no entry.
    /// </summary>
    internal Warnings.WarningsChanges GetWarningsChanges(string strModelId)
    {
      Warnings.WarningsChanges warningsChanges = null;
      _modelsWarningsChanges.TryGetValue(strModelId, out warningsChanges);
      return warningsChanges;
    }
    
    /// <summary>
    /// The assertion checks that the call comes from a SteelDwgServices instance; the model's
    /// change set is created on first use, as in the other recorders below.
    /// </summary>
    internal void AddChangedItem(object caller, string strModelId, string strHandle, Guid itemUid)
    {
      SCAssert.Assert(caller != null &&
        caller is SteelDwgServices, "Revit model extension error: You might be trying to call this method illegally and potentially break work-sharing.");

      SteelModelChanges steelModelChanges = null;
      if (!_modelsChanges.TryGetValue(strModelId, out steelModelChanges))
      {
        steelModelChanges = new SteelModelChanges();
        _modelsChanges.Add(strModelId, steelModelChanges);
      }
      steelModelChanges.AddChangedItem(strHandle, itemUid);
    }
    internal void AddNewItem(object caller, string strModelId, string strHandle, Guid itemUid)
    {
      SCAssert.Assert(caller != null &&
        caller is SteelDwgServices, "Revit model extension error: You might be trying to call this method illegally and potentially break work-sharing or something else.");

      SteelModelChanges steelModelChanges = null;
      if (!_modelsChanges.TryGetValue(strModelId, out steelModelChanges))
      {
        steelModelChanges = new SteelModelChanges();
        _modelsChanges.Add(strModelId, steelModelChanges);
      }
      steelModelChanges.AddNewItem(strHandle, itemUid);
    }
    /// <summary>
    /// Records a whole batch of handle-to-Guid pairs as new items in a single call.
    /// </summary>
    internal void AddNewItems(object caller, string strModelId, Dictionary<string, Guid> items)
    {
      SCAssert.Assert(caller != null &&
        caller is SteelDwgServices, "Revit model extension error: You might be trying to call this method illegally and potentially break work-sharing or something else.");

      SteelModelChanges steelModelChanges = null;
      if (!_modelsChanges.TryGetValue(strModelId, out steelModelChanges))
      {
        steelModelChanges = new SteelModelChanges();
        _modelsChanges.Add(strModelId, steelModelChanges);
      }
      steelModelChanges.AddNewItems(items);
    }
    internal void AddErasedItem(object caller, string strModelId, string strHandle, Guid itemUid)
    {
      SCAssert.Assert(caller != null &&
        caller is SteelDwgServices, "Revit model extension error: You might be trying to call this method illegally and potentially break work-sharing or something else.");

      SteelModelChanges steelModelChanges = null;
      if (!_modelsChanges.TryGetValue(strModelId, out steelModelChanges))
      {
        steelModelChanges = new SteelModelChanges();
        _modelsChanges.Add(strModelId, steelModelChanges);
      }
      steelModelChanges.AddErasedItem(strHandle, itemUid);
    }

    /// <summary>
    /// Creates the model's warning set on first use, then records the element with its failure
    /// definition.
    /// </summary>
    internal void AddWarning(object caller, string strModelId, ElementId id, FailureDefinitionId failure)
    {
      Warnings.WarningsChanges warningsChanges = null;
      if (!_modelsWarningsChanges.TryGetValue(strModelId, out warningsChanges))
      {
        warningsChanges = new Warnings.WarningsChanges();
        _modelsWarningsChanges.Add(strModelId, warningsChanges);
      }
      warningsChanges.AddWarning(id, failure);
    }

    /// <summary>
    /// The model id comes from the document's attachment; with no attachment or id, nothing is
    /// recorded. The warning set is created even when empty, so the removal is registered on it.
    /// </summary>
    internal void RemoveWarnings(object caller, Document doc, ElementId id)
    {
      SteelAttDocument steelAttachment = SteelModelManager.Instance.GetAttachments(doc);
      if (steelAttachment != null && steelAttachment.ExtModelId != null)
      {
        Warnings.WarningsChanges warningsChanges = null;
        if (!_modelsWarningsChanges.TryGetValue(steelAttachment.ExtModelId, out warningsChanges))
        {
          warningsChanges = new Warnings.WarningsChanges();
          _modelsWarningsChanges.Add(steelAttachment.ExtModelId, warningsChanges);
        }
        warningsChanges.RemoveWarnings(doc, id);
      }
    }


    ///<summary>
    ///Integrate current changes to eat.ModelChanges and remove the current
    ///steel model changes.
    ///</summary>
    internal void IntegrateAndResetChanges(SteelAttDocument eat)
    {
      // A null attachment has no model id to look up, so the method asserts and returns without
      // changing anything.
      if (eat == null)
      {
        SCAssert.Assert(false, "The external attachment is null !");
        return;
      }

      if (string.IsNullOrWhiteSpace(eat.ExtModelId))
      {
        SCAssert.Assert(false, "Revit model extension error: bad model id");
        return;
      }
      string extModelId = eat.ExtModelId;
      SteelModelChanges changesFromServices = null;
      // With no pending item changes for the id, nothing is merged and that model's warnings stay
      // in place.
      if (_modelsChanges.TryGetValue(extModelId, out changesFromServices))
      {
        if (eat.ModelChanges == null)
        {
          // The increment is created lazily, so the first integration for a document starts it.
          eat.ModelChanges = new SteelModelChangesIncrement();
        }
        // The merge happens before the removal; removing first would lose the pending changes.
        eat.ModelChanges.AddChanges(changesFromServices);
        //remove changesFromServices from dictionary
        _modelsChanges.Remove(extModelId);

        // clear warnings
        _modelsWarningsChanges.Remove(extModelId);
      }
    }

    /// <summary>
    /// Drops both item and warning changes for the document's model without merging them, if the
    /// document has a model id.
    /// </summary>
    internal void ClearChanges(Document doc)
    {
      SteelAttDocument steelAttachment = SteelModelManager.Instance.GetAttachments(doc);
      if (steelAttachment != null && steelAttachment.ExtModelId != null)
      {
        _modelsChanges.Remove(steelAttachment.ExtModelId);
        _modelsWarningsChanges.Remove(steelAttachment.ExtModelId);
      }
    }
    /// <summary>
    /// Drops only the warnings, leaving pending item changes for a later integration.
    /// </summary>
    internal void ClearWarnings(Document doc)
    {
      SteelAttDocument steelAttachment = SteelModelManager.Instance.GetAttachments(doc);
      if (steelAttachment != null && steelAttachment.ExtModelId != null)
      {
        _modelsWarningsChanges.Remove(steelAttachment.ExtModelId);
      }
    }
    internal void ClearChanges(string strModelId)
    {
      _modelsChanges.Remove(strModelId);
      _modelsWarningsChanges.Remove(strModelId);
    }

    /// <summary>
    /// Returns false when the model has no entry; otherwise the change set itself reports whether
    /// it holds anything.
    /// </summary>
    internal bool AnyChanges(string strModelId)
    {
      bool anyChanges = false;
      SteelModelChanges steelModelChanges = null;
      if (_modelsChanges.TryGetValue(strModelId, out steelModelChanges))
      {
        anyChanges = steelModelChanges.AnyChanges();
      }
      return anyChanges;
    }
  }
}

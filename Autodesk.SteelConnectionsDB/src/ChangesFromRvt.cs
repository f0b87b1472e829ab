/*
 * Collects changes to steel elements that come from Revit, merges repeated edits to the same
 * element, and either runs each change at once inside a fabrication transaction or queues it for a
 * later task. RegisterChange chooses between these paths. Queued changes go through
 * RegisterChangeInternal and MergeChanges, which keep _changes and the index map
 * _mapObjMergeChanges in step, while StoreUITrickTransform builds up a preview transform per
 * element so the view can show the edit before it runs. GetTask copies the queue into a new task
 * with a fresh Id; BuildTaskData, BinaryData, Execute or ExecuteSync then compute that task's
 * regeneration closure, serialize it and apply every change. ClearChanges resets the per-batch
 * state, and Dispose releases the transforms, parameter values and changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.IO;

using Autodesk.Revit.DB;

using Autodesk.SteelConnectionsDB.Tasks;
using Autodesk.SteelConnectionsDB.Utils;
using Autodesk.SteelConnectionsDB.Worksharing;

using Autodesk.SteelConnectionsDB.FamilyProfile;

using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Autodesk.AdvanceSteel.Modelling;

using SymeviaCustomDevelopment;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.Revit.DB.Structure;

using Autodesk.Revit.DB.Steel;
using Autodesk.SteelConnections.ASRvtGeomConversions;
using System.Transactions;

using Autodesk.AdvanceSteel.Connection.JointDesign;

namespace Autodesk.SteelConnectionsDB
{
  /// <summary>
  /// Task that holds queued Revit changes; Id, Closure, Support, DefaultSteelMaterial and the base
  /// Execute used below come from ASTaskBase.
  /// </summary>
  internal class ChangesFromRvt : ASTaskBase
  {
    /// <summary>
    /// Queued changes in registration order. MergeChanges may replace or compose entries in place,
    /// and deletions are always appended.
    /// </summary>
    List<ChangeInfo_BasicChange> _changes = new List<ChangeInfo_BasicChange>();

    /// <summary>
    /// Maps the first target uid of a change to the indices in _changes that later changes to the
    /// same element may merge into. The values are list positions, so this map must be cleared and
    /// rebuilt together with _changes; deletions are never recorded here.
    /// </summary>
    Dictionary<Guid, List<int>> _mapObjMergeChanges = new Dictionary<Guid, List<int>>();

    private Document _doc;

    // a flag that we use when we run an analysis task immediatly after registering the analysis request, 
    // during resolve steel connection
    // both tasks should happen in the same transaction, if the user asks for a "compute" during a jointdlg modif
    // we also use the flag during dragging, to avoid "recalculating" the model geometry for the moment
    // it will have to be figured out at the end of the dragging, to preserve what was changed during the transaction
    internal static bool ApplyUITrickTransform = true;
    /// <summary>
    /// Set from the propagation flag in Execute and ExecuteSync, and true only when changes are not
    /// propagated. It is passed to TransformByImpl for every transform change.
    /// </summary>
    private bool AllowJointTransform { get; set; }

    /// <summary>
    /// Pairs an element's accumulated preview transform with its Revit element id. The id is filled
    /// when the entry is created or updated by a transform or beam-update change.
    /// </summary>
    internal class TrickTransforms
    {
      public ElementId _rvtId;
      public Transform _transform;
    }

    /// <summary>
    /// Per Advance Steel uid, the transform composed from all queued transform and beam-update
    /// changes. It is re-cached or reverted as a whole.
    /// </summary>
    private Dictionary<Guid, TrickTransforms> _uiTrickTransforms = new Dictionary<Guid, TrickTransforms>();
    /// <summary>
    /// Per element uid, a map from the parameter id's integer value to the value set by
    /// StoreUiTrickParamValue. An entry is removed once the real property change runs.
    /// </summary>
    private Dictionary<Guid, Dictionary<int, ParameterValue>> _uiTrickParamValues = new Dictionary<Guid, Dictionary<int, ParameterValue>>();

    /// <summary>
    /// Revit ids of the main elements whose closure is being calculated; StoreCalculatingRvtIds
    /// replaces the whole set.
    /// </summary>
    HashSet<ElementId> _calculatingIds = new HashSet<ElementId>();

    internal List<ChangeInfo_BasicChange> Changes { get { return _changes; } }
    public override Document Doc { get { return _doc; } }

    /// <summary>
    /// Pairs of Advance Steel uid and Revit id for the closure, filled by BuildTaskData or by the
    /// BinaryData setter. Only uids that have a valid Revit id are kept.
    /// </summary>
    Dictionary<Guid, ElementId> _assoc;
    internal Dictionary<Guid, ElementId> RvtExtAssoc { get { return _assoc; } }

    internal static IJointUINotifications CodeCheckUI = null;

    public override byte[] BinaryData
    {
      get
      {
        // The starting capacity is only an estimate, and the stream grows past it if the data is
        // larger. With two changes, a 100-byte closure and three associations it is 20 + 100 + 8 +
        // 104 + 64 = 296 bytes.
        int capacity = 20 + 50 * _changes.Count + 8;
        if (Closure != null)
        {
          capacity += 4 + Closure.Length;
        }
        if (_assoc != null)
        {
          capacity += 4 + 20 * _assoc.Count;
        }

        MemoryStream ms = new MemoryStream(capacity);
        // Layout, which the setter reads back in the same order: the 16-byte Id and the change
        // count; each change as a 4-byte type code followed by its own payload; the closure length
        // and bytes; the material name's byte length and UTF-16 bytes; the material id; the
        // association count; then pairs of a 16-byte uid and a 4-byte Revit id.
        ms.Write(Id.ToByteArray(), 0, 16);
        ms.Write(BitConverter.GetBytes(_changes.Count), 0, 4);

        foreach (ChangeInfo_BasicChange ci in _changes)
        {
          // The type code comes before the payload so the setter can create the matching
          // ChangeInfo subclass through ChangeInfoFactory before reading it.
          ms.Write(BitConverter.GetBytes((int)ci.ChangeType), 0, 4);
          ci.SaveTo(ms);
        }

        int closureLength = 0;
        if (Closure != null)
        {
          closureLength = Closure.Length;
        }
        // A length of zero is written when there is no closure, so the reader always finds the
        // length field.
        ms.Write(BitConverter.GetBytes(closureLength), 0, 4);
        if (Closure != null)
        {
          ms.Write(Closure, 0, closureLength);
        }

        // The length written is in bytes, not characters, which matches the byte count the setter
        // passes to Encoding.Unicode.GetString.
        byte[] materialBytes = Encoding.Unicode.GetBytes(DefaultSteelMaterial);
        ms.Write(BitConverter.GetBytes(materialBytes.Length), 0, 4);
        ms.Write(materialBytes, 0, materialBytes.Length);
        ms.Write(BitConverter.GetBytes(DefaultSteelMaterialId.IntegerValue), 0, 4);

        int assocCount = 0;
        if (_assoc != null)
        {
          assocCount = _assoc.Count;
        }
        ms.Write(BitConverter.GetBytes(assocCount), 0, 4);
        if (_assoc != null)
        {
          foreach (var kvp in _assoc)
          {
            ms.Write(kvp.Key.ToByteArray(), 0, 16);
            ms.Write(BitConverter.GetBytes(kvp.Value.IntegerValue), 0, 4);
          }
        }

        return ms.GetBuffer();
      }
      set
      {
        // A null value leaves the task unchanged.
        if (value != null)
        {
          // Each step advances pos by the bytes it read. pos is passed to SetFrom by reference, so
          // the offset after each change's payload carries into the next read.
          int pos = 0;
          byte[] idBytes = new byte[16];
          Array.Copy(value, pos, idBytes, 0, 16);
          pos += 16;
          Id = new Guid(idBytes);

          int changeCount = BitConverter.ToInt32(value, pos);
          pos += 4;
          _changes = new List<ChangeInfo_BasicChange>();
          for (int i = 0; i < changeCount; i++)
          {
            SteelElementChangeType changeType = (SteelElementChangeType)BitConverter.ToInt32(value, pos);
            pos += 4;
            ChangeInfo_BasicChange ci = ChangeInfoFactory.Create(changeType);
            ci.SetFrom(value, ref pos);
            // Replaying through RegisterChangeInternal rebuilds the merge entries for the new
            // list, rather than only filling _changes.
            RegisterChangeInternal(ci);
          }

          int closureLength = BitConverter.ToInt32(value, pos);
          pos += 4;
          // A zero length leaves Closure as it was; in the same way, _assoc is left as it was when
          // the association count is zero.
          if (0 < closureLength)
          {
            byte[] closure = new byte[closureLength];
            Buffer.BlockCopy(value, pos, closure, 0, closureLength);
            pos += closureLength;
            Closure = closure;
          }

          int materialLength = BitConverter.ToInt32(value, pos);
          pos += 4;
          DefaultSteelMaterial = Encoding.Unicode.GetString(value, pos, materialLength);
          pos += materialLength;
          DefaultSteelMaterialId = new ElementId(BitConverter.ToInt32(value, pos));
          pos += 4;

          int assocCount = BitConverter.ToInt32(value, pos);
          pos += 4;
          if (0 < assocCount)
          {
            _assoc = new Dictionary<Guid, ElementId>();
            for (int i = 0; i < assocCount; i++)
            {
              byte[] uidBytes = new byte[16];
              Array.Copy(value, pos, uidBytes, 0, 16);
              pos += 16;
              Guid uid = new Guid(uidBytes);
              int rvtId = BitConverter.ToInt32(value, pos);
              pos += 4;
              _assoc.Add(uid, new ElementId(rvtId));
            }
          }
        }
      }
    }

    public override string Description
    {
      get
      {
        string description;
        if (_changes.Count > 0)
        {
          // The batch counts as mixed when any change has a different runtime type from the first
          // one. Two ChangeInfo_Transform entries give the first change's description; a transform
          // plus a property change gives the mixed-changes text.
          bool mixed = false;
          Type firstType = _changes.First().GetType();
          foreach (ChangeInfo_BasicChange ci in _changes)
          {
            if (!mixed && ci.GetType() != firstType)
            {
              mixed = true;
            }
          }

          if (mixed)
          {
            description = String.Format(Properties.Resources.ChangeInfo_MixedChanges);
          }
          else
          {
            description = _changes.First().Description;
          }
        }
        else
        {
          description = Properties.Resources.ChangeInfo_NoChanges;
        }
        return description;
      }
    }

    public override string AdditionalInfo
    {
      get
      {
        string info = "";
        if (_changes.Count > 0)
        {
          // Target counts are summed per change, so an element targeted by two changes is counted
          // twice. Changes with three targets and one target give 4.
          int elementCount = 0;
          foreach (ChangeInfo_BasicChange ci in _changes)
          {
            elementCount += ci.TargetSteelElementIds.Count;
          }
          info = String.Format(Properties.Resources.ChangeInfo_NumberOfElements, elementCount);
        }
        return info;
      }
    }

    #region Constructors
    /// <summary>
    /// Starts with an empty queue bound to the document; _assoc stays null until BuildTaskData or
    /// the BinaryData setter fills it.
    /// </summary>
    internal ChangesFromRvt(Document doc)
    {
      _doc = doc;
    }

    /// <summary>
    /// Copies the containers but not their contents: the change objects, TrickTransforms entries
    /// and inner parameter dictionaries are shared with other. _assoc is not copied. Clearing the
    /// source's collections afterwards leaves this copy's lists as they were.
    /// </summary>
    internal ChangesFromRvt(ChangesFromRvt other)
    {
      _changes = new List<ChangeInfo_BasicChange>(other._changes);
      _mapObjMergeChanges = new Dictionary<Guid, List<int>>(other._mapObjMergeChanges);
      _doc = other._doc;

      _uiTrickTransforms = new Dictionary<Guid, TrickTransforms>(other._uiTrickTransforms);
      _uiTrickParamValues = new Dictionary<Guid, Dictionary<int, ParameterValue>>(other._uiTrickParamValues);

      _calculatingIds = new HashSet<ElementId>(other._calculatingIds);
    }
    #endregion

    /// <summary>
    /// When no preview transform is stored for the uid, this returns false with the identity
    /// transform, so callers can apply trf either way.
    /// </summary>
    internal bool HasUiTrickTransform(Guid asUid, out Transform trf)
    {
      bool hasTrick = false;
      trf = Transform.Identity;

      TrickTransforms trickInfo;
      if (_uiTrickTransforms.TryGetValue(asUid, out trickInfo))
      {
        hasTrick = true;
        trf = trickInfo._transform;
      }

      return hasTrick;
    }

    internal bool HasAnyUiTrickTransform()
    {
      return _uiTrickTransforms.Count > 0;
    }

    /// <summary>
    /// The lookup uses the parameter id's integer value, the same key StoreUiTrickParamValue uses.
    /// pv stays null when the element or the parameter has no stored value.
    /// </summary>
    internal bool HasUiTrickParamValue(Guid asUid, ElementId paramId, out ParameterValue pv)
    {
      pv = null;

      Dictionary<int, ParameterValue> pdic = null;
      if (_uiTrickParamValues.TryGetValue(asUid, out pdic) && pdic != null)
      {
        if (pdic.TryGetValue(paramId.IntegerValue, out pv))
        {
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Reads the transform from the attachment document, not from this instance. The Revit steel
    /// model manager is asked to cache it for the element only when one is returned.
    /// </summary>
    internal void SetCacheTrickTransform(SteelAttDocument sad, Guid uid)
    {
      if (sad != null)
      {
        Transform t=null;
        sad.HasUiTrickTransform(uid, out t);

        if (t != null)
        {
          Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestCacheTransform(sad.RvtDoc, uid, t);
        }
      }
    }

    /// <summary>
    /// Re-sends the cached preview transform for each element this instance holds a trick for.
    /// Nothing happens when there are no attachments or no Revit link.
    /// </summary>
    internal void ReApplyCacheTricks()
    {
      SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(_doc);
      if (sad != null)
      {
        RvtExtLink rl = sad.RevitLink;
        if (rl != null)
        {
          foreach (var kvp in _uiTrickTransforms)
          {
            SetCacheTrickTransform(sad, kvp.Key);
          }
        }
      }
    }

    /// <summary>
    /// For each element with a trick here, removes this instance's share from the document's
    /// current transform: the cached result is inverse(stored) times current. With a stored move of
    /// +10 along X and a current move of +15, the cached result is +5.
    /// </summary>
    internal void RevertCacheTricks()
    {
      SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(_doc);
      if (sad != null)
      {
        RvtExtLink rl = sad.RevitLink;
        if (rl != null)
        {
          foreach (var kvp in _uiTrickTransforms)
          {
            ElementId rvtId = rl.GetRevitId(kvp.Key);

            Transform t;
            if (sad.HasUiTrickTransform(kvp.Key, out t))
            {
              Transform tNew = kvp.Value._transform.Inverse.Multiply(t);
              Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestCacheTransform(sad.RvtDoc, kvp.Key, tNew);
            }
            else
            {
              // We should not get here. 
              // "Apply" is done when we have a UiTrickTransform
              // "Revert" is done on the same elements (kvp in _uiTrickTransforms)
              SCAssert.Assert(false, "We are reversing non-existent cache");
            }
          }
        }
      }
    }

    // May be used as a trick for smoother UI, before actually modifying things
    private void StoreUITrickTransform(ChangeInfo_BasicChange newChange)
    {
      // When the static flag is off, no preview transform is recorded and nothing is cached.
      if (!ApplyUITrickTransform)
        return;

      SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(_doc);
      if (sad != null)
      {
        foreach (Guid asUid in newChange.TargetSteelElementIds)
        {
          bool requestCache = false;
          RvtExtLink rsl = sad.RevitLink;
          if (rsl != null)
          {
            ElementId rvtId = rsl.GetRevitId(asUid);

            {
              Transform curTrf = null;
              TrickTransforms trickTransform;
              // An existing entry is updated in place. Otherwise a new entry is created, and only
              // the transform and beam-update branches add it to the map.
              if (_uiTrickTransforms.TryGetValue(asUid, out trickTransform))
              {
                curTrf = trickTransform._transform;
              }
              else
              {
                trickTransform = new TrickTransforms();
              }

              if (newChange.ChangeType == SteelElementChangeType.kTransformBy)
              {
                if (newChange is ChangeInfo_Transform cit)
                {
                  // Outside dragging, the new transform is composed after the accumulated one, so
                  // moves of +2 and then +3 along X add up to +5. While dragging, the latest
                  // transform replaces the entry.
                  if (curTrf != null)
                  {
                    if (SteelModelSyncState.Instance(_doc).DuringDragging)
                    {
                      trickTransform._transform = cit.Transform;
                    }
                    else
                    {
                      trickTransform._transform = cit.Transform.Multiply(curTrf);
                    }
                  }
                  else
                  {
                    trickTransform._rvtId = rvtId;
                    // The first entry keeps its own Transform copy instead of the change's
                    // instance.
                    trickTransform._transform = new Transform(cit.Transform);
                  }

                  _uiTrickTransforms[asUid] = trickTransform;
                  requestCache = true;
                }
              }
              else if (newChange.ChangeType == SteelElementChangeType.kUpdateBeam)
              {
                // The beam-update branch needs a valid Revit id, an element whose object data is
                // BeamData and an existing Advance Steel beam. Each missing piece raises an
                // assertion and leaves the trick as it was.
                if (ElementId.InvalidElementId != rvtId)
                {
                  Element e = _doc.GetElement(rvtId);
                  if (null != e)
                  {
                    using (var rod = e.GetObjectData(_doc))
                    {
                      if (rod != null && rod is BeamData)
                      {
                        // Get current CS
                        Transform trfAsObject = null;
                        // The Advance Steel beam's coordinate system is read inside a read-only
                        // fabrication transaction and converted to a Revit transform.
                        using (new FabricationReadOnlyTransaction(_doc))
                        {
                          FilerObject aso = SteelModelManager.Instance.GetASObject(_doc, asUid);
                          if (aso != null && (aso is Beam))
                          {
                            Beam asBeam = aso as Beam;

                            Vector3d vDir1, vDir2, vDir3;
                            Point3d ptOrg;
                            Matrix3d m = asBeam.CS;
                            m.GetCoordSystem(out ptOrg, out vDir1, out vDir2, out vDir3);

                            trfAsObject = m.ToTransform();
                          }
                          else
                          {
                            SCAssert.Assert(false, "Asking to update beam that does not exist");
                          }
                        }

                        if (trfAsObject != null)
                        {
                          // Compute normal
                          Vector3d vStart = new Vector3d();
                          Vector3d vdAxis = new Vector3d();
                          Point3d ptOrg = new Point3d();

                          // We get default values, but if we don't have an axis stored, they might be reversed
                          BeamData bd = rod as BeamData;

                          // The new frame is rebuilt from the Revit beam data: X runs along start
                          // minus end, Z along the normal, Y is Z cross X, and the origin is the
                          // start point converted to feet.
                          Vector3d dbN = bd.Normal.Normalize();

                          Vector3d dbBasisX = trfAsObject.BasisX.ToVector();
                          Vector3d dbBasisZ = trfAsObject.BasisZ.ToVector();

                          // When the normal or the axis matches the current Advance Steel axis
                          // within tolerance, the exact axis is reused, so small numeric
                          // differences do not turn into a rotation.
                          if (dbN.IsEqualTo(dbBasisZ))
                          {
                            dbN = dbBasisZ;
                          }

                          vdAxis = (bd.StartPoint - bd.EndPoint).Normalize();
                          if (vdAxis.IsEqualTo(dbBasisX))
                          {
                            vdAxis = dbBasisX;
                          }

                          // we are using the start point and not the pos+offset since those are in the other coordinate system
                          ptOrg = bd.StartPoint;

                          vStart = dbN.CrossProduct(vdAxis);

                          Transform trf = new Transform();
                          trf.BasisX = vdAxis.ToXYZ();
                          trf.BasisY = vStart.ToXYZ();
                          trf.BasisZ = dbN.ToXYZ();
                          trf.Origin = ptOrg.ToXYZ().ScaleToFeet();

                          // Setup undo trick
                          // Note - we choose not to reset rotation if input is orthogonal
                          // since the intent is to reset position - avoiding abusw
                          // of the rotation parameter. In this case, I believe it should not hurt
                          // since undo trick is applied on temporary objects (digisym based)
                          // If AS changes the backup rotation transform approach, diging digisym data
                          // we will not be affected as long as AS updates details correctly from
                          // beam update method. no longer than causing a dirty flag
                          Transform undoTransform = trf.Multiply(trfAsObject.Inverse);

                          Transform trf2 = null;
                          // Any preview transform the document already applies is divided out. The
                          // result is then composed with the transform this instance already
                          // stores for the uid, if there is one.
                          sad.HasUiTrickTransform(asUid, out trf2);
                          if (trf2 != null)
                          {
                            undoTransform = undoTransform.Multiply(trf2.Inverse);
                          }

                          trickTransform._rvtId = rvtId;
                          if (_uiTrickTransforms.ContainsKey(asUid))
                          {
                            var newTr = undoTransform.Multiply(_uiTrickTransforms[asUid]._transform);
                            trickTransform._transform = newTr;
                          }
                          else
                          {
                            trickTransform._transform = undoTransform;
                          }

                          _uiTrickTransforms[asUid] = trickTransform;
                          requestCache = true;
                        }
                        else
                        {
                          SCAssert.Assert(false, "Failed to get beam original CS");
                        }
                      }
                    }
                  }
                  else
                  {
                    SCAssert.Assert(false, "Revit element should not be null!");
                  }
                }
                else
                {
                  SCAssert.Assert(false, "Revit element id should be valid");
                }
              }
              else if (newChange.ChangeType == SteelElementChangeType.kDelete)
              {
                // A deletion drops the preview entries of all its target elements and requests no
                // cache update.
                if(_uiTrickTransforms.Count> 0)
                {
                  foreach (var asUid2 in newChange.TargetSteelElementIds)
                  {
                    _uiTrickTransforms.Remove(asUid2);
                  }
                }
              }
              // A cache update is requested only when an entry was added or updated above.
              if (requestCache)
              {
                SetCacheTrickTransform(sad, asUid);
              }
            }
          } // if rsl != null
        } // foreach
      } // if sad != null
    }

    /// <summary>
    /// Values are keyed by element uid and parameter id integer value; a second value for the same
    /// pair replaces the first.
    /// </summary>
    internal void StoreUiTrickParamValue(Guid asUid, ElementId paramId, ParameterValue newValue)
    {
      if (_uiTrickParamValues.ContainsKey(asUid))
      {
        _uiTrickParamValues[asUid][paramId.IntegerValue] = newValue.Copy();
      }
      else
      {
        _uiTrickParamValues.Add(asUid, new Dictionary<int, ParameterValue>());
        _uiTrickParamValues[asUid][paramId.IntegerValue] = newValue.Copy();
      }
    }

    private void RemoveUiTrickParamValue(Guid asUid, ElementId paramId)
    {
      if (_uiTrickParamValues.ContainsKey(asUid) && _uiTrickParamValues[asUid].ContainsKey(paramId.IntegerValue))
      {
        _uiTrickParamValues[asUid].Remove(paramId.IntegerValue);
      }
    }

    /// <summary>
    /// The change runs at once when the sync state forces it, idle processing is blocked, there is
    /// no UI proxy, or the change is a joint design type; otherwise it is queued with its preview
    /// transform. The method returns false only on the path that executes the change. Queuing, the
    /// in-progress warning and the dropped case all return true.
    /// </summary>
    internal bool RegisterChange(ChangeInfo_BasicChange newChange)
    {
      bool executed = true;

      bool executeChangesNow = false;
      SteelModelSyncState ms = SteelModelSyncState.GetState(_doc);
      if (ms != null)
      {
        executeChangesNow = ms.ForceSyncExecution;
      }
      executeChangesNow = executeChangesNow || SteelConnectionUtil.IsIdleBlocked(_doc) || (SteelModelManager.Instance.UIProxy == null);
      executeChangesNow = executeChangesNow || (SteelElementChangeType.kJointDesignModuleCheck == newChange.ChangeType) || (SteelElementChangeType.kJointDesignModulePresize == newChange.ChangeType)
                                    || (SteelElementChangeType.kJointDesignEffortsChanged == newChange.ChangeType)
                                    || (SteelElementChangeType.kJointDesignModuleChanged == newChange.ChangeType)
                                    || (SteelElementChangeType.kJointDesignModuleUseDetailedTorsorsChanged == newChange.ChangeType)
                                    || (SteelElementChangeType.kJointDesignParameterChanged == newChange.ChangeType);

      if (executeChangesNow)
      {
        // While another task is in progress, the change is neither executed nor queued; only a
        // warning is shown, through the UI proxy if one exists.
        if (!SteelModelUtilities.IsAnyTaskInProgress(_doc, true))
        {
          executed = false;
          // change is explicit, so it should want to save the current transformations of the model for the undo
          bool bTrickTransforms = true;
          if (SteelElementChangeType.kDelete == newChange.ChangeType) // but if it's a deletion skip it
          {
            bTrickTransforms = false;
          }

          // An open write transaction is reused, so the change is recorded with the caller's
          // edits. Otherwise a dedicated fabrication transaction is opened and committed.
          if (FabricationOnlyTransaction.IsWriteTransactionStarted(_doc))
          {
            ExecuteChange(newChange);
          }
          else
          {
            using (FabricationOnlyTransaction tr = new FabricationOnlyTransaction(_doc, false, bTrickTransforms, true))
            {
              ExecuteChange(newChange);
              tr.Commit();
            }
          }
        }
        else
        {
          SteelModelManager.Instance.UIProxy?.DisplayWarning(Properties.Resources.RvtExtWarning_TaskInProgressTitle,
                                                         Properties.Resources.RvtExtWarning_TaskInProgressMsg,
                                                         Properties.Resources.RvtExtWarning_TaskInProgressAddInfo);
        }
      }
      else
      {
        // When Revit reactors are disabled, the change is dropped without being queued.
        if (!SteelModelSyncState.Instance(_doc).DisableRvtReactors)
        {
          RegisterChangeInternal(newChange);
          StoreUITrickTransform(newChange);
        }
      }

      return executed;
    }

    /// <summary>
    /// Deletions are appended without merging or indexing. Other changes are keyed by their first
    /// target uid, which is Guid.Empty when there are none. Each one merges into the first earlier
    /// entry for that element that accepts it; otherwise it is appended and its index recorded.
    /// Example: a transform on A sits at index 0. A property change on A fails to merge, goes to
    /// index 1, and the map holds A → [0, 1]. A second transform on A then merges into index 0.
    /// </summary>
    private void RegisterChangeInternal(ChangeInfo_BasicChange newChange)
    {
      bool handled = true;

      if (newChange.ChangeType == SteelElementChangeType.kDelete)
      {
        handled = false;
      }
      else
      {
        handled = false;
        List<int> posList = new List<int>();
        if (_mapObjMergeChanges.TryGetValue(newChange.TargetSteelElementIds.FirstOrDefault(), out posList))
        {
          foreach (var pos in posList)
          {
            if (MergeChanges(pos, newChange))
            {
              handled = true;
              break;
            }
          }
          if (!handled)
          {
            // The index is taken before the Add below appends the change, so it equals the new
            // entry's position.
            _mapObjMergeChanges[newChange.TargetSteelElementIds.FirstOrDefault()].Add(_changes.Count);
          }
        }
        else
        {
          _mapObjMergeChanges.Add(newChange.TargetSteelElementIds.FirstOrDefault(), new List<int>() { _changes.Count });
        }

      }

      if (!handled)
      {
        _changes.Add(newChange);
      }
    }

    /// <summary>
    /// An entry only merges with a change of the same type. Most types replace the older entry with
    /// the newer one, property changes do so only for the same parameter, and transforms compose.
    /// An out-of-range pos or an unlisted type asserts and returns false; kDelete never gets here
    /// from RegisterChangeInternal.
    /// </summary>
    internal bool MergeChanges(int pos, ChangeInfo_BasicChange newChange)
    {
      bool bMerged = false;
      if (pos < 0 || pos >= _changes.Count)
      {
        SCAssert.Assert(false, "Cannot merge change to an invalid entry !");
        return false;
      }
      switch (newChange.ChangeType)
      {
        case SteelElementChangeType.kJointDesignModuleCheck:
        case SteelElementChangeType.kJointDesignModulePresize:
        case SteelElementChangeType.kJointDesignModuleUseDetailedTorsorsChanged:
        case SteelElementChangeType.kJointDesignModuleChanged:
        case SteelElementChangeType.kJointDesignParameterChanged:
        case SteelElementChangeType.kJointDesignEffortsChanged:
        case SteelElementChangeType.kCreateJoint:
        case SteelElementChangeType.kCreateCustomJoint:

        case SteelElementChangeType.kJointTypeOrInputChanged:
        case SteelElementChangeType.kCustomJointTypeOrInputChanged:
          if (_changes[pos].ChangeType == newChange.ChangeType)
          {
            _changes[pos] = newChange;
            bMerged = true;
          }
          break;

        case SteelElementChangeType.kUpdateBeam:
          if (_changes[pos].ChangeType == newChange.ChangeType)
          {
            _changes[pos] = newChange;
            bMerged = true;
          }
          break;

        case SteelElementChangeType.kPropChanged:
          if (_changes[pos].ChangeType == newChange.ChangeType)
          {
            if ((_changes[pos] as ChangeInfo_PropertyChange).ParameterId == (newChange as ChangeInfo_PropertyChange).ParameterId)
            {
              _changes[pos] = newChange;
              bMerged = true;
            }
          }
          break;

        case SteelElementChangeType.kTransformBy:
          if (_changes[pos].ChangeType == newChange.ChangeType)
          {
            // Outside dragging, the stored transform becomes new times old, which applies the new
            // transform after the earlier one. While dragging, the newer change replaces the
            // entry.
            bMerged = true;
            // TRICK, avoids logging all these changes in one transaction
            if (SteelModelSyncState.Instance(_doc).DuringDragging)
            {
              _changes[pos] = newChange;
            }
            else
            {
              (_changes[pos] as ChangeInfo_Transform).Transform = (newChange as ChangeInfo_Transform).Transform.Multiply((_changes[pos] as ChangeInfo_Transform).Transform);
            }
          }
          break;

        case SteelElementChangeType.kSetUserPointPosition:
          if (_changes[pos].ChangeType == newChange.ChangeType)
          {
            // could try to do some investigation, like merge the same point/line with different coordinats
            // may not be able to do other than in the case of same coodinates/line/ids
            bMerged = true;
            _changes[pos] = newChange;
          }
          break;

        case SteelElementChangeType.kJointDlgChange:
          if (_changes[pos].ChangeType == newChange.ChangeType)
          {
            _changes[pos] = newChange;
            bMerged = true;
          }
          break;

        default:
          SCAssert.Assert(false, "Unimplemented change type merging");
          break;
      }

      return bMerged;
    }

    /// <summary>
    /// Sends one change to its implementation. Only the property path sets failureId, and a failure
    /// reported there is posted as a warning on the first target element.
    /// </summary>
    private bool ExecuteChange(ChangeInfo_BasicChange ci)
    {
      bool hasChanged = false;
      Autodesk.Revit.DB.FailureDefinitionId failureId = null;

      Guid targetElement = ci.TargetSteelElementIds.FirstOrDefault();

      switch (ci.ChangeType)
      {
        case SteelElementChangeType.kTransformBy:
          foreach (var elemId in ci.TargetSteelElementIds)
          {
            // Every target element gets the same transform. AllowJointTransform is set by
            // whichever Execute method runs the batch.
            hasChanged = ChangesFromRvtImpl.TransformByImpl(_doc, elemId, (ci as ChangeInfo_Transform).Transform, AllowJointTransform);
          }
          break;

        case SteelElementChangeType.kSetUserPointPosition:
          {
            ci.Execute(_doc);
          }
          break;

        case SteelElementChangeType.kUpdateBeam:
          {
            hasChanged = ci.Execute(_doc);
          }
          break;

        case SteelElementChangeType.kPropChanged:
          {
            ChangeInfo_PropertyChange cpi = ci as ChangeInfo_PropertyChange;
            if (cpi != null)
            {
              hasChanged = ChangesFromRvtImpl.SetParameterValueImpl(_doc, targetElement, cpi.ParameterId, cpi.ParameterValue, out failureId);

              // Once the real parameter value is applied, the cached UI value for that element and
              // parameter is removed.
              RemoveUiTrickParamValue(targetElement, cpi.ParameterId);
            }
          }
          break;

        case SteelElementChangeType.kJointDlgChange:
        case SteelElementChangeType.kDelete:
        case SteelElementChangeType.kJointDesignModuleCheck:
        case SteelElementChangeType.kJointDesignModulePresize:
        case SteelElementChangeType.kJointDesignModuleUseDetailedTorsorsChanged:
        case SteelElementChangeType.kJointDesignModuleChanged:
        case SteelElementChangeType.kJointDesignParameterChanged:
        case SteelElementChangeType.kJointDesignEffortsChanged:
        case SteelElementChangeType.kCreateJoint:
        case SteelElementChangeType.kCreateCustomJoint:

        case SteelElementChangeType.kJointTypeOrInputChanged:
        case SteelElementChangeType.kCustomJointTypeOrInputChanged:
        {
          hasChanged = ci.Execute(_doc);
        }
        break;

        default:
          SCAssert.Assert(false, "Unhandled Rvt change case - unknown change type");
          break;
      }

      if (failureId != null)
      {
        RvtExtWarnings.PostWarning(_doc, targetElement, failureId);
      }

      return hasChanged;
    }

    /// <summary>
    /// Routes the change to the ChangesFromRvt held by the document's attachments, so the usual
    /// choice between running it now and queuing it applies. Without attachments the change is
    /// ignored.
    /// </summary>
    internal static void RegisterOrApplyJointDlgChange(Document doc, ChangeInfo_BasicChange ci)
    {
      SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(doc);
      if (sad != null)
      {
        sad.RevitChanges.RegisterChange(ci);
      }
    }

    /// <summary>
    /// The merge index map is cleared together with the change list because its indices point into
    /// that list. _assoc is left as it is.
    /// </summary>
    internal void ClearChanges()
    {
      _changes.Clear();
      _mapObjMergeChanges.Clear();
      _uiTrickTransforms.Clear();
      _uiTrickParamValues.Clear();
      _calculatingIds.Clear();
    }

    internal bool Any()
    {
      return _changes.Any();
    }

    /// <summary>
    /// Returns null when nothing is queued. Otherwise it returns a copy of the current queue with a
    /// new Id, which the caller runs while this instance can be cleared for the next batch.
    /// </summary>
    internal IASTask GetTask()
    {
      IASTask t = null;

      if(Any())
      {
        t = new ChangesFromRvt(this);
        t.Id = Guid.NewGuid();
      }

      return t;
    }

    /// <summary>
    /// A mirror transform forces propagation. When a write transaction is open, the changes and the
    /// base task run inside it; otherwise they run in a new fabrication transaction that is
    /// committed afterwards. Only the base Execute result is returned, not the results of
    /// individual changes.
    /// </summary>
    public override bool ExecuteSync(bool bPropagateChanges)
    {
      bool retCode = true;

      if (!bPropagateChanges && HasMirrorTransformChange)
      {
        bPropagateChanges = true;
      }

      AllowJointTransform = !bPropagateChanges;

      if (_doc != null)
      {
        if (FabricationOnlyTransaction.IsWriteTransactionStarted(_doc))
        {
          // execute changes in the command
          foreach (ChangeInfo_BasicChange ci in _changes)
          {
            ExecuteChange(ci);
          }

          retCode = base.Execute(bPropagateChanges) && retCode;
        }
        else
        { // the UI doesn't communicate the transaction*, it just sends tasks
          // it's passed as NULL in the constructor of the fab transaction here, and will be started by the
          // transaction manager and committed afterwards with the resulting generated changes

          //* actually it's start the addin that starts the transaction, for ordering purposes we wanted that
          // there wasn't any additional transactions being recorded during the task execution during the
          // undo/redo process

          using (FabricationOnlyTransaction t = new FabricationOnlyTransaction(_doc, false, true, bPropagateChanges))
          {
            // execute changes in the command
            foreach (ChangeInfo_BasicChange ci in _changes)
            {
              ExecuteChange(ci);
            }

            retCode = base.Execute(bPropagateChanges) && retCode;

            t.Commit();
          }
        }
      }

      return retCode;
    }

    /// <summary>
    /// Unlike ExecuteSync, this runs the base Execute after the transaction is committed, and the
    /// transaction is built with this task. The out-of-process branch only asserts and skips the
    /// changes.
    /// </summary>
    public override bool Execute(bool bPropagateChanges)
    {
      bool retCode = true;

      if (SteelDwgSettingsManager.Instance.UsingOutOfProcessMechanismForDelayedCalculation)
      {
        SCAssert.Assert(false, "We should not get here anymore!");
      }
      else
      {
        // force changes to be propagated if the change is a material mirror!!
        if (!bPropagateChanges && HasMirrorTransformChange)
        {
          bPropagateChanges = true;
        }

        AllowJointTransform = !bPropagateChanges;
        using (FabricationOnlyTransaction t = new FabricationOnlyTransaction(_doc, this, bPropagateChanges))
        {
          // execute changes in the command
          foreach (ChangeInfo_BasicChange ci in _changes)
          {
            ExecuteChange(ci);
          }

          t.Commit();
        }
      }
      retCode = base.Execute(bPropagateChanges) && retCode;

      return retCode;
    }

    public override ISet<Guid> GetAffectedByUITrickElementIds()
    {
      return _uiTrickTransforms.Keys.ToHashSet();
    }

    /// <summary>
    /// At most eleven change types are listed, and " and others" is appended as soon as the
    /// eleventh is written.
    /// </summary>
    public override string GetInfo()
    {
      string s = base.GetInfo();
      if (s == null)
      {
        s = "";
      }
      s = s + ", Change(s): ";
      if (_changes == null || !_changes.Any())
      {
        s = s + "None";
      }
      else
      {
        int i = 0;
        foreach (var ci in _changes)
        {
          s = s + String.Format(" {0}", ci.ChangeType);
          i++;
          if (i > 10)
          {
            s = s + " and others";
            break;
          }
        }
      }

      return s;
    }

    /// <summary>
    /// A negative determinant marks a transform that reverses orientation. A scale of -1 along X
    /// has determinant -1 and counts; a plain rotation has +1 and does not.
    /// </summary>
    private bool HasMirrorTransformChange
    {
      get
      {
        bool bHasMirrorChange = false;

        foreach (ChangeInfo_BasicChange ch in _changes)
        {
          if(ch is ChangeInfo_Transform chi)
          {
            if(chi.Transform.Determinant<0.0)
            {
              bHasMirrorChange = true;
              break;
            }
          }
        }

        return bHasMirrorChange;
      }
    }

    /// <summary>
    /// Each change reports the elements it affects into a RegenClosure. The basic closure is always
    /// returned; unless bBasicClosureOnly is set, the support closure is added and also stored in
    /// Support. Without attachments the result is empty.
    /// </summary>
    public override HashSet<Guid> BuildClosure(bool bBasicClosureOnly)
    {
      HashSet<Guid> mc = new HashSet<Guid>();
      SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(_doc);
      if (sad != null)
      {
        RegenClosure rc = new RegenClosure(sad, true);
        if (_changes != null)
        {
          foreach (ChangeInfo_BasicChange ci in _changes)
          {
            ci.ReportChanges(rc);
          }
        }

        IEnumerable<Guid> basicRegen = rc.getBasicRegenClosure();
        mc.UnionWith(basicRegen);

        if (!bBasicClosureOnly)
        {
          IEnumerable<Guid> supportClosure = rc.getClosureSupport();
          if (supportClosure != null)
          {
            Support = new HashSet<Guid>(supportClosure);
            mc.UnionWith(supportClosure);
          }
        }
      }
      return mc;
    }

    /// <summary>
    /// Prepares the data that BinaryData writes: the default material, the serialized change
    /// increment for the full closure, and the uid to Revit id associations.
    /// </summary>
    public override void BuildTaskData()
    {
      bool deleting = false;
      if (_changes != null)
      {
        foreach (ChangeInfo_BasicChange ci in _changes)
        {
          // A single deletion in the batch marks it as deleting, which lets the closure check at
          // the end pass without a closure.
          deleting |= (ci.ChangeType == SteelElementChangeType.kDelete);
        }
      }

      SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(_doc);
      if (sad != null)
      {
        DefaultSteelMaterial = sad.DefProvider.DefaultMaterial;
        DefaultSteelMaterialId = sad.DefProvider.DefaultMaterialId;
      }

      HashSet<Guid> mc = BuildClosure(false);
      SteelModelChangesIncrement smci = new SteelModelChangesIncrement(mc);
      smci.ResolveChanges(_doc, true);
      Closure = smci.GetBinaryData();

      if (sad != null)
      {
        _assoc = new Dictionary<Guid, ElementId>();

        foreach (var g in mc)
        {
          // Closure elements without a Revit element are left out of the association map.
          ElementId eId = sad.RevitLink.GetRevitId(g);
          if (eId != ElementId.InvalidElementId)
          {
            _assoc[g] = eId;
          }
        }
      }

      if (!deleting)
      {
        SCAssert.Assert(Closure != null, "Why do we have an empty closure?!");
      }
    }

    /// <summary>
    /// Each tricked uid is mapped to its main element before the lookup, so sub-elements resolve to
    /// the Revit id of the element that owns them. Uids without a Revit id are skipped.
    /// </summary>
    internal HashSet<ElementId> GetTrickedIds()
    {
      HashSet<ElementId> trickedIds = new HashSet<ElementId>();

      SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(_doc);
      if (sad != null)
      {

        foreach (Guid auid in _uiTrickTransforms.Keys)
        {
          // Just in case, but we set the main uid to keep in _uiTrickTransforms
          Guid mainEl = sad.SubelementsInfo.GetMainElement(auid);
          ElementId eltId = sad.RevitLink.GetRevitId(mainEl);

          // This may exist only when calculation in process
          if (eltId != ElementId.InvalidElementId)
          {
            trickedIds.Add(eltId);
          }
        }
      }
      return trickedIds;
    }

    /// <summary>
    /// Replaces the calculating set with the Revit ids of the main elements of uids. Without a
    /// document or attachments, the previous set is kept.
    /// </summary>
    internal void StoreCalculatingRvtIds(HashSet<Guid> uids)
    {
      if (_doc != null)
      {
        SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(_doc);
        if (sad != null)
        {
          _calculatingIds.Clear();
          foreach (Guid auid in uids)
          {
            Guid mainEl = sad.SubelementsInfo.GetMainElement(auid);
            ElementId eltId = sad.RevitLink.GetRevitId(mainEl);

            if (eltId != ElementId.InvalidElementId)
            {
              _calculatingIds.Add(eltId);
            }
          }
        }
      }
    }

    internal void RemoveCalculatingRvtIds()
    {
      _calculatingIds.Clear();
    }

    internal HashSet<ElementId> GetCalculatingRvtIds()
    {
      return _calculatingIds;
    }

    /// <summary>
    /// Converts the Revit id to its external uid and reports whether any queued change targets it.
    /// Returns false when the document has no attachments or no link.
    /// </summary>
    internal bool ElementHasPendingChanges(ElementId elemId)
    {
      bool hasChanges = false;
      SteelAttDocument sad = SteelModelManager.Instance.GetAttachments(_doc);
      if (sad == null)
      {
        return hasChanges;
      }

      RvtExtLink exlink = sad.RevitLink;
      if (exlink == null)
      {
        return hasChanges;
      }
      foreach (ChangeInfo_BasicChange ci in _changes)
      {
        Guid eUid = exlink.GetExtUniqueId(elemId);
        if (ci.TargetSteelElementIds.Contains(eUid))
        {
          hasChanges = true;
          break;
        }
      }
      return hasChanges;
    }

    /// <summary>
    /// Uses only the basic closure. The returned set is the same instance as the calculating-id
    /// field, so a later RemoveCalculatingRvtIds or StoreCalculatingRvtIds call also changes what
    /// the caller holds.
    /// </summary>
    internal HashSet<ElementId> SetupCalculatingElements()
    {
      HashSet<ElementId> calIds = new HashSet<ElementId>();

      HashSet<Guid> closure = BuildClosure(true);
      if (closure != null)
      {
        StoreCalculatingRvtIds(closure);
      }
      calIds = GetCalculatingRvtIds();

      return calIds;
    }

    #region IDisposable
    #region To detect redundant calls
    private bool disposedValue = false;
    #endregion

    /// <summary>
    /// Only when disposing are the stored transforms, parameter values and change objects disposed;
    /// every reference is then dropped either way. disposedValue makes repeated calls go straight
    /// to the base Dispose.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (!disposedValue)
      {
        if (disposing)
        {
          if (_uiTrickTransforms != null)
          {
            foreach (var val in _uiTrickTransforms.Values)
            {
              val._transform.Dispose();
              val._transform = null;
            }
          }

          if (_uiTrickParamValues != null)
          {
            foreach (var val in _uiTrickParamValues.Values)
            {
              if (val != null)
              {
                foreach (var pval in val.Values)
                {
                  pval.Dispose();
                }
              }
            }
          }

          if (_changes != null)
          {
            foreach (ChangeInfo_BasicChange ci in _changes)
            {
              ci.Dispose();
            }
          }
          // Dispose managed resources.
        }
        _changes = null;
        _mapObjMergeChanges = null;
        _uiTrickTransforms = null;
        _uiTrickParamValues = null;
        _calculatingIds = null;

        _assoc = null;
        _doc = null;

        // There are no unmanaged resources to release, but
        // if we add them, they need to be released here.
      }
      disposedValue = true;

      // If it is available, make the call to the
      // base class's Dispose(Boolean) method
      base.Dispose(disposing);
    }
    #endregion
  }
}

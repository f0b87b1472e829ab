/*
 * Answers Revit's queries about which steel connection types can be offered and how each type is
 * described, using the shared registry in ConnectionTypesContainer.Instance, and copies an
 * existing connection onto matching element groups. The types offered for one connection come from
 * building an AutoConnectionDescriptor for each connected element and letting
 * AutoConnectionUtilities filter them. PropagateJoint first asks the steel engine, inside a
 * fabrication-only transaction, which element groups the joint could also fit. A second, named
 * transaction then creates connections of the same type for groups that are valid and not yet
 * connected, optionally carrying over overridden parameters.
 */
using Autodesk.AdvanceSteel.AutoConnection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using RvtDwgAddon.Utils;

namespace RvtDwgAddon
{
  /// <summary>
  /// Implementation of Revit interface to enable applying connections from Advance Steel
  /// Responsible for returning to Revit succesfull AS connections
  /// </summary>
  class StructuralConnectionsProvider : IStructuralConnectionsProvider
  {
    public delegate void ConnectionTypeChanged(object source, EventArgs e);

    public bool GetAvailableConnectionTypes(StructuralConnectionsProviderData data)
    {
      bool retVal = true;

      SteelDwgServices sServices = SteelDwgServices.Instance;

      ElementId connElementId = data.ConnectionId;
      Document doc = data.Document;

      // An invalid id means no particular connection is being asked about, so every type in the
      // container is offered, whatever the elements.
      if (connElementId == ElementId.InvalidElementId)
      {
        //Revit doesn't recognize all the connections from Advance that's why we need to add them manualy
        foreach (var cD in ConnectionTypesContainer.Instance.StructuralConnectionTypes.Values)
        {
          data.AddConnectionTypeGuid(cD.TypeId);
        }
      }
      else
      {
        //Return those connection types which can be used
        StructuralConnectionHandler detailedConn = doc.GetElement(connElementId) as StructuralConnectionHandler;
        // Only an element that isn't a StructuralConnectionHandler makes this method return false;
        // every other path returns true, even when no type is added.
        if (detailedConn == null) { return false; }

        IList<ElementId> connectedIds = detailedConn.GetConnectedElementIds();
        List<FamilyProfile.ObjectData> objDataList = new List<FamilyProfile.ObjectData>();

        // One connected element without object data stops the loop and leaves no type offered for
        // this connection.
        bool allElementsSupported = true;
        for (int i = 0; i < connectedIds.Count; ++i)
        {
          Autodesk.Revit.DB.Element elem = doc.GetElement(connectedIds[i]);
          var objData = ExtensionMethods.GetObjectData(elem, doc);
          if (objData == null)
          {
            allElementsSupported = false;
            break;
          }
          objDataList.Add(objData);
        }
        if (allElementsSupported)
        {
          var res = GetAvailableJoints(doc, objDataList);
          foreach (string jType in res)
          {
            // Joint names that the engine returns but the container doesn't know give null and are
            // skipped.
            var cD = ConnectionTypesContainer.Instance.GetStructuralConnectionData(jType);
            if (cD != null)
            {
              data.AddConnectionTypeGuid(cD.TypeId);
            }
          }
       }
      }
      return retVal;
    }

    public bool GetTypeInfo(StructuralConnectionTypeInfoData data)
    {
      Guid connTypeId = data.ConnectionTypeGuid;
      // An empty Guid counts as success without filling any field.
      if (connTypeId == Guid.Empty)
      {
        return true;
      }

      SteelDwgServices sServices = SteelDwgServices.Instance;

      var psDerived = ConnectionTypesContainer.Instance.GetConnectionByType(connTypeId);
      // An unknown Guid returns false and leaves data untouched.
      if (psDerived == null)
      {
        return false;
      }

      data.Description = psDerived.PreviewText; 
      data.Name = psDerived.Description;
      data.Order = ConnectedElementOrder.OrderByConnectors;

      try
      {
        SetImages(data, psDerived);
      }
      catch (System.IO.FileNotFoundException)
      {
        // Where WPF's imaging is missing, the type has no preview images.
      }

      data.CodeChecking = psDerived.HasCodeCheckEngine;

      data.ConnectionGroup = psDerived.CategoryName; 

      data.CategoryId = new ElementId(psDerived.GetRvtCategory());

      return true;
    }

    /// <summary>
    /// The type's images, in a method of their own so that the type's info is filled where WPF is
    /// missing.
    /// </summary>
    private static void SetImages(StructuralConnectionTypeInfoData data, PaletteItem psDerived)
    {
      // Each image is set only when the container returns one, so a type may end up with no image,
      // one image or both.
      BitmapImage bitmapIcon = ConnectionTypesContainer.Instance.GetImage(psDerived);
      if (bitmapIcon != null)
      {
        data.SetPreviewImage(bitmapIcon);
      }

      bitmapIcon = ConnectionTypesContainer.Instance.GetPreviewImage(psDerived);
      if (bitmapIcon != null)
      {
        data.SetDetailedPreviewImage(bitmapIcon);
      }
    }

    public bool GetTypeCodeCheckingStatus(StructuralConnectionTypeInfoData data)
    {
      // Uses the same lookup as GetTypeInfo but refreshes only the code-checking flag: an empty
      // Guid succeeds with nothing set, and an unknown Guid fails.
      Guid connTypeId = data.ConnectionTypeGuid;
      if (connTypeId == Guid.Empty)
        return true;

      var psDerived = ConnectionTypesContainer.Instance.GetConnectionByType(connTypeId);
      if (psDerived == null)
        return false;

      data.CodeChecking = psDerived.HasCodeCheckEngine;

      return true;
    }

    public static string[] GetAvailableJoints(Document doc, List<FamilyProfile.ObjectData> dataList)
    {
      List<AutoConnectionDescriptor> descriptorList = new List<AutoConnectionDescriptor>();
      // Elements for which no descriptor can be built are dropped, so filtering sees only the
      // rest; three elements with one unsupported give two descriptors.
      foreach (var objData in dataList)
      {
        AutoConnectionDescriptor conDescriptor = AutoConnection.AutoConnectionDescriptorCreator.Create(doc, objData);
        if (conDescriptor != null)
        {
          descriptorList.Add(conDescriptor);
        }
      }

      var retArray = AutoConnectionUtilities.ApplyFiltering(descriptorList.ToArray());

      return retArray;
    }

    /// <summary>
    /// Returns 0 when schId isn't a connection handler or no element in the active view yields a
    /// descriptor, and 1 otherwise, including when the document has no steel attachments and
    /// nothing is done.
    /// </summary>
    public static int PropagateJoint(Document doc, ElementId schId)
    {
      StructuralConnectionHandler detailedConn = doc.GetElement(schId) as StructuralConnectionHandler;
      if (detailedConn == null)
      {
        return 0;
      }

      var relevantDescriptors = getRelevantDescriptors(doc);
      if (relevantDescriptors.Count == 0)
      {
        return 0;
      }

      SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
      if (att != null)
      {
        ElementId connTypeId = detailedConn.GetTypeId();
        // Starts empty so that, if the engine is never called, the creation loop below runs zero
        // times.
        string[][] rvtIds = new string[0][];
        var sF = new Autodesk.AdvanceSteel.CADAccess.SteelPersistence();
        Autodesk.AdvanceSteel.ConstructionTypes.IFiler jointParams = null;
        // The engine object is read and asked for target groups inside this transaction, which is
        // committed before the second transaction creates any Revit connection.
        using (var trans = new FabricationOnlyTransaction(doc, true, false, true))
        {
          ExtObjectId extObj = att.GetExtObjectId(schId);
          Autodesk.AdvanceSteel.CADAccess.FilerObject fObj = sF.GetObject(att.GetHandle(), extObj.ExtId, true);
          var connObj = fObj as Autodesk.AdvanceSteel.ConstructionTypes.AutoConstructionObject;
          if (connObj != null)
          {
            Autodesk.AdvanceSteel.Geometry.Point3d[][] points = null;

            //just if necessary save current parameters to new joint
            if (detailedConn.OverrideTypeParams && (connObj is Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject))
            {
              // The source joint's parameters are captured before propagation so they can be
              // replayed onto each new connection; jointParams stays null when parameters aren't
              // overridden or the object isn't user-defined.
              jointParams = ((Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject)connObj).Save();
            }

            var tR = AutoConnectionUtilities.PropagateJoint(connObj, relevantDescriptors.ToArray(), out rvtIds, out points);
          }

          trans.Commit();
        }

        SteelModelUtilities.StartAndCommit(doc, Properties.Resources.RvtExtTransactionName_Propagation, () =>
        {
          // Holds the input-element sets of existing connections, so that groups which are already
          // connected are skipped.
          var existingConnInputIds = BuildConnectedElementsList(doc);

          // rvtIds is only filled when the engine returned an AutoConstructionObject. Otherwise it
          // stays empty and no connection is created.
          for (int i = 0; i < rvtIds.Length; ++i)
          {
            List<ElementId> connectedElemIds = new List<ElementId>();
            //validate if an propageetd joint doesn't already exists or input elements are available
            if (!existingConnInputIds.Contains(rvtIds[i], new InputElemComparer())
              && ValidateInputElements(rvtIds[i], doc, att, out connectedElemIds))
            {
              // connectedElemIds was filled by ValidateInputElements from rvtIds[i], and the new
              // handler takes the source connection's type.
              StructuralConnectionHandler sch = StructuralConnectionHandler.Create(doc, connectedElemIds, connTypeId);
              if (sch != null)
              {
                //if necessary override the joint parameters with the existing one
                if (detailedConn.OverrideTypeParams && (jointParams != null))
                {
                  sch.OverrideTypeParams = true;
                  // The override is registered as a joint-dialog change on the new connection's
                  // external object and applied at once by ExecuteAllTasks, once for each
                  // connection created.
                  if (Autodesk.Revit.DB.Steel.SteelElementProperties.CanHaveCell(sch))
                  {
                    var schProps = Autodesk.Revit.DB.Steel.SteelElementProperties.GetSteelElementProperties(sch);
                    if (schProps != null)
                    {
                      ExtObjectId extObjId = att.GetExtObjectId(sch.Id);
                      if (extObjId != null)
                      {
                        ChangeInfo_JointDialogChange objChanges = new ChangeInfo_JointDialogChange(extObjId.ExtId, jointParams);
                        att.RevitChanges.RegisterChange(objChanges);
                        SteelModelManager.Instance.ExecuteAllTasks(doc, true);
                      }
                    }
                  }
                }
                // Recording the new group stops a later entry with the same elements, in any
                // order, from creating a second connection.
                existingConnInputIds.Add(rvtIds[i]);
              } 
            }
          }
          return true;
        });
      }
      return 1;
    }

    static private bool ValidateInputElements(string[] rvtIds, Document doc, SteelAttDocument att, out List<ElementId> inputElements)
    {
      // inputElements may hold some ids even when false is returned; the caller uses it only on
      // true.
      inputElements = new List<ElementId>();

      if ((att == null) || ((rvtIds.Length == 0)))
        return false;

      bool isValid = true;
      // Each id must parse as an int, give a valid ElementId and name an element that can have a
      // steel cell; {"1234","abc"} fails on its second entry.
      for (int i = 0; i < rvtIds.Length; i++)
      {
        if (!isValid)
          break;
        int id = -1;
        if (int.TryParse(rvtIds[i], out id))
        {
          ElementId elemId = new ElementId(id);
          if (elemId != ElementId.InvalidElementId)
          {
            inputElements.Add(elemId);
            Element elem = att.RvtDoc.GetElement(elemId);
            if ((elem == null) || !Autodesk.Revit.DB.Steel.SteelElementProperties.CanHaveCell(elem))
            {
              isValid = false;
            }
          }
          else
          {
            isValid = false;
          }
        }
        else
        {
          isValid = false;
        }
      }

      return isValid;
    }

    static List<string[]> BuildConnectedElementsList(Document doc)
    {
      List<string[]> inputRvtIds = new List<string[]>();

      ElementClassFilter structConnFilter = new ElementClassFilter(typeof(StructuralConnectionHandler));
      FilteredElementCollector elementCollector = null;
      // Searches only the active view when there is one, otherwise the whole document.
      if ((doc.ActiveView != null) && (doc.ActiveView.Id != ElementId.InvalidElementId))
      {
        elementCollector = new FilteredElementCollector(doc, doc.ActiveView.Id);
      }
      else
      {
        elementCollector = new FilteredElementCollector(doc);
      }

      var connTypes = elementCollector.WherePasses(structConnFilter).ToList();

      foreach (StructuralConnectionHandler structConn in connTypes)
      {
        if (structConn == null)
        {
          continue;
        }
        var elemids = structConn.GetConnectedElementIds().ToList();
        // Ids become strings so they can be compared with the engine's rvtIds through
        // InputElemComparer.
        inputRvtIds.Add(elemids.ConvertAll<string>(obj => obj.ToString()).ToArray());
      }

      return inputRvtIds;

    }
    static List<AutoConnectionDescriptor> getRelevantDescriptors(Document doc)
    {
      List<AutoConnectionDescriptor> dList = new List<AutoConnectionDescriptor>();

      //select all elements from active view which can have cells
      List<Element> existingItems = ElementSelection.GetActiveViewRevitElementsThatCanHaveCell(doc);
      for (int i = 0; i < existingItems.Count; ++i)
      {
        FamilyProfile.ObjectData objData = existingItems[i].GetObjectData(doc);
        if (objData != null)
        {
          AutoConnectionDescriptor conDesc = AutoConnection.AutoConnectionDescriptorCreator.Create(doc, objData);
          if (conDesc != null)
          {
            // ExternalId carries the element id as text, the form that ValidateInputElements later
            // parses back into an ElementId.
            conDesc.ExternalId = existingItems[i].Id.ToString();
            dList.Add(conDesc);
          }
        }
      }

      return dList;
    }
  }

  class InputElemComparer : IEqualityComparer<string[]>
  {
    public bool Equals(string[] x, string[] y)
    {
      // Arrays match when both are non-null, have equal length and every entry of x occurs in y,
      // so order is ignored: {"5","7"} equals {"7","5"}.
      return ((x != null) && (y != null) && (x.Length == y.Length) 
        && (!x.Except(y).Any()));
    }

    public int GetHashCode(string[] obj)
    {
      return base.GetHashCode();
    }
  }
}

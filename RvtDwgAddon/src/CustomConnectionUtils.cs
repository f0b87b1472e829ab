/*
 * Turns a Revit structural connection handler into an Advance Steel user-defined connection
 * template and instance, and rebuilds template drawings from data stored on the handler type.
 * Template creation maps the handler's Revit input and created members to Advance Steel object
 * ids, sorts out the beams and the end of each beam that is connected, wblock-clones those objects
 * into a fresh database, prunes it and registers the template there. It then saves the template as
 * a temporary drawing whose bytes and hash go back to the caller. Instance creation reopens such a
 * drawing from disk and builds the connection from it. Both paths switch the current Advance Steel
 * database and switch it back, and discarded template databases are closed, destroyed and released
 * in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.DocumentManagement;
using ASgeo = Autodesk.AdvanceSteel.Geometry;
using RvtSteel = Autodesk.Revit.DB.Steel;
using Document = Autodesk.AdvanceSteel.DocumentManagement.Document;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB.Steel;

namespace RvtDwgAddon
{
    /// <summary>
    /// Holds no fields of its own; state lives in the Revit and Advance Steel documents, the
    /// attachment document and temporary drawing files.
    /// </summary>
    class CustomConnectionUtils
    {
        /// <summary>
        /// Builds a template from the handler's input and the objects it created, and returns true
        /// when a template drawing and its data were produced; with createInstance it also places
        /// an instance and records that instance's unique id on the handler. rejectedDrivens ends
        /// up holding the member infos of created objects that the template did not accept.
        /// </summary>
        static public bool CreateASUserConnTemplateFromRvtSCH(Autodesk.Revit.DB.Document doc, StructuralConnectionHandler rvtSCH, List<RvtSteel.SteelInputMemberInfo> createdObjects, List<RvtSteel.SteelInputMemberInfo> removedObjects , SteelAttDocument att, bool createInstance, out CustomTemplateInfo templInfo, out IList<RvtSteel.SteelInputMemberInfo> rejectedDrivens)
        {
            bool ret = false;
            templInfo = null;
            // Set before the early returns so the caller always receives an empty list rather than
            // null.
            rejectedDrivens = new List<RvtSteel.SteelInputMemberInfo>();

            if (doc == null  || rvtSCH == null || att == null)
                return false;

            // A handler whose type is not a StructuralConnectionHandlerType yields false with
            // templInfo still null.
            ElementId typeId = rvtSCH.GetTypeId();
            StructuralConnectionHandlerType rvtSCHType = doc.GetElement(typeId) as StructuralConnectionHandlerType;
            if (rvtSCHType == null)
                return false;

            // The type's family name serves as the template name for both the template and any
            // instance built from it.
            string templateName = rvtSCHType.FamilyName;

            // get SCH input - beams and joint objects
            IList<RvtSteel.SteelInputMemberInfo> inputMembers = SteelConnectionUtil.GetInputMemberInfos(rvtSCH);
            List<ObjectId> inputObjsIds = GetASObjectIdsFromMemberInfos(inputMembers, att).ToList(); // the first is the driver
            List<ObjectId> drivensIds = GetASObjectIdsFromMemberInfos(createdObjects, att).ToList();   // get all driven objects
            List<ObjectId> removedIds = GetASObjectIdsFromMemberInfos(removedObjects, att).ToList();   // get all removed objs, affected to template too

            CustomConnectionInput input;
            // FilterDrivers keeps only the Beam objects of the input, in order, and picks which
            // end of each beam the handler origin is nearest to; non-beam inputs are not added to
            // _beams.
            FilterDrivers(inputObjsIds, RvtASGeomConversions.GeometryConversion.ToPoint(rvtSCH.GetOrigin()), out input);

            input._drivens = drivensIds;
            input._removedObjs = removedIds;

            // try to create a valid UDC
            OpenDatabase templOpenDb = null;
            // A template needs at least one beam and at least one driven object; otherwise nothing
            // is created and the method returns false.
            if (input._drivens.Count > 0 && input._beams.Count > 0)
            {
                List<ObjectId> rejected = null;
                // On success the returned database is the template drawing, still open; rejected
                // lists the driven ids the template did not keep.
                templOpenDb = CreateUserDefinedTemplate(templateName, input, att, out rejected);
                if (templOpenDb != null)
                {
                    // Saves the template database to a temp drawing named by a new guid and reads
                    // its bytes and hash back into templInfo.
                    GetTemplateConnectionBinaryData(templOpenDb, att, rvtSCHType, out templInfo);
                    if (templInfo != null)
                        ret = true;

                    // collect rejected objects from template creation process
                    foreach (ObjectId objIdRj in rejected)
                    {
                        // A rejected id is matched by its position in input._drivens, and the
                        // member info at the same position in createdObjects is reported; ids not
                        // found are skipped.
                        int index = input._drivens.IndexOf(objIdRj);
                        if (index > -1)
                            rejectedDrivens.Add(createdObjects.ElementAt(index));
                    }
                }
            }

            if (ret)
            {
                if (createInstance && templOpenDb != null)
                {
                    // update with the UDC instance
                    UserDefinedConnectionInstance udci = null;
                    // The instance receives every input object id, not only the beams, together
                    // with the beam ends worked out by FilterDrivers.
                    udci = UserDefinedConnectionInstance.CreateFrom(templOpenDb, templateName, inputObjsIds, input._beamEnds);
                    if (udci != null)
                    {
                        // write the connection instance persistent data
                        ret = RvtSteel.SteelElementProperties.AddToElement(rvtSCH, udci.GetUniqueId(), false);
                    }
                    else
                        ret = false;
                }
            }

            return ret;
        }
        /// <summary>
        /// Recreates a connection instance for an existing handler from a template drawing on disk.
        /// Only the keys of jointInputInformation, the Revit guids of the input objects, are used;
        /// they are mapped to Advance Steel ids, and if none map, nothing is built and the call
        /// reports failure. Any failure or exception ends with a ConnectionFailedWarning posted on
        /// the handler.
        /// </summary>
        static public bool CreateASUserConnTemplateInstanceFromRvtSCH(Autodesk.Revit.DB.Document doc, 
                                                                    Autodesk.Revit.DB.ElementId rvtSCHId, SteelAttDocument att, 
                                                                    System.Guid asUid, Dictionary<Guid, ASgeo.Point3d> jointInputInformation, 
                                                                    ASgeo.Point3d rvtSCHOrigin,
                                                                    string templateName, string templateDWGFullFilePath)
        {
            bool ret = false;
            if (att == null)
                return ret;

            try
            {
                // temporarly clear the warnings
                RvtExtWarnings.ClearWarnings(doc, rvtSCHId);
                // Pending warnings on the handler are cleared and flushed first so a warning
                // posted at the end reflects only this attempt.
                RvtExtWarnings.FlushWarnings(doc, rvtSCHId);

                List<ObjectId> objIds = GetASObjectIdsFromRevitIds(jointInputInformation.Keys, att);
                if (objIds.Count > 0)
                {
                    Document templDoc = null;
                    // Opens the drawing into a new database and hands back its document wrapper;
                    // null when the file is missing or cannot be opened.
                    OpenDatabase templOpenDb = CreateUserConnectionTemplateDbFromFile(templateDWGFullFilePath, out templDoc);
                    if (templOpenDb != null)
                    {
                        // split input into beams and bolts
                        CustomConnectionInput input;
                        // Only the beam ends are needed from this split; the instance itself
                        // receives all mapped ids.
                        FilterDrivers(objIds, rvtSCHOrigin, out input);

                        UserDefinedConnectionInstance udci = UserDefinedConnectionInstance.CreateFrom(templOpenDb, templateName, objIds, input._beamEnds);
                        if (udci != null)
                        {
                            // An empty guid leaves the unique id the instance was created with.
                            if (asUid != System.Guid.Empty)
                                udci.SetUniqueId(asUid);
                            ret = true;
                        }

                        // close the template doc
                        templOpenDb.CADDatabase.CloseInput(true);
                        // The template database is needed only while the instance is built, so it
                        // is closed, unregistered from the document manager and released right
                        // away.
                        DocumentManager.DestroyDatabase(templOpenDb.CADDatabase);
                        templOpenDb.CADDatabase.ReleaseDatabase();
                        templOpenDb = null;
                    }
                    else
                        SCAssert.Assert(false, "Can't create user defined connection template instance!");
                }
            }
            catch (System.Exception ex)
            {
                SCAssert.Assert(false, ex.Message);
                ret = false; // with an exception final state is not complete
            }

            // ret is false when no ids mapped, the template could not be opened, the instance was
            // not created or an exception was thrown.
            if (ret == false)
            {
                // issue a warning
                RvtExtWarnings.PostWarning(doc, rvtSCHId, RvtExtWarnings.ConnectionFailedWarning);
            }

            return ret;
        }
        /// <summary>
        /// Returns the family name of the handler's type, or an empty string if the id is not a
        /// connection handler or its type cannot be found.
        /// </summary>
        static public string GetSCHTypeFamilyName(Autodesk.Revit.DB.Document doc, ElementId rvtSCHId)
        {
            string ret = "";
            StructuralConnectionHandler rvtSCH = doc.GetElement(rvtSCHId) as StructuralConnectionHandler;
            if (rvtSCH != null)
            {
                ElementId typeId = rvtSCH.GetTypeId();
                StructuralConnectionHandlerType rvtSCHType = doc.GetElement(typeId) as StructuralConnectionHandlerType;
                if (rvtSCHType != null)
                {
                    ret = rvtSCHType.FamilyName;
                }
            }
            return ret;
        }
        /// <summary>
        /// Makes sure each valid member carries steel fabrication data and returns false if it
        /// cannot. A connection handler without data stops the scan at once with false; other
        /// elements missing data are collected and given data in one AddFabricationData call. An
        /// empty list, or one whose members all have data already, returns true.
        /// </summary>
        static public bool CheckFabricationData(Autodesk.Revit.DB.Document doc, IList<RvtSteel.SteelInputMemberInfo> members)
        {
            bool ret = true;
            List<Autodesk.Revit.DB.Element> elemsWithoutData = new List<Autodesk.Revit.DB.Element>();
            foreach (RvtSteel.SteelInputMemberInfo member in members)
            {
                // Members with an invalid element id are skipped entirely.
                if (member.ElementId != ElementId.InvalidElementId)
                {
                    RvtSteel.SteelElementProperties props = RvtSteel.SteelElementProperties.GetSteelElementProperties(doc.GetElement(member.ElementId));
                    if (props == null)
                    {
                        Autodesk.Revit.DB.Element elem = doc.GetElement(member.ElementId);
                        // a connection without fabrication data is not accepted
                        if (elem is StructuralConnectionHandler)
                        {
                            ret = false;
                            break;
                        }
                        elemsWithoutData.Add(elem);
                    }
                }
            }

            // Fabrication data is added only when no handler failed and at least one element lacks
            // it.
            if (ret && elemsWithoutData.Count() > 0)
            {
                IList<ElementId> failedIds = FabricationDataHelper.AddFabricationData(doc, elemsWithoutData, false, false);
                // Any id in failedIds means some element could not receive data, which fails the
                // check.
                if (failedIds != null && failedIds.Count > 0)
                    ret = false;
            }
            return ret;
        }
        /// <summary>
        /// Builds the template database: gathers the beam ids plus, when the beam count is
        /// supported, the driven and removed ids, clones them into a new database and creates the
        /// UserDefinedConnection there. Returns that database open on success and null otherwise;
        /// createdObjsRejected lists the driven ids that the created template did not keep.
        /// </summary>
        static private OpenDatabase CreateUserDefinedTemplate(string name, CustomConnectionInput ci, SteelAttDocument eat, out List<ObjectId> createdObjsRejected)
        {
            List<ObjectId> ids = new List<ObjectId>();
            createdObjsRejected = new List<ObjectId>();

            int situation = -1;
            List<ObjectId> input = null;
            // situation is 0, 2 or 3 for one, two or three beams and -1 for any other count; input
            // holds the beam ids in order.
            AnalyzeCustomConnectionInputObjects(ci, out input, out situation);
            ids.AddRange(input);
            // For an unsupported beam count input is empty, so ids stays empty and the switch
            // below matches no case.
            if(situation > -1)
            {
               ids.AddRange(ci._drivens);
               ids.AddRange(ci._removedObjs);
            }

            OpenDatabase retDb = null;
            // copy the objects into a new datbase cloning their ObjectIds
            using (Document currDoc = DocumentManager.GetCurrentDocument())
            {
                // The caller's current database is remembered because cloning makes the new
                // template database current; the finally block switches back.
                OpenDatabase currODB = currDoc.CurrentDatabase;
                Document templDoc = null;
                try
                {
                    bool done = false;
                    UserDefinedConnection udc = null;
                    // Besides returning the new database, this swaps the entries of ci._beams for
                    // their cloned copies, so the template below is built from objects in the new
                    // database.
                    retDb = CloneCustomConnectionObjectsToNewDb(ids, ci, out templDoc);
                    using (DocumentAccess dtransaction = new DocumentAccess(templDoc, false))  //  <<<<<<<<<<<<<<<< DATABASES
                    {
                        // Case numbers follow AnalyzeCustomConnectionInputObjects, so there is no
                        // case 1; only the one-beam template also takes the beam end from
                        // FilterDrivers.
                        switch (situation)
                        {
                            case 0: // 1 beam
                                udc = UserDefinedConnection.CreateTemplate(retDb, name, ci._beams[0], ci._beamEnds[0], ci._drivens);
                                break;
                            case 2: // 2 beams
                                udc = UserDefinedConnection.CreateTemplate(retDb, name, ci._beams[0], ci._beams[1], ci._drivens);
                                break;
                            case 3: // 3 beams
                                udc = UserDefinedConnection.CreateTemplate(retDb, name, ci._beams[0], ci._beams[1], ci._beams[2], ci._drivens);
                                break;
                        }

                        if (udc != null)
                        {
                            // Example: three drivens A, B and C with udc.Drivens holding A and C
                            // give a rejected list of just B; when the counts match, the list
                            // stays empty.
                            done = true;

                            // check if all driven objects were accepted by the plugin
                            if (udc.Drivens.Count() != ci._drivens.Count())
                                createdObjsRejected = ci._drivens.Where(x => !udc.Drivens.Contains(x)).ToList();
                        }

                        // The access is committed whether or not a template was made.
                        dtransaction.Commit();
                    }

                    // close template document
                    if (!done)
                    {
                        // Without a template the new database is of no use, so it is closed,
                        // destroyed and released, and null is returned.
                        retDb.CADDatabase.CloseInput(true);

                        // Need to destroy the database to stop tracking it by our library
                        DocumentManager.DestroyDatabase(retDb.CADDatabase);
                        retDb.CADDatabase.ReleaseDatabase();
                        retDb = null;
                    }
                }
                catch (System.Exception ex)
                {
                    // On an exception any partly built database is discarded the same way and the
                    // method returns null.
                    string msg = string.Format("Cannot create template: {0}", ex.Message);
                    SCAssert.Assert(false, msg);
                    if (retDb != null)
                    {
                        retDb.CADDatabase.CloseInput(true);

                        // Need to destroy the database to stop tracking it by our library
                        DocumentManager.DestroyDatabase(retDb.CADDatabase);
                        retDb.CADDatabase.ReleaseDatabase();
                        retDb = null;
                    }
                }
                finally
                {
                    // Restores the caller's current database only if the template work left a
                    // different one current.
                    if (currDoc.CurrentDatabase != currODB)
                        SteelDwgServices.Instance.Enabler.SetCurrentDatabase(currODB.CADDatabase);
                }
            }

            return retDb;
        }
        /// <summary>
        /// Returns the path of the template drawing for the handler's type and makes sure that file
        /// holds the template data stored on the type. The path is the temp folder plus the
        /// template uid with a .dwg extension. An empty string comes back when the id is not a
        /// handler, its type is missing, there are no attachments, or the type has no template uid
        /// or data hash.
        /// </summary>
        static public string SaveUserConnectionTemplateDb(Autodesk.Revit.DB.Document doc, Autodesk.Revit.DB.ElementId rvtSCHId)
        {
            string ret = "";
            StructuralConnectionHandler rvtSCH = doc.GetElement(rvtSCHId) as StructuralConnectionHandler;
            if (rvtSCH != null)
            {
                ElementId typeId = rvtSCH.GetTypeId();
                StructuralConnectionHandlerType rvtSCHType = doc.GetElement(typeId) as StructuralConnectionHandlerType;
                if (rvtSCHType != null)
                {
                    SteelAttDocument att = SteelModelManager.Instance.GetAttachments(doc);
                    if (att != null)
                    {
                        OpenDatabase templDB = null;
                        Autodesk.AdvanceSteel.DocumentManagement.Document currDoc = null;

                        // check if the database pointed by the SCH is already opened
                        Guid templUniqueId = System.Guid.Empty;
                        // Both the template uid and its data hash must be present and non-empty;
                        // the hash is what the drawing on disk is checked against.
                        if (rvtSCHType.GetCustomConnectionTemplateUniqueId(out templUniqueId) && templUniqueId != System.Guid.Empty)
                        {
                            System.Guid localTemplDataHash = System.Guid.Empty;
                            if (rvtSCHType.GetCustomConnectionTemplateDataHash(out localTemplDataHash) && localTemplDataHash != System.Guid.Empty)
                            {
                                ret = GetUserConnectionTemplateFileName(templUniqueId.ToString());
                                // An already opened template database is kept only if its drawing
                                // matches the stored hash.
                                templDB = FindTemplateOpenDb(ret, out currDoc);
                                if (templDB != null)
                                {
                                    // check the dwg 
                                    if (!System.IO.File.Exists(ret))    // save the dwg
                                    {
                                        // A template that is open but has no file yet is written
                                        // out first so its hash can be taken.
                                        bool saveState = templDB.CADDatabase.SaveAs(ret);
                                        if (!saveState)
                                        {
                                            string msg = string.Format("Cannot save template file {0} !", ret);
                                            SCAssert.Assert(false, msg);
                                        }
                                    }

                                    // check if the dwg was changed
                                    Guid dbHash = Utils.SteelModelUtilities.GetLocalFileHash(ret);
                                    // A mismatch means the open database holds other data than the
                                    // type; cleanupDbAndFile closes it, deletes the file and drops
                                    // the uid from the attachments, and the rebuild below follows.
                                    if (localTemplDataHash != dbHash)
                                    {
                                        // database not updated
                                        cleanupDbAndFile(att, templUniqueId);
                                        templDB = null;
                                    }
                                }

                                if (templDB == null)
                                {
                                    // we need to update the dbase
                                    bool existingFile = false;
                                    // A file left on disk is kept only when its hash equals the
                                    // stored one; otherwise it is deleted and written again from
                                    // the type's data.
                                    if (System.IO.File.Exists(ret))
                                    {
                                        // get current data from file 
                                        Guid hashFromFile = Utils.SteelModelUtilities.GetLocalFileHash(ret);
                                        // Example: a stored hash H and a file hashing to a
                                        // different value H2 do not match, so the file is deleted
                                        // and existingFile stays false.
                                        if (localTemplDataHash != hashFromFile) // data not updated
                                        {
                                            try
                                            {
                                                System.IO.File.Delete(ret);
                                            }
                                            catch (System.Exception ex)
                                            {
                                                SCAssert.Assert(false, "Cannot delete old template file : " + ex.Message);
                                            }
                                        }
                                        else // data exists on disk
                                            existingFile = true;
                                    }

                                    // done starts true, so a type whose stored data size is zero
                                    // writes no file and raises no assert.
                                    bool done = true;
                                    if(!existingFile)
                                    {
                                        // recreate the file
                                        int dataSize = rvtSCHType.GetCustomConnectionTemplateDataSize();
                                        if (dataSize > 0)
                                        {
                                            // The buffer manager allocates dataSize bytes, the
                                            // type fills them, and RestoreModelFromData writes
                                            // those bytes to the path, given the stored hash.
                                            using (Utils.MarshalBufferManager buffMgr = new Utils.MarshalBufferManager(dataSize))
                                            {
                                                rvtSCHType.GetCustomConnectionTemplateData(buffMgr.Buffer, buffMgr.BufferSize);
                                                done = Utils.SteelModelUtilities.RestoreModelFromData(buffMgr.GetBytes(), localTemplDataHash, ret);
                                            }
                                        }
                                    }

                                    if(!done)
                                        SCAssert.Assert(false, "Error saving template to file");
                                }
                            }
                        }
                    }
                }
            }

            return ret;
        }
        /// <summary>
        /// Searches each open document and each of its databases for one whose file name equals
        /// filename, stopping at the first hit; templDoc returns the owning document. Databases
        /// with an empty file name never match, so an empty filename finds nothing.
        /// </summary>
        static private OpenDatabase FindTemplateOpenDb(string filename, out Autodesk.AdvanceSteel.DocumentManagement.Document templDoc)
        {
            OpenDatabase templDB = null;
            templDoc = null;
            List<Autodesk.AdvanceSteel.DocumentManagement.Document> docs = Autodesk.AdvanceSteel.DocumentManagement.DocumentManager.GetAllDocuments();
            foreach (var doc in docs)
            {
                if (doc != null)
                {
                    List<OpenDatabase> dbs = doc.Databases.ToList();
                    foreach (OpenDatabase db in dbs)
                    {
                        string dbName = db.CADDatabase.FileName;
                        if (dbName == filename && !string.IsNullOrEmpty(dbName))
                        {
                            templDB = db;
                            templDoc = doc;
                            break;
                        }
                    }
                }
                // The inner break only leaves the database loop; this one ends the document loop
                // too.
                if (templDB != null)
                    break;
            }

            return templDB;
        }
        /// <summary>
        /// Creates an empty database, makes it current and adopts it as the current document's
        /// database. It is left current, so the caller has to restore the previous one. Returns
        /// true only when the document and its OpenDatabase wrapper were both obtained.
        /// </summary>
        static private bool CreateNewUserConnectionTemplateDb(out Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase templDB, out Document templDoc)
        {
            bool ret = false;
            templDB = null;
            Database opendb = Database.CreateDatabase(true, true);

            // sets current database
            SteelDwgServices.Instance.Enabler.SetCurrentDatabase(opendb);

            templDoc = DocumentManager.GetCurrentDocument();
            if (opendb != null && templDoc != null)
            {
                templDoc.CurrentCADDatabase = opendb;
                templDB = templDoc.CurrentDatabase;
                if(templDB != null)
                    ret = true;
            }

            return ret;
        }
        /// <summary>
        /// Opens filename into a new database and returns the OpenDatabase wrapper the current
        /// document builds for it. Returns null if the file is missing, the database cannot be
        /// created or opened, or no document is current. The previous current database is switched
        /// back before returning, so unlike the template-creation path the caller need not restore
        /// it.
        /// </summary>
        static private OpenDatabase CreateUserConnectionTemplateDbFromFile(string filename, out Document templDoc)
        {
            OpenDatabase templDB = null;
            templDoc = null;
            if (System.IO.File.Exists(filename))
            {
                using (Document currDoc = DocumentManager.GetCurrentDocument())
                {
                    OpenDatabase currODB = currDoc.CurrentDatabase;
                    Database newdb = Database.CreateDatabase(false, true);
                    if (newdb != null)
                    {
                        if (newdb.Open(filename))
                        {
                            // The new database is made current only long enough for the current
                            // document to wrap it in an OpenDatabase.
                            SteelDwgServices.Instance.Enabler.SetCurrentDatabase(newdb);

                            templDoc = DocumentManager.GetCurrentDocument();
                            if (templDoc != null)
                            {
                                templDoc.CurrentCADDatabase = newdb;
                                templDB = templDoc.CurrentDatabase;
                            }

                            SteelDwgServices.Instance.Enabler.SetCurrentDatabase(currODB.CADDatabase);
                        }
                    }
                }
            }

            return templDB;
        }
        /// <summary>
        /// Maps a name to a drawing in the user's temp folder; for name "abc" the result is the
        /// temp path combined with "abc.dwg". Callers pass a template guid, so the same uid always
        /// yields the same path.
        /// </summary>
        static private string GetUserConnectionTemplateFileName(string name)
        {
            string fileName = string.Empty;
            name = name + ".dwg";
            fileName = System.IO.Path.Combine(System.IO.Path.GetTempPath(), name);
            return fileName;
        }
        /// <summary>
        /// Splits driver ids into a CustomConnectionInput: objects that open as Beam go to _beams
        /// in input order, each with a matching _beamEnds entry, and anything else is ignored. When
        /// an origin is given, each beam's end is set from where the origin falls along its system
        /// line.
        /// </summary>
        static private void FilterDrivers(List<ObjectId> driversIds, ASgeo.Point3d rvtSCHOrigin,
                                        out CustomConnectionInput connInput)
        {
            connInput = new CustomConnectionInput();
            foreach (ObjectId id in driversIds)
            {
                FilerObject fObj = DatabaseManager.Open(id);
                if (fObj != null)
                {
                    Beam bObj = fObj as Beam;
                    if (bObj != null)
                    {
                        connInput._beams.Add(bObj);
                        // Start is the default end, and it stays for every beam when no origin is
                        // supplied.
                        connInput._beamEnds.Add(Beam.eEnd.kEndAtStart);
                    }
                }
            }

            // analyze the position of the SCH origin relative to the beams.
            // set the beamEnd variables for every beam
            if (rvtSCHOrigin != null)
            {
                // The origin is scaled with ScaleToMM before it is compared with beam points.
                ASgeo.Point3d rvtSCHOriginMM = RvtASGeomConversions.GeometryConversion.ScaleToMM(rvtSCHOrigin);

                for (int ind = 0; ind < connInput._beams.Count; ind++)
                {
                    Beam currentBeam = connInput._beams[ind];
                    ASgeo.Point3d startPt = currentBeam.GetPointAtStart();
                    ASgeo.Point3d endPt = currentBeam.GetPointAtEnd();
                    // The origin is projected onto the beam's system line; comparing that point's
                    // distance to both end points decides the end.
                    ASgeo.Point3d fromSystemPt = currentBeam.GetClosestPointToSystemline(rvtSCHOriginMM); 

                    // the closest point can be also the start or end point! Dont''use that
                    double dStart = startPt.DistanceTo(fromSystemPt);
                    double dEnd = endPt.DistanceTo(fromSystemPt);
                    // Example: for a beam from (0,0,0) to (1000,0,0), a projection at (100,0,0)
                    // gives dStart 100 and dEnd 900, so kEndAtStart; a projection at (500,0,0)
                    // gives equal distances within 1e-4 and kEndUndefined; one at (900,0,0) gives
                    // kEndAtEnd.
                    if (HelperMethods.ISEQUAL(dStart, dEnd, 1e-4))
                    {
                        // we have a virtual middle of the beam
                        connInput._beamEnds[ind] = Beam.eEnd.kEndUndefined;
                        continue;
                    }
                    else if (dStart < dEnd)
                        connInput._beamEnds[ind] = Beam.eEnd.kEndAtStart;
                    else
                        connInput._beamEnds[ind] = Beam.eEnd.kEndAtEnd;
                }
            }
        }
        /// <summary>
        /// Maps Revit guids to Advance Steel object ids through the attachment document's Revit
        /// link; guids without a handle are skipped, so the result can be shorter than the input
        /// and no longer line up with it by position.
        /// </summary>
        static private List<ObjectId> GetASObjectIdsFromRevitIds(ICollection<System.Guid> jointInputObjectsIds, SteelAttDocument att)
        {
            List<ObjectId> ids = new List<ObjectId>();
            RvtExtLink rvtExtLink = att.RevitLink;
            foreach (System.Guid sUid in jointInputObjectsIds)
            {
                string filerHandle = rvtExtLink.GetExtHandle(sUid);
                if (!string.IsNullOrWhiteSpace(filerHandle))
                {
                    ObjectId objId = att.Db.getObjectIdFromHandle(filerHandle);
                    ids.Add(objId);
                }
            }

            return ids;
        }
        /// <summary>
        /// Does the same mapping for member infos: the guid is used when it is set, otherwise the
        /// element id. Returns an empty list when att or its Revit link is null, and skips members
        /// without a handle.
        /// </summary>
        static public ICollection<ObjectId> GetASObjectIdsFromMemberInfos(IList<RvtSteel.SteelInputMemberInfo> members, SteelAttDocument att)
        {
            List<ObjectId> ids = new List<ObjectId>();
            if (att == null || att.RevitLink == null)
                return ids;

            RvtExtLink rvtExtLink = att.RevitLink;
            foreach (RvtSteel.SteelInputMemberInfo member in members)
            {
                string filerHandle = "";
                if (member.GUID == Guid.Empty)
                    filerHandle = rvtExtLink.GetExtHandle(member.ElementId);
                else
                    filerHandle = rvtExtLink.GetExtHandle(member.GUID);

                if (!string.IsNullOrWhiteSpace(filerHandle))
                {
                    ObjectId a360ObjId = att.Db.getObjectIdFromHandle(filerHandle);
                    ids.Add(a360ObjId);
                }
            }

            return ids;
        }
        /// <summary>
        /// Translates an Advance Steel object id into the id of its copy made by a wblock clone.
        /// The id is converted to an AutoCAD ObjectId via AsOldId and looked up in the clone's
        /// IdMapping, and the cloned id from the pair's Value is wrapped back. Ids absent from the
        /// mapping give ObjectId.kNull.
        /// </summary>
        static private ObjectId GetMappedId(ObjectId filerId, Autodesk.AutoCAD.DatabaseServices.IdMapping  mapping)
        {
            ObjectId mappedId = ObjectId.kNull;
            Autodesk.AutoCAD.DatabaseServices.IdPair pair;

            Autodesk.AutoCAD.DatabaseServices.ObjectId acadObjectId = new Autodesk.AutoCAD.DatabaseServices.ObjectId(filerId.AsOldId());
            if (mapping.Contains(acadObjectId))
            {
                pair = mapping[acadObjectId];
                mappedId = new ObjectId((long)pair.Value.OldIdPtr);
            }
            return mappedId;
        }
        /// <summary>
        /// Collects the AutoCAD representation ids of the given Advance Steel objects, which are
        /// what WblockCloneObjects copies. Objects that cannot be opened or have no representation
        /// are left out, so the collection can hold fewer ids than filerIds.
        /// </summary>
        static private Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection GetAcadReprIds(ICollection<ObjectId> filerIds)
        {
            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection ret = new Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection();
            foreach (ObjectId objId in filerIds)
            {
                FilerObject obj = FilerObject.GetFilerObject(objId);
                SCAssert.Assert(obj != null, "Cannot open the AS filer object !");
                if (obj != null)
                {
                    ObjectId reprId = DatabaseManager.GetReprId(obj);
                    if (!reprId.IsNull)
                    {
                        Autodesk.AutoCAD.DatabaseServices.ObjectId acadObjectId = new Autodesk.AutoCAD.DatabaseServices.ObjectId(reprId.AsOldId());
                        ret.Add(acadObjectId);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Saves the template database to a drawing named after a fresh guid and reads that drawing
        /// back as bytes plus hash into templInfo. templInfo is created before the guards, so it is
        /// never null on return, even when nothing was saved; _binaryData and _hash are set only if
        /// reading the file succeeds.
        /// </summary>
        static private void GetTemplateConnectionBinaryData(OpenDatabase templOpenDb, SteelAttDocument eat, StructuralConnectionHandlerType rvtSCHType,
                                                            out CustomTemplateInfo templInfo)
        {
            templInfo = new CustomTemplateInfo();
            if (templOpenDb == null || eat == null || rvtSCHType == null)
                return;

            // save the dwg file
            templInfo._uid = System.Guid.NewGuid();
            // A new guid on each call gives each template its own file, and templInfo._uid records
            // which one.
            string filename = GetUserConnectionTemplateFileName(templInfo._uid.ToString());
            if (!string.IsNullOrEmpty(filename))
            {
                bool saveState = templOpenDb.CADDatabase.SaveAs(filename);
                if (!saveState)
                {
                    string msg = string.Format("Cannot save template file {0} !", filename);
                    SCAssert.Assert(false, msg);
                }

                System.Guid uid = System.Guid.Empty;
                byte[] bytes = null;
                if(Utils.SteelModelUtilities.GetModelDataFromFile(filename, out bytes, out uid))
                {
                    templInfo._binaryData = bytes;
                    templInfo._hash = uid;
                }
            }
        }
        /// <summary>
        /// Turns the beam count into a situation code and the ordered beam ids: 3 beams give 3, 2
        /// give 2, 1 gives 0, and any other count gives -1 with an empty list, which trips the
        /// assert.
        /// </summary>
        static private void AnalyzeCustomConnectionInputObjects(CustomConnectionInput ci, out List<ObjectId> input, out int situation)
        {
            situation = -1;
            input = new List<ObjectId>();
            if (ci._beams.Count == 3)
            {
                // 3 beams
                input.Add(((FilerObject)ci._beams[0]).GetObjectId());
                input.Add(((FilerObject)ci._beams[1]).GetObjectId());
                input.Add(((FilerObject)ci._beams[2]).GetObjectId());
                situation = 3;
            }
            else if (ci._beams.Count == 2)
            {
                // 2 beams
                input.Add(((FilerObject)ci._beams[0]).GetObjectId());
                input.Add(((FilerObject)ci._beams[1]).GetObjectId());
                situation = 2;
            }
            else if (ci._beams.Count == 1)
            {
                // 1 beam
                input.Add(((FilerObject)ci._beams[0]).GetObjectId());
                situation = 0;
            }
            SCAssert.Assert(situation > -1 && situation < 4, "Invalid custom connection input object situation!");
        }
        /// <summary>
        /// Copies the given objects into a new template database and points ci at the copies. The
        /// AutoCAD representations are wblock-cloned; then, inside an access on the template
        /// document, beams and drivens are remapped, user-defined connection instances that are not
        /// drivens are deleted, and the mapped removed objects are deleted. Returns the new
        /// database, or null when filerIds is empty or the database could not be made.
        /// </summary>
        static private OpenDatabase CloneCustomConnectionObjectsToNewDb(List<ObjectId> filerIds, CustomConnectionInput ci, out Document templDoc)
        {
            OpenDatabase retDB = null;
            templDoc = null;

            if (filerIds.Count() < 1) // at least one beam
                return null;

            // get the AutoCAD representations
            Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection acadObjIds = GetAcadReprIds(filerIds);

            // take the database that contains those objects
            System.Collections.IEnumerator ide = acadObjIds.GetEnumerator();
            ide.MoveNext();
            // The source database is taken from the first representation id, and all ids are
            // cloned from that one database.
            Autodesk.AutoCAD.DatabaseServices.Database acadDbo = ((Autodesk.AutoCAD.DatabaseServices.ObjectId)ide.Current).Database;

            if (acadObjIds.Count > 0)
            {
                // create a new database that will host the ASOBJECTS for the new UDC template
                CreateNewUserConnectionTemplateDb(out retDB, out templDoc);
                if (retDB != null && templDoc != null)
                {
                    // clone them to this new database
                    Autodesk.AutoCAD.DatabaseServices.IdMapping mapping = new Autodesk.AutoCAD.DatabaseServices.IdMapping();

                    // The new database was made current just before; the clone targets the model
                    // space of the host's working database, and DuplicateRecordCloning.Ignore
                    // keeps records already there instead of replacing them.
                    using (Autodesk.AutoCAD.DatabaseServices.Transaction hostTrans = Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                    {
                        // transfer them to new database
                        Autodesk.AutoCAD.DatabaseServices.BlockTable blockTable = hostTrans.GetObject(Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.WorkingDatabase.BlockTableId,
                                                                            Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead) as Autodesk.AutoCAD.DatabaseServices.BlockTable;

                        acadDbo.WblockCloneObjects(acadObjIds,
                                                blockTable[Autodesk.AutoCAD.DatabaseServices.BlockTableRecord.ModelSpace], mapping,
                                                Autodesk.AutoCAD.DatabaseServices.DuplicateRecordCloning.Ignore, false);
                    }

                    try
                    {
                        using (DocumentAccess dtransaction = new DocumentAccess(templDoc, false)) //  <<<<<<<<<<<<<<<< DATABASES
                        {
                            // change beam to new cloned ones
                            for (int ib = 0; ib < ci._beams.Count; ib++)
                            {
                                // Each beam is reopened through its mapped id, and the drivens
                                // just below are remapped the same way so udc.Drivens can later be
                                // compared with them.
                                ci._beams[ib] = DatabaseManager.Open(GetMappedId(((FilerObject)ci._beams[ib]).GetObjectId(), mapping)) as Beam;
                            }

                            // change input ids to new cloned ones 
                            ci._drivens = ci._drivens.Select(x => GetMappedId(x, mapping)).ToList();

                            // build the filter for jdobjects
                            ClassTypeFilter filter = new ClassTypeFilter();
                            // Only connection JD objects are listed; those that are not drivens
                            // and are user-defined connection instances get deleted, so the
                            // template carries no other connections.
                            filter.AppendAcceptedClass(FilerObject.eObjectType.kConnectionJDObject);

                            ObjectId[] modelObjs;
                            DatabaseManager.GetModelObjectIds(out modelObjs, filter);  // <<<<<<<<<<<<<<<< DATABASES
                            foreach (ObjectId testId in modelObjs)
                            {
                                if (!ci._drivens.Contains(testId))
                                {
                                    FilerObject fObj = DatabaseManager.Open(testId);  // <<<<<<<<<<<<<<<< DATABASES
                                    if (fObj != null)
                                    {
                                        if (fObj is Autodesk.AdvanceSteel.ConstructionTypes.UserDefinedConnectionInstance)
                                        {
                                            Autodesk.AdvanceSteel.ConstructionTypes.UserDefinedConnectionInstance udciObj = fObj as Autodesk.AdvanceSteel.ConstructionTypes.UserDefinedConnectionInstance;
                                            // Turning off ShouldDeleteDrivenWhenDeleteJoint before
                                            // the deletion keeps the instance's driven objects in
                                            // the database; the flag is set back afterwards.
                                            udciObj.ShouldDeleteDrivenWhenDeleteJoint = false;
                                            fObj.DelFromDb();
                                            udciObj.ShouldDeleteDrivenWhenDeleteJoint = true;
                                        }
                                    }
                                    else
                                        SCAssert.Assert(fObj != null, "Cannot open filer object !");
                                }
                            }

                            // Removed objects are deleted from the copy; ids missing from the
                            // mapping come back as kNull and are skipped if they fail to open.
                            List<ObjectId> removeIds = ci._removedObjs.Select(x => GetMappedId(x, mapping)).ToList();
                            foreach (ObjectId rObj in removeIds)
                            {
                                FilerObject fObj = DatabaseManager.Open(rObj);  // <<<<<<<<<<<<<<<< DATABASES
                                if (fObj != null)
                                    fObj.DelFromDb();

                            }

                            dtransaction.Commit(); //  <<<<<<<<<<<<<<<< DATABASES
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // An exception here only asserts; the new database is still returned to
                        // the caller.
                        SCAssert.Assert(false, ex.Message);
                    }
                }
            }

            return retDB;
        }
        /// <summary>
        /// Drops the uid from the attachment document's template set, then closes, destroys and
        /// releases the template database if it is open and deletes its drawing. The file is
        /// deleted only when an open database was found; a file with no open database stays on
        /// disk.
        /// </summary>
        static internal void cleanupDbAndFile(SteelAttDocument att, System.Guid templUniqueId)
        {
            // remove the dwg
            att.CustomConnectionTemplateUids.Remove(templUniqueId);
            string filename = GetUserConnectionTemplateFileName(templUniqueId.ToString());
            Autodesk.AdvanceSteel.DocumentManagement.Document tempDoc = null;
            OpenDatabase templDB = FindTemplateOpenDb(filename, out tempDoc);
            if (templDB != null)
            {
                templDB.CADDatabase.CloseInput(true);

                // Need to destroy the database to stop tracking it by our library
                DocumentManager.DestroyDatabase(templDB.CADDatabase);
                templDB.CADDatabase.ReleaseDatabase();
                templDB = null;

                if (System.IO.File.Exists(filename))
                {
                    try
                    {
                        System.IO.File.Delete(filename);
                    }
                    catch (System.Exception ex)
                    {
                        SCAssert.Assert(false, "Cannot delete old template file : " + ex.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Checks whether the components of a connection depend only on objects inside it, by
        /// letting CustomTemplateCreationVisitor visit each component with the joint object id,
        /// input ids, component ids and removed ids. Returns the visitor's HasValidDependecies, or
        /// true when doc, att or rvtConn is null.
        /// </summary>
        static internal bool CheckComponentsForExternalDependencies(Autodesk.Revit.DB.Document doc, SteelAttDocument att, 
                                        StructuralConnectionHandler rvtConn, 
                                        IList<RvtSteel.SteelInputMemberInfo> inputObjs,
                                        IList<RvtSteel.SteelInputMemberInfo> components,
                                        IList<RvtSteel.SteelInputMemberInfo> removedIds)
        {
            bool ret = true;

            if (doc != null && att != null && rvtConn != null)
            {
                // The visit runs inside a fabrication-only transaction that is committed
                // afterwards.
                using (FabricationOnlyTransaction trans = new FabricationOnlyTransaction(doc, true, true, true))
                {
                    ExtObjectId extObjId = rvtConn.GetExtObjectId(doc);
                    ObjectId jdObjId = ObjectId.kNull;
                    if (extObjId != null)
                    {
                        FilerObject fObj = SteelModelManager.Instance.GetASObject(doc, extObjId);
                        // jdObjId stays kNull when the connection has no external object id.
                        jdObjId = fObj.GetObjectId();
                    }

                    List<ObjectId> membersIds = GetASObjectIdsFromMemberInfos(components, att).ToList();
                    List<ObjectId> inputIds = GetASObjectIdsFromMemberInfos(inputObjs, att).ToList();
                    List<ObjectId> removedObjsIds = GetASObjectIdsFromMemberInfos(removedIds, att).ToList();
                    CustomTemplateCreationVisitor visitPart = new CustomTemplateCreationVisitor(jdObjId, inputIds, membersIds, removedObjsIds);

                    foreach (ObjectId objId in membersIds)
                    {
                        FilerObject fObj = DatabaseManager.Open(objId);
                        if (fObj != null)
                        {
                            fObj.Accept(visitPart);
                        }
                    }

                    ret = visitPart.HasValidDependecies;

                    trans.Commit();
                }
            }
            return ret;
        }
    }
}

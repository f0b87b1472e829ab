/*
 * Builds Advance Steel user-defined connection templates from Revit structural connection
 * handlers, and places instances of saved templates on model objects. To build a template, Revit
 * references are mapped to Advance Steel ids and the input beams are classified by which end lies
 * nearest the handler origin. The beams and the created and removed objects are then cloned into a
 * fresh CAD database, the template is built there, and the result is saved to a temp .dwg whose
 * bytes and hash are read back. To place an instance, a saved template .dwg is reopened and
 * applied to the mapped input objects. SaveUserConnectionTemplateDb makes sure the temp file for a
 * handler type exists and matches the hash stored on the type, rebuilding it from the type's
 * stored data when it does not. Several steps switch the current CAD database and then put the
 * previous one back, and every template database is closed, destroyed and released in that
 * sequence.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Conversions.Utils.ObjectId;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Modelling;

using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using AcclassesMgd = Autodesk.AutoCAD.Runtime;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.DB.Steel;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.SteelConnections.ASRvtGeomConversions;
using Autodesk.SteelConnectionsDB.Utils;
using DesignDataLib;
using Document = Autodesk.Revit.DB.Document;
using ASDocument = Autodesk.AdvanceSteel.DocumentManagement.Document;
using ObjectId = Autodesk.AdvanceSteel.CADLink.Database.ObjectId;
using AcDbObjectId = Autodesk.AutoCAD.DatabaseServices.ObjectId;
using AcDbObjectIdCollection = Autodesk.AutoCAD.DatabaseServices.ObjectIdCollection;
using AcDbIdMapping = Autodesk.AutoCAD.DatabaseServices.IdMapping;
using SteelModelManager = Autodesk.SteelConnections.ASRvtModeler.SteelModelManager;
using RvtExtLink = Autodesk.SteelConnections.ASRvtModeler.RvtExtLink;
using SteelDwgServices = Autodesk.SteelConnections.ASRvtModeler.SteelDwgServices;
using ASPoint3d = Autodesk.AdvanceSteel.Geometry.Point3d;


namespace Autodesk.SteelConnectionsDB
{
   /// <summary>
   /// Holds only static helpers and no instance state; each call passes its Revit document,
   /// attachment document and ids explicitly.
   /// </summary>
   internal class CustomConnectionUtils
   {
      /// <summary>
      /// Returns true once the template database is built; if createInstance is set, the instance
      /// must also be created and its unique id attached to the handler. rejectedDrivenMembersPos
      /// holds indexes into the created-object id list, and that list drops references that have no
      /// linked Advance Steel handle. An index therefore matches createdObjects only when every
      /// reference resolved.
      /// </summary>
      public static bool CreateASUserConnTemplateFromRvtSCH( Document doc, StructuralConnectionHandler rvtSCH, List<Reference> createdObjects, List<Reference> removedObjects, SteelAttDocument att, bool createInstance, out CustomTemplateInfo templInfo, out IList<int> rejectedDrivenMembersPos )
      {
         bool isSuccess = false;
         templInfo = null;
         rejectedDrivenMembersPos = new List<int>();

         // Early failures leave templInfo null and rejectedDrivenMembersPos empty, so callers can
         // read both outputs safely.
         if ( doc == null || rvtSCH == null || att == null ) return false;
         ElementId typeId = rvtSCH.GetTypeId();
         StructuralConnectionHandlerType handlerType = doc.GetElement( typeId ) as StructuralConnectionHandlerType;
         if ( handlerType == null )
            return false;

         // The template is named after the handler type's family name, and the same name is passed
         // to the instance created below.
         string connTemplName = handlerType.FamilyName;

         // Each of these lists can be shorter than its source, because
         // GetASObjectIdsFromMemberInfos skips references without a linked handle.
         IList<Reference> jointInputObjectsMembers = SteelConnectionUtil.GetInputMemberInfos( rvtSCH );
         List<ObjectId> jointInputObiectsIds = GetASObjectIdsFromMemberInfos( jointInputObjectsMembers, att ).ToList();
         List<ObjectId> createdObjectIds = GetASObjectIdsFromMemberInfos( createdObjects, att ).ToList();
         List<ObjectId> removedObjectIds = GetASObjectIdsFromMemberInfos( removedObjects, att ).ToList();

         CustomConnectionInput ci;
         // Every input object becomes a "beam" entry, whatever its type, with an end chosen
         // relative to the handler origin.
         FilterDrivers( jointInputObiectsIds, GeometryConversion.ToPoint( rvtSCH.GetOrigin() ), out ci );
         ci._drivens = createdObjectIds;
         ci._removedObjs = removedObjectIds;

         OpenDatabase templOpenDb = null;
         // A template needs at least one created object to drive and one input object to attach
         // to; otherwise nothing is built and false is returned.
         if ( ci._drivens.Count > 0 && ci._beams.Count > 0 )
         {
            List<ObjectId> createdObjsRejectedIds;
            // CreateUserDefinedTemplate changes ci as it works: after cloning, ci._beams and
            // ci._drivens hold ids in the template database, not in the model.
            templOpenDb = CreateUserDefinedTemplate( connTemplName, ci, att, out createdObjsRejectedIds );
            if ( templOpenDb != null )
            {
               // GetTemplateConnectionBinaryData always assigns a new CustomTemplateInfo, even
               // when saving or reading the file fails; in that case the info carries a uid but no
               // data.
               GetTemplateConnectionBinaryData( templOpenDb, att, handlerType, out templInfo );
               if ( templInfo != null )
                  isSuccess = true;

               // any rejected driven objects?
               foreach ( ObjectId objId in createdObjsRejectedIds )
               {
                  // ci._drivens now holds the cloned ids in the same order as createdObjectIds,
                  // and the rejected ids are also cloned ids, so IndexOf yields positions in the
                  // original created list.
                  int rejectedPos = ci._drivens.IndexOf( objId );
                  if ( rejectedPos > -1 )
                     rejectedDrivenMembersPos.Add( rejectedPos );
               }
            }
         }

         if ( isSuccess )
         {
            // optionally also create the corresponding UDCI instance
            if ( createInstance && templOpenDb != null )
            {
               UserDefinedConnectionInstance udci = null;
               // The instance uses the model input ids, not the cloned ones, together with the
               // beam ends FilterDrivers computed against the handler origin.
               udci = UserDefinedConnectionInstance.CreateFrom( templOpenDb, connTemplName, jointInputObiectsIds, ci._beamEnds );
               if ( udci != null )
                  isSuccess = SteelElementProperties.AddToElement( rvtSCH, udci.GetUniqueId(), false );
               else
                  isSuccess = false;
            }
         }

         return isSuccess;
      }

      /// <summary>
      /// Places an instance of an already saved template file on the joint inputs. Only the Guid of
      /// each tuple is read; ends are worked out again from rvtSCHOrigin. Any failure, including an
      /// exception or no resolvable inputs, posts ConnectionFailedWarning on the handler and
      /// returns false.
      /// </summary>
      public static bool CreateASUserConnTemplateInstanceFromRvtSCH( Document doc, ElementId rvtSCHId, SteelAttDocument att, Guid asUid, List<Tuple<Guid, ASPoint3d>> jointInputInformation, ASPoint3d rvtSCHOrigin, string templateName, string templateDWGFullFilePath )
      {
         bool isSuccess = false;
         if ( att == null)
            return isSuccess;
         try
         {
            // Existing warnings on the handler are cleared and flushed first, so the only warning
            // left afterwards is the one posted below when this run fails.
            RvtExtWarnings.ClearWarnings( doc, rvtSCHId );
            RvtExtWarnings.FlushWarnings( doc, rvtSCHId );
            List<Guid> jointInputObjectsIds = new List<Guid>();
            foreach ( var entry in jointInputInformation )
            {
               jointInputObjectsIds.Add( entry.Item1 );
            }
            // Guids whose linked handle is blank are skipped; if none resolve, no template is
            // opened and the call ends as a failure.
            var jointInputObiects = GetASObjectIdsFromRevitIds( jointInputObjectsIds, att );
            if ( jointInputObiects.Count > 0 )
            {
               ASDocument templDoc = null;
               // Returns null when the file does not exist or cannot be opened; in that case the
               // assert below fires.
               OpenDatabase templOpenDb = CreateUserConnectionTemplateDbFromFile( templateDWGFullFilePath, out templDoc );
               if ( templOpenDb != null )
               {
                  CustomConnectionInput ci;
                  FilterDrivers( jointInputObiects, rvtSCHOrigin, out ci );

                  // CreateFrom receives the model ids of the inputs and the ends from
                  // FilterDrivers, in matching index order.
                  var ud = UserDefinedConnectionInstance.CreateFrom( templOpenDb, templateName, jointInputObiects, ci._beamEnds );

                  if ( ud != null )
                  {
                     // With Guid.Empty the instance keeps the unique id that CreateFrom gave it.
                     if ( asUid != Guid.Empty )
                        ud.SetUniqueId( asUid );
                     isSuccess = true;
                  }

                  // The temporary template database is released whether or not the instance was
                  // created. The close, destroy and release steps follow the same sequence used in
                  // the other teardown paths of this class.
                  templOpenDb.CADDatabase.CloseInput( true );
                  DocumentManager.DestroyDatabase( templOpenDb.CADDatabase );
                  templOpenDb.CADDatabase.ReleaseDatabase();
                  templOpenDb = null;

               }
               else
               {
                  SCAssert.Assert( false, "Can't create user defined connection template instance!" );
               }
            }
         }
         catch (System.Exception ex)
         {
            SCAssert.Assert( false, ex );
            isSuccess = false;
         }
         if (!isSuccess)
         {
            RvtExtWarnings.PostWarning( doc, rvtSCHId, RvtExtWarnings.ConnectionFailedWarning );
         }

         return isSuccess;
      }

      /// <summary>
      /// Returns an empty string when the id is not a connection handler or its type cannot be
      /// resolved.
      /// </summary>
      public static string GetSCHTypeFamilyName( Document doc, ElementId rvtSCHId )
      {
         string typeName = "";

         StructuralConnectionHandler rvtSCH = doc.GetElement( rvtSCHId ) as StructuralConnectionHandler;
         if ( rvtSCH != null )
         {
            ElementId typeId = rvtSCH.GetTypeId();
            StructuralConnectionHandlerType handlerType = doc.GetElement( typeId ) as StructuralConnectionHandlerType;
            if ( handlerType != null )
            {
               typeName = handlerType.FamilyName;
            }
         }

         return typeName;
      }

      // returns true if fab info is ok, false if has empty fab data
      public static bool CheckFabricationData( Document doc, IList<Reference> members )
      {
         // Ends as false if a referenced handler has no fabrication data, or if AddFabricationData
         // reports that it fabricated any elements. A true result therefore means no element
         // needed fabricating. Null references and invalid ids are ignored.
         bool fabInfoOk = true;
         // this will be the list of existing members with empty fabrication data;
         List<Element> membersToFabricate = new List<Element>();

         // first, check if all references have fabrication data:
         foreach (Reference memberRef in members)
         {
            if (memberRef != null && memberRef.ElementId != ElementId.InvalidElementId)
            {
               SteelElementProperties memberFabInfo = SteelElementProperties.GetSteelElementProperties( doc.GetElement( memberRef.ElementId ) );
               if ( memberFabInfo == null )
               {
                  Element memberElem = doc.GetElement( memberRef.ElementId );
                  // A connection handler without fabrication data stops the scan at once; it is
                  // never passed to AddFabricationData.
                  if (memberElem is StructuralConnectionHandler)
                  {
                     fabInfoOk = false;
                     break;
                  }
                  else
                  {
                     membersToFabricate.Add( memberElem );
                  }
               }
            }
         }

         if ( fabInfoOk )
         {
            // see if we need to fabricate any objects
            if ( membersToFabricate.Count() > 0)
            {
               // The fabrication step runs only when no handler failed. A null result leaves
               // fabInfoOk true.
               IList<ElementId> fabricatedObjsIds = FabricationDataHelper.AddFabricationData( doc, membersToFabricate, false, false);
               if ( fabricatedObjsIds != null)
               {
                  if ( fabricatedObjsIds.Count > 0 )
                     fabInfoOk = false;
               }
            }
         }

         return fabInfoOk;
      }

      /// <summary>
      /// Builds the template in a new database and returns it, or null on failure. The situation
      /// code selects the CreateTemplate overload: 0 means one beam, 2 means two, 3 means three.
      /// createdObjsRejected lists driven ids, as cloned into the template database, that the
      /// template did not keep.
      /// </summary>
      private static OpenDatabase CreateUserDefinedTemplate( string name, CustomConnectionInput ci, SteelAttDocument eat, out List<ObjectId> createdObjsRejected )
      {
         var input = new List<ObjectId>();
         createdObjsRejected = new List<ObjectId>();

         int situation;
         List<ObjectId>  beamsInput;
         // Example: with two beams, situation is 2 and the clone input is beam 0, beam 1, then the
         // drivens and the removed objects in that order.
         AnalyzeCustomConnectionInputObjects( ci, out beamsInput, out situation );
         input.AddRange( beamsInput );
         // With an invalid situation only the beam list, which is then empty, is cloned.
         if ( situation > -1 )
         {
            input.AddRange( ci._drivens );
            input.AddRange( ci._removedObjs );
         }

         OpenDatabase templOpenDb = null;

         // save the current database so we can set it back
         using ( var doc = DocumentManager.GetCurrentDocument() )
         {
            // Creating the template database makes it current, so the previous database is
            // captured here and restored in the finally block.
            var prevOpenDb = doc.CurrentDatabase;
            ASDocument templDoc = null;

            try
            {
               bool success    = false;
               UserDefinedConnection udc=null;

               // After this call ci's beam and driven ids refer to the clones, so the opens below
               // read objects in the template database within a DocumentAccess on templDoc.
               templOpenDb = CloneCustomConnectionObjectsToNewDb( input, ci, out templDoc );
               using ( var dm = new DocumentAccess( templDoc ) )
               {
                  switch ( situation )
                  {
                     // Only the single-beam overload takes a beam end; the two- and three-beam
                     // overloads take the beams alone.
                     case 0:
                     {
                        Beam b1 = null;
                        FilerObject o1 = DatabaseManager.Open( ci._beams[0] );
                        if ( o1 != null && o1 is Beam )
                        {
                           b1 = o1 as Beam;
                        }

                        if ( b1 != null )
                        {
                           udc = UserDefinedConnection.CreateTemplate( templOpenDb, name, b1, ci._beamEnds[0], ci._drivens );
                        }
                        else
                        {
                           SCAssert.Assert( false, "Invalid input beam" );
                        }
                     }
                     break;
                     case 2:
                     {
                        Beam b1 = null;
                        FilerObject o1 = DatabaseManager.Open( ci._beams[0] );
                        if ( o1 != null && o1 is Beam )
                           b1 = o1 as Beam;

                        Beam b2 = null;
                        FilerObject o2 = DatabaseManager.Open( ci._beams[1] );
                        if ( o2 != null && o2 is Beam )
                           b2 = o2 as Beam;

                        if ( (b1 != null) && (b2 != null) )
                        {
                           udc = UserDefinedConnection.CreateTemplate( templOpenDb, name, b1, b2, ci._drivens );
                        }
                        else
                        {
                           SCAssert.Assert( false, "Invalid input beam(s)" );
                        }
                     }
                     break;
                     case 3:
                     {
                        Beam b1 = null;
                        FilerObject o1 = DatabaseManager.Open( ci._beams[0] );
                        if ( o1 != null && o1 is Beam )
                           b1 = o1 as Beam;

                        Beam b2 = null;
                        FilerObject o2 = DatabaseManager.Open( ci._beams[1] );
                        if ( o2 != null && o2 is Beam )
                           b2 = o2 as Beam;

                        Beam b3 = null;
                        FilerObject o3 = DatabaseManager.Open( ci._beams[2] );
                        if ( o3 != null && o3 is Beam )
                           b3 = o3 as Beam;

                        if ( (b1 != null) && (b2 != null) && (b3 != null) )
                        {
                           udc = UserDefinedConnection.CreateTemplate( templOpenDb, name, b1, b2, b3, ci._drivens );
                        }
                        else
                        {
                           SCAssert.Assert( false, "Invalid input beam(s)" );
                        }
                     }
                     break;
                  }

                  if ( udc != null )
                  {
                     success = true;

                     // Rejected ids are computed only when the counts differ. They are the cloned
                     // drivens that udc.Drivens does not contain.
                     if ( udc.Drivens.Count() != ci._drivens.Count() )
                     {
                        createdObjsRejected = ci._drivens.Where( x => !udc.Drivens.Contains( x ) ).ToList();
                     }
                  }

                  // The document access is committed whether or not a template was created.
                  dm.Commit();
               }


               // On failure the template database is torn down and null is returned to the caller.
               if ( !success )
               {
                  templOpenDb.CADDatabase.CloseInput( true );
                  DocumentManager.DestroyDatabase( templOpenDb.CADDatabase );
                  templOpenDb.CADDatabase.ReleaseDatabase();
                  templOpenDb = null;
               }
            }
            catch ( Exception ex )
            {
               SCAssert.Assert( false, "Cannot create template", ex );
            }
            finally
            {
               // Puts back the database that was current on entry, only if the clone step replaced
               // it.
               if ( doc.CurrentDatabase != prevOpenDb )
               {
                  SteelDwgServices.Instance.Enabler.SetCurrentDatabase( prevOpenDb.CADDatabase );
               }
            }
         }

         return templOpenDb;
      }

      /// <summary>
      /// Makes sure the temp .dwg named after the type's template uid exists and matches the model
      /// hash stored on the type, and returns its path. The path is empty when the element, type,
      /// attachments, uid or hash is missing or empty. An open template whose file hash differs is
      /// discarded together with its file and uid. A mismatching file on disk is deleted and
      /// rebuilt from the data stored on the type.
      /// </summary>
      public static string SaveUserConnectionTemplateDb( Document doc, ElementId rvtSCHId )
      {
         string templName = "";

         StructuralConnectionHandler rvtSCH = doc.GetElement( rvtSCHId ) as StructuralConnectionHandler;
         if ( rvtSCH != null )
         {
            ElementId typeId = rvtSCH.GetTypeId();
            StructuralConnectionHandlerType handlerType = doc.GetElement( typeId ) as StructuralConnectionHandlerType;
            if ( handlerType != null )
            {
               SteelAttDocument att = SteelModelManager.Instance.GetAttachments( doc );
               if ( att != null )
               {
                  OpenDatabase templOpenDb = null;
                  ASDocument templDoc = null;

                  Guid templUniqueId = Guid.Empty;
                  if ( handlerType.GetCustomConnectionTemplateUniqueId( out templUniqueId ) )
                  {
                     if ( templUniqueId != Guid.Empty )
                     {
                        Guid templModelHash = Guid.Empty;
                        if ( handlerType.GetCustomConnectionTemplateDataHash( out templModelHash ) )
                        {
                           if ( templModelHash != Guid.Empty )
                           {
                              // Example: a uid string u gives the path <temp dir>/u.dwg.
                              templName = GetUserConnectionTemplateFileName( templUniqueId.ToString() );

                              templOpenDb = FindTemplateOpenDb( templName, out templDoc );
                              if ( templOpenDb != null )
                              {
                                 // An open template that was never written to disk is saved first,
                                 // so the hash comparison below has a file to read.
                                 if ( !System.IO.File.Exists( templName ) )
                                 {
                                    bool saveSuccess = templOpenDb.CADDatabase.SaveAs( templName );
                                    if ( !saveSuccess )
                                    {
                                       string assertText = string.Format( "Cannot save template file {0} !", templName );
                                       SCAssert.Assert( false, assertText );
                                    }
                                 }

                                 // remove the DB from the open databases if the hashes mismatch
                                 Guid templFileHash = Guid.Empty;
                                 templFileHash = SteelModelUtilities.GetLocalFileHash( templName );
                                 if ( templModelHash != templFileHash )
                                 {
                                    // cleanupDbAndFile also removes the uid from the attachment's
                                    // template list and deletes the file, so the restore path
                                    // below starts clean.
                                    cleanupDbAndFile( att, templUniqueId );
                                    templOpenDb = null;
                                 }
                              }

                              if ( templOpenDb == null )
                              {
                                 bool foundFile = false;

                                 // look for the file with the model data in the same location where we expect to create it
                                 if ( System.IO.File.Exists( templName ) )
                                 {
                                    Guid localFileHash = SteelModelUtilities.GetLocalFileHash( templName );
                                    if ( templModelHash != localFileHash )
                                    {
                                       try
                                       {
                                          System.IO.File.Delete( templName );
                                       }
                                       catch ( Exception ex )
                                       {
                                          SCAssert.Assert( false, "Cannot delete old template file", ex );
                                       }
                                    }
                                    else
                                    {
                                       foundFile = true;
                                    }
                                 }

                                 // Stays true when the file was found or the type stores no data.
                                 // In the latter case the path is returned even though no file may
                                 // exist.
                                 bool byLocalDBSuccess = true;
                                 if ( !foundFile )
                                 {
                                    // restore the db content from the array if can't find it
                                    int templDataSize = handlerType.GetCustomConnectionTemplateDataSize();
                                    if ( templDataSize > 0 )
                                    {
                                       // The buffer is sized from the type's stored data size,
                                       // filled by the type, then handed to RestoreModelFromData
                                       // as bytes together with the expected hash and the target
                                       // path.
                                       using ( var marshBuf = new MarshalBufferManager( templDataSize ) )
                                       {
                                          handlerType.GetCustomConnectionTemplateData( marshBuf.Buffer, marshBuf.BufferSize );
                                          byLocalDBSuccess =
                                             SteelModelUtilities.RestoreModelFromData( marshBuf.GetBytes(), templModelHash, templName );
                                       }
                                    }
                                 }

                                 if ( !byLocalDBSuccess )
                                 {
                                    SCAssert.Assert( false, "Error saving template to file" );
                                 }
                              }
                           }
                        }
                     }
                  }
               }
            }
         }
         return templName;
      }

      /// <summary>
      /// Searches every open document's databases for one whose file name equals the given path
      /// exactly, using ordinal string equality. Databases with an empty file name never match. The
      /// first match wins and its owning document is returned through templDoc.
      /// </summary>
      private static OpenDatabase FindTemplateOpenDb( string filename, out ASDocument templDoc )
      {
         OpenDatabase retOpenDb = null;
         templDoc = null;

         List<ASDocument> allDocs = DocumentManager.GetAllDocuments();
         foreach ( var doc in allDocs )
         {
            if ( doc != null )
            {
               List<OpenDatabase> allDBs = doc.Databases.ToList();
               foreach ( var opendb in allDBs )
               {
                  string opendbFilename = opendb.CADDatabase.FileName;
                  if ( ( opendbFilename == filename ) && !string.IsNullOrEmpty( opendbFilename ) )
                  {
                     retOpenDb = opendb;
                     templDoc = doc;
                     break;
                  }
               }
            }

            // Stops the outer loop once the inner loop has found a match.
            if ( retOpenDb != null )
            {
               break;
            }

         }

         return retOpenDb;
      }

      /// <summary>
      /// Creates an empty CAD database and makes it current; this call does not restore the
      /// previous current database, so the caller must. Succeeds only when both the database and
      /// the current document's OpenDatabase wrapper exist.
      /// </summary>
      private static bool CreateNewUserConnectionTemplateDb( out OpenDatabase templDB, out ASDocument templDoc )
      {
         bool isSuccess = false;
         templDB = null;

         AdvanceSteel.CADLink.Database.Database newACADDb = AdvanceSteel.CADLink.Database.Database.CreateDatabase( true, true );
         SteelDwgServices.Instance.Enabler.SetCurrentDatabase( newACADDb );
         templDoc = DocumentManager.GetCurrentDocument();
         if ( newACADDb != null && templDoc != null )
         {
            templDoc.CurrentCADDatabase = newACADDb;
            templDB = templDoc.CurrentDatabase;
            if ( templDB != null )
            {
               isSuccess = true;
            }
         }

         return isSuccess;
      }

      /// <summary>
      /// Opens a template .dwg into a new database and returns its OpenDatabase wrapper, or null
      /// when the file is missing or fails to open. The new database is made current only long
      /// enough to obtain the wrapper.
      /// </summary>
      private static OpenDatabase CreateUserConnectionTemplateDbFromFile( string filename, out ASDocument templDoc )
      {
         OpenDatabase retOpenDb = null;
         templDoc = null;

         if ( System.IO.File.Exists( filename ) )
         {
            // save the current database so we can set it back
            using ( var doc = DocumentManager.GetCurrentDocument() )
            {
               var prevOpenDb = doc.CurrentDatabase;

               AdvanceSteel.CADLink.Database.Database newACADDb = AdvanceSteel.CADLink.Database.Database.CreateDatabase( false, true );
               if ( newACADDb != null && newACADDb.Open( filename ) )
               {
                  SteelDwgServices.Instance.Enabler.SetCurrentDatabase( newACADDb );
                  templDoc = DocumentManager.GetCurrentDocument();
                  if ( templDoc != null )
                  {
                     templDoc.CurrentCADDatabase = newACADDb;
                     retOpenDb = templDoc.CurrentDatabase;
                  }
                  // The previous database is restored only on this branch, which is the only
                  // branch that changed it.
                  SteelDwgServices.Instance.Enabler.SetCurrentDatabase( prevOpenDb.CADDatabase );
               }
            }

         }

         return retOpenDb;
      }

      /// <summary>
      /// Maps a name to "&lt;name&gt;.dwg" inside the user's temp directory, so the same uid always
      /// yields the same path.
      /// </summary>
      private static string GetUserConnectionTemplateFileName( string name )
      {
         string templName = System.String.Empty;
         name += ".dwg";
         templName = System.IO.Path.Combine( System.IO.Path.GetTempPath(), name );

         return templName;
      }

      /// <summary>
      /// Treats every driver id as a beam and fills _beamEnds in parallel, with kStart as the
      /// default. Given an origin, each id that opens as a Beam gets the end nearest the origin's
      /// projection onto its system line, or kBoth when the two distances agree within 0.0001.
      /// Example: on a 6000 mm beam, a projection at 500 gives distances 500 and 5500, so the end
      /// is kStart; a projection at 3000 gives kBoth.
      /// </summary>
      private static void FilterDrivers( List<ObjectId> driversIds, ASPoint3d rvtSCHOrigin, out CustomConnectionInput connInput )
      {
         connInput = new CustomConnectionInput();
         foreach ( var drId in driversIds )
         {
            connInput._beams.Add( drId );
            connInput._beamEnds.Add( Beam.eEnd.kStart );
         }

         if ( rvtSCHOrigin != null )
         {
            // now closed ends to the origin
            var scaledOrigin = GeometryConversion.ScaleToMM( rvtSCHOrigin );
            for ( int i = 0; i < connInput._beams.Count; i++ )
            {
               Beam driverBeam = DatabaseManager.Open( connInput._beams[i] ) as Beam;
               if ( driverBeam != null )
               {
                  var pStart = driverBeam.GetPointAtStart();
                  var pEnd = driverBeam.GetPointAtEnd();
                  var pProj = driverBeam.GetClosestPointToSystemline( scaledOrigin );
                  double distStart = pStart.DistanceTo( pProj );
                  double distEnd   = pEnd.DistanceTo( pProj );
                  if ( HelperMethods.ISEQUAL( distStart, distEnd, 0.0001 ) )
                  {
                     // middle?
                     connInput._beamEnds[i] = Beam.eEnd.kBoth;
                  }
                  else if ( distStart < distEnd )
                  {
                     connInput._beamEnds[i] = Beam.eEnd.kStart;
                  }
                  else
                  {
                     connInput._beamEnds[i] = Beam.eEnd.kEnd;
                  }
               }
            }
         }
      }

      /// <summary>
      /// Looks up each Guid's Advance Steel handle through the Revit link. Blank handles are
      /// skipped, so result indexes do not line up with the input whenever one is skipped.
      /// </summary>
      private static List<ObjectId> GetASObjectIdsFromRevitIds( ICollection<Guid> jointInputObjectsIds, SteelAttDocument att )
      {
         var retASIds = new List<ObjectId>();
         RvtExtLink link = att.RevitLink;
         foreach ( var inRvtId in jointInputObjectsIds )
         {
            string asHandle = link.GetExtHandle( inRvtId );
            if ( !string.IsNullOrWhiteSpace( asHandle ) )
            {
               ObjectId asId = att.Db.getObjectIdFromHandle( asHandle );
               retASIds.Add( asId );
            }
         }
         return retASIds;
      }

      /// <summary>
      /// Returns an empty list when the attachment or its Revit link is missing. For each reference
      /// the fabrication unique id is preferred, and the element id is used only when that id is
      /// Guid.Empty. References with a null or blank handle are skipped.
      /// </summary>
      public static ICollection<ObjectId> GetASObjectIdsFromMemberInfos( IList<Reference> members, SteelAttDocument att )
      {
         var retASIds = new List<ObjectId>();
         if ( att == null || att.RevitLink == null )
            return retASIds;
         RvtExtLink link = att.RevitLink;
         foreach ( Reference memberInfo in members )
         {
            if (memberInfo != null)
            {
               string asHandle = "";

               var fabrInfo = SteelElementProperties.GetFabricationUniqueID( att.RvtDoc, memberInfo );
               if ( fabrInfo == Guid.Empty )
               {
                  asHandle = link.GetExtHandle( memberInfo.ElementId );
               }
               else
               {
                  asHandle = link.GetExtHandle( fabrInfo );
               }
               if ( !string.IsNullOrWhiteSpace( asHandle ) )
               {
                  ObjectId asId = att.Db.getObjectIdFromHandle( asHandle );
                  retASIds.Add( asId );
               }
            }
         }
         return retASIds;
      }

      /// <summary>
      /// Converts the Advance Steel id to an AutoCAD id, looks it up in the clone mapping and turns
      /// the clone's id back into an Advance Steel id. Returns kNull when the object was not part
      /// of the clone.
      /// </summary>
      private static ObjectId GetMappedId( ObjectId filerId, IdMapping mapping )
      {
         ObjectId retId = ObjectId.kNull;
         var oldId = new AutoCAD.DatabaseServices.ObjectId( filerId.AsOldId() );
         if ( mapping.Contains( oldId ) )
         {
            retId = new ObjectId( mapping[oldId].Value.OldIdPtr );
         }
         return retId;
      }

      /// <summary>
      /// Collects the CAD representation id of each Advance Steel object. Objects that cannot be
      /// opened or that have a null representation are left out, so the result can be shorter than
      /// the input.
      /// </summary>
      private static AcDbObjectIdCollection GetAcadReprIds( ICollection<ObjectId> filerIds )
      {
         var retIds = new AcDbObjectIdCollection();

         // build the list of acad objects
         foreach ( var fId in filerIds )
         {
            var ap = FilerObject.GetFilerObject( fId );
            SCAssert.Assert( ap != null, "Cannot open the AS filer object !" );
            if ( ap != null )
            {
               var r = DatabaseManager.GetReprId( ap );
               if ( !r.IsNull() )
               {
                  var acObjId = new AcDbObjectId( r.AsOldId() );
                  retIds.Add( acObjId );
               }
            }
         }

         return retIds;
      }

      /// <summary>
      /// Always replaces templInfo with a new object carrying a fresh uid; it returns early with no
      /// data when any argument is null. The database is saved to the temp path derived from that
      /// uid, then its bytes and hash are read back. A failed read leaves the uid set but the data
      /// and hash unset.
      /// </summary>
      private static void GetTemplateConnectionBinaryData( OpenDatabase templOpenDb,  SteelAttDocument eat, StructuralConnectionHandlerType rvtSCHType, out CustomTemplateInfo templInfo )
      {
         templInfo = new CustomTemplateInfo();
         if ( templOpenDb == null || eat == null || rvtSCHType == null )
            return;

         templInfo._uid = Guid.NewGuid();

         string filename = GetUserConnectionTemplateFileName(templInfo._uid.ToString());

         if (!String.IsNullOrEmpty(filename))
         {
            bool saveSuccess = templOpenDb.CADDatabase.SaveAs( filename );
            if ( !saveSuccess )
            {
               string assertText = string.Format( "Cannot save template file {0} !", filename );
               SCAssert.Assert( false, assertText );
            }

            Guid fileHash = Guid.Empty;
            byte[] data   = null;
            if (SteelModelUtilities.GetModelDataFromFile( filename, out data, out fileHash ))
            {
               templInfo._binaryData = data;
               templInfo._hash       = fileHash;
            }
         }
      }

      /// <summary>
      /// Maps one, two or three beams to situation 0, 2 or 3 and copies them in order. Any other
      /// count, including zero or four, gives situation -1 with an empty list and fires the assert.
      /// Situation 1 is never produced.
      /// </summary>
      private static void AnalyzeCustomConnectionInputObjects( CustomConnectionInput ci, out List<ObjectId> input, out int situation )
      {
         situation = -1;  // invalid situation

         input = new List<ObjectId>();

         // put the objects in the right order
         if ( ci._beams.Count == 3  )
         {
            input.Add( ci._beams[0] );
            input.Add( ci._beams[1] );
            input.Add( ci._beams[2] );
            situation = 3;
         }
         else if ( ci._beams.Count == 2  )
         {
            input.Add( ci._beams[0] );
            input.Add( ci._beams[1] );
            situation = 2;

         }
         else if ( ci._beams.Count == 1 )
         {
            input.Add( ci._beams[0] );
            situation = 0;
         }
         
         SCAssert.Assert( situation > -1 && situation < 4, "Invalid custom connection input object situation!" );
      }


      /// <summary>
      /// Clones the given objects into a new template database and returns it. When the input is
      /// empty it returns null, or after a failed clone an unfilled database. In the clone it
      /// remaps ci in place, deletes connection instances that are not among the drivens, and
      /// deletes the removed objects.
      /// </summary>
      private static OpenDatabase CloneCustomConnectionObjectsToNewDb( List<ObjectId> filerIds, CustomConnectionInput ci, out ASDocument templDoc )
      {
         OpenDatabase retOpenDb = null;
         templDoc = null;

         // do some validation
         if ( filerIds.Count() < 1 )
            return null;

         // build the list of acad objects
         AcDbObjectIdCollection acadObjs = GetAcadReprIds( filerIds );
         // The source database is taken from the first representation id, and the whole collection
         // is cloned from that one database.
         var acadEnumerator = acadObjs.GetEnumerator();
         acadEnumerator.MoveNext();
         var acadDB = ((AcDbObjectId) acadEnumerator.Current).Database;

         if ( acadObjs.Count > 0 )
         {
            // This call makes the new database current; CreateUserDefinedTemplate restores the
            // previous one afterwards.
            if ( CreateNewUserConnectionTemplateDb(out retOpenDb, out templDoc) )
            {
               AcDbIdMapping mapping = null;

               try
               {
                  using ( var trans = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction() )
                  {
                     var bt =
                        trans.GetObject( HostApplicationServices.WorkingDatabase.BlockTableId, OpenMode.ForRead )
                           as BlockTable;
                     var ms =
                        trans.GetObject( bt[BlockTableRecord.ModelSpace], OpenMode.ForRead ) as BlockTableRecord;

                     mapping = new AcDbIdMapping();
                     // Objects are cloned into the working database's model space; with
                     // DuplicateRecordCloning.Replace, symbol table records that already exist in
                     // the target are replaced.
                     acadDB.WblockCloneObjects( acadObjs, ms.ObjectId, mapping, DuplicateRecordCloning.Replace, false );
                     trans.Commit();
                  }
               }
               catch ( Exception ex )
               {
                  SCAssert.Assert( false, ex );
               }

               SCAssert.Assert( null != mapping, "Failed to create mapping when copying objects between databases." );

               try
               {
                  using ( var dm = new DocumentAccess( templDoc ) )
                  {
                     for ( int i = 0; i < ci._beams.Count; i++ )
                     {
                        // From here on ci refers to clones; a beam that was not cloned becomes
                        // kNull.
                        ci._beams[i] = GetMappedId( ci._beams[i], mapping );
                     }

                     ci._drivens = ci._drivens.Select( x => GetMappedId( x, mapping ) ).ToList();

                     var classFilter = new ClassTypeFilter();
                     classFilter.AppendAcceptedClass( FilerObject.eObjectType.kUDCTemplate );
                     ObjectId[] allUDCs;
                     DatabaseManager.GetModelObjectIds( out allUDCs, classFilter );
                     // Any template-class object in the new database that is not one of the
                     // drivens, and that opens as a connection instance, is deleted.
                     foreach ( var aUdc in allUDCs )
                     {
                        if ( !ci._drivens.Contains( aUdc ) )
                        {
                           var filerObjUdc = DatabaseManager.Open( aUdc );
                           if ( filerObjUdc != null )
                           {
                              if ( filerObjUdc is UserDefinedConnectionInstance )
                              {
                                 var udci = filerObjUdc as UserDefinedConnectionInstance;
                                 // Driven deletion is switched off around DelFromDb so that
                                 // deleting the instance leaves its driven objects in the
                                 // template, then switched back on.
                                 udci.ShouldDeleteDrivenWhenDeleteJoint = false;
                                 udci.DelFromDb();
                                 udci.ShouldDeleteDrivenWhenDeleteJoint = true;
                              }
                           }
                           else
                           {
                              SCAssert.Assert( filerObjUdc != null, "Cannot open filer object !" );
                           }
                        }
                     }

                     // Removed objects are mapped to their clones and each clone that opens is
                     // deleted, so the template records them as absent.
                     var cleanupIds = ci._removedObjs.Select( x => GetMappedId( x, mapping ) ).ToList();
                     foreach ( var toCleanup in cleanupIds )
                     {
                        var o = DatabaseManager.Open(toCleanup);
                        if ( o != null )
                           o.DelFromDb();
                     }


                     dm.Commit();
                  }
               }
               catch ( Exception ex )
               {
                  SCAssert.Assert( false, ex );
               }

            }
         }

         return retOpenDb;
      }

      /// <summary>
      /// Removes the uid from the attachment's template list. If a database is open for the uid's
      /// temp path, that database is torn down and the file deleted; a file with no open database
      /// is left on disk.
      /// </summary>
      internal static void cleanupDbAndFile( SteelAttDocument att, Guid templUniqueId )
      {
         // first remove from the attachment too
         att.CustomConnectionTemplateUids.Remove( templUniqueId );

         string filename = GetUserConnectionTemplateFileName( templUniqueId.ToString() );
         ASDocument templDoc = null;
         OpenDatabase templOpenDb = FindTemplateOpenDb( filename, out templDoc );
         if ( templOpenDb != null )
         {
            templOpenDb.CADDatabase.CloseInput( true );
            DocumentManager.DestroyDatabase( templOpenDb.CADDatabase );
            templOpenDb.CADDatabase.ReleaseDatabase();
            templOpenDb = null;

            // cleanup the file too
            if ( System.IO.File.Exists( filename ) )
            {
               try
               {
                  System.IO.File.Delete( filename );
               }
               catch ( Exception ex )
               {
                  SCAssert.Assert( false, "Cannot delete old template file!", ex );
               }
            }
         }

      }

      /// <summary>
      /// Returns true when any of doc, att or rvtConn is null. Otherwise a
      /// CustomTemplateCreationVisitor is run over each component that opens, and its
      /// HasValidDependecies is returned. The connection's own id is kNull when it has no external
      /// id.
      /// </summary>
      internal static bool CheckComponentsForExternalDependencies( Document doc, SteelAttDocument att, 
                                                                   StructuralConnectionHandler rvtConn, IList<Reference> inputObjs,
                                                                   IList<Reference> components, IList<Reference> removedIds )
      {
         bool noExternalDependences = true;

         if ( doc != null && att != null && rvtConn != null )
         {
            // The lookups and visits run inside a fabrication-only transaction that is committed
            // once the components have been visited.
            using ( var trans = new FabricationOnlyTransaction( doc, true, true, true ) )
            {
               ObjectId connRef = ObjectId.kNull;
               ExtObjectId extConnId = rvtConn.GetExtObjectId( doc );
               if ( extConnId != null )
               {
                  var connfObj = SteelModelManager.Instance.GetASObject( doc, extConnId );
                  connRef = connfObj.GetObjectId();
               }

               // The component, input and removed lists are mapped separately and given to the
               // visitor as its reference sets; only the components are visited.
               var refSCHCs = GetASObjectIdsFromMemberInfos( components, att ).ToList();
               var refInObjs = GetASObjectIdsFromMemberInfos( inputObjs, att ).ToList();
               var refOutObjs = GetASObjectIdsFromMemberInfos( removedIds, att ).ToList();
               var templateBuilder = new CustomTemplateCreationVisitor( connRef, refInObjs, refSCHCs, refOutObjs );
               foreach ( var schcRef in refSCHCs )
               {
                  var fObj = DatabaseManager.Open( schcRef );
                  if ( fObj != null )
                  {
                     fObj.Accept( templateBuilder );
                  }
               }
               noExternalDependences = templateBuilder.HasValidDependecies;

               trans.Commit();
            }
         }

         return noExternalDependences;
      }
   }
}

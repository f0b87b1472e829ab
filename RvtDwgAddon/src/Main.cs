/*
 * Connects a steel-model extension to the Revit database application and keeps it in step with the
 * document lifecycle. OnStartup subscribes document and link event handlers and registers the
 * steel model callback and library. It also registers a dynamic updater and a structural
 * connections provider; OnShutdown unsubscribes the handlers it names and unregisters those
 * pieces. The handlers share static flags on SteelModelSyncState (DuringOpen, DuringClose,
 * DuringLinkProjectOpen) and load, save or close each document's attached steel model. Opening or
 * creating a document ends in HandleDocumentOpened, whose graphics refresh can load the steel
 * models of Revit links and call HandleDocumentOpened again for each of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;

namespace RvtDwgAddon
{
    /// <summary>
    /// Database-level application entry point; its instance fields carry state across paired
    /// events, so each Opening/Closing event is expected to be followed by its matching
    /// Opened/Closed event.
    /// </summary>
    public class Main : IExternalDBApplication
    {
        /// <summary>
        /// Counts LinkedResourceOpening events not yet matched by LinkedResourceOpened, so a value
        /// of 1 in the Opened handler marks the outermost link and 0 means every link load has
        /// finished.
        /// </summary>
        private int _nestedLinkedFilesDepth = 0;
        /// <summary>
        /// Document id taken from the last DocumentClosing event, -1 until the first close;
        /// DocumentClosed compares against it to assert that closing and closed events pair up for
        /// the same document.
        /// </summary>
        private int nDocClosingId = -1;
        public Main()
        {
            // Runs in the constructor, so the add-in environment is set before OnStartup and
            // before any handler can fire.
            HelperMethods.SetAddinEnvironment();
        }

        public ExternalDBApplicationResult OnStartup(ControlledApplication application)
        {
            ExtensionMethods.SetLanguageDependentData(application);
            // Stores the controlled application in a shared utility property before any event
            // handler is attached.
            Utils.ApplicationUtilities.App = application;
            RvtExtWarnings.Register();
            application.DocumentCreating += new EventHandler<DocumentCreatingEventArgs>(ControlledApplication_DocumentCreating);
            application.DocumentCreated += new EventHandler<DocumentCreatedEventArgs>(ControlledApplication_DocumentCreated);
            application.DocumentOpening += new EventHandler<DocumentOpeningEventArgs>(ControlledApplication_DocumentOpening);
            application.DocumentOpened += new EventHandler<DocumentOpenedEventArgs>(ControlledApplication_DocumentOpened);
            application.DocumentClosing += new EventHandler<DocumentClosingEventArgs>(ControlledApplication_DocumentClosing);
            application.DocumentSaving += new EventHandler<DocumentSavingEventArgs>(ControlledApplication_DocumentSaving);
            application.DocumentSavingAs += new EventHandler<DocumentSavingAsEventArgs>(ControlledApplication_DocumentSavingAs);
            application.DocumentChanged += new EventHandler<DocumentChangedEventArgs>(ControlledApplication_DocumentChanged);
            application.DocumentClosed += new EventHandler<DocumentClosedEventArgs>(ControlledApplication_DocumentClosed);
            application.LinkedResourceOpened += new EventHandler<LinkedResourceOpenedEventArgs>(ControlledApplication_LinkedResourceOpened);
            application.LinkedResourceOpening += new EventHandler<LinkedResourceOpeningEventArgs>(ControlledApplication_LinkedResourceOpening);
            application.DocumentSynchronizingWithCentral += new EventHandler<DocumentSynchronizingWithCentralEventArgs>(ControlledApplication_DocumentSynchronizingWithCentral);
            application.DocumentSynchronizedWithCentral += new EventHandler<DocumentSynchronizedWithCentralEventArgs>(ControlledApplication_DocumentSynchronizedWithCentral);


            // Two different managers are used here:
            // Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance() is the Revit-side registry,
            // and SteelModelManager.Instance is this add-in's own manager, whose callback is
            // passed in.
            Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RegisterExtModelCallback(SteelModelManager.Instance.ExtModelCallback);
            Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RegisterExtModelLibrary(SteelModelLibrary.Instance);

            SteelModelDynamicUpdater steelModelDynamicUpdater = new SteelModelDynamicUpdater();
            // The updater has to be registered first, because the trigger below is added under the
            // id this registered updater reports.
            UpdaterRegistry.RegisterUpdater(steelModelDynamicUpdater);

            ElementFilter elemFilter = ElementSelection.GetRevitElementsThatCanHaveCellFilter(true);
            // The trigger fires on any change, on deletion and on addition of elements that pass
            // the filter from GetRevitElementsThatCanHaveCellFilter.
            ChangeType changeType = ChangeType.ConcatenateChangeTypes(
                Element.GetChangeTypeAny(),
                Element.GetChangeTypeElementDeletion());
            changeType = ChangeType.ConcatenateChangeTypes(changeType, Element.GetChangeTypeElementAddition());
            UpdaterRegistry.AddTrigger(steelModelDynamicUpdater.GetUpdaterId(), elemFilter, changeType);

            // Creates the provider through Activator from its type and casts it to the interface;
            // the result is the same as constructing it directly.
            IStructuralConnectionsProvider connectionsProvider = (IStructuralConnectionsProvider)Activator.CreateInstance(typeof(StructuralConnectionsProvider));
            StructuralConnectionsProviderRegistry.RegisterConnectionsProvider(connectionsProvider);

            // Records the managed id of the thread running startup as the main thread for later
            // comparisons by the steel manager.
            SteelModelManager.MainThreadId = Thread.CurrentThread.ManagedThreadId;
            // Outside the master process, delayed calculation is switched away from the
            // out-of-process mechanism, and the services singleton is read so it is obtained
            // during startup.
            if (!Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().IsMasterProcess())
            {
                SteelDwgSettingsManager.Instance.UsingOutOfProcessMechanismForDelayedCalculation = false;
                SteelDwgServices steelServices = SteelDwgServices.Instance;
            }

            return ExternalDBApplicationResult.Succeeded;
        }

        public ExternalDBApplicationResult OnShutdown(ControlledApplication application)
        {
            // Shutdown unregisters the provider and the updater (by its static id) before it drops
            // the event subscriptions and the external model library.
            StructuralConnectionsProviderRegistry.UnregisterConnectionsProvider();

            UpdaterRegistry.UnregisterUpdater(SteelModelDynamicUpdater.UpdaterId);

            application.DocumentCreating -= new EventHandler<DocumentCreatingEventArgs>(ControlledApplication_DocumentCreating);
            application.DocumentCreated -= new EventHandler<DocumentCreatedEventArgs>(ControlledApplication_DocumentCreated);
            application.DocumentOpening -= new EventHandler<DocumentOpeningEventArgs>(ControlledApplication_DocumentOpening);
            application.DocumentOpened -= new EventHandler<DocumentOpenedEventArgs>(ControlledApplication_DocumentOpened);
            application.DocumentClosing -= new EventHandler<DocumentClosingEventArgs>(ControlledApplication_DocumentClosing);
            application.DocumentSaving -= new EventHandler<DocumentSavingEventArgs>(ControlledApplication_DocumentSaving);
            application.DocumentSavingAs -= new EventHandler<DocumentSavingAsEventArgs>(ControlledApplication_DocumentSavingAs);
            application.DocumentChanged -= new EventHandler<DocumentChangedEventArgs>(ControlledApplication_DocumentChanged);
            application.LinkedResourceOpened -= new EventHandler<LinkedResourceOpenedEventArgs>(ControlledApplication_LinkedResourceOpened);
            application.LinkedResourceOpening -= new EventHandler<LinkedResourceOpeningEventArgs>(ControlledApplication_LinkedResourceOpening);
            application.DocumentSynchronizingWithCentral -= new EventHandler<DocumentSynchronizingWithCentralEventArgs>(ControlledApplication_DocumentSynchronizingWithCentral);
            application.DocumentSynchronizedWithCentral -= new EventHandler<DocumentSynchronizedWithCentralEventArgs>(ControlledApplication_DocumentSynchronizedWithCentral);

            Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().UnregisterExtModelLibrary();
            return ExternalDBApplicationResult.Succeeded;
        }


        /// <summary>
        /// Both saving paths only send a status notification to the UI proxy; null args mean no
        /// change details are passed, and nothing happens when no proxy is set.
        /// </summary>
        private void ControlledApplication_DocumentSavingAs(object sender, DocumentSavingAsEventArgs e)
        {
            if (SteelModelManager.Instance.UIProxy != null)
                SteelModelManager.Instance.UIProxy.DocStatusChanged(null);
        }

        private void ControlledApplication_DocumentSaving(object sender, DocumentSavingEventArgs e)
        {
            if (SteelModelManager.Instance.UIProxy != null)
                SteelModelManager.Instance.UIProxy.DocStatusChanged(null);
        }

        private void ControlledApplication_DocumentSynchronizedWithCentral(object sender, DocumentSynchronizedWithCentralEventArgs e)
        {
        }

        /// <summary>
        /// Writes the attached steel model of the document to storage while the document is
        /// synchronizing with central.
        /// </summary>
        private void ControlledApplication_DocumentSynchronizingWithCentral(object sender, DocumentSynchronizingWithCentralEventArgs e)
        {
            Document doc = e.Document;
            SteelModelManager.Instance.SaveAttachedModel(doc);
        }

        /// <summary>
        /// Closes the steel models of the linked projects before the document's own model, then
        /// removes the document's sync state. DuringClose is set even when the event carries no
        /// document.
        /// </summary>
        private void ControlledApplication_DocumentClosing(object sender, DocumentClosingEventArgs e)
        {
            if (SteelModelManager.Instance.UIProxy != null)
                SteelModelManager.Instance.UIProxy.DocStatusChanged(null);

            // Kept so DocumentClosed can check that it belongs to the same document.
            nDocClosingId = e.DocumentId;

            var document = ((DocumentClosingEventArgs)e).Document;
            if (document != null)
            {
                HashSet<Document> linkedProjects = SteelModelSyncState.Instance(document).GetLinkedProjects();
                foreach (Document linkedProject in linkedProjects)
                {
                    SteelModelManager.Instance.CloseAttachedModel(linkedProject);
                }
                SteelModelManager.Instance.CloseAttachedModel(((DocumentClosingEventArgs)e).Document);
                SteelModelSyncState.Remove(((DocumentClosingEventArgs)e).Document);
            }
            SteelModelSyncState.DuringClose = true;
        }

        /// <summary>
        /// Clears the close flag set in DocumentClosing and asserts that the closed id equals the
        /// one stored at closing.
        /// </summary>
        private void ControlledApplication_DocumentClosed(object sender, DocumentClosedEventArgs e)
        {
            int nextDocClosedId = e.DocumentId;
            SteelModelSyncState.DuringClose = false;
            SCAssert.Assert(nextDocClosedId == nDocClosingId,
                "Revit model extension error: wrong assumption about documents closing events order. Could we have a bug because of this?");
        }

        /// <summary>
        /// Raises DuringOpen; the DocumentOpened handler clears it again whether or not the open
        /// succeeded.
        /// </summary>
        private void ControlledApplication_DocumentOpening(object sender, DocumentOpeningEventArgs e)
        {
            if (SteelModelManager.Instance.UIProxy != null)
                SteelModelManager.Instance.UIProxy.DocStatusChanged(null);

            SteelModelSyncState.DuringOpen = true;
        }

        /// <summary>
        /// Creating a document is treated like opening one: DuringOpen is raised and then cleared
        /// in the DocumentCreated handler.
        /// </summary>
        private void ControlledApplication_DocumentCreating(object sender, DocumentCreatingEventArgs e)
        {
            if (SteelModelManager.Instance.UIProxy != null)
                SteelModelManager.Instance.UIProxy.DocStatusChanged(null);

            SteelModelSyncState.DuringOpen = true;
        }

        /// <summary>
        /// Unlike the other handlers, this one passes the real event args to the UI proxy. Only
        /// documents with steel attachments get the rest of the work: clearing pending tasks on
        /// undo, clearing changes recorded from the steel side, refreshing graphics after undo or
        /// redo, and an optional audit.
        /// </summary>
        private void ControlledApplication_DocumentChanged(object sender, DocumentChangedEventArgs e)
        {
            if (SteelModelManager.Instance.UIProxy != null)
            {
                SteelModelManager.Instance.UIProxy.DocStatusChanged(e);
            }

            Document document = e.GetDocument();
            SteelAttDocument attDoc = SteelModelManager.Instance.GetAttachments(document);
            if (attDoc != null)
            {
                if (e.Operation == UndoOperation.TransactionUndone)
                {
                    attDoc.GetUndoInfo().ClearPendingTasksQueue();
                }

                SteelModelSyncState state = SteelModelSyncState.Instance(document);
                state.ClearChangesFromAS();

                attDoc.GetUndoInfo().UpdateRvtElementsGraphicsAfterUndoRedo(document);

                if (SteelDwgSettingsManager.Instance.EnableAudit)
                {
                    AuditHelper.CheckCurrentModel(document);
                }
            }
        }

        /// <summary>
        /// Shared by the open, create and link paths. The steps run in this order: load the
        /// attached model, run upgraders while DuringOpen is set, clear the flag that matches the
        /// caller, refresh graphics, then audit. Upgraders are cleared at the end even when the
        /// document has no steel model id.
        /// </summary>
        private void HandleDocumentOpened(Document doc, bool bIsLinkedProject = false)
        {
            if (SteelModelManager.Instance.UIProxy != null)
                SteelModelManager.Instance.UIProxy.DocStatusChanged(null);

            if (doc != null)
            {
                SteelModelSyncState.DocumentOpened(doc);
                SteelModelInfo info = SteelModelInfo.Instance(doc);

                if (info != null)
                {
                    string asModelPath = info.ExtModelId;
                    if (!string.IsNullOrWhiteSpace(asModelPath))
                    {
                        // Load steel model from storage
                        SteelModelManager.Instance.LoadAttachedModel(doc, SteelModelFlavour.DWGSCI3D);
                        // Upgrades run only during a real open or create; a linked load reached
                        // after DuringOpen was cleared skips them.
                        if (SteelModelSyncState.DuringOpen)
                        {
                            // Update steel elemnts from revit to steel , when upgrade the addon
                            RequestUpgradeForSteelElements(doc);
                        }
                        // Linked loads clear only the link flag, so an outer document open still
                        // in progress keeps DuringOpen set.
                        if (!bIsLinkedProject)
                        {
                            SteelModelSyncState.DuringOpen = false;
                        }
                        else
                        {
                            SteelModelSyncState.DuringLinkProjectOpen = false;
                        }

                        // Runs after the flag is cleared; it may load steel models of links, and
                        // each such load calls this method again with bIsLinkedProject true.
                        RequestGraphicUpdateForTemporaryDisabledSteelElements(doc);
                        if (SteelDwgSettingsManager.Instance.EnableAudit)
                        {
                            AuditHelper.CheckCurrentModel(doc);
                        }
                    }
                }

                SteelModelSyncState state = SteelModelSyncState.Instance(doc);
                if (state != null)
                {
                    state.ClearUpgraders(doc);
                }
            }
        }

        /// <summary>
        /// Maps each external uid that needs a refresh to its Revit id and drops the ones without a
        /// Revit element. For example, uids {a, b} where only a is linked to Revit give elementIds
        /// {id(a)}. It then clears the subelement cache for all uids, resets their subelement info
        /// and requests a graphical update together with the link instances found. The refresh list
        /// is cleared only after this. A document with no attachments still gets an update request
        /// for its link instances, with an empty element set.
        /// </summary>
        private void RequestGraphicUpdateForTemporaryDisabledSteelElements(Document doc)
        {
            SteelModelSyncState state = SteelModelSyncState.Instance(doc);
            if (state != null)
            {
                SteelAttDocument attDoc = SteelModelManager.Instance.GetAttachments(doc);
                if (attDoc != null)
                {
                    RvtExtLink rel = attDoc.RevitLink;
                    if (rel != null)
                    {
                        var uids = state.GetElementIdsRequiringRefresh();

                        HashSet<ElementId> elementIds = new HashSet<ElementId>();
                        elementIds.UnionWith(uids.Select(uid =>
                        {
                            return rel.GetRevitId(uid);
                        }).Where(eId =>
                        {
                            return eId != ElementId.InvalidElementId;
                        }));

                        // Runs before the cache is cleared and the update is requested, because
                        // this call can load the steel models of links and those instance ids are
                        // part of the request.
                        HashSet<ElementId> parentRevitLinkIds = GetRevitLinkInstanceIdsForGraphicalUpdate(doc);

                        Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().ClearSubElementsCacheForExternalEntities(doc, uids.ToList());

                        attDoc.SubelementsInfo.Reset(uids);

                        Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(doc, elementIds, parentRevitLinkIds);

                        state.ClearElementsRequiringRefresh();
                    }
                }
                else
                {
                    HashSet<ElementId> parentRevitLinkIds = GetRevitLinkInstanceIdsForGraphicalUpdate(doc);
                    HashSet<ElementId> elementIds = new HashSet<ElementId>();

                    Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(doc, elementIds, parentRevitLinkIds);
                }
            }
            else
            {
                SCAssert.Assert(false, "Revit model extension error: this should never happen");
            }
        }

        /// <summary>
        /// Each upgrader whose method resolves is run against the document. After every run, the
        /// document's recorded changes and the attachment's ModelChanges are cleared. Upgraders
        /// without a method are skipped, and the list is cleared once all have been processed.
        /// </summary>
        private void RequestUpgradeForSteelElements(Document doc)
        {
            SteelModelSyncState state = SteelModelSyncState.Instance(doc);
            // A missing state only raises the assertion; the state is not used again after this
            // line.
            SCAssert.Assert(state != null, "Revit model extension error: this should never happen");

            SteelAttDocument attDoc = SteelModelManager.Instance.GetAttachments(doc);
            if (attDoc != null)
            {
                var upgraders = state.GetUpgraders(doc);
                if (upgraders != null)
                {
                    foreach (var upgrader in upgraders)
                    {
                        var upgraderMethod = SteelModelSyncState.GetUpgraderMethod(upgrader);
                        if (upgraderMethod != null)
                        {
                            upgraderMethod(doc);
                            SteelDwgServices.Instance.Changes.ClearChanges(doc);
                            attDoc.ModelChanges = null;
                        }
                    }
                    state.ClearUpgraders(doc);
                }
            }
        }

        /// <summary>
        /// Load the steel models of the Revit links that are not yet attached in ASSteel and collect those links that need a graphical update
        /// </summary>
        /// <param name="hostDoc">The Revit document for which to collect the links</param>
        /// <returns>A collection of ElementIds for Revit links whose steel models were loaded and which hold relevant elements, empty if none found</returns>
        private HashSet<ElementId> GetRevitLinkInstanceIdsForGraphicalUpdate(Document hostDoc)
        {
            // Works in two passes: the first finds linked documents that have a steel model id but
            // no attachments yet, and the second loads each of them as a linked project.
            var revitLinkInstanceElementIds = new HashSet<ElementId>();
            FilteredElementCollector rvtLinkedLinksCollector = new FilteredElementCollector(hostDoc);
            if (rvtLinkedLinksCollector == null)
                return revitLinkInstanceElementIds;
            rvtLinkedLinksCollector.OfClass(typeof(RevitLinkInstance));
            // Count() enumerates the collector; nothing is done when the host has no link
            // instances.
            if (rvtLinkedLinksCollector.Count() > 0)
            {
                // An instance id is returned only if its linked document has more than zero
                // relevant elements, but every matching document is loaded, whatever its count.
                var linkedRvtInstances = rvtLinkedLinksCollector.ToList().Cast<RevitLinkInstance>().ToList();
                List<Document> revitDocsLoaded = new List<Document>();
                foreach (var linkedDocument in linkedRvtInstances)
                {
                    if (linkedDocument == null)
                        continue;
                    Document asLinkedDoc = linkedDocument.GetLinkDocument();
                    if (asLinkedDoc == null)
                        continue;
                    SteelModelInfo info = SteelModelInfo.Instance(asLinkedDoc);
                    if (info == null)
                        continue;
                    string asModelPath = info.ExtModelId;
                    if (string.IsNullOrWhiteSpace(asModelPath))
                        continue;
                    SteelAttDocument attachedDoc = SteelModelManager.Instance.GetAttachments(asLinkedDoc);
                    if (attachedDoc == null)
                    {
                        // Two instances of the same linked document each add that document here,
                        // so the list can hold duplicates.
                        revitDocsLoaded.Add(asLinkedDoc);

                        // Collect the relevant elements
                        int relevantElementsCount = ElementSelection.GetNumberOfRelevantRevitElements(asLinkedDoc, true);

                        if (relevantElementsCount > 0)
                        {
                            revitLinkInstanceElementIds.Add(linkedDocument.Id);
                        }
                    }
                }

                // Load the steel model in ASSteel
                foreach (var revitDocLoaded in revitDocsLoaded)
                {
                    // Checked again because an earlier iteration may already have attached this
                    // document, for example when two instances share one linked document.
                    SteelAttDocument attachedDoc = SteelModelManager.Instance.GetAttachments(revitDocLoaded);
                    if (attachedDoc == null)
                    {
                        SteelElementProperties.FlushWarnings(revitDocLoaded, true);
                        // Reenters HandleDocumentOpened with the linked flag, so the load clears
                        // DuringLinkProjectOpen instead of DuringOpen.
                        HandleDocumentOpened(revitDocLoaded, true);
                    }
                }
            }

            return revitLinkInstanceElementIds;
        }

        /// <summary>
        /// A successful open is handled fully; a failed one removes the attachment and sync-state
        /// entries that are no longer valid. Exceptions become assertions, so the flag resets below
        /// always run.
        /// </summary>
        private void ControlledApplication_DocumentOpened(object sender, DocumentOpenedEventArgs e)
        {
            try
            {
                if (e.Status == RevitAPIEventStatus.Succeeded)
                {
                    HandleDocumentOpened(e.Document);
                }
                else
                {
                    SteelModelManager.Instance.RemoveInvalidAttachementsEntries();
                    SteelModelSyncState.RemoveInvalidStatesEntries();
                }
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex.Message);
            }
            // Placed after the try/catch so that a failed or throwing open still leaves DuringOpen
            // cleared and the open state reset.
            SteelModelSyncState.DuringOpen = false;
            SteelModelSyncState.ResetStateForDocBeingOpened(false);
        }
        /// <summary>
        /// Same as the open handler, but with no status check, because the created-event args are
        /// not examined here.
        /// </summary>
        private void ControlledApplication_DocumentCreated(object sender, DocumentCreatedEventArgs e)
        {
            try
            {
                HandleDocumentOpened(e.Document);
            }
            catch (Exception ex)
            {
                SCAssert.Assert(false, ex.Message);
            }
            SteelModelSyncState.DuringOpen = false;
            SteelModelSyncState.ResetStateForDocBeingOpened(false);
        }

        /// <summary>
        /// Only the outermost link (depth 1) is processed. Its own links get their steel models
        /// loaded, and a graphics update is requested if any of them hold relevant elements. If
        /// events arrive as Opening A, Opening B, Opened B, Opened A, the depth goes 1, 2, 1 (B
        /// skipped), 0 (A processed, then reset).
        /// </summary>
        private void ControlledApplication_LinkedResourceOpened(object sender, LinkedResourceOpenedEventArgs e)
        {
            if (e.Status == RevitAPIEventStatus.Succeeded)
            {
                Document linkedDoc = e.Document;
                if (linkedDoc != null && _nestedLinkedFilesDepth == 1)
                {
                    HashSet<ElementId> parentIds = GetRevitLinkInstanceIdsForGraphicalUpdate(linkedDoc);
                    if (parentIds.Count > 0)
                    {
                        // update the graphics of the linked model in case this is already opened in revit
                        Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().RequestGraphicalUpdateForSteelElements(linkedDoc, new HashSet<ElementId>(), parentIds);
                    }
                }
            }
            // Decremented whether or not the load succeeded, to match the unconditional increment
            // in LinkedResourceOpening.
            _nestedLinkedFilesDepth--;
            if (_nestedLinkedFilesDepth == 0)
            {
                SteelModelSyncState.DuringLinkProjectOpen = false;
                SteelModelSyncState.ResetStateForDocBeingOpened(true/*BIsLinkedProject*/);
            }
        }

        /// <summary>
        /// Raises the link-open flag and increases the nesting depth; the matching Opened event
        /// lowers the depth and clears the flag at 0.
        /// </summary>
        private void ControlledApplication_LinkedResourceOpening(object sender, LinkedResourceOpeningEventArgs e)
        {
            SteelModelSyncState.DuringLinkProjectOpen = true;
            _nestedLinkedFilesDepth++;
        }
    }
}

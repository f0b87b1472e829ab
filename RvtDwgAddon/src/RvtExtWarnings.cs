/*
 * Registers the add-in's Revit failure definitions and routes steel-connection warnings either to
 * an in-memory list or to the document. Register creates each FailureDefinitionId from a fixed
 * GUID, a severity and a resource string, and the getters hand those ids to callers. When
 * MemoryWarnings is set, the posting, flushing, clearing and counting methods work only on that
 * list. Otherwise they go to SteelElementProperties and to the incremental change record kept by
 * SteelDwgServices. Warnings on ordinary Revit elements become FailureMessages, which a
 * LazyFailureGatekeeper caches and posts to the document when it is disposed. The last two methods
 * undo recorded incremental changes and turn a task's memory list into a change set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using RvtDwgAddon.Utils;
using RvtDwgAddon.Audit;
using System.Windows.Resources;
using System.Windows;


namespace RvtDwgAddon
{
    /// <summary>
    /// All state lives in static fields, so the ids and MemoryWarnings are shared by every caller
    /// in the process, whatever document it works on.
    /// </summary>
    internal static class  RvtExtWarnings
    {
        /// <summary>
        /// Scope object meant for a using block. While one is alive, failures passed to the static
        /// PostFailure are held in its list instead of being posted, and they reach the document in
        /// one pass on Dispose. Instances nest: each one saves the static flag and current instance
        /// it found, and puts them back when disposed.
        /// </summary>
        internal class LazyFailureGatekeeper : IDisposable
        {
            /// <summary>
            /// Must be created inside an open transaction, because the document has to be
            /// modifiable both now and at Dispose, when the cached messages are posted.
            /// </summary>
            internal LazyFailureGatekeeper(Document doc)
            {
                SCAssert.Assert(doc != null, "Invalid document");
                SCAssert.Assert(doc.IsModifiable,
                        "This should be called only when the document is modifiable!");
                _doc = doc;

                // Saving the outer state here lets nested gatekeepers unwind in order. Example:
                // outer A is made, so the statics become (true, A); inner B saves (true, A) and
                // sets (true, B); disposing B restores (true, A), and disposing A restores (false,
                // null).
                _lazyFailureGatekeeperPrev = _lazyFailureGatekeeper;
                _currLazyFailureGatekeeperInstancePrev = _currLazyFailureGatekeeperInstance;

                // From here on, the static PostFailure caches messages into this instance and
                // returns true.
                _lazyFailureGatekeeper = true;
                _currLazyFailureGatekeeperInstance = this;
            }

            /// <summary>
            /// Posts the cached messages first, then restores the outer gatekeeper state. The
            /// disposedValue check makes a second call do neither, so messages are not posted twice
            /// and the statics are not written back again over a newer gatekeeper.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if (!disposedValue)
                {
                    PostFailures();
                    
                    _lazyFailureGatekeeper = _lazyFailureGatekeeperPrev;
                    _currLazyFailureGatekeeperInstance = _currLazyFailureGatekeeperInstancePrev;
                }
                this.disposedValue = true;
            }

            /// <summary>
            /// Entry point for using blocks. The class has no finalizer, so cached messages are
            /// posted only when Dispose is called.
            /// </summary>
            public void Dispose()
            {
                this.Dispose(true);
            }

            // To detect redundant calls
            private bool disposedValue;

            /// <summary>
            /// Set by each constructor and restored on Dispose; read by IsEnabled. It is static, so
            /// one value covers all documents.
            /// </summary>
            private static bool _lazyFailureGatekeeper = false;
            /// <summary>
            /// Value of the static flag when this instance was made; written back on Dispose.
            /// </summary>
            private bool _lazyFailureGatekeeperPrev = false;
            /// <summary>
            /// Innermost live gatekeeper, the one that receives cached failures.
            /// </summary>
            private static LazyFailureGatekeeper _currLazyFailureGatekeeperInstance = null;
            /// <summary>
            /// Gatekeeper that was innermost before this one was made; restored on Dispose.
            /// </summary>
            private LazyFailureGatekeeper _currLazyFailureGatekeeperInstancePrev = null;

            private Document _doc = null;
            /// <summary>
            /// Messages in the order they were cached; they are posted to _doc in that same order.
            /// </summary>
            private List<FailureMessage> _fmList = new List<FailureMessage>();

            internal static bool IsEnabled()
            { return _lazyFailureGatekeeper; }

            /// <summary>
            /// Returns true only when a gatekeeper is active and the message was cached in it. When
            /// none is active, it returns false and does nothing with fm. The doc argument is not
            /// read: messages go to the document the innermost gatekeeper was created with.
            /// </summary>
            internal static bool PostFailure(Document doc, FailureMessage fm)
            {
                bool warningPosted = false;
                if (IsEnabled())
                {
                    if (_currLazyFailureGatekeeperInstance != null)
                    {
                       _currLazyFailureGatekeeperInstance.PostFailure(fm); // Cache the failure
                        warningPosted = true;
                    }
                    else
                    {
                        // The flag is set but no instance is recorded, so the message is not
                        // cached and false is returned.
                        SCAssert.Assert(false, "Posting document failures is not allowed here!");
                    }
                }
                return warningPosted;
            }

            // Cache the failure and post it later when the doc is not modifiable and it will be able to post it 
            void PostFailure(FailureMessage fm)
            {
                _fmList.Add(fm);
            }

            /// <summary>
            /// Runs once, from Dispose. Posting needs a modifiable document, so the gatekeeper must
            /// be disposed before its transaction is committed or rolled back. If the document is
            /// no longer modifiable, no message is posted and an assertion is reported instead.
            /// </summary>
            void PostFailures()
            {
                if (_doc != null)
                {
                    if (_doc.IsModifiable)
                    {
                        foreach (FailureMessage fm in _fmList)
                        {
                            _doc.PostFailure(fm);
                        }
                    }
                    else
                    { 
                        SCAssert.Assert(false,
                        "This should be called only when the document is modifiable!");
                    }
                }
                else
                { 
                    SCAssert.Assert(false, "Null document!");
                }
            }
        }

        /// <summary>
        /// Each id stays null until Register creates it, and the getters below return null until
        /// then. Register also uses the null check to tell whether a definition was already
        /// created.
        /// </summary>
        private static FailureDefinitionId _invalidConnectionInputWarning = null;
        private static FailureDefinitionId _connectionFailedWarning = null;
        private static FailureDefinitionId _invalidNoInputObjects = null;
        private static FailureDefinitionId _fabricationDataMayBeIncorrect = null;
        private static FailureDefinitionId _invalidContourCutError = null;
        private static FailureDefinitionId _modifiersOutsideWereDeletedWarning = null;
        private static FailureDefinitionId _saveAsMaterialNotFound = null;

        private static FailureDefinitionId _inputElementShapeNotRecognized = null;
        private static FailureDefinitionId _inputElementIncompleteDefinition = null;
        private static FailureDefinitionId _inputElementMediumDetailShapeHasRounding = null;
        private static FailureDefinitionId _inputElementMediumAndFineDetailShapesAreInconsistent = null;
        private static FailureDefinitionId _inputElementHasIndependentJustification = null;
        private static FailureDefinitionId _inputElementNotSupported = null;
        private static FailureDefinitionId _inputElementNonLinear = null;

        private static FailureDefinitionId _badASGeometry = null;

        private static FailureDefinitionId _cannotPasteElementsDuringCalculation = null;

        private static FailureDefinitionId _replaceCopeWithSteelParamCut = null;
        private static FailureDefinitionId _replaceOpeningWithSteelContourCut = null;
        private static FailureDefinitionId _replaceExtensionWithShorteningModifier = null;
        private static FailureDefinitionId _couldNotAddFabricationDataToInputElements = null;
        private static FailureDefinitionId _wrongModifier = null;
        private static FailureDefinitionId _startEndPointsOverlapError = null;

        /// <summary>
        /// When non-null, PostWarning, FlushWarnings, ClearWarnings and CountOfAsyncWarnings use
        /// only this list and do not pass the document anywhere.
        /// </summary>
        internal static MemoryWarningsList MemoryWarnings { get; set; }

        internal static FailureDefinitionId BadASGeometryWarning
        {
            get { return _badASGeometry; }
        }

        internal static FailureDefinitionId InvalidConnectionInputWarning
        {
            get { return _invalidConnectionInputWarning; }
        }

        internal static FailureDefinitionId InvalidContourCut_Error
        {
            get { return _invalidContourCutError; }
        }

        internal static FailureDefinitionId ModifiersOutsideWereDeletedWarning
        {
            get { return _modifiersOutsideWereDeletedWarning; }
        }

        internal static FailureDefinitionId InvalidNoInputObjects
        {
            get { return _invalidNoInputObjects; }
        }

        internal static FailureDefinitionId FabricationDataMayBeIncorrect
        {
            get { return _fabricationDataMayBeIncorrect; }
        }

        internal static FailureDefinitionId ConnectionFailedWarning
        {
            get { return _connectionFailedWarning; }
        }

        internal static FailureDefinitionId SaveAsMaterialNotFound
        {
            get { return _saveAsMaterialNotFound; }
        }

        internal static FailureDefinitionId InputElementShapeNotRecognized
        {
            get { return _inputElementShapeNotRecognized; }
        }

        internal static FailureDefinitionId InputElementIncompleteDefinition
        {
            get { return _inputElementIncompleteDefinition; }
        }

        internal static FailureDefinitionId InputElementMediumDetailShapeHasRounding
        {
            get { return _inputElementMediumDetailShapeHasRounding; }
        }

        internal static FailureDefinitionId InputElementMediumAndFineDetailShapesAreInconsistent
        {
            get { return _inputElementMediumAndFineDetailShapesAreInconsistent; }
        }

        internal static FailureDefinitionId InputElementHasIndependentJustification
        {
            get { return _inputElementHasIndependentJustification; }
        }

        internal static FailureDefinitionId InputElementNotSupported
        {
            get { return _inputElementNotSupported; }
        }

        internal static FailureDefinitionId InputElementNonLinear
        {
            get { return _inputElementNonLinear; }
        }

        internal static FailureDefinitionId CannotPasteElementsDuringCalculation
        {
            get { return _cannotPasteElementsDuringCalculation; }
        }

        internal static FailureDefinitionId ReplaceCopeWithSteelParamCut
        {
            get { return _replaceCopeWithSteelParamCut; }
        }

        internal static FailureDefinitionId ReplaceOpeningWithSteelContourCut
        {
            get { return _replaceOpeningWithSteelContourCut; }
        }

        internal static FailureDefinitionId ReplaceExtensionWithShorteningModifier
        {
            get { return _replaceExtensionWithShorteningModifier; }
        }

        internal static FailureDefinitionId CouldNotAddFabricationDataToInputElements
        {
            get { return _couldNotAddFabricationDataToInputElements; }
        }

        internal static FailureDefinitionId WrongModifier
        {
            get { return _wrongModifier; }
        }

        internal static FailureDefinitionId StartEndPointsOverlap_Error
        {
            get { return _startEndPointsOverlapError; }
        }

        /// <summary>
        /// Unlike the members above, this is a plain resource string, not a registered failure id.
        /// Register creates no definition for it.
        /// </summary>
        internal static string ModificationOfConnectionParametersIsNotAllowedWarning
        {
            get { return RvtDwgAddon.Properties.Resources.RvtExtWarning_ModificationOfConnectionParametersIsNotAllowed; }
        }

        /// <summary>
        /// Creates 22 failure definitions. Each block is guarded by its field being null, so
        /// calling Register again creates nothing new. The ids come from fixed GUIDs, so a
        /// definition gets the same id in every session, and the message text comes from the
        /// add-in's resources. Three definitions use Error severity; the rest are Warning.
        /// </summary>
        internal static void Register()
        {
            if (_invalidConnectionInputWarning == null)
            {
                Guid idInputWarningGuid = new Guid("002EB531-094E-4969-ADA8-FFC731436950");
                _invalidConnectionInputWarning = new FailureDefinitionId(idInputWarningGuid);
                FailureDefinition.CreateFailureDefinition(_invalidConnectionInputWarning, FailureSeverity.Warning, Properties.Resources.RvtExtWarning_InvalidInput);
            }

            if (_connectionFailedWarning == null)
            {
                Guid idInputWarningGuid = new Guid("E1784165-9868-4DD0-A495-18A114A17F40");
                _connectionFailedWarning = new FailureDefinitionId(idInputWarningGuid);
                FailureDefinition.CreateFailureDefinition(_connectionFailedWarning, FailureSeverity.Warning, Properties.Resources.RvtExtWarning_ConnectionFailed);
            }

            if (_invalidNoInputObjects == null)
            {
                Guid idInputWarningGuid = new Guid("064AEE58-B4B9-4B65-A160-778EE13765DF");
                _invalidNoInputObjects = new FailureDefinitionId(idInputWarningGuid);
                FailureDefinition.CreateFailureDefinition(
                     _invalidNoInputObjects,
                     FailureSeverity.Warning,
                     RvtDwgAddon.Properties.Resources.RvtExtWarning_InvalidNoInputObjects);
            }
            if (_fabricationDataMayBeIncorrect == null)
            {
                Guid idInputWarningGuid = new Guid("307F52F3-1B42-433B-8BD7-3ABFAB0508F7");
                _fabricationDataMayBeIncorrect = new FailureDefinitionId(idInputWarningGuid);
                FailureDefinition.CreateFailureDefinition(
                     _fabricationDataMayBeIncorrect,
                     FailureSeverity.Warning,
                     RvtDwgAddon.Properties.Resources.RvtExtWarning_FabricationDataMayBeIncorrect);
            }
            // One of the three Error-severity definitions, together with the paste one and the
            // start/end-overlap one.
            if (_invalidContourCutError == null)
            {
                Guid idInputErrorGuid = new Guid("DE989485-D514-4FDC-A967-678F42A33C1E");
                _invalidContourCutError = new FailureDefinitionId(idInputErrorGuid);
                FailureDefinition.CreateFailureDefinition(
                    _invalidContourCutError,
                    FailureSeverity.Error,
                    RvtDwgAddon.Properties.Resources.RvtExtWarning_InvalidContourCut);
            }
            if (_modifiersOutsideWereDeletedWarning == null)
            {
                Guid idInputErrorGuid = new Guid("6D510D1B-4831-4E89-AAFD-9FD3F5B605CC");
                _modifiersOutsideWereDeletedWarning = new FailureDefinitionId(idInputErrorGuid);
                FailureDefinition.CreateFailureDefinition(
                    _modifiersOutsideWereDeletedWarning,
                    FailureSeverity.Warning,
                    RvtDwgAddon.Properties.Resources.RvtExtWarning_ModifiersWereDeleted);
            }

            if (_saveAsMaterialNotFound == null)
            {
                Guid idInputWarningGuid = new Guid("B6D94A2C-4C42-4415-8AEF-EE1BAE20780E");
                _saveAsMaterialNotFound = new FailureDefinitionId(idInputWarningGuid);
                FailureDefinition.CreateFailureDefinition(_saveAsMaterialNotFound, FailureSeverity.Warning, Properties.Resources.RvtExtWarning_SaveAsMaterialNotFound);
            }
            if (_inputElementShapeNotRecognized == null)
            {
                Guid guid = new Guid("6AB51523-E5FE-473C-8B46-F6D6AADDE18F");
                _inputElementShapeNotRecognized = new FailureDefinitionId(guid);
                FailureDefinition.CreateFailureDefinition(_inputElementShapeNotRecognized, FailureSeverity.Warning,
                    Properties.Resources.RvtExtWarning_InputElementShapeNotRecognized);
            }
            if (_inputElementIncompleteDefinition == null)
            {
                Guid guid = new Guid("C3C9382E-8199-4F67-8888-75501F93A120");
                _inputElementIncompleteDefinition = new FailureDefinitionId(guid);
                FailureDefinition.CreateFailureDefinition(_inputElementIncompleteDefinition, FailureSeverity.Warning,
                    Properties.Resources.RvtExtWarning_InputElementIncompleteDefinition);
            }
            if (_inputElementMediumDetailShapeHasRounding == null)
            {
                Guid guid = new Guid("7C9E5941-7E4E-45E0-86A3-DF912606E2AF");
                _inputElementMediumDetailShapeHasRounding = new FailureDefinitionId(guid);
                FailureDefinition.CreateFailureDefinition(_inputElementMediumDetailShapeHasRounding, FailureSeverity.Warning,
                    Properties.Resources.RvtExtWarning_MediumDetailShapeHasRounding);
            }
            if (_inputElementMediumAndFineDetailShapesAreInconsistent == null)
            {
                Guid guid = new Guid("82EDD0D7-C0D5-416B-8CDE-64D2BFD29EAB");
                _inputElementMediumAndFineDetailShapesAreInconsistent = new FailureDefinitionId(guid);
                FailureDefinition.CreateFailureDefinition(_inputElementMediumAndFineDetailShapesAreInconsistent, FailureSeverity.Warning,
                    Properties.Resources.RvtExtWarning_MediumAndFineDetailShapesAreInconsistent);
            }
            if (_inputElementHasIndependentJustification == null)
            {
                Guid guid = new Guid("396C661F-A30A-41BE-9139-FAF8B47BB00B");
                _inputElementHasIndependentJustification = new FailureDefinitionId(guid);
                FailureDefinition.CreateFailureDefinition(_inputElementHasIndependentJustification, FailureSeverity.Warning,
                    Properties.Resources.RvtExtWarning_InputElementHasIndependentJustification);
            }
            if (_inputElementNotSupported == null)
            {
                Guid guid = new Guid("0F279521-CA8F-402B-95E0-259F31B15380");
                _inputElementNotSupported = new FailureDefinitionId(guid);
                FailureDefinition.CreateFailureDefinition(_inputElementNotSupported, FailureSeverity.Warning,
                    Properties.Resources.RvtExtWarning_InputElementNotSupported);
            }
            if (_inputElementNonLinear == null)
            {
                Guid guid = new Guid("9E5B89B3-9F9F-4FEF-A7B6-0D854D263CED");
                _inputElementNonLinear = new FailureDefinitionId(guid);
                FailureDefinition.CreateFailureDefinition(_inputElementNonLinear, FailureSeverity.Warning,
                    Properties.Resources.RvtExtWarning_InputElementNonLinear);
            }

            if (_badASGeometry == null)
            {
                Guid idInputWarningGuid = new Guid("348CF7B1-62EE-44D0-998B-76541C7412C6");
                _badASGeometry = new FailureDefinitionId(idInputWarningGuid);
                FailureDefinition.CreateFailureDefinition(
                    _badASGeometry,
                    FailureSeverity.Warning,
                    RvtDwgAddon.Properties.Resources.RvtExtWarning_BadASGeometry);
            }
            if (_cannotPasteElementsDuringCalculation == null)
            {
                Guid idInputWarningGuid = new Guid("ACD717DE-D0B3-47E0-9969-8988908A9B37");
                _cannotPasteElementsDuringCalculation = new FailureDefinitionId(idInputWarningGuid);
                FailureDefinition.CreateFailureDefinition(
                    _cannotPasteElementsDuringCalculation,
                    FailureSeverity.Error,
                    RvtDwgAddon.Properties.Resources.RvtExtWarning_CannotPasteElementsDuringCalculation);
            }

            if (_replaceCopeWithSteelParamCut == null)
            {
                Guid idInputWarningGuid = new Guid("CC6886BF-F1E4-4D5A-ACAB-C925DA28BAF3");
                _replaceCopeWithSteelParamCut = new FailureDefinitionId(idInputWarningGuid);
                FailureDefinition.CreateFailureDefinition(
                    _replaceCopeWithSteelParamCut,
                    FailureSeverity.Warning,
                    RvtDwgAddon.Properties.Resources.RvtExtWarning_ReplaceCope);
            }
            if (_replaceExtensionWithShorteningModifier == null)
            {
                Guid idInputWarningGuid = new Guid("2BD85987-67C4-40C5-8DBE-6A432D9D59D9");
                _replaceExtensionWithShorteningModifier = new FailureDefinitionId(idInputWarningGuid);
                FailureDefinition.CreateFailureDefinition(
                    _replaceExtensionWithShorteningModifier,
                    FailureSeverity.Warning,
                    RvtDwgAddon.Properties.Resources.RvtExtWarning_ReplaceExtension);
            }
            // This block is registered after the extension definition, although its field is
            // declared before it. Block order has no effect, since each block stands alone.
            if (_replaceOpeningWithSteelContourCut == null)
            {
                Guid idInputWarningGuid = new Guid("290CDDB2-E7BB-445D-B3FD-A1D04C79A335");
                _replaceOpeningWithSteelContourCut = new FailureDefinitionId(idInputWarningGuid);
                FailureDefinition.CreateFailureDefinition(
                    _replaceOpeningWithSteelContourCut,
                    FailureSeverity.Warning,
                    RvtDwgAddon.Properties.Resources.RvtExtWarning_ReplaceCut);
            }

            
            if (_couldNotAddFabricationDataToInputElements == null)
            {
                Guid idInputWarningGuid = new Guid("113FC642-1A5F-5A7A-BCB9-FFC731436950");
                _couldNotAddFabricationDataToInputElements = new FailureDefinitionId(idInputWarningGuid);
                FailureDefinition.CreateFailureDefinition(_couldNotAddFabricationDataToInputElements, FailureSeverity.Warning, Properties.Resources.RvtExtWarning_CouldNotAddFabricationDataToInputElements);
            }

            if (_wrongModifier == null)
            {
                Guid idInputWarningGuid = new Guid("3E097F83-A3E8-4335-8EC5-38FE5DFE312D");
                _wrongModifier = new FailureDefinitionId(idInputWarningGuid);
                FailureDefinition.CreateFailureDefinition(_wrongModifier, FailureSeverity.Warning, Properties.Resources.RvtExtWarning_WrongModifier);
            }
            if (_startEndPointsOverlapError == null)
            {
                Guid idInputWarningGuid = new Guid("8B3FE364-6D0C-4AB5-ACE9-E8A4E0FA7BA8");
                _startEndPointsOverlapError = new FailureDefinitionId(idInputWarningGuid);
                FailureDefinition.CreateFailureDefinition(_startEndPointsOverlapError, FailureSeverity.Error, Properties.Resources.RvtExtWarning_StartEndPointsOverlap);
            }

        }
        
        /// <summary>
        /// Keyed by the steel-side Guid instead of an ElementId. Only the memory list is written
        /// here, and doc is not read.
        /// </summary>
        internal static void PostWarning(Document doc, Guid asUid, FailureDefinitionId failId)
        {
            if (MemoryWarnings != null)
            {
                MemoryWarnings.AddWarning(asUid, failId);
            }
        }
       
        /// <summary>
        /// There are three routes. In memory mode, the warning is added to the list and nothing
        /// else happens. For a StructuralConnectionHandler, the warning goes to
        /// SteelElementProperties; only when that call returns true is it also recorded as an
        /// incremental change under the model's ExtModelId, which DiscardIncrementalWarningChanges
        /// can later undo. Any other element gets a FailureMessage naming it as the failing
        /// element, and the message is handed to the lazy gatekeeper.
        /// </summary>
        internal static void PostWarning(Document doc, ElementId elemId, FailureDefinitionId failId)
        {
            if (MemoryWarnings != null)
            {
                MemoryWarnings.AddWarning(elemId, failId);
                return;
            }
            Autodesk.Revit.DB.Structure.StructuralConnectionHandler sch =
                    doc.GetElement(elemId) as Autodesk.Revit.DB.Structure.StructuralConnectionHandler;

            if (sch != null)
            {
                if (Autodesk.Revit.DB.Steel.SteelElementProperties.PostWarning(doc, elemId, failId))
                {
                    var att = SteelModelManager.Instance.GetAttachments(doc);
                    // Without attachments for the document, the warning stays posted but no
                    // incremental change is recorded, so a later discard will not remove it.
                    if (att != null)
                    {
                        SteelDwgServices.Instance.Changes.AddWarning(null, att.ExtModelId, elemId, failId);
                    }
                }
            }
            else
            {
                // Goes through the gatekeeper instead of doc.PostFailure, so the message is cached
                // until the active gatekeeper is disposed.
                FailureMessage fm = new FailureMessage(failId);
                fm.SetFailingElement(elemId);
                RvtExtWarnings.LazyFailureGatekeeper.PostFailure(doc, fm);
            }
        }
       
        /// <summary>
        /// In memory mode there is nothing to flush. Otherwise, the pending warnings of this one
        /// element are flushed through SteelElementProperties.
        /// </summary>
        internal static void FlushWarnings(Document doc, ElementId elemId)
        {
            if (MemoryWarnings != null)
            {
                //nothing. This was already flushed in the database
            }
            else
            {
                Autodesk.Revit.DB.Steel.SteelElementProperties.FlushWarnings(doc, elemId, false);
            }
        }
       
        /// <summary>
        /// Returns the ids reported by the document-wide flush, copied into a new set. In memory
        /// mode the set is empty.
        /// </summary>
        internal static HashSet<ElementId> FlushWarnings(Document doc)
        {
            var ret = new HashSet<ElementId>();

            if (MemoryWarnings != null)
            {
                //nothing. This was already flushed in the database
            }
            else
            {
                var set = Autodesk.Revit.DB.Steel.SteelElementProperties.FlushWarnings(doc, false);
                foreach (var elem in set)
                {
                    ret.Add(elem);
                }
            }

            return ret;
        }
       
        /// <summary>
        /// Outside memory mode, the warnings are removed from both places that hold them: the
        /// incremental change record and the stored warnings. Afterwards, neither lists warnings
        /// for the element.
        /// </summary>
        internal static void ClearWarnings(Document doc, ElementId elemId)
        {
            if (MemoryWarnings != null)
            {
                MemoryWarnings.ClearWarnings(elemId);
            }
            else
            {
                //remove from incremental changes
                SteelDwgServices.Instance.Changes.RemoveWarnings(null, doc, elemId);

                //remove in database
                Autodesk.Revit.DB.Steel.SteelElementProperties.ClearWarnings(doc, elemId);
            }
        }
       
        /// <summary>
        /// Works like the ElementId overload, but first maps the Guid to an ElementId through the
        /// attachments' RevitLink. When there are no attachments, or the Guid maps to
        /// InvalidElementId, nothing is cleared. Unlike GetWarningChangesFromTask, there is no
        /// fallback to a subelement's main element.
        /// </summary>
        internal static void ClearWarnings(Document doc, Guid asUid)
        {
            if (MemoryWarnings != null)
            {
                MemoryWarnings.ClearWarnings(asUid);
            }
            else
            {
                var att = SteelModelManager.Instance.GetAttachments(doc);
                if (att != null)
                {
                    var elemId = att.RevitLink.GetRevitId(asUid);
                    if (ElementId.InvalidElementId != elemId)
                    {
                        //remove from incremental changes
                        SteelDwgServices.Instance.Changes.RemoveWarnings(null, doc, elemId);

                        //remove in database
                        Autodesk.Revit.DB.Steel.SteelElementProperties.ClearWarnings(doc, elemId);
                    }
                }
            }
        }
       
        /// <summary>
        /// asUid defaults to Guid.Empty and is used only in memory mode; the document path counts
        /// by elemId alone.
        /// </summary>
        internal static int CountOfAsyncWarnings(Document doc, ElementId elemId, Guid asUid = default(Guid))
        {
            int cnt = 0;
            if (MemoryWarnings != null)
            {
                cnt = MemoryWarnings.CountWarningsFor(elemId, asUid);
            }
            else
            {
                cnt = Autodesk.Revit.DB.Steel.SteelElementProperties.CountOfAsyncWarnings(doc, elemId);
            }
            return cnt;
        }
        
        /// <summary>
        /// Undoes the warning changes recorded for this model since they were last cleared. Each
        /// warning recorded as deleted is posted again, and each one recorded as new is removed.
        /// Example: if the record says F was deleted from E and G was added to E, E gets F back and
        /// loses G. The document-wide flush runs only if at least one warning was touched.
        /// </summary>
        static public void DiscardIncrementalWarningChanges(SteelAttDocument att)
        {
            // Without attachments or a Revit document, there is nothing to undo.
            if (att == null || att.RvtDoc == null)
                return;

            // Looked up by ExtModelId, the same key PostWarning records changes under.
            var changes = SteelDwgServices.Instance.Changes.GetWarningsChanges(att.ExtModelId);
            
            if (changes != null)
            {
                bool bFlush = false;
                if (changes.DelWarnings != null)
                {
                    foreach (var kvp in changes.DelWarnings)
                    {
                        foreach (var failId in kvp.Value)
                        {
                            Autodesk.Revit.DB.Steel.SteelElementProperties
                                .PostWarning(att.RvtDoc, kvp.Key, failId);
                            bFlush = true;
                        }
                    }
                }
                if (changes.NewWarnings != null)
                {
                    foreach (var kvp in changes.NewWarnings)
                    {
                        foreach (var failId in kvp.Value)
                        {
                            Autodesk.Revit.DB.Steel.SteelElementProperties
                                .RemoveWarning(att.RvtDoc, kvp.Key, failId);
                            bFlush = true;
                        }
                    }
                }
                if (bFlush)
                {
                    FlushWarnings(att.RvtDoc);
                }

                // Cleared whenever the record exists, even when both maps were null or empty, so
                // the same changes are never undone twice.
                changes.Clear();
            }
        }

        /// <summary>
        /// Turns a task's ExecWarnings into a WarningsChanges set without writing to the document.
        /// Returns null when the task's document has no attachments or the task has no memory
        /// warnings. Removals are queued before additions, so an element that is both cleared and
        /// warned again keeps its new warnings.
        /// </summary>
        internal static RvtDwgAddon.Warnings.WarningsChanges GetWarningChangesFromTask(Tasks.IASTask task)
        {
            RvtDwgAddon.Warnings.WarningsChanges changes = null;
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(task.Doc);
            if (att != null)
            {
                MemoryWarningsList memoryWarnings = task.ExecWarnings;
                if (memoryWarnings != null)
                {
                    changes = new RvtDwgAddon.Warnings.WarningsChanges();

                    HashSet<ElementId> removedWarnings = memoryWarnings.GetElemIdsToRemoveWarnings(task.Doc);
                    // First first remove all old warnings, only after that will add the new ones
                    foreach (ElementId id in removedWarnings)
                    {
                        changes.RemoveWarnings(task.Doc, id);
                    }

                    List<MemoryWarningsList.Warning> warnings = memoryWarnings.Warnings;
                    if (warnings != null && warnings.Count > 0)
                    {
                        foreach (MemoryWarningsList.Warning warn in warnings)
                        {
                            // When a warning has no target ElementId, its steel Guid is mapped to
                            // a Revit id. Example: a subelement Guid with no Revit id of its own
                            // is mapped through its main element's Guid instead. If the main
                            // element is unknown too, Guid.Empty comes back and elemId stays
                            // InvalidElementId.
                            ElementId elemId = warn._targetId;
                            if (elemId == ElementId.InvalidElementId)
                            {
                                elemId = att.RevitLink.GetRevitId(warn._asUid);
                                if (ElementId.InvalidElementId == elemId)
                                {
                                    // handle subelements
                                    Guid mainAsUid = att.SubelementsInfo.GetMainElement(warn._asUid);
                                    if (Guid.Empty != mainAsUid)
                                    {
                                        elemId = att.RevitLink.GetRevitId(mainAsUid);
                                    }
                                }
                            }
                            changes.AddWarning(elemId, warn._failId);
                        }
                    }
                }
            }
            return changes;
        }


        
    }
}

/*
 * Supplies the add-in's text through static properties. Each property looks its key up in one
 * shared ResourceManager, which is built on the first read over the resources embedded in this
 * assembly. Every lookup passes Culture, so one assignment to it changes the language of every
 * string read after it.
 */
using System.Globalization;
using System.Resources;

namespace RvtDwgAddon.Properties
{
    /// <summary>
    /// The add-in's strings, read from Resources.resx (embedded as RvtDwgAddon.Properties.Resources).
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Holds the cached manager; it stays null until the first read of ResourceManager, and
        /// every property goes through that getter, never through this field.
        /// </summary>
        private static ResourceManager resourceMan;

        internal static ResourceManager ResourceManager
        {
            get
            {
                // The base name must equal the embedded resource's name (root namespace, folder
                // and .resx file name without extension). A mismatch does not fail in this
                // constructor; GetString throws MissingManifestResourceException at the first
                // string read instead. The null check takes no lock, so two threads reading first
                // at the same moment may each build a manager; the last one stored is kept, and
                // both read the same resources.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("RvtDwgAddon.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        /// <summary>
        /// Left null, GetString uses the thread's current UI culture. A culture with no entry for a
        /// key falls back through its parent cultures to the neutral resources.
        /// </summary>
        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// Each property calls GetString on every access and keeps no copy, so a change to Culture
        /// shows in the next read. The string literal, not the property name, is the key: renaming
        /// the property is harmless, but the literal must match an entry in Resources.resx. A key
        /// found in no resource set yields null, with no exception, so callers can receive null
        /// text.
        /// </summary>
        internal static string ChangeInfo_CreateJoint => ResourceManager.GetString("ChangeInfo_CreateJoint", Culture);
        internal static string ChangeInfo_JointDesignOptionsChange => ResourceManager.GetString("ChangeInfo_JointDesignOptionsChange", Culture);
        internal static string ChangeInfo_JointDialogChange => ResourceManager.GetString("ChangeInfo_JointDialogChange", Culture);
        internal static string ChangeInfo_MixedChanges => ResourceManager.GetString("ChangeInfo_MixedChanges", Culture);
        internal static string ChangeInfo_NoChanges => ResourceManager.GetString("ChangeInfo_NoChanges", Culture);
        internal static string ChangeInfo_NumberOfElements => ResourceManager.GetString("ChangeInfo_NumberOfElements", Culture);
        internal static string ChangeInfo_ObjectChange => ResourceManager.GetString("ChangeInfo_ObjectChange", Culture);
        /// <summary>
        /// Keys from here on with the RvtExtWarning_ prefix follow the same lookup. The literal in
        /// each getter must stay identical to its entry's name in the resource file, or that
        /// property returns null.
        /// </summary>
        internal static string RvtExtTransactionName_Propagation => ResourceManager.GetString("RvtExtTransactionName_Propagation", Culture);
        internal static string RvtExtWarning_ASEngineFailedToLoad => ResourceManager.GetString("RvtExtWarning_ASEngineFailedToLoad", Culture);
        internal static string RvtExtWarning_BadASGeometry => ResourceManager.GetString("RvtExtWarning_BadASGeometry", Culture);
        internal static string RvtExtWarning_CannotPasteElementsDuringCalculation => ResourceManager.GetString("RvtExtWarning_CannotPasteElementsDuringCalculation", Culture);
        internal static string RvtExtWarning_ConnectionFailed => ResourceManager.GetString("RvtExtWarning_ConnectionFailed", Culture);
        internal static string RvtExtWarning_CouldNotAddFabricationDataToInputElements => ResourceManager.GetString("RvtExtWarning_CouldNotAddFabricationDataToInputElements", Culture);
        internal static string RvtExtWarning_FabricationDataMayBeIncorrect => ResourceManager.GetString("RvtExtWarning_FabricationDataMayBeIncorrect", Culture);
        internal static string RvtExtWarning_InputElementHasIndependentJustification => ResourceManager.GetString("RvtExtWarning_InputElementHasIndependentJustification", Culture);
        internal static string RvtExtWarning_InputElementIncompleteDefinition => ResourceManager.GetString("RvtExtWarning_InputElementIncompleteDefinition", Culture);
        internal static string RvtExtWarning_InputElementNonLinear => ResourceManager.GetString("RvtExtWarning_InputElementNonLinear", Culture);
        internal static string RvtExtWarning_InputElementNotSupported => ResourceManager.GetString("RvtExtWarning_InputElementNotSupported", Culture);
        internal static string RvtExtWarning_InputElementShapeNotRecognized => ResourceManager.GetString("RvtExtWarning_InputElementShapeNotRecognized", Culture);
        internal static string RvtExtWarning_InvalidContourCut => ResourceManager.GetString("RvtExtWarning_InvalidContourCut", Culture);
        internal static string RvtExtWarning_InvalidInput => ResourceManager.GetString("RvtExtWarning_InvalidInput", Culture);
        internal static string RvtExtWarning_InvalidNoInputObjects => ResourceManager.GetString("RvtExtWarning_InvalidNoInputObjects", Culture);
        internal static string RvtExtWarning_MediumAndFineDetailShapesAreInconsistent => ResourceManager.GetString("RvtExtWarning_MediumAndFineDetailShapesAreInconsistent", Culture);
        internal static string RvtExtWarning_MediumDetailShapeHasRounding => ResourceManager.GetString("RvtExtWarning_MediumDetailShapeHasRounding", Culture);
        internal static string RvtExtWarning_ModificationOfConnectionParametersIsNotAllowed => ResourceManager.GetString("RvtExtWarning_ModificationOfConnectionParametersIsNotAllowed", Culture);
        internal static string RvtExtWarning_ModifiersWereDeleted => ResourceManager.GetString("RvtExtWarning_ModifiersWereDeleted", Culture);
        internal static string RvtExtWarning_ReplaceCope => ResourceManager.GetString("RvtExtWarning_ReplaceCope", Culture);
        internal static string RvtExtWarning_ReplaceCut => ResourceManager.GetString("RvtExtWarning_ReplaceCut", Culture);
        internal static string RvtExtWarning_ReplaceExtension => ResourceManager.GetString("RvtExtWarning_ReplaceExtension", Culture);
        internal static string RvtExtWarning_SaveAsMaterialNotFound => ResourceManager.GetString("RvtExtWarning_SaveAsMaterialNotFound", Culture);
        internal static string RvtExtWarning_StartEndPointsOverlap => ResourceManager.GetString("RvtExtWarning_StartEndPointsOverlap", Culture);
        internal static string RvtExtWarning_TaskDlgTitle => ResourceManager.GetString("RvtExtWarning_TaskDlgTitle", Culture);
        internal static string RvtExtWarning_TaskInProgressAddInfo => ResourceManager.GetString("RvtExtWarning_TaskInProgressAddInfo", Culture);
        internal static string RvtExtWarning_TaskInProgressMsg => ResourceManager.GetString("RvtExtWarning_TaskInProgressMsg", Culture);
        internal static string RvtExtWarning_TaskInProgressTitle => ResourceManager.GetString("RvtExtWarning_TaskInProgressTitle", Culture);
        internal static string RvtExtWarning_WrongModifier => ResourceManager.GetString("RvtExtWarning_WrongModifier", Culture);
    }
}

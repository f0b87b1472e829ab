/*
 * Static helpers for this plugin's Revit UI work. They pick structural elements in the active
 * document through the StructuralSelection filter, look up a connection handler type, build pack
 * URIs for bundled images, and prepare information dialogs. The two pick methods react differently
 * to cancellation: the single pick lets the exception reach the caller, while the multiple pick
 * returns an empty list.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Revit.Plugin.RevitUtils
{
    /// <summary>
    /// Class containing helper methods for Revit
    /// </summary>
    public static class RevitHelper
    {
        /// <summary>
        /// Gets Image URI for a specific UI image from resources
        /// </summary>
        public static Uri GetImageResourceUri(string image) {
            // The name is appended as given, so the image must be compiled as a resource under the
            // Images folder of this assembly.
            return new Uri(@"pack://application:,,,/Revit.Plugin;component/Images/" + image, UriKind.Absolute);
        }

        /// <summary>
        /// Executes a PickObject on the current doc and waits for element selection
        /// </summary>
        public static StructuralConnectionHandler SelectConnection(UIDocument document) {
            // Stays null when the picked element is missing or is not a
            // StructuralConnectionHandler, because the as-cast yields null.
            StructuralConnectionHandler baseplate = null;
            StructuralSelection selection = new StructuralSelection();
            // PickObject blocks until the user picks. Pressing Escape raises
            // OperationCanceledException, which is not caught here and reaches the caller.
            Reference reference = document.Selection.PickObject(ObjectType.Element, selection, PluginLanguageConstants.SelectTaskDialogMainContentLanguageConstant);

            if (reference != null) {
                Element element = document.Document.GetElement(reference);
                if (element != null)
                {
                    baseplate = element as StructuralConnectionHandler;
                }
            }
            return baseplate;
        }

        /// <summary>
        /// Selects a list of elements
        /// </summary>
        public static List<Reference> SelectConnectionElements(UIDocument document, string selectmessage) {
            StructuralSelection selection = new StructuralSelection();

            try
            {
                return document.Selection.PickObjects(ObjectType.Element, selection, selectmessage).ToList().ToList();
            }
            catch (Autodesk.Revit.Exceptions.InvalidOperationException) { }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException) { }
            return new List<Reference>();
        }

        /// <summary>
        /// Finds an element with typeof(StructuralConnectionHandlerType)
        /// </summary>
        public static Element FindBasePlateType(Document doc) {
            // Takes the first StructuralConnectionHandlerType with a category, in collector order;
            // returns null when the document has none.
            Element basePlateType = new FilteredElementCollector(doc).OfClass(typeof(StructuralConnectionHandlerType)).Where(x => x.Category != null).FirstOrDefault();
            basePlateType?.GetTypeId();
            return basePlateType;

        }

        /// <summary>
        /// Each dialog gets a fresh GUID as its Id. Without a prompt, CommonButtons keeps its
        /// default. The caller must still call Show and, with Yes/No, read its result.
        /// </summary>
        public static TaskDialog CreateTaskDialog(string title, string mainInstruction, string message, bool UserPromptNeeded) {
            var dialog = new TaskDialog(title)
            {
                Id = Guid.NewGuid().ToString(),
                MainIcon = TaskDialogIcon.TaskDialogIconInformation,
                MainInstruction = mainInstruction,
                MainContent = message
            };
            if (UserPromptNeeded) {
                dialog.CommonButtons = TaskDialogCommonButtons.Yes | TaskDialogCommonButtons.No;
            }
            return dialog;
        }

    }
}

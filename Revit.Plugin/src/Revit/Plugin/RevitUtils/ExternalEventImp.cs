/*
 * Runs on a Revit external event, building anchors from the current selection with the flag set to
 * false and discarding any exception the build throws.
 */
using System;
using Autodesk.Revit.UI;

namespace Revit.Plugin.RevitUtils
{
    public class ExternalEventImp : IExternalEventHandler
    {
        public ExternalEventImp()
        {
        }

        public void Execute(UIApplication uiApp)
        {
            try
            {
                BaseplateAnchorBuilder.BuildAnchorsFromSelection(uiApp, false);
            }
            catch (Exception ex)
            {
            }
        }

        public string GetName()
        {
            // Revit uses this string to identify the handler.
            return "Update to latest";
        }
    }
}

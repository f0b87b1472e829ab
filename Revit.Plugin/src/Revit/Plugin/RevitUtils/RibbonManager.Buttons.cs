using System;
using System.Diagnostics;
using System.Windows.Media.Imaging;
using Autodesk.Revit.UI;
using Plugins.Common.Log;

namespace Revit.Plugin.RevitUtils
{
    public partial class RibbonManager
    {
        /// <summary>
        /// Adds a push button that runs the command class from this assembly; the button is named
        /// after the class.
        /// </summary>
        private RibbonButton CreatePushButton(RibbonPanel panel, string buttonText, string className, Uri imageUri, string toolTip)
        {
            var buttonData = new PushButtonData(className, buttonText, _buttonAssemblypath, className) { ToolTip = toolTip };
            var button = (RibbonButton)panel.AddItem(buttonData);

            try
            {
                SetButtonImage(button, imageUri);
            }
            catch (Exception ex)
            {
                StackFrame stackFrame = new StackTrace(ex).GetFrame(0);
                FileLogger.Log(string.Format(PluginLanguageConstants.UnexpectedErrorConstant, ex.Message, stackFrame?.GetMethod()?.Name, stackFrame?.GetFileLineNumber()),
                    LogBase.LogState.Warning);
            }

            return button;
        }

        private static void SetButtonImage(RibbonButton button, Uri imageUri)
        {
            button.LargeImage = new BitmapImage(imageUri);
        }
    }
}

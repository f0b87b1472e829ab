using System;
using Autodesk.AdvanceSteel.ExternalDb;
using Autodesk.Revit.DB;

namespace RvtDwgAddon
{
  interface IUIProxy
  {
    void DocStatusChanged(EventArgs e);

    /// <summary>
    /// strAdditionalInfo is optional and defaults to an empty string.
    /// </summary>
    void DisplayWarning(
      string strTitle, // The title of the warning message box
      string strWarning, // the warning message
      string strAdditionalInfo = ""); // The addition information participating the warning

    /// <summary>
    /// Reports whether the document is in sketch mode.
    /// </summary>
    bool IsInSketchMode(Document doc);
  }
}

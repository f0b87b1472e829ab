using Autodesk.AdvanceSteel.ConstructionHelper;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.Modelling;
using System.Runtime.CompilerServices;

namespace Autodesk.AdvanceSteel.Utils
{
    /// <summary>
    /// of class Autodesk.AdvanceSteel.Utils.Utils .
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// Ensures that all pending graphics updates of the current document are executed.
        /// This is useful if a script/plug-ins creates or modifies objects and this change should
        /// be imediately reflected in the graphics ( active graphical view).
        /// Note that the graphics update is not executed if on this document a write/read (file)
        /// operation or batch processing is active.
        /// </summary>
        public static void EnsureGraphicsUpdate()
        {
            // Per the summary, nothing is redrawn while a file read/write or batch processing is
            // active on the document.
            AstObjectsWrapper.ASMGD_EnsureGraphicsUpdate();
        }

        /// <summary>
        /// Invokes the command to turn on the visibility of all construction features in the document.
        /// </summary>
        public static void ForceOnFeaturesVisibility()
        {
            AstObjectsWrapper.ASMGD_ForceOnFeaturesVisibility();
        }

    }
}

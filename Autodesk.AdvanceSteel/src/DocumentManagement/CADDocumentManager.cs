/*
 * Hands out the active CAD database as an OpenDatabase wrapper around the native handle returned
 * by Module1.dov.
 */
using Autodesk.AdvanceSteel.CADLink;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.DocumentManagement
{
    public class CADDocumentManager
    {
        public static unsafe OpenDatabase GetCurrentDatabase()
        {
            // A new wrapper is created on every call, so two calls return distinct objects.
            OpenDatabase db = new OpenDatabase();
            db.Native = Module1.dov();
            return db;
        }
    }
}

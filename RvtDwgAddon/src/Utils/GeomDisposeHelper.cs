using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.AdvanceSteel.Modeler;

namespace RvtDwgAddon.Utils
{
    /// <summary>
    /// Holds the graphics generated for one steel element while they are stored, and drops them
    /// when disposed.
    /// </summary>
    internal class GeomDisposeHelper : IDisposable
    {
        public GraphicsGenerationDataHistory graphicalData;
        public IList<GeometryObject> fineGrep;
        public IList<GeometryObject> mediumGrep;
        public IList<GeometryObject> coarseGrep;
        public Transform trf;

        public void Dispose()
        {
            fineGrep = null;
            mediumGrep = null;
            coarseGrep = null;
            if (trf != null)
                trf.Dispose();
            trf = null;
            graphicalData = null;
        }
    }

    /// <summary>
    /// The modeler bodies of one steel element (fine and medium representation), disposed together.
    /// </summary>
    internal class GeomDisposeHelper2 : IDisposable
    {
        public ModelerBody[] fineReprBodies;
        public ModelerBody[] mediumReprBodies;

        public void Dispose()
        {
            DisposeAll(fineReprBodies);
            DisposeAll(mediumReprBodies);
            fineReprBodies = null;
            mediumReprBodies = null;
        }

        private static void DisposeAll(ModelerBody[] bodies)
        {
            if (bodies == null)
                return;
            foreach (ModelerBody body in bodies)
                (body as IDisposable)?.Dispose();
        }
    }
}

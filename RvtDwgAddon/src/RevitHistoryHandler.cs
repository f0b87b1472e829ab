/*
 * Moves saved steel graphics history between a GraphicsGenerationDataHistory and Revit's
 * SteelModelManager for one generation session. The constructor opens the session and, when a
 * document is given, loads the stored fine or medium geometry buffer into the manager and restores
 * the RevitModeler solid-tag counter and map. While the session is open,
 * getAndAddAxesToRvtHistoryGraphics registers axis geometry of bolt patterns, connectors and the
 * connection holes of plates or beams. getUpdatedData copies the manager's history back into the
 * data object, and the solid tags too at fine detail. Dispose closes the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using RvtDwgAddon.Utils;
using static RvtDwgAddon.Utils.SteelGraphicsUtilities;
using RvtModeler4AS;

namespace RvtDwgAddon
{
    internal class RevitHistoryHandler : IDisposable
    {
        public RevitHistoryHandler(Document doc, bool fine, GraphicsGenerationDataHistory gdh)
        {
            _fineDetailLevel = fine;
            // The session must be started before SetHistory in initData, and it stays open until
            // disposal.
            Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().StartSteelGeometryGenerationHistory();

            initData(doc, gdh);
        }

        private void initData(Document doc, GraphicsGenerationDataHistory gdh)
        {
            // Without a document nothing is restored, but the session is still open.
            if (null != doc)
            {
                initRvtHistoryGraphicsFromData(gdh);
                initRevitModelerFromData(gdh);
            }
        }

        private void initRvtHistoryGraphicsFromData(GraphicsGenerationDataHistory gdh)
        {
            if (null == gdh)
                return;

            // The flag picks which stored buffer feeds this session; a missing or empty buffer
            // leaves the manager's history unset.
            byte[] buffer = _fineDetailLevel ? gdh.FineGeom : gdh.MediumGeom;
            if (null != buffer && buffer.Count() > 0)
            {
                // The buffer object is disposed right after SetHistory returns.
                using (MarshalBufferManager mb = new MarshalBufferManager(buffer))
                {
                    Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().SetHistory(mb.Buffer, mb.BufferSize);
                }
            }
        }

        private void initRevitModelerFromData(GraphicsGenerationDataHistory gdh)
        {
            if (null == gdh)
                return;

            int nextSolidTag = gdh.NextSolidTag;
            RevitModeler.NextSolidTag = nextSolidTag >= 0
                ? nextSolidTag
                : 0; // NOTE: This can be secured because we are reading per full history, not only for what was added on last model regeneration
            SCAssert.Assert(null != gdh.Solid2Tag, "Invalid graphical data!");
            // Tags issued later in the session continue from the restored counter and map.
            RevitModeler.SolidTags = gdh.Solid2Tag;
        }

        private void updateDataWithRvtHistoryGraphics(GraphicsGenerationDataHistory gdh)
        {
            if (null != gdh)
            {
                int bufferSize = Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().
                    GetHistoryBufferSize(); // NOTE: Returned value should be >= what was requested for allowing forward and backward history. Better that nSize returned is equal with needed size by history contained.
                if (bufferSize > 0)
                {
                    using (MarshalBufferManager mb = new MarshalBufferManager(bufferSize))
                    {
                        // The size is queried first, then a buffer of that size is filled; a
                        // non-positive copy count leaves gdh unchanged.
                        int nCopiedData = Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().GetHistory(mb.Buffer, mb.BufferSize);

                        if (nCopiedData <= 0)
                            return;

                        SCAssert.Assert(nCopiedData <= bufferSize, "Corrupt history buffer!");

                        byte[] buffer = mb.GetBytes();
                        SCAssert.Assert(buffer.Count() == nCopiedData, "Corrupt history buffer!");

                        // Writes back only the buffer for this session's detail level, mirroring
                        // the one that was loaded.
                        if (_fineDetailLevel)
                            gdh.FineGeom = buffer;
                        else
                            gdh.MediumGeom = buffer;
                    }
                }
            }
        }

        private void updateDataFromRevitModeler(GraphicsGenerationDataHistory gdh)
        {
            // Solid tags are written back only for fine detail sessions; medium sessions leave the
            // stored tags as they are.
            if (!_fineDetailLevel)
                return;

            if (null != gdh)
            {
                gdh.Solid2Tag = RevitModeler.SolidTags;
                gdh.NextSolidTag = RevitModeler.NextSolidTag;
            }
        }

        public void getUpdatedData(GraphicsGenerationDataHistory gdh)
        {
            if (null == gdh)
                return;

            // The version is stamped before the updates, so it is set even when no history bytes
            // are copied.
            gdh.Version = GraphicsGenerationDataHistory.s_nVersion;
            updateDataWithRvtHistoryGraphics(gdh);

            updateDataFromRevitModeler(gdh);
        }

        public IList<GeometryObject> getAndAddAxesToRvtHistoryGraphics(AtomicElement atom)
        {
            if (null == atom)
                return null;

            IList<GeometryObject> axes = null;
            IDictionary<GeometryObject, IList<int>> axesAndKeys =
                new Dictionary<GeometryObject, IList<int>>(); // axes and keys
            // Bolt patterns and connectors produce axes directly, plates and beams use the axes of
            // their connection hole features, and any other element returns null.
            if (atom is Autodesk.AdvanceSteel.Modelling.ScrewBoltPattern || atom is Connector)
            {
                AxesGraphicsGeneration axesGen = new AxesGraphicsGeneration(atom);
                axesAndKeys = axesGen.GetAxesAndExtraKeys();
            }
            else if (atom is Plate || atom is Beam)
            {
                IEnumerable<ObjectId> features = atom.GetFeatures(false);
                if (null != features)
                {
                    foreach (var feature in features)
                    {
                        if (DatabaseManager.Open(feature) is Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature)
                        {
                            Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature hole =
                                DatabaseManager.Open(feature) as
                                    Autodesk.AdvanceSteel.Connection.ConnectionHoleFeature;
                            AxesGraphicsGeneration axesGen = new AxesGraphicsGeneration(hole);
                            var axesTmp = axesGen.GetAxesAndExtraKeys();
                            // The axes of all holes are merged into one dictionary.
                            if (null != axesTmp)
                                axesAndKeys = axesAndKeys.Union(axesTmp).ToDictionary(kvp => kvp.Key,
                                    kvp => kvp.Value);
                        }
                    }
                }
            }
            else
            {
                return null;
            }

            if (null != axesAndKeys && axesAndKeys.Count > 0)
            {
                axes = new List<GeometryObject>();
                foreach (KeyValuePair<GeometryObject, IList<int>> axis in axesAndKeys)
                {
                    // Each axis is referenced into the open history with its keys, so this needs
                    // an active session.
                    Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().ReferenceAndAddGeometryObjectToHistory(axis.Key, axis.Value);
                    axes.Add(axis.Key);
                }
            }

            // Null when the element produced no axes.
            return axes;
        }

        #region IDisposable Support

        private bool _fineDetailLevel; // medium detail used for view 3d
        private bool _disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // Ends the session once, whether reached through Dispose or the finalizer.
                Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().EndSteelGeometryGenerationHistory();
                _disposedValue = true;
            }
        }

        ~RevitHistoryHandler()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}

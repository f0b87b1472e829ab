/*
 * Holds one object's graphics generation state: a version, fine and medium geometry byte blocks,
 * the next solid tag, and a map from solid body keys (uid plus body index) to integer tags.
 * GraphicalDataSerializer fills it through the properties when loading and reads them when saving.
 * SetFrom copies another history into this one, and Adapt rewrites the map's uids after objects
 * get new ids.
 */
using RvtModeler4AS;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RvtDwgAddon.Utils
{
    class GraphicsGenerationDataHistory
    {
        public static ushort s_nVersion = 2;

        internal GraphicsGenerationDataHistory()
        {
            // -1 means no tag has been assigned, since IsAnyData counts only a non-negative tag as
            // data.
            m_nextSolidTag = -1;
            m_version = 0;
        }

        /// <summary>
        /// Copies the geometry into new arrays and the map into a new dictionary, so later edits to
        /// either history's arrays or map do not reach the other. The source must not be null.
        /// Empty arrays become null, a negative tag becomes 0, and the map is never null
        /// afterwards.
        /// </summary>
        internal void SetFrom(GraphicsGenerationDataHistory ggdh)
        {
            m_version = ggdh.m_version;

            m_fineGeom = null;
            int nfg = ggdh.m_fineGeom != null ? ggdh.m_fineGeom.Count() : 0;
            if (nfg > 0)
            {
                m_fineGeom = new byte[nfg];
                Array.Copy(ggdh.m_fineGeom, m_fineGeom, nfg);
            }

            m_mediumGeom = null;
            int nmg = ggdh.m_mediumGeom != null ? ggdh.m_mediumGeom.Count() : 0;
            if (nmg > 0)
            {
                m_mediumGeom = new byte[nmg];
                Array.Copy(ggdh.m_mediumGeom, m_mediumGeom, nmg);
            }

            m_nextSolidTag = 0;
            if (ggdh.m_nextSolidTag >= 0)
                m_nextSolidTag = ggdh.m_nextSolidTag;

            if (ggdh.m_solid2Tag != null)
                m_solid2Tag = new Dictionary<RvtModeler4AS.SolidBodyGenerationData, int>(ggdh.m_solid2Tag);
            else
                m_solid2Tag = new Dictionary<SolidBodyGenerationData, int>();
        }


        internal bool IsAnyData()
        {
            if (m_fineGeom != null && m_fineGeom.Count() > 0)
                return true;
            if (m_mediumGeom != null && m_mediumGeom.Count() >= 0 )
                return true;
            if (m_nextSolidTag >= 0)
                return true;
            if (m_solid2Tag != null && m_solid2Tag.Count<KeyValuePair<SolidBodyGenerationData, int>>() > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Replaces each key's uid using oldnewObjectsMap and keeps its body index and tag. Entries
        /// whose uid is not in the map are dropped. m_solid2Tag must be non-null, as SetFrom and
        /// GraphicalDataSerializer.Load leave it.
        /// </summary>
        internal void Adapt(IDictionary<Guid, Guid> oldnewObjectsMap)
        {
            Dictionary<SolidBodyGenerationData, int> newSolid2Tag = new Dictionary<SolidBodyGenerationData, int>();
            foreach (KeyValuePair<SolidBodyGenerationData, int> pair in m_solid2Tag)
            {
                Guid newUid;
                SolidBodyGenerationData oldSBGD = pair.Key;
                if(oldnewObjectsMap.TryGetValue(oldSBGD._uid, out newUid))
                {
                    SolidBodyGenerationData newSBDG = new SolidBodyGenerationData(newUid, oldSBGD._bodyIndex);
                    newSolid2Tag.Add(newSBDG, pair.Value);
                }
            }

            // The map is replaced rather than edited, so a dictionary obtained earlier from
            // Solid2Tag keeps the old keys.
            m_solid2Tag = newSolid2Tag;
        }



        internal ushort Version
        {
            get
            {
                return m_version;
            }
            set
            {
                m_version = value;
            }
        }

        /// <summary>
        /// The setter keeps the caller's array without copying, unlike SetFrom; the same holds for
        /// MediumGeom and Solid2Tag.
        /// </summary>
        internal byte[] FineGeom
        {
            get
            {
                return m_fineGeom;
            }
            set
            {
                m_fineGeom = value;
            }
        }

        internal byte[] MediumGeom
        {
            get
            {
                return m_mediumGeom;
            }
            set
            {
                m_mediumGeom = value;
            }
        }

        internal int NextSolidTag
        {
            get
            {
                return m_nextSolidTag;
            }
            set
            {
                m_nextSolidTag = value;
            }
        }

        internal System.Collections.Generic.Dictionary<SolidBodyGenerationData, int> Solid2Tag
        {
            get
            {
                return m_solid2Tag;
            }
            set
            {
                m_solid2Tag = value;
            }
        }

        private ushort m_version;
        private byte[] m_fineGeom;
        private byte[] m_mediumGeom;
        private int m_nextSolidTag;
        private System.Collections.Generic.Dictionary<RvtModeler4AS.SolidBodyGenerationData, int> m_solid2Tag;
    }
}

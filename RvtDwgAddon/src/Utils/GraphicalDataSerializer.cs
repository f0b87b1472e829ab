/*
 * Converts a GraphicsGenerationDataHistory to and from a flat byte layout. The layout is a ushort
 * version, a length-prefixed fine geometry block, a length-prefixed medium geometry block, the
 * next solid tag, a record count, then one record per solid-to-tag entry. Each record is a 16-byte
 * GUID and a tag, with a body index between them from version 2 on, so the version read first
 * decides the record size. Save sizes its buffer with GetByteCount and writes in the same order;
 * Load walks the layout with a running offset and bounds-checks each field through HasBytes.
 * Integers go through BitConverter, so they follow the machine's byte order.
 */
using Autodesk.AdvanceSteel.CADAccess;
using RvtFamilyMapping;
using RvtModeler4AS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace RvtDwgAddon.Utils
{
    class GraphicalDataSerializer
    {
        /// <summary>
        /// Load graphical data from a byte array
        /// </summary>
        public GraphicsGenerationDataHistory Load(byte[] buffer)
        {
            GraphicsGenerationDataHistory ggdh = null;
            if (buffer != null)
            {
                int startIndex = 0;
                // The version and the fine geometry length must both fit before anything is read.
                if (!HasBytes(buffer, startIndex, 2 + 4))
                    return InvalidData();
                ushort version = BitConverter.ToUInt16(buffer, startIndex); startIndex += 2;
                int fineGeomByteCnt = BitConverter.ToInt32(buffer, startIndex); startIndex += 4;

                // Checks the fine block and also the 4-byte medium length after it, so the next
                // ToInt32 cannot read past the end. A negative length fails HasBytes.
                if (!HasBytes(buffer, startIndex, fineGeomByteCnt) || !HasBytes(buffer, startIndex + fineGeomByteCnt, 4))
                    return InvalidData();
                byte[] fineGeom = new byte[fineGeomByteCnt];
                Array.Copy(buffer, startIndex, fineGeom, 0, fineGeomByteCnt);
                startIndex += fineGeomByteCnt;
                int mediumGeomByteCnt = BitConverter.ToInt32(buffer, startIndex); startIndex += 4;
                // Likewise reserves the next solid tag and the record count, 8 bytes together,
                // after the medium block.
                if (!HasBytes(buffer, startIndex, mediumGeomByteCnt) || !HasBytes(buffer, startIndex + mediumGeomByteCnt, 4 + 4))
                    return InvalidData();
                byte[] mediumGeom = new byte[mediumGeomByteCnt];
                Array.Copy(buffer, startIndex, mediumGeom, 0, mediumGeomByteCnt);
                startIndex += mediumGeomByteCnt;
                int nextSolidTag = BitConverter.ToInt32(buffer, startIndex); startIndex += 4;
                Dictionary<SolidBodyGenerationData, int> solid2Tag = new Dictionary<SolidBodyGenerationData, int>();

                int solid2TagCnt = BitConverter.ToInt32(buffer, startIndex); startIndex += 4;
                // A record is 20 bytes before version 2 and 24 bytes from version 2.
                int recordSize = version < 2 ? sizeof(int) + 16 : sizeof(int) * 2 + 16;
                // Comparing against the remaining bytes divided by the record size avoids
                // overflowing a multiplication. For example, 100 bytes left at version 2 allow at
                // most 4 records, so a count of 5 is rejected.
                if (solid2TagCnt < 0 || solid2TagCnt > (buffer.Length - startIndex) / recordSize)
                    return InvalidData();
                if (version < 2)
                {
                    for (int i = 0; i < solid2TagCnt; ++i)
                    {
                        byte[] guidBytes = new byte[16];
                        Array.Copy(buffer, startIndex, guidBytes, 0, 16);
                        startIndex += 16;
                        Guid uid = new Guid(guidBytes);
                        int tag = BitConverter.ToInt32(buffer, startIndex); startIndex += 4;

                        // Records from before version 2 carry no body index, so body 0 is assumed.
                        SolidBodyGenerationData sbgd = new SolidBodyGenerationData(uid, 0);
                        // Indexer assignment lets a repeated key overwrite the earlier tag instead
                        // of throwing.
                        solid2Tag[sbgd] = tag;
                    }
                }
                else
                {
                    for (int i = 0; i < solid2TagCnt; ++i)
                    {
                        byte[] guidBytes = new byte[16];
                        Array.Copy(buffer, startIndex, guidBytes, 0, 16);
                        startIndex += 16;
                        Guid uid = new Guid(guidBytes);
                        int bodyIndex = BitConverter.ToInt32(buffer, startIndex); startIndex += 4;
                        int tag = BitConverter.ToInt32(buffer, startIndex); startIndex += 4;

                        SolidBodyGenerationData sbgd = new SolidBodyGenerationData(uid, bodyIndex);
                        solid2Tag[sbgd] = tag;
                    }
                }

                ggdh = new GraphicsGenerationDataHistory();

                ggdh.Version = version;
                // A zero-length block leaves the property null, so an empty array written by Save
                // comes back as null.
                if (fineGeomByteCnt > 0)
                {
                    ggdh.FineGeom = new byte[fineGeomByteCnt];
                    if (fineGeom != null)
                        Array.Copy(fineGeom, ggdh.FineGeom, fineGeomByteCnt);
                }
                if (mediumGeomByteCnt > 0)
                {
                    ggdh.MediumGeom = new byte[mediumGeomByteCnt];
                    if (mediumGeom != null)
                        Array.Copy(mediumGeom, ggdh.MediumGeom, mediumGeomByteCnt);
                }

                ggdh.NextSolidTag = nextSolidTag;
                ggdh.Solid2Tag = solid2Tag;
            }

            return ggdh;
        }

        /// <summary>
        /// Written as count &lt;= Length - startIndex so that a large count cannot overflow
        /// startIndex + count.
        /// </summary>
        private static bool HasBytes(byte[] buffer, int startIndex, int count)
        {
            return count >= 0 && startIndex >= 0 && startIndex <= buffer.Length && count <= buffer.Length - startIndex;
        }

        /// <summary>
        /// Reports the corruption through SCAssert and returns null, the value Load gives for any
        /// bad input.
        /// </summary>
        private static GraphicsGenerationDataHistory InvalidData()
        {
            SCAssert.Assert(false, "Revit model extension error: Invalid geom data!");
            return null;
        }

        /// <summary>
        /// Save graphical data to a byte array
        /// </summary>
        public byte[] Save(GraphicsGenerationDataHistory gdh)
        {
            // The buffer must be sized exactly. A MemoryStream over a fixed array cannot grow, so
            // writing past GetByteCount's total throws, and writing less leaves zero bytes at the
            // end.
            int byteCnt = GetByteCount(gdh);
            byte[] buffer = new byte[byteCnt];
            MemoryStream ms = new MemoryStream(buffer, true);

            ushort version = gdh.Version;
            // The history's own version is written rather than s_nVersion. The same value selects
            // the record layout below and in GetByteCount.
            ms.Write(BitConverter.GetBytes(version), 0, 2);

            int fineGeomByteCnt = gdh.FineGeom != null ? gdh.FineGeom.Count() : 0;
            ms.Write(BitConverter.GetBytes(fineGeomByteCnt), 0, 4);

            if (gdh.FineGeom != null)
                ms.Write(gdh.FineGeom, 0, fineGeomByteCnt);

            int mediumGeomByteCnt = gdh.MediumGeom != null ? gdh.MediumGeom.Count() : 0;
            ms.Write(BitConverter.GetBytes(mediumGeomByteCnt), 0, 4);

            if (gdh.MediumGeom != null)
                ms.Write(gdh.MediumGeom, 0, mediumGeomByteCnt);

            int nextSolidTag = gdh.NextSolidTag;
            ms.Write(BitConverter.GetBytes(nextSolidTag), 0, 4);

            int solid2TagCnt = gdh.Solid2Tag != null ? gdh.Solid2Tag.Count<KeyValuePair<SolidBodyGenerationData, int>>() : 0;

            ms.Write(BitConverter.GetBytes(solid2TagCnt), 0, 4);

            if (gdh.Solid2Tag != null)
            {
                int solid2TagCntW = 0;
                foreach (KeyValuePair<SolidBodyGenerationData, int> pair in gdh.Solid2Tag)
                {
                    SolidBodyGenerationData sbgd = pair.Key;
                    Guid guid = sbgd._uid;
                    int bodyIndex = sbgd._bodyIndex;
                    int tag = pair.Value;

                    byte[] guidBytes = guid.ToByteArray();
                    SCAssert.Assert(guidBytes != null && guidBytes.Count() == 16, "Revit model extension error: Invalid guid!");

                    ms.Write(guidBytes, 0, 16);
                    // The body index is written only for version 2 and later, matching the record
                    // size used by GetByteCount and Load.
                    if (version >= 2)
                        ms.Write(BitConverter.GetBytes(bodyIndex), 0, 4);
                    ms.Write(BitConverter.GetBytes(tag), 0, 4);
                    ++solid2TagCntW;
                }
                // Checks that enumeration produced as many records as the count written above.
                SCAssert.Assert(solid2TagCntW == solid2TagCnt, "Revit model extension error: Invalid geom data!");
            }

            return buffer;
        }


        /// <summary>
        /// Compute nb of bytes necessary for saving graphical informations
        /// </summary>
        private int GetByteCount(GraphicsGenerationDataHistory gdh)
        {
            // Mirrors Save field by field. For example, version 2 with 10 fine bytes, no medium
            // bytes and 3 entries gives 2+4+10+4+0+4+4+3*24 = 100 bytes.
            if (gdh == null)
                return 0;

            int byteCnt = 0;
            byteCnt += 2; // version

            byteCnt += 4; // fine geom bytes length dword
            if (gdh.FineGeom != null)
                byteCnt += gdh.FineGeom.Count();

            byteCnt += 4; // medium geom bytes length dword
            if (gdh.MediumGeom != null)
                byteCnt += gdh.MediumGeom.Count();

            byteCnt += 4; // next solid tag dword

            byteCnt += 4; // solid tag count dword
            if (gdh.Solid2Tag != null)
            {
                int n = -1;
                if (gdh.Version < 2)
                    n = sizeof(int) + 16; // sizeof dword + sizeof guid
                else
                    n = sizeof(int)*2 + 16; // 2 * sizeof dword + sizeof guid

                byteCnt += (gdh.Solid2Tag.Count<KeyValuePair<SolidBodyGenerationData, int>>()) * n;
            }

            return byteCnt;
        }
    }
};

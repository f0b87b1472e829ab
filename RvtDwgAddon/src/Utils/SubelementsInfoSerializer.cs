/*
 * Converts a dictionary of subelement info keyed by GUID to and from bytes. The layout is a ushort
 * version, an Int32 record count, then 36-byte records of key GUID, rvtSubId and directParentId
 * GUID. Save always writes version 1 and sizes its buffer with GetByteCount. Load reads only
 * version 1 and returns an empty dictionary for null, short or other-version input.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace RvtDwgAddon.Utils
{
    class SubelementsInfoSerializer
    {
        static ushort s_nVersion = 1;

        internal static IDictionary<Guid, SubelementsInfo.SubelementInfo> Load(byte[] buffer)
        {
            Dictionary<Guid, SubelementsInfo.SubelementInfo> keys = new Dictionary<Guid, SubelementsInfo.SubelementInfo>();
            int bufferLength = buffer != null ? buffer.Length : 0;
            if (buffer != null && bufferLength >= 2 + 4)
            {
                int startIndex = 0;
                ushort version = BitConverter.ToUInt16(buffer, startIndex); startIndex += 2;

                // Any other version is ignored, which gives an empty result.
                if (version == 1)
                {
                    int countKeys = BitConverter.ToInt32(buffer, startIndex); startIndex += 4;
                    // A negative count runs no iterations.
                    for (int i = 0; i < countKeys; i++)
                    {
                        // Each record needs 36 bytes: 16 + 4 + 16. If the buffer ends early, the
                        // records read so far are kept and the rest are abandoned.
                        if (startIndex + 4 + 32 <= bufferLength)
                        {
                            byte[] guidBytes = new byte[16];
                            Array.Copy(buffer, startIndex, guidBytes, 0, 16);
                            startIndex += 16;
                            Guid guid = new Guid(guidBytes);

                            int rvtSubId = BitConverter.ToInt32(buffer, startIndex); startIndex += 4;

                            Array.Copy(buffer, startIndex, guidBytes, 0, 16);
                            startIndex += 16;
                            Guid directParentId = new Guid(guidBytes);

                            // subId is rebuilt from the key, since Save writes only the key and
                            // not the value's own subId. A repeated GUID makes Add throw
                            // ArgumentException.
                            keys.Add(guid, new SubelementsInfo.SubelementInfo() { subId = guid, rvtSubId = rvtSubId, directParentId = directParentId });
                        }
                        else
                        {
                            SCAssert.Assert(false, "Revit model extension error: invalid subelements info");
                            break;
                        }
                    }
                }
            }

            return keys;
        }

        internal static byte[] Save(IDictionary<Guid, SubelementsInfo.SubelementInfo> subelementsKeys)
        {
            int byteCount = GetByteCount(subelementsKeys);
            byte[] bytes = new byte[byteCount];

            int bytesSaved = 0;
            // A null dictionary yields an empty array with no header, which Load treats as no
            // data.
            if (subelementsKeys != null)
            {
                MemoryStream ms = new MemoryStream(bytes, true);
                ms.Write(BitConverter.GetBytes(s_nVersion), 0, 2);
                bytesSaved += 2;

                int countKeys = subelementsKeys.Count;
                ms.Write(BitConverter.GetBytes(countKeys), 0, 4);
                bytesSaved += 4;

                foreach (KeyValuePair<Guid, SubelementsInfo.SubelementInfo> pair in subelementsKeys)
                {
                    ms.Write(pair.Key.ToByteArray(), 0, 16);
                    ms.Write(BitConverter.GetBytes(pair.Value.rvtSubId), 0, 4);
                    ms.Write(pair.Value.directParentId.ToByteArray(), 0, 16);

                    bytesSaved += 16 + 4 + 16;
                }
            }

            // Confirms that the written length equals GetByteCount; for example, 3 records give 2
            // + 4 + 108 = 114 bytes.
            SCAssert.Assert(bytesSaved == byteCount, "Revit model extension error: incorrect bytes count for saving subelements info xdata");
            return bytes;
        }

        static int GetByteCount(IDictionary<Guid, SubelementsInfo.SubelementInfo> dict)
        {
            // Null maps to 0 bytes, which matches Save writing nothing for a null dictionary.
            if (dict == null)
                return 0;

            int countRecords = dict.Count;

            // 2 bytes (ushort) + 4 bytes (Int32) + countRecords * (16 + 4 + 16)
            return 2 + 4 + 36 * countRecords;
        }
    }
}

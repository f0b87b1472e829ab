/*
 * Stores and reads two kinds of extended data on a FilerObject, graphical generation history and
 * subelement info, each under a fixed string key. Every entry point goes through LoadData or
 * SaveData, which look up the key in mapXDataTypeToString and call getXData or setXData.
 * GraphicalDataSerializer and SubelementsInfoSerializer do the conversion to and from bytes. A
 * null object or null payload makes a save do nothing and a load return null or an empty result.
 */
using Autodesk.AdvanceSteel.CADAccess;
using System;
using System.Linq;
using System.Collections.Generic;

namespace RvtDwgAddon.Utils
{
   internal class AsyncRvtDataSerializer
    {
        #region Data save/load functions

        /// <summary>
        /// Key names under which each data kind is stored. An XDataType with no entry here makes
        /// SaveData or LoadData throw KeyNotFoundException. Reads look data up by these exact
        /// strings, so changing one makes earlier stored data unreachable.
        /// </summary>
        static Dictionary<XDataType, string> mapXDataTypeToString = new Dictionary<XDataType, string>() { { XDataType.GraphicalData, "RvtGeometryGenereationHistoryData" }, { XDataType.SubelementsIds, "RvtSubelementsIdsData" } };

        /// <summary>
        /// Generic function for saving xdata
        /// </summary>
        /// <param name="data">Bytes to save</param>
        /// <param name="dataType">Type of data</param>
        private static void SaveData(byte[] data, XDataType dataType, FilerObject fo)
        {
            // A null object or payload is skipped without error, but an empty array is still
            // written.
            if (fo != null && data != null)
                fo.setXData(mapXDataTypeToString[dataType], data);
        }

        /// <summary>
        /// Generic function for loading data
        /// </summary>
        /// <param name="dataType">Type of data</param>
        /// <returns>Array with bytes</returns>
        private static byte[] LoadData(FilerObject fo, XDataType dataType)
        {
            byte[] bytes = null;
            if(fo!=null)
               bytes = fo.getXData(mapXDataTypeToString[dataType]);

            return bytes;
        }

        internal static GraphicsGenerationDataHistory LoadGraphicalData(byte[] graphicalBytes)
        {
            GraphicsGenerationDataHistory ggdh = null;
            GraphicalDataSerializer gds = new GraphicalDataSerializer();
            // Null or empty input returns null without calling the serializer.
            if (graphicalBytes != null && graphicalBytes.Count() > 0)
                ggdh = gds.Load(graphicalBytes);

            return ggdh;
        }

        internal static GraphicsGenerationDataHistory LoadGraphicalData(FilerObject fo)
        {
            byte[] bytes = LoadData(fo, XDataType.GraphicalData);
            GraphicsGenerationDataHistory ggdh = LoadGraphicalData(bytes);
            return ggdh;
        }

        internal static byte[] GetGraphicalDataBytes(FilerObject fo)
        {
             return LoadData(fo, XDataType.GraphicalData);
        }

        internal static void SaveGraphicalData(FilerObject fo, GraphicsGenerationDataHistory gdh)
        {
            if (gdh != null && fo != null)
            {
                GraphicalDataSerializer gds = new GraphicalDataSerializer();
                byte[] bytes = gds.Save(gdh);

                if (bytes != null)
                    SaveData(bytes, XDataType.GraphicalData, fo);
            }
        }

        internal static void SaveGraphicalData(FilerObject fo, byte[] graphicsBytes)
        {
            // Unlike the history overload, an empty array is skipped here, so whatever was stored
            // before stays in place.
            if (fo != null && graphicsBytes != null && graphicsBytes.Count() > 0)
            {
                SaveData(graphicsBytes, XDataType.GraphicalData, fo);
            }
        }

        internal static IDictionary<Guid, SubelementsInfo.SubelementInfo> LoadSubelementsData(FilerObject fo)
        {
            byte[] bytes = LoadData(fo, XDataType.SubelementsIds);
            // A missing entry gives null bytes, which SubelementsInfoSerializer.Load turns into an
            // empty dictionary, so this never returns null.
            IDictionary<Guid, SubelementsInfo.SubelementInfo> subelementsIds = SubelementsInfoSerializer.Load(bytes);

            return subelementsIds;
        }

        internal static void  SaveSubelementsData(FilerObject fo, IDictionary<Guid, SubelementsInfo.SubelementInfo> subelementsIds)
        {
            if (subelementsIds != null && fo != null)
            {
                byte[] bytes = SubelementsInfoSerializer.Save(subelementsIds);
                if (bytes != null)
                    SaveData(bytes, XDataType.SubelementsIds, fo);
            }
        }
        #endregion
    }

}

/*
 * Keeps named joint values (int, double or string) in memory and tracks which of them changed, so
 * only the differences can be passed on as a compact string. WriteItem is the single update path:
 * it stores every value and records it in _changedData when an existing value differs. UpdateFrom
 * merges another filer through WriteItem. GetChanges encodes _changedData as length-prefixed
 * records, and SetChanges decodes such a string back through WriteItem, so decoded values that
 * differ from stored ones are recorded again. ClearChanges resets the tracking once the changes
 * have been consumed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.ConstructionTypes;

namespace RvtDwgAddon
{
    /// <summary>
    /// Filers are the mechanism for serializing object data. A memory filer serializes in memory
    /// instead of to a file system.
    /// </summary>
    internal class MemoryFiler : IFiler, IDisposable
    {
        public void UpdateFrom(IFiler other)
        {
            // An empty filer takes a copy of other's items and starts with no changes; a filled
            // one merges through WriteItem so differences are tracked. The version is taken from
            // other in both cases.
            if (_data.Count < 1)
            {
                _data = new Dictionary<string, object>(other.GetItems());
                _changedData = new Dictionary<string, object>();
            }
            else
            {
                Dictionary<string, object> newData = other.GetItems();
                foreach (var item in newData)
                {
                    WriteItem(item.Value, item.Key);
                }
            }

            _nVersion = other.ReadVersion();
        }

        public string GetChanges()
        {
            string strChanges = "";

            foreach (var item in _changedData)
            {
                string sNameData = item.Key;
                object oData = item.Value;

                string sDataType = "";
                string sValue = "";
                if (oData is int)
                {
                    sDataType = "n";
                    sValue = ((int) oData).ToString();
                }
                else if (oData is double)
                {
                    sDataType = "d";
                    // Doubles keep at most six decimals, so 2.5000001 is written as "2.5".
                    sValue = string.Format("{0:0.######}", oData);
                }
                else if (oData is string)
                {
                    sDataType = "s";
                    sValue = oData as string;
                }
                else
                {
                    SCAssert.Assert(false, "Revit model extension error: unknown joint data type");
                }

                // The length counts from the ';' that ends the length field through the final ';'.
                // For name "a" and int 5 it is 1+1+1+4 = 7, giving "7;n;a=5;".
                int lenData = sNameData.Length + 1 + sValue.Length + 4;
                strChanges += string.Format("{0};{1};{2}={3};", lenData, sDataType, sNameData, sValue);
            }

            return strChanges;
        }

        public bool SetChanges(string strChanges)
        {
            bool bOk = false;

            int lenChangeString = strChanges.Length;
            int nCrtPos = 0;
            // Each pass decodes one record from nCrtPos. In "7;n;a=5;" the length ends at index 1,
            // the type is at 2, the name starts at 4, '=' is at 5, the value runs from 6 for one
            // character, and the next record starts at 1 + 7 = 8.
            while (nCrtPos < lenChangeString)
            {
                int nPosDataEnd = strChanges.IndexOf(';', nCrtPos);
                if (nPosDataEnd > 0)
                {
                    string sLen = strChanges.Substring(nCrtPos, nPosDataEnd - nCrtPos);
                    int nLen = 0;
                    bool bLenDecoded = int.TryParse(sLen, out nLen);
                    if (bLenDecoded)
                    {
                        nCrtPos = nPosDataEnd + 1;
                        int nFieldPosEnd = nPosDataEnd;

                        string sDataType = strChanges.Substring(nCrtPos, 1);
                        nCrtPos += 2; // skip data type + ';'
                        int nEqualPos = strChanges.IndexOf('=', nCrtPos);
                        // The '=' must fall within the record's declared length, measured from the
                        // length field's ';'.
                        if (nEqualPos - nFieldPosEnd < nLen) // found
                        {
                            // The result becomes true once a record decodes, unless a later record
                            // fails its type or '=' check; records applied before a failure stay
                            // written. An empty string returns false.
                            bOk = true;

                            string sDataName = strChanges.Substring(nCrtPos, nEqualPos - nCrtPos);
                            nCrtPos = nEqualPos + 1;
                            string sDataValue = strChanges.Substring(nCrtPos, nFieldPosEnd + nLen - nCrtPos - 1);
                            nCrtPos = nFieldPosEnd + nLen;

                            if (sDataType.CompareTo("n") == 0)
                            {
                                int nData = int.Parse(sDataValue);
                                WriteItem(nData, sDataName);
                            }
                            else if (sDataType.CompareTo("d") == 0)
                            {
                                double dData = double.Parse(sDataValue);
                                WriteItem(dData, sDataName);
                            }
                            else if (sDataType.CompareTo("s") == 0)
                            {
                                WriteItem(sDataValue, sDataName);
                            }
                            else
                            {
                                bOk = false;
                                SCAssert.Assert(false, "Revit model extension error: unknown joint data type");
                                break;
                            }
                        }
                        else
                        {
                            bOk = false;
                            SCAssert.Assert(false, "Revit model extension error: failed to decode joint changes");
                            break;
                        }
                    }
                    else // failed to decode
                    {
                        // A non-numeric length stops decoding and keeps the result reached so far.
                        break;
                    }
                }
                else // no separator found
                {
                    break;
                }
            }

            return bOk;
        }

        public void ClearChanges()
        {
            _changedData.Clear();
        }

        public Dictionary<string, object> GetItems()
        {
            // Returns the live dictionary, so edits made through it bypass change tracking.
            return _data;
        }

        public int Length()
        {
            return _data.Count;
        }

        public object ReadItem(string itemName)
        {
            object oData = null;
            // A missing name gives null, which WriteItem treats as a new item.
            _data.TryGetValue(itemName, out oData);

            return oData;
        }

        public int ReadVersion()
        {
            return _nVersion;
        }

        public void WriteItem(object value, string itemName)
        {
            object oData = ReadItem(itemName);
            if (oData != null)
            {
                // Doubles count as changed only when they differ by more than 0.001 (squared
                // difference over 1e-6), so 1.0 to 1.0005 is ignored and 1.0 to 1.002 is recorded.
                if (oData is double && value is double)
                {
                    double d = (double) oData - (double) value;
                    if (d * d > 0.000001)
                    {
                        _changedData[itemName] = value;
                    }
                }
                else if (!oData.Equals(value))
                {
                    _changedData[itemName] = value;
                }
            }

            // The stored value always updates, even within the tolerance; a name not present
            // before is stored but not recorded as a change.
            _data[itemName] = value;
        }

        public void WriteVersion(int nVersion)
        {
            _nVersion = nVersion;
        }

        Dictionary<string, object> _changedData = new Dictionary<string, object>();
        Dictionary<string, object> _data = new Dictionary<string, object>();
        int _nVersion = 0;

        #region IDisposable Support

        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // After disposal the dictionaries are null, so any further read or write throws.
                _changedData = null;
                _data = null;
                disposedValue = true;
            }
        }

        ~MemoryFiler()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(false);
        }

        public void Dispose()
        {
            // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}

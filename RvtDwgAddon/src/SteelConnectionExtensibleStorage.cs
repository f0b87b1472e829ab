/*
 * Reads one steel connection parameter set from the Revit extensible storage on a connection
 * element into a SteelConnectionParameters filer. The schema is found through the handler's type
 * GUID. The chosen set's header prefixes four field names: a version, plus parallel lists of
 * names, string values and type codes. Each value is converted by its type code and written to the
 * filer under its name, after the version. Any failure yields null instead of a partial result.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.DB.Structure;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink.Database;

namespace RvtDwgAddon
{
  internal static class SteelConnectionExtensibleStorage
  {
    /// <summary>
    /// Each header is joined with a suffix below to form field names, such as "AS_CONN" +
    /// "_VERSION".
    /// </summary>
    internal const string AS_CONNECTION = "AS_CONN";
    internal const string AS_CONNECTION_CODE_CHECK = "AS_CODE_CHECK";
    internal const string AS_CONNECTION_SETTINGS = "AS_SETTINGS";

    private const string VERSION = "_VERSION";
    private const string PARAM_NAME = "_PARAM_NAME";
    private const string PARAM_VALUE = "_PARAM_VALUE";
    private const string PARAM_TYPE = "_PARAM_TYPE";

    /// <summary>
    /// Returns null when the handler has no schema; ReadData also rejects an invalid entity.
    /// </summary>
    internal static SteelConnectionParameters ReadParameters(Document doc, StructuralConnectionHandler connection, SteelConnectionParametersType paramType)
    {
      Schema schema = GetSchema(doc, connection);
      if (null == schema)
      {
        return null;
      }
      return ReadData(((Element)connection).GetEntity(schema), paramType);
    }

    internal static System.Collections.Generic.Dictionary<SteelConnectionParametersType, string> SchemaMap = new Dictionary<SteelConnectionParametersType, string>() { { SteelConnectionParametersType.Connection, AS_CONNECTION }, { SteelConnectionParametersType.CodeCheck, AS_CONNECTION_CODE_CHECK }, { SteelConnectionParametersType.Settings, AS_CONNECTION_SETTINGS } };
    
    /// <summary>
    /// An unknown type code throws KeyNotFoundException, which ReadData turns into a null result
    /// for the whole set. Code -1 writes a null value.
    /// </summary>
    private static System.Collections.Generic.Dictionary<int, Func<string, object>> Convertor = new Dictionary<int, Func<string, object>>()
    {
      {-1, GetUndefined },
      {(int)IFilerItemValue.eType.kInt, GetInt },
      {(int)IFilerItemValue.eType.kString, GetString },
      {(int)IFilerItemValue.eType.kDouble, GetDouble }
    };

    /// <summary>
    /// An empty type GUID returns null without a lookup, and Schema.Lookup gives null for an
    /// unknown GUID.
    /// </summary>
    internal static Schema GetSchema(Document doc, StructuralConnectionHandler connection)
    {
      Schema scheme = null;
      Guid connGuid = connection.GetConnectionHandlerTypeGuid(doc);
      if (Guid.Empty != connGuid)
      {
        scheme = Schema.Lookup(connGuid);
      }
      return scheme;
    }

    private static SteelConnectionParameters ReadData(Entity entityData, SteelConnectionParametersType paramType)
    {
      if (null == entityData || !entityData.IsValid())
      {
        return null;
      }
      SteelConnectionParameters connData = null;

      try
      {
        string connHeader    = string.Empty;
        if ( SchemaMap.TryGetValue(paramType, out connHeader))
        { 
          // A field missing from the schema, or of another type, throws here and the catch returns
          // null.
          int version             = entityData.Get<int>(connHeader + VERSION);
          IList<string> paramName = entityData.Get<IList<string>>(connHeader + PARAM_NAME);
          IList<string> paramValue= entityData.Get<IList<string>>(connHeader + PARAM_VALUE);
          IList<int> paramTypes   = entityData.Get<IList<int>>(connHeader + PARAM_TYPE);

          // The three lists must be parallel; a count mismatch silently returns null.
          if (null != paramName && null != paramValue && null != paramTypes && paramName.Count == paramValue.Count && paramValue.Count == paramTypes.Count)
          {
            connData = new SteelConnectionParameters();
            connData.HeaderName = connHeader;
            connData.Filer.WriteVersion(version);
            for (int idx = 0; idx < paramValue.Count; idx++)
            {
              // For example, type code kInt with value "12" writes a boxed 12 under its paired
              // name.
              connData.Filer.WriteItem(Convertor[paramTypes[idx]](paramValue[idx]), paramName[idx]);
            }
          }
        }
      }
      catch (Exception)
      {
        connData = null;
      }
      return connData;
    }

    private static object GetInt(string value)
    {
      // This uses the current culture, throws on non-numeric text, and returns 0 for null.
      return Convert.ToInt32(value);
    }
    private static object GetString(string value)
    {
      string s = Convert.ToString(value);
      if (null == s)
      {
        s = string.Empty;
      }
      return s;
    }
    private static object GetDouble( string value)
    {
      // Invariant culture parses "1.5" the same in every locale, and "NaN" is stored as 0.0.
      double d = Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
      if (Double.IsNaN(d))
      {
        d = 0.0;
      }
      return d;
    }
    private static object GetUndefined(string value)
    {
      return null;
    }
  }
}

/*
 * Typed reads and writes of Revit parameters go through two tables keyed by Type, each holding
 * int, double, string and ElementId handlers. SetParameterValue dispatches on the value's runtime
 * type, while GetParameterValue dispatches on the requested T. Both swallow every exception, so a
 * failed write leaves the parameter unchanged and a failed read returns default(T).
 */
using System;
using System.Globalization;
using Autodesk.Revit.DB;

namespace RvtDwgAddon
{
  internal static class ParameterUtils
  {
    #region Setters
    /// <summary>
    /// The ref parameter gives every setter the same signature for the table; none of the setters
    /// reassigns it.
    /// </summary>
    private delegate void RefAction(object value, ref Parameter parameter);
    /// <summary>
    /// A value of any other runtime type, such as long or bool, throws KeyNotFoundException on
    /// lookup, and SetParameterValue swallows it, so nothing is written.
    /// </summary>
    private static System.Collections.Generic.Dictionary<Type, RefAction> _ParameterSet = new System.Collections.Generic.Dictionary<Type, RefAction> { { typeof(int), SetInt }, { typeof(double), SetDouble }, { typeof(string), SetString }, { typeof(ElementId), SetElementId } };
    private static void SetInt(object value, ref Parameter parameter)
    {
      parameter.Set(Convert.ToInt32(value, CultureInfo.InvariantCulture));
    }
    private static void SetDouble(object value, ref Parameter parameter)
    {
      // Invariant culture is used, and NaN is skipped, so the parameter keeps its previous value.
      double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
      if (!Double.IsNaN(d))
      {
        parameter.Set(d);
      }
    }
    private static void SetString(object value, ref Parameter parameter)
    {
      string s = Convert.ToString(value, CultureInfo.InvariantCulture);
      // A null or empty string is skipped, so this path cannot clear a string parameter.
      if (!String.IsNullOrEmpty(s))
      {
        parameter.Set(s);
      }
    }
    private static void SetElementId(object value, ref Parameter parameter)
    {
      parameter.Set(value as ElementId);
    }
    #endregion

    #region Getters
    internal static object AsInteger(Parameter parameter)
    {
      return parameter.AsInteger();
    }
    internal static object AsDouble(Parameter parameter)
    {
      return parameter.AsDouble();
    }
    internal static object AsString(Parameter parameter)
    {
      return parameter.AsString();
    }
    internal static object AsElementId(Parameter parameter)
    {
      return parameter.AsElementId();
    }
    /// <summary>
    /// Keyed by the requested T, not by the parameter's storage type.
    /// </summary>
    private static System.Collections.Generic.Dictionary<Type, Func<Parameter, object>> _ParameterMapGet = new System.Collections.Generic.Dictionary<Type, Func<Parameter, object>> { { typeof(int), AsInteger }, { typeof(double), AsDouble }, { typeof(string), AsString }, { typeof(ElementId), AsElementId } };
    #endregion

    #region Methods
    /// <summary>
    /// This is a no-op for a null, read-only or invalid-id parameter, or a null value. Dispatch
    /// uses value.GetType(), so SetParameterValue&lt;object&gt;(p, 3) still reaches SetInt.
    /// Exceptions from Set are swallowed, and the caller gets no signal.
    /// </summary>
    internal static void SetParameterValue<T>(this Parameter parameter, T value)
    {
      try
      {
        if (null != parameter && !parameter.IsReadOnly && parameter.Id != ElementId.InvalidElementId && null != value)
        {
          _ParameterSet[value.GetType()](value, ref parameter);
        }
      }
      catch (Exception)
      { }
    }

    /// <summary>
    /// An unsupported T, a null result such as AsString on an empty value, or any exception,
    /// including an invalid (T) cast, returns default(T).
    /// </summary>
    internal static T GetParameterValue<T>(Parameter parameter)
    {
      T value = default(T);
      if (null != parameter)
      {
        try
        {
          if (_ParameterMapGet.ContainsKey(typeof(T)))
          {
            object o = _ParameterMapGet[typeof(T)](parameter);
            if (null != o)
            {
              value = (T)o;
            }
          }
        }
        catch (Exception)
        {
        }
      }
      return value;
    }
    #endregion
  }
}

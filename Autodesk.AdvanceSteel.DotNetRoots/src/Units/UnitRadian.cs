/*
 * Shows and reads angles in radians while the stored value is in degrees, with Factor fixed at 2π
 * so a full turn of 360 maps to 2π.
 */
using System;

namespace Autodesk.AdvanceSteel.DotNetRoots.Units
{
  class UnitRadian : Unit
  {
    public UnitRadian() : base()
    {
      Factor = 2 * Math.PI;
    }

    public override string GetDisplayString(Double dValue, bool bTrimRight, bool bTrimLeft,
        bool bSupressZeroFeet, bool bSupressZeroInch, char cSeparator, bool bIncludeUnitSymbol = false)
    {
      string strPrecValue = "";
      // Degrees become radians: 180 times 2π over 360 gives π, shown with three decimals when
      // PrecisionDivisor is 1000.
      Double dPrecValue = dValue * Factor / 360.0;

      long nLog = PrecisionDivisor == 0 ? 0 : (long)(Math.Log10(PrecisionDivisor));
      strPrecValue = string.Format("{0:F" + nLog + "}", dPrecValue);

      try
      {
        if (0 == double.Parse(strPrecValue))
          strPrecValue = strPrecValue.TrimStart(new char[] { '-' });
      }
      catch (Exception)
      {
      }

      SetInternationalNumberFormat(ref strPrecValue);
      if (bTrimRight)
        TrimStringRight(ref strPrecValue);
      if (bIncludeUnitSymbol)
      {
        string symbol = Symbol;
        if (symbol.Length > 0)
        {
          strPrecValue = string.Format("{0} {1}", strPrecValue, symbol);
        }
      }
      return strPrecValue;
    }

    public override double GetDoubleValue(string str)
    {
      double dVal = 0;
      // A failed parse leaves dVal at 0, so bad text returns 0; the division turns radians back
      // into degrees.
      double.TryParse(str, out dVal);
      return dVal * 360.0 / Factor;
    }
  }
}

/*
 * Formats, validates and parses masses held internally in grams, either as pounds and ounces or,
 * when Factor exceeds 90000, as tons got by dividing by Factor. GetDisplayString turns grams into
 * total ounces, splits them with Normalize into whole pounds plus remaining ounces, and then picks
 * a pounds-only, pounds-and-ounces or ounces-only text. IsValid and GetDoubleValue accept the same
 * "lb"/"oz" layout, with GetLbsOunces pulling the two numbers out. Decimal places come from
 * PrecisionDivisor, and a formatted zero loses its minus sign.
 */
using System;

namespace Autodesk.AdvanceSteel.DotNetRoots.Units
{
  class UnitLbsOunces : Unit
  {
    public override string GetDisplayString(double dValue, bool bTrimRight, bool bTrimLeft, bool bSupressZeroFeet, bool bSupressZeroInch, char cSeparator, bool bIncludeUnitSymbol = false)
    {
      string strPrecValue = "";
      long Lbs = 0;

      // The same Factor threshold switches display, validation and parsing to tons, so all three
      // agree on the mode.
      if (Factor > 90000)
      {
        // Measured in tons.
        strPrecValue = GetTonsDisplayString(dValue, bTrimRight);
      }
      else
      {
        // Normal LbsOunces measurement
        double Ounces = dValue / dFactorOunce2gram;

        // Decimal places are log10 of PrecisionDivisor, truncated: 100 gives nLog 2 and format
        // "F2", and 0 gives "F0".
        long nLog = PrecisionDivisor == 0 ? 0 : (long)(Math.Log10(PrecisionDivisor));
        strPrecValue = string.Format("{0:F" + nLog + "}", Ounces);

        try
        {
          // Rounding can yield text like "-0.00"; when it parses to zero the minus sign is
          // dropped.
          if (0 == double.Parse(strPrecValue))
            strPrecValue = strPrecValue.TrimStart(new char[] { '-' });
        }
        catch (Exception)
        {
        }

        strPrecValue = " " + strPrecValue;
        // Lbs starts at 0, so Normalize gets the total ounces and returns the truncated whole
        // pounds in Lbs and the remainder in Ounces, made positive when Lbs is nonzero so the sign
        // stays on the pounds.
        Normalize(ref Lbs, ref Ounces);

        // A zero divisor counts as 1; with 10 the two tolerances are 0.05 and 0.1, so the rollover
        // tests below fire when Ounces lies within 0.15 of 16.
        long nPrecDivisor = PrecisionDivisor == 0 ? 1 : PrecisionDivisor;
        double dPrecFactor = 1.0 / (2 * nPrecDivisor);
        double dPrecFactorM = 1.0 / (nPrecDivisor);

        if (Lbs != 0)
        {
          if (Math.Abs(Ounces) < dPrecFactor - dPrecFactorM)
          {
            strPrecValue = string.Format("{0} lb", Lbs);
          }
          else if (Math.Abs(16.0 - Ounces) < dPrecFactor + dPrecFactorM)
          {
            // Ounces close to a full pound show as the next pound away from zero, so -2 lb becomes
            // -3 lb.
            strPrecValue = string.Format("{0} lb", Lbs + Math.Sign(Lbs));
          }
          else
          {
            strPrecValue = string.Format("{0} lb ", Lbs);
            // The ounces are formatted again because the earlier text held the total ounces from
            // before Normalize; the result reads like "3 lb 4.50 oz".
            string pszPrecValue = string.Format("{0:F" + nLog + "}", Ounces);
            try
            {
              if (0 == double.Parse(pszPrecValue))
                pszPrecValue = pszPrecValue.TrimStart(new char[] { '-' });
            }
            catch (Exception)
            {
            }
            strPrecValue += (string)pszPrecValue + " oz";
          }
        }
        else
        {
          if (Math.Abs(Ounces) > dPrecFactor - dPrecFactorM)
          {
            if (Math.Abs(16.0 - Ounces) < dPrecFactor + dPrecFactorM)
            {
              // With no whole pound, ounces near 16 show as "1 lb".
              strPrecValue = string.Format("{0} lb", Lbs + 1);
            }
            else
            {
              strPrecValue = string.Format("{0:F" + nLog + "}", Ounces);
              try
              {
                if (0 == double.Parse(strPrecValue))
                  strPrecValue = strPrecValue.TrimStart(new char[] { '-' });
              }
              catch (Exception)
              {
              }
              // The ounces-only form has no space before the unit, as in "4.50oz".
              strPrecValue += "oz";
            }
          }
        }
        // Only pound and ounce texts are trimmed here; the tons text is trimmed inside
        // GetTonsDisplayString.
        if (bTrimRight) TrimStringRight(ref strPrecValue);
        return strPrecValue;
      }
      return strPrecValue;
    }

    public override bool IsValid(string strVal)
    {
      if (Factor > 90000)
        return IsValidTonsString(strVal);

      bool bValid = true;

      // A trailing unit Symbol is removed before the "lb" and "oz" markers are searched.
      if (!string.IsNullOrWhiteSpace(Symbol) && strVal.EndsWith(Symbol))
        strVal = strVal.Remove(strVal.Length - Symbol.Length);

      strVal = strVal.TrimStart();
      strVal = strVal.TrimEnd();

      int nPosLbs = strVal.IndexOf("lb");
      int nPosOunces = strVal.IndexOf("oz");
      // An "lb" marker placed after "oz" is rejected as out of order.
      if (nPosOunces > -1 && nPosLbs > nPosOunces)
      {
        bValid = false;
        return bValid;
      }

      // This is for the lbs check.
      if (nPosLbs > -1)
      {
        string lbsText = strVal.Substring(0, nPosLbs);
        try
        {
          // Pounds must be a nonzero whole number here, although GetLbsOunces parses them as a
          // double; text that does not parse is invalid.
          if (0 == Int64.Parse(lbsText))
          {
            bValid = false;
            return bValid;
          }
        }
        catch
        {
          bValid = false;
          return bValid;
        }
        if (bValid && nPosOunces > -1)
        {
          // Takes the text after "lb" up to one character before "oz": in "2 lb 5 oz" it starts at
          // 4 with length 7 - 2 - 3 = 2, giving " 5".
          string ouncesText = strVal.Substring(nPosLbs + 2, Math.Max(0, nPosOunces - nPosLbs - 3));
          try
          {
            if (0 == double.Parse(ouncesText))
            {
              bValid = false;
              return bValid;
            }
          }
          catch
          {
            bValid = false;
            return bValid;
          }
        }
      }
      else
      {
        // This is for the ounces check.
        string ouncesText = nPosOunces > -1 ? strVal.Substring(0, nPosOunces) : strVal;
        try
        {
          // Without "lb", the whole string, or the part before "oz", must be a nonzero number.
          if (0 == double.Parse(ouncesText))
          {
            bValid = false;
            return bValid;
          }
        }
        catch
        {
          bValid = false;
          return bValid;
        }
      }
      return bValid;
    }
    public override double GetDoubleValue(string str)
    {
      if (Factor > 90000)
      {
        // Tons input is converted back to grams with the unit factor.
        string strTons = str.Trim();
        // A trailing "tons" word is stripped; text that fails to parse returns 0 instead of
        // throwing.
        if (strTons.EndsWith("tons"))
          strTons = strTons.Remove(strTons.Length - 4).TrimEnd();
        try
        {
          return double.Parse(strTons) * Factor;
        }
        catch (Exception)
        {
          return 0.0;
        }
      }

      double Lbs = 0.0;
      double pOunces = 0.0;

      GetLbsOunces(str, ref Lbs, ref pOunces);

      // For "2 lb 5 oz", Lbs is 2 and Ounces 5, so 37 ounces are multiplied by dFactorOunce2gram.
      return (Lbs * 16.0 + pOunces) * dFactorOunce2gram;
    }
    void Normalize(ref long Lbs, ref double pOunces)
    {
      double dValue = Lbs < 0 ? (Lbs * 16 - Math.Abs(pOunces)) : Lbs * 16 + pOunces;
      dValue = dValue * dFactorOunce2gram;
      // The cast truncates toward zero, so a negative total gives a negative or zero Lbs.
      Lbs = (long)(dValue / 453.59232);
      if (Lbs != 0)
      {
        pOunces = Math.Abs(dValue) / dFactorOunce2gram - Math.Abs(Lbs) * 16.0;
      }
      else
      {
        pOunces = dValue / dFactorOunce2gram;
      }
    }
    void GetLbsOunces(string str, ref double Lbs, ref double Ounces)
    {
      str = str.TrimStart();
      str = str.TrimEnd();

      Lbs = 0.0;
      Ounces = 0.0;

      int nPos = str.IndexOf("lb");
      if (nPos > -1)
      {
        // we have some lbs in our string
        string lbsText = str.Substring(0, nPos);
        try
        {
          Lbs = double.Parse(lbsText);
        }
        catch (Exception)
        {
          Lbs = 0.0;
        }
        // Everything after "lb" is kept for the ounce parse; "2 lb" leaves an empty string, whose
        // parse fails and leaves Ounces at 0.
        str = str.Substring(nPos + 2, str.Length - nPos - 2);
      }
      nPos = str.IndexOf("oz");
      if (nPos > -1)
        str = str.Substring(0, nPos);

      try
      {
        Ounces = double.Parse(str);
      }
      catch (Exception)
      {
        Ounces = 0.0;
      }
    }
    bool IsValidTonsString(string strVal)
    {
      bool bValid = true;
      string symbol = "tons";
      // The symbol is the fixed word "tons", stripped before the rest must parse as a nonzero
      // number.
      if (!string.IsNullOrWhiteSpace(symbol) && strVal.EndsWith(symbol))
        strVal = strVal.Remove(strVal.Length - symbol.Length);

      strVal = strVal.TrimStart();
      strVal = strVal.TrimEnd();

      try
      {
        if (0 == double.Parse(strVal))
          bValid = false;
      }
      catch
      {
        bValid = false;
      }

      return bValid;
    }
    string GetTonsDisplayString(double grams, bool bTrimRight)
    {
      // Grams divided by Factor give the tons value, formatted with the same PrecisionDivisor
      // digits as the pound display.
      double val = (double)grams / Factor;

      long nLog = PrecisionDivisor == 0 ? 0 : (long)(Math.Log10(PrecisionDivisor));

      string strPrecValue = string.Format("{0:F" + nLog + "}", val);
      if (bTrimRight) TrimStringRight(ref strPrecValue);
      try
      {
        if (0 == double.Parse(strPrecValue))
          strPrecValue = strPrecValue.TrimStart(new char[] { '-' });
      }
      catch (Exception)
      {
      }
      
      strPrecValue += " " + "tons";

      return strPrecValue;
    }

  }
}

using System;

namespace Autodesk.AdvanceSteel.DotNetRoots.Units
{
  /// <summary>
  /// Base for feet-and-inch units. Power is the dimension exponent, so one foot equals 12^Power
  /// inch units (12 for length, 144 for area, 1728 for volume).
  /// </summary>
  class UnitInchBase : Unit
  {
    public override double GetDoubleValue(string str)
    {
      long Feet = 0;
      double Inches = 0.0;
      double dValue = 0;

      // Whitespace is trimmed before the sign test, so " -1'6" is still read as negative.
      str = str.TrimStart();
      str = str.TrimEnd();

      // The sign is removed here and applied again at the end. The parsers below take their own
      // leading '-' as the feet/inch separator in forms like 1'-2.
      bool bIsNegative = str.StartsWith("-");
      if (bIsNegative)
        str = str.Substring(1);

      // A '/' anywhere in the text selects the fraction parser. Everything else goes to the
      // decimal parser.
      if (str.IndexOf('/') > -1)
        GetFractionalInches(str, ref Feet, ref Inches);
      else
        GetDecimalInches(str, ref Feet, ref Inches);

      // Carries whole feet out of the inch part, so 0' 18" becomes 1 foot and 6 inches before the
      // value is combined.
      Normalize(ref Feet, ref Inches);
      // With a negative feet count, the inches move the value further from zero instead of toward
      // it.
      dValue = Feet < 0 ? (Feet * Math.Pow(12, Power) - Math.Abs(Inches)) : Feet * Math.Pow(12, Power) + Inches;
      // add for different units
      dValue *= Math.Pow(dFactorInch2mm, Power);
      if (bIsNegative)
        dValue *= -1;
      return dValue;
    }

    /// <summary>
    /// Rewrites Feet and Inches so that Inches holds less than one foot. Example with Power 1: Feet
    /// 0, Inches 30 gives Feet 2, Inches 6.
    /// </summary>
    public void Normalize(ref long Feet, ref double Inches)
    {
      double dValue = Feet < 0 ? (Feet * Math.Pow(12, Power) - Math.Abs(Inches)) : Feet * Math.Pow(12, Power) + Inches;
      double dFactor = Math.Pow(dFactorInch2mm, Power);
      double dNewValue = dValue * dFactor;
      // The small offset in the direction of the sign keeps values like 2.9999999 feet from
      // truncating to 2.
      double dSign = 0.00001;
      if (dNewValue < 0)
        dSign = -dSign;
      Feet = (long)(dNewValue / (dFactor * Math.Pow(12, Power)) + dSign);
      // When the feet count is nonzero, Inches is stored as a magnitude and the sign stays on
      // Feet. When it is zero, Inches keeps the sign.
      if (Feet != 0)
      {
        Inches = Math.Abs(dNewValue) / dFactor - Math.Abs(Feet) * Math.Pow(12, Power);
      }
      else
      {
        Inches = dNewValue / dFactor;
      }
    }

    void GetFractionalInches(string strVal, ref long Feet, ref double Inches)
    {
      double nNum = 0.0;
      double nDenom = 1;
      Feet = 0;
      Inches = 0.0;

      // first of all we look for '/' char
      int fr_pos = strVal.IndexOf('/');

      // if the char '/' is not contained in string then sth is wrong, get out!
      if (fr_pos < 1) return;

      // if the char ''' is not contained in string then there is no feet symbol present
      int feet_pos = strVal.IndexOf('\'');
      // if the char ''' occurs at first position then sth is wrong, get out!
      if (feet_pos == 0) return;

      if (feet_pos > 0)
      {
        string strHelp = strVal.Substring(0, feet_pos);
        // The '/' comes before the foot mark, so the whole text before it is a fraction measured
        // in feet.
        if (fr_pos < feet_pos)
        {
          // in this case we have something like  1'1/2 so feet is 0.0 and inches are 1 and 1/2
          if (GetFractionalValues(strHelp, out nNum, out nDenom))
          {
            // Whole feet are taken out, and the remaining fraction of a foot becomes inch units.
            Feet = (long)(nNum / nDenom);
            nNum = nNum - (Feet * nDenom);
            Inches = nNum * Math.Pow(12, Power) / nDenom;
          }
        }
        else
        {
          // now we have inches in format 2 1/2"        
          // set feet value
          try
          {
            // A feet part that is not an integer (for example "1.5") is read as 0 feet.
            Feet = Int64.Parse(strHelp);
          }
          catch (Exception)
          {
            Feet = 0;
          }
          //
          int nTerm = strVal.IndexOf('\"');
          // When there is no closing quote, parsing runs to the end of the text.
          if (nTerm < 0) // msA-NET-1s4s3u9-033: ignore missing quote, otherwise exception raised and string interpreted as 0
            nTerm = strVal.Length;
          // Cut Fractional string
          strHelp = strVal.Substring(feet_pos + 1, nTerm - (feet_pos + 1));
          // and get rid of some unnecessary characters
          strHelp = strHelp.TrimStart();
          // Removes the '-' separator in 1'-1/2", so the inch part is not read as negative.
          strHelp = strHelp.TrimStart(new char[] { '-' });
          // now we have something like 1'1/2" so feet is 1 and inch is 1/2
          if (GetFractionalValues(strHelp, out nNum, out nDenom))
          {
            Inches = nNum / nDenom;
          }
        }
      }
      else
      {
        // we have inches in original adv steel format "7/8 or ""1 12/13
        // so let's cut inch and treat this formated string as fraction number
        int nTerm = strVal.IndexOf('\"');
        if (nTerm < 0) // msA-NET-1s4s3u9-033: ignore missing quote, otherwise exception raised and string interpreted as 0
          nTerm = strVal.Length;
        // Everything up to the inch mark is treated as a mixed fraction, for example "1 12/13".
        string strFract = strVal.Substring(0, nTerm);

        if (GetFractionalValues(strFract, out nNum, out nDenom))
        {
          Inches = nNum / nDenom;
        }
      }
    }

    void GetDecimalInches(string strVal, ref long Feet, ref double Inches)
    {
      string str;
      Feet = 0;
      Inches = 0.0;
      // first of all we look for decimal point char
      int dec_pos = strVal.IndexOf('.');
      // if the char '.' is not contained in string, let's try another variant
      //  of delimiter - ',' - sign
      if (dec_pos < 0)
        dec_pos = strVal.IndexOf(',');

      // if the char ''' is not contained in string then there is no feet symbol present
      int feet_pos = strVal.IndexOf('\'');
      // if the char ''' occurs at first position then sth is wrong, get out!
      if (feet_pos == 0) return;

      if (feet_pos > 0)
      {
        string strHelp = strVal.Substring(0, feet_pos);
        // set feet value
        if (dec_pos < feet_pos && dec_pos > -1)
        {
          // in this case we have something like  1.5 so feet is 0.0 and inches are 1.5
          double dVal = 0;
          try
          {
            dVal = double.Parse(strHelp);
          }
          catch (Exception)
          {
          }
          // The decimal feet are converted wholly to inches, and Feet stays 0. Text that fails to
          // parse gives 0.
          Inches = dVal * Math.Pow(12, Power);
        }
        else
        {
          try
          {
            Feet = Int64.Parse(strHelp);
          }
          catch (Exception)
          {
            Feet = 0;
          }
          // we have something like  1' or 1'1.5 or 1'-2 or 1.6' ?
          // so we have to cut Inches value (when there is one)           
          int nTerm = strVal.IndexOf('\"');
          if (nTerm < 0) // msA-NET-1s4s3u9-033: ignore missing quote, otherwise exception raised and string interpreted as 0             
            nTerm = strVal.Length;

          // When the foot mark is the last symbol (for example 1'), the inch part is 0.
          if (feet_pos < nTerm)
          {
            strHelp = strVal.Substring(feet_pos + 1, nTerm - (feet_pos + 1));
            // we can come through string like 1'- 1 1/16'' so we have to cut prebable '-' sign
            strHelp = strHelp.TrimStart();
            // Removes the separator dash in 1'-2, so the inch part is not read as negative.
            strHelp = strHelp.TrimStart(new char[] { '-' });
          }
          else
            strHelp = "0";
          // and try to parse it
          try
          {
            Inches = double.Parse(strHelp);
          }
          catch (Exception)
          {
            Inches = 0.0;
          }
        } // else clause - we have no feet value - inches only
      }
      else
      {
        // we have only inches in the format inches" (1.5"; 2"; 1.25)
        int nTerm = strVal.IndexOf('\"');
        if (nTerm < 0) // msA-NET-1s4s3u9-033: ignore missing quote, otherwise exception raised and string interpreted as 0
          nTerm = strVal.Length;
        // let's take 1.5 out of this format
        str = strVal.Substring(0, nTerm);
        // we have inches value (or number) to set
        try
        {
          Inches = double.Parse(str);
        }
        catch (Exception)
        {
          Inches = 0.0;
        }
      }
    }
  }
}

/*
 * Shows a length as feet and decimal inches, and checks typed text of that form. GetDisplayString
 * divides by dFactorInch2mm to the Power and passes feet and the inch value to Normalize. It then
 * writes feet with decimal inches, inches alone, or a zero form chosen by the two suppress flags,
 * with log10 of PrecisionDivisor as the number of decimals.
 */
using System;
using System.Windows.Forms;

using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Connection;
using Autodesk.AdvanceSteel.ConstructionTypes;

namespace Autodesk.AdvanceSteel.DotNetRoots.Units
{
	class UnitInch : UnitInchBase
	{
		public override string GetDisplayString(double dValue, bool bTrimRight,
			 bool bTrimLeft, bool bSupressZeroFeet, bool bSupressZeroInch,
			 char cSeparator, bool bIncludeUnitSymbol = false)
		{
			string str = "";
			string separator = "";

			if (cSeparator == ' ')
				separator = " ";
			else
				separator = "-";

			long feet = 0L;
			double remainder = dValue / Math.Pow(dFactorInch2mm, Power);

			long display = PrecisionDivisor;
			// For example, PrecisionDivisor 100 gives 2 decimals.
			int nPow10 = (display == 0) ? 0 : (int)Math.Log10(display);
			str = string.Format("{0:F" + nPow10 + "}", remainder);

			try
			{
				if (double.Parse(str) == 0)
					str = str.TrimStart('-');
			}
			catch (Exception)
			{
			}

			str = " " + str + "\"";

			Normalize(ref feet, ref remainder);

			if (feet != 0)
			{
				double factor = (PrecisionDivisor != 0) ? PrecisionDivisor : 1.0;
				// delta is one precision step, 0.01 for divisor 100. Leftover inches of 0.004 show
				// only the feet, and 11.996 show one more foot.
				double delta = 1.0 / factor;
				// When the leftover inches are within one precision step of 0 or of one foot
				// (12^Power), feet only are shown. The one foot case rounds away from zero to the next
				// foot.
				if (Math.Abs(remainder) < delta)
				{
					str = feet + "'";
				}
				else if (Math.Abs(Math.Pow(12.0, Power) - remainder) < delta)
				{
					str = (feet + Math.Sign(feet)) + "'";
				}
				else
				{
					// Otherwise the feet, the separator and the inches with the chosen decimals
					// are joined, e.g. 2'-3.50". Inches that round to zero are left out when zero
					// inches are suppressed.
					str = feet + "'";
					if (remainder != 0 || !bSupressZeroInch)
						str += separator;
					string sprintfString = "";
					sprintfString = string.Format("{0:F" + nPow10 + "}", remainder);

					try
					{
						if (double.Parse(sprintfString) == 0)
						{
							if (!bSupressZeroInch)
							{
								str = str + sprintfString + "\"";
							}
						}
						else
						{
							str = str + sprintfString + "\"";
						}
					}
					catch (Exception)
					{
						str = str + sprintfString + "\"";
					}
				}
			}
			else if (Math.Abs(remainder) > .001)
			{
				if (!bSupressZeroFeet)
				{
					str = "0'";
					str += separator;
				}

				string strInch = "";
				strInch = string.Format("{0:F" + nPow10 + "}", remainder);

				try
				{
					// Inches that round to zero become an empty text or 0.0" depending on
					// bSupressZeroInch.
					if (double.Parse(strInch) == 0)
					{
						if (bSupressZeroInch)
							strInch = "";
						else
							strInch = "0.0\"";
					}
					else
					{
						str = "";
						strInch = strInch + "\"";
					}
				}
				catch (Exception)
				{
					str = "";
				}
				str += strInch;
			}
			else
			{
				// For a value of 0.001 inch or less, both suppress flags give 0" and only zero
				// feet suppressed gives 0.0'. Only zero inches suppressed gives 0', and neither
				// flag gives 0.0'-0.0".
				if (bSupressZeroFeet)
				{
					if (bSupressZeroInch)
						str = "0\"";
					else
						str = "0.0'";
				}
				else
				{
					if (bSupressZeroInch)
						str = "0'";
					else
					{
						str = "0.0'";
						str += separator;
						str += "0.0\"";
					}
				}
			}

			if (bTrimRight)
				TrimStringRight(ref str);
			// The " ²" suffix marks square units, and IsValid strips it again.
			if (2 == Power)
				str += " ²";

			return str;
		}

		public override bool IsValid(string strVal)
		{
			if (!string.IsNullOrWhiteSpace(Symbol) && strVal.EndsWith(Symbol))
			{
				strVal = strVal.Remove(strVal.Length - Symbol.Length);
			}
			strVal = strVal.TrimStart();
			strVal = strVal.TrimEnd();
			// Drops the two characters of the " ²" suffix appended for square units.
			if (strVal.Length > 2 && 2 == Power)
				strVal = strVal.Substring(0, strVal.Length - 2);

			int feetIndex = strVal.IndexOf('\'');
			int inchIndex = strVal.IndexOf('\"');

			if (feetIndex > -1)
			{
				// The foot part may be empty or start with one minus. The inch part after the mark
				// may be empty, and a trailing " is removed before it is parsed.
				string foot = strVal.Substring(0, feetIndex);
				if (foot != "" && '-' == foot[0])
					foot = foot.Substring(1, foot.Length - 1);
				double tmp = 0.0;
				if (foot != "" && !double.TryParse(foot, out tmp))
					return false;

				string inch;
				// Reads the character after the foot mark, when there is one.
				if (feetIndex + 1 < strVal.Length && strVal[feetIndex + 1] == ' ')
					inch = strVal.Substring(feetIndex + 1, strVal.Length - feetIndex - 1);
				else
					inch = strVal.Substring(feetIndex + 1, strVal.Length - feetIndex - 1);
				if (inch != "" && inch[inch.Length - 1] == '\"')
					inch = inch.Substring(0, inch.Length - 1);

				if (inch != "" && !double.TryParse(inch, out tmp))
					return false;
			}
			else
			{
				// Without a foot mark the text must end in ". Otherwise inch stays empty and fails
				// to parse, so a plain 3.5 is rejected.
				string inch = "";
				if (strVal.Length > 0 && strVal[strVal.Length - 1] == '\"')
					inch = strVal.Substring(0, strVal.Length - 1);

				double tmp = 0.0;
				if (!double.TryParse(inch, out tmp))
					return false;
			}
			return true;
		}
	}
}

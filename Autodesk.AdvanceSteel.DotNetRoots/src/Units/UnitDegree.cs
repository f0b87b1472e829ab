/*
 * Shows angles as the remainder of the value modulo Factor and parses them back without any
 * scaling.
 */
using System;

namespace Autodesk.AdvanceSteel.DotNetRoots.Units
{
	class UnitDegree : Unit
	{
		//*************************************
		//* Returns display string of value
		public override string GetDisplayString(double dValue, bool bTrimRight, bool bTrimLeft, bool bSupressZeroFeet, bool bSupressZeroInch, char cSeparator, bool bIncludeUnitSymbol = false)
		{
			string str = "";

			// Fmod truncates toward zero, so with Factor 360 a value of 370 shows as 10 and -370
			// as -10, and the value is not divided by Factor.
			double dModVal = Fmod(dValue, Factor);

			long nDecDigits = PrecisionDivisor == 0L ? 0L : (long)System.Math.Log10((double)PrecisionDivisor);
			str = (dModVal).ToString("F"+nDecDigits);

			try
			{
				if (Double.Parse(str) == 0)
				{
					str = str.TrimStart(new char[] { '-' });
				}
			}
			catch (System.Exception)
			{ }

			SetInternationalNumberFormat(ref str);

			if (bTrimRight)
			{
				TrimStringRight(ref str);
			}

			if (bIncludeUnitSymbol)
			{
				string strSymbol = Symbol;
				if (strSymbol.Length > 0)
				{
					str = string.Format("{0} {1}", str, strSymbol);
				}
			}

			return str;
		}

		//*************************************
		//* Convert string to double
		public override double GetDoubleValue(String str)
		{
			double dValue = 0;

			try
			{
				// Unlike the display side, Factor is not applied here, and text that does not
				// parse yields 0.
				dValue = Double.Parse(str);
			}
			catch (System.Exception )
			{
				dValue = 0;
			}

			return dValue;
		}
	}
}

/*
 * Converts degree angles to gon text, with 400 gon to a full turn, and reads gon text back as
 * degrees.
 */
using System;

namespace Autodesk.AdvanceSteel.DotNetRoots.Units
{
	class UnitGon : Unit
	{
		public UnitGon()
		{
			Factor = 400;
		}

		public override string GetDisplayString(double dValue, bool bTrimRight,
			bool bTrimLeft, bool bSupressZeroFeet, bool bSupressZeroInch,
			char cSeparator, bool bIncludeUnitSymbol = false)
		{
			string str = "";
			// Degrees times 400/360 give gon, so 90° is 100 gon, and Fmod by Factor then wraps the
			// value. The decimal places are log10 of PrecisionDivisor, e.g. 3 for 1000.
			double dbl = dValue * Factor / 360.0;
			double dblA = Fmod(dbl, Factor);

			long decim = (PrecisionDivisor == 0) ? 0 : (long)Math.Log10(PrecisionDivisor);
			str = string.Format("{0:F" + decim + "}", dblA);

			try
			{
				if (double.Parse(str) == 0)
					str = str.TrimStart('-');
			}
			catch (Exception)
			{
			}

			SetInternationalNumberFormat(ref str);

			if (bTrimRight)
				TrimStringRight(ref str);

			if(bIncludeUnitSymbol)
			{
				string sym = this.Symbol;
				if(sym.Length > 0)
				{
					str = string.Format("{0} {1}", str, sym);
				}
			}
			return str;
		}

		// str must contain a double value that is a valid UnitGon angle,
		// e.g. "0.11112"
		public override double GetDoubleValue(string str)
		{
			double t = 0;
			try
			{
				t = double.Parse(str);
			}
			catch (Exception)
			{
				// Text that fails to parse is read as 0, which converts to 0 degrees.
				t = 0;
			}
			return t * 360.0 / Factor;
		}
	}
}

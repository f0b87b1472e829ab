/*
 * Turns a length into text made of a whole number and a reduced fraction whose denominator comes
 * from PrecisionDivisor, and checks whether typed text has that form. GetDisplayString takes off
 * the sign and divides by Factor. It then rounds the fractional part to the nearest step of
 * 1/PrecisionDivisor, carries a full step into the whole number, reduces by GCD and puts the sign
 * back. IsValid accepts a plain number, a bare fraction such as 1/2, or a whole number, space and
 * fraction such as 3 1/2, each part with an optional leading minus.
 */
using System;
using System.Collections.Generic;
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

	class UnitFractionalDecimal : UnitDecimalBase
	{
		public override string GetDisplayString(double dValue, bool bTrimRight,
			bool bTrimLeft, bool bSupressZeroFeet, bool bSupressZeroInch,
			char cSeparator, bool bIncludeUnitSymbol = false)
		{
			string strReturn = "";
			string separator = "";

			if (cSeparator == ' ')
				separator = " ";
			else
				separator = "-";

			double dbl;
			long lNumerator, lDenominator, lInteger;
			bool bNegative = false;

			if (dValue < 0)
			{
				bNegative = true;
				dValue *= -1;
			}

			// The sign is taken off first, so all rounding below works on a value of zero or more,
			// and the minus is added back once at the end.
			dValue /= Factor;

			long nPow2 = (PrecisionDivisor == 0) ? 0 : (long)(Math.Log(PrecisionDivisor, 2));
			// This decimal text stays as the result when the branch below finds no whole part and
			// a fraction that rounds to nothing. Its decimal places are log base 2 of
			// PrecisionDivisor.
			strReturn = string.Format("{0:F" + nPow2 + "}", dValue);

			try
			{
				// A text that reads as zero loses any leading minus; if parsing fails, the text is
				// kept as it is.
				if (double.Parse(strReturn) == 0)
					strReturn = strReturn.TrimStart('-');
			}
			catch (Exception)
			{
			}

			// A value of zero after Factor never passes this test and shows as 0.
			if (Math.Abs(dValue) > Math.Abs(1L/(PrecisionDivisor * 3)))
			{
				lInteger = (int)dValue;
				double remainder = Fmod(dValue, 1);

				double basis10 = GetBasis10(remainder, PrecisionDivisor);

				// The fraction is scaled to steps of 1/PrecisionDivisor and by basis10, then
				// truncated. It is rounded half up to a whole multiple of basis10 using the part
				// that Fmod leaves below basis10, so dividing by basis10 gives a whole step count.
				dbl = (long)(remainder * PrecisionDivisor * basis10);
				long roundingError = (long)Fmod(dbl, basis10);

				if (Math.Abs(roundingError) >= basis10/2)
					dbl += ((remainder > 0) ? 1 : -1) * basis10 - roundingError;
				else
					dbl -= roundingError;

				dbl /= basis10;

				double dDenominator = Math.Abs(PrecisionDivisor);

				lNumerator = (long)dbl;
				lDenominator = (long)dDenominator;
				// A fraction that rounds to a full step count, e.g. 2.99 with divisor 16 giving
				// 16/16, becomes one more whole unit (3) with no fraction.
				if (lDenominator != 0 && Math.Abs(lNumerator) == Math.Abs(lDenominator))
				{
					lDenominator = 0;
					lNumerator = 0;
					lInteger += lInteger >= 0 ? 1 : -1;
				}

				long gcd = GCD(lNumerator, lDenominator);
				// After a carry both parts are 0; when GCD returns 0, the division is skipped.
				if (gcd != 0)
				{
					lNumerator /= gcd;
					lDenominator /= gcd;
				}

				// Example: 3.5 with divisor 16 gives 8/16, which GCD 8 reduces to 1/2, shown as 3
				// 1/2 with a space separator or 3-1/2 otherwise. With no whole part, only the
				// fraction shows, and only above 0.001.
				if (lInteger != 0)
				{
					lNumerator = (long)Math.Abs(lNumerator);
					if (lNumerator != 0 && lDenominator > 0)
					{
						strReturn = string.Format("{0}{1}{2}/", lInteger, separator, lNumerator);
						strReturn += lDenominator.ToString();
					}
					else
						strReturn = lInteger.ToString();
				}
				else if (Math.Abs(dValue) > .001 && lNumerator != 0 && lDenominator > 0)
					strReturn = string.Format("{0}/{1}", lNumerator, lDenominator);

				// Trimming and the minus come after the layout, so the minus leads the whole text.
				if (bTrimRight)
					TrimStringRight(ref strReturn);

				if (bNegative)
					strReturn = "-" + strReturn;
			}
			else
				strReturn = "0";

			if (bIncludeUnitSymbol)
			{
				string sym = this.Symbol;
				if (sym.Length > 0)
				{
					strReturn = string.Format("{0} {1}", strReturn, sym);
				}
			}

			return strReturn;
		}

		public override bool IsValid(string strVal)
		{
			double tmp = 0.0;
			if (! string.IsNullOrWhiteSpace(Symbol) && strVal.EndsWith(Symbol))
			{
				strVal = strVal.Remove(strVal.Length - Symbol.Length);
			}
			strVal = strVal.TrimStart();
			strVal = strVal.TrimEnd();

			// not valid values are:
			// containing ' and \"
			int indexFeet = strVal.IndexOf('\'');
			int indexInch = strVal.IndexOf('\"');
			int indexSlash = strVal.IndexOf('/');

			if (indexFeet > -1 || indexInch > -1 || indexSlash == 0)
				return false;

			int spacePos = strVal.IndexOf(' ');
			if (spacePos > -1)
			{
				// The space must come before the slash. With no slash, indexSlash is -1, so any
				// text with a space and no slash is rejected.
				if (spacePos >= indexSlash)
					return false;

				string nPartA = strVal.Substring(0, spacePos);
				if (nPartA != "" && '-' == nPartA[0])
					nPartA = nPartA.Substring(1, nPartA.Length - 1);

				if (nPartA != "" && !double.TryParse(nPartA, out tmp))
					return false;

				// The numerator between the space and the slash must be present and parse. The
				// whole part before the space and the denominator after the slash must parse when
				// they are not empty.
				string nPartB = strVal.Substring(spacePos + 1, indexSlash - spacePos - 1);
				if (nPartB != "" && '-' == nPartB[0])
					nPartB = nPartB.Substring(1, nPartB.Length - 1);
				if (nPartB == "" || !double.TryParse(nPartB, out tmp))
					return false;

				string nPartC = strVal.Substring(indexSlash + 1, strVal.Length - indexSlash - 1);
				if (nPartC != "" && !double.TryParse(nPartC, out tmp))
					return false;
			}
			else
			{
				// With neither a space nor a slash, the whole text, after an optional leading
				// minus, must be a nonempty number.
				if (indexSlash == -1)
				{
					string nPartA = strVal;
					if (!String.IsNullOrEmpty(nPartA) && '-' == nPartA[0])
						nPartA = nPartA.Substring(1, nPartA.Length - 1);

					if (!String.IsNullOrEmpty(nPartA) && double.TryParse(nPartA, out tmp))
						return true;
					else
						return false;
				}

				// A bare fraction needs a numerator that parses before the slash; the denominator
				// after it must parse when present.
				string nPartB = strVal.Substring(0, indexSlash);
				if (nPartB != "" && '-' == nPartB[0])
					nPartB = nPartB.Substring(1, nPartB.Length - 1);
				if (nPartB == "" || !double.TryParse(nPartB, out tmp))
					return false;

				string nPartC = strVal.Substring(indexSlash + 1, strVal.Length - indexSlash - 1);
				if (nPartC != "" && !double.TryParse(nPartC, out tmp))
					return false;
			}

			return true;
		}

		public override long PrecisionDivisor
		{
			get
			{
				return m_nPrecisionDivisor;
			}
			set
			{
				// Values of zero or less are stored as 1, so PrecisionDivisor is never 0 through
				// this setter in the divisions of GetDisplayString.
				m_nPrecisionDivisor = (value <= 0) ? 1L : value;
			}
		}
	}
}

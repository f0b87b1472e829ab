/*
 * Displays plain decimal values divided by Factor and checks typed text for them. For Power 2
 * units whose Factor is not a power of ten, GetDisplayString appends " ²" and IsValid strips it
 * again, so both must use the same test.
 */
using System;
using System.Collections.Generic;


namespace Autodesk.AdvanceSteel.DotNetRoots.Units
{
	class UnitDecimal : UnitDecimalBase
	{
		//*************************************
		//* Returns display string of value
		public override string GetDisplayString(double dValue, bool bTrimRight, bool bTrimLeft, bool bSupressZeroFeet, bool bSupressZeroInch, char cSeparator, bool bIncludeUnitSymbol = false)
		{
			string str = "";
			// Decimal places come from the precision divisor: 1000 gives log10 = 3, so the format
			// is "F3", and 0 gives "F0".
			long nDecDigits = PrecisionDivisor == 0L ? 0L : (long)System.Math.Log10((double)PrecisionDivisor);
			str = (dValue/Factor).ToString("F"+nDecDigits);

			try
			{
				// Rounding can leave "-0.000" for a small negative such as -0.0001, so the minus
				// is dropped when the text parses as zero.
				if (Double.Parse(str) == 0)
				{
					str = str.TrimStart(new char[] { '-' });
				}
			}
			catch (System.Exception )
			{}

			SetInternationalNumberFormat(ref str);

			if (bTrimRight)
			{
				TrimStringRight(ref str);
			}

			/* check if units displayed in sqft sqin or in cuft or cuin*/
			if ((2 == Power))
			{
				double dTmpLog10 = System.Math.Log10(Factor);
				double dInt = 0;
				// Log10 has a fractional part when Factor is not a power of ten: 645.16 gives
				// about 2.81, so the suffix is added, while 1000000 gives 6 and it is not.
				if ((Modf(dTmpLog10, out dInt) !=0)
					&& (dTmpLog10 < 28))
				{
					str = str + " ²";
				}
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


		/// <summary>
		/// Unlike the base check, no number is parsed here, so "0" passes and only the characters
		/// are inspected.
		/// </summary>
		public override bool IsValid(string strVal)
		{
			bool bRes = true;

			if(!string.IsNullOrWhiteSpace(Symbol))
			{
				if (strVal.EndsWith(Symbol))
				{
					strVal = strVal.Remove(strVal.Length - Symbol.Length);
				}
			}

			strVal = strVal.TrimStart(new char[] {    });
			strVal = strVal.TrimEnd(new char[] {     });
			
			/* remove ending 2 and ² symbol */
			if (strVal.Length > 2)
			{
				if ((2 == Power))
				{
					double dTmpLog10 = System.Math.Log10(Factor);
					double dInt = 0;
					if ((Modf(dTmpLog10, out dInt) != 0)
						&& (dTmpLog10 < 28))
					{
						// Drops the two characters of the " ²" suffix that GetDisplayString
						// appends under the same condition.
						strVal = strVal.Substring(0, strVal.Length - 2);
					}
				}
			}
			/* check for special strings #######*/
			int nStrLen = strVal.Length;
			if (nStrLen > 0)
			{
				if ((strVal[0] == '.') || (strVal[0] == ','))
				{
					if (nStrLen > 1)
					{
						for (int i = 1; (i < nStrLen) && bRes; i++)
						{
							bRes = Char.IsDigit(strVal[i]);
						}
					}
					else
					{
						bRes = false;
					}
				}
				else if ((strVal[nStrLen - 1] == '.') || (strVal[nStrLen - 1] == ','))
				{
					if (nStrLen > 1)
					{
						for (int i = 0; ((i < nStrLen - 2) && bRes); i++)
						{
							bRes = Char.IsDigit(strVal[i]);
						}
					}
					else
					{
						bRes = false;
					}
				}
				else
				{
					// Otherwise one leading minus is allowed, followed only by digits and
					// separators.
					int nIdx = 0;
					if (strVal[0] == '-')
					{
						nIdx = 1;
					}
					for (int i = nIdx; (i < nStrLen) && bRes; i++)
					{
						bRes = (Char.IsDigit(strVal[i]) || (strVal[i] == '.') || (strVal[i] == ','));
					}
				}
			}
			else
			{
				bRes = false;
			}
			return bRes;
		}
	}
}

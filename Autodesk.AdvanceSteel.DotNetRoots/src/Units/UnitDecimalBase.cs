/*
 * Parses typed input into internal values, trying fraction notation before a plain number and
 * scaling the result by Factor.
 */
using System;


namespace Autodesk.AdvanceSteel.DotNetRoots.Units
{
	class UnitDecimalBase: Unit
	{
		//*************************************
		//* Convert string to double
		public override double GetDoubleValue(String str)
		{
			double dValue = 0;
			bool bResult = false;

			str = str.TrimStart(new char[] {      });
			str = str.TrimEnd(new char[] {       });

			if (str.IndexOf('/') > 0)
			{
				double dDenominator = 0.0;
				double dDivisor = 1.0;
				// For "1 1/2" the whole part folds into 3 over 2, which gives 1.5 before scaling.
				if (GetFractionalValues(str, out dDenominator, out dDivisor))
				{
					dValue = dDenominator / dDivisor;
					bResult = true;
				}
			}

			if (!bResult)
			{
				try
				{
					dValue = Double.Parse(str);
				}
				catch (System.Exception )
				{
					dValue = 0;
				}
			}

			dValue *= Factor;
			return dValue;
		}
	}
}

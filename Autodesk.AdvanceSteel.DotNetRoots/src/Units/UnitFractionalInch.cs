/*
 * Turns a length into feet, whole inches and a reduced inch fraction, and checks typed text of
 * that form. GetDisplayString divides by dFactorInch2mm raised to Power and passes feet and the
 * inch value to Normalize, then treats remainder as the inches beyond feet. It rounds those inches
 * to steps of 1/PrecisionDivisor with a half up scheme, carries a full step into the whole inches
 * and a full foot into feet, and picks a layout from the two suppress flags. IsValid adds an inch
 * mark to text with no closing mark, then checks the foot, whole inch and fraction parts around
 * the marks.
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
	class UnitFractionalInch : UnitInchBase
	{
		public override string GetDisplayString(double dValue, bool bTrimRight,
			bool bTrimLeft, bool bSupressZeroFeet, bool bSupressZeroInch,
			char cSeparator, bool bIncludeUnitSymbol = false)
		{
			string str = "";
			long feet = 0L;
			string separator = "";

			if (cSeparator == ' ')
				separator = " ";
			else
				separator = "-";

			double dbl;
			// Dividing by dFactorInch2mm to the Power gives inches, or square inches when Power is
			// 2.
			double remainder = dValue / Math.Pow(dFactorInch2mm, Power);
			bool bNegative = false;

			if (remainder < 0)
			{
				bNegative = true;
				remainder = Math.Abs(remainder);
			}

			long nPow10 = (PrecisionDivisor == 0) ? 0 : (long)(Math.Log(PrecisionDivisor, 2));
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
			// Inch rounding runs when the inches are nonzero or when zero inches are still to be
			// shown. Otherwise only the feet, or a bare inch value, is written.
			if (Math.Abs(remainder) > Math.Abs(1L/(PrecisionDivisor * 3)) || !bSupressZeroInch)
			{
				double basis10;

				// nRest, from Fmod(remainder, 1.0), is scaled to steps of 1/PrecisionDivisor and
				// by basis10, then truncated. It is rounded half up to a multiple of basis10 using
				// the part Fmod leaves below basis10, so dbl ends as a whole step count.
				double nRest = Fmod(remainder, 1.0);
				basis10 = GetBasis10(nRest, PrecisionDivisor);

				dbl = (long)(nRest * PrecisionDivisor * basis10);

				long roundingError = (long)Fmod(dbl, basis10);
				if (Math.Abs(roundingError) >= basis10 / 2)
					dbl += ((nRest > 0) ? 1 : -1) * basis10 - roundingError;
				else
					dbl -= roundingError;

				dbl /= basis10;

				double dDenominator = Math.Abs(PrecisionDivisor);
				long lInteger = (long)remainder;
				long lNumerator = (long)dbl;
				long lDenominator = (long)dDenominator;
				// A fraction that rounds to a full step, e.g. 3.99 with divisor 16 giving 16/16,
				// is dropped and becomes one more whole inch, 4.
				if (lDenominator != 0 && Math.Abs(lNumerator) == Math.Abs(lDenominator))
				{
					lDenominator = 0;
					lNumerator = 0;
					lInteger += lInteger >= 0 ? 1 : -1;
					// A carry up to one foot (12^Power inch units) turns into one more foot, so
					// 11 15/16" rounded up shows as 1'-0" and not 12".
					if (lInteger == (long)Math.Pow(12, Power))
					{
						feet++;
						lInteger = 0;
					}
				}

				long gcd = GCD(lNumerator, lDenominator);
				// After a carry both parts are 0; when GCD returns 0, the division is skipped.
				if (gcd != 0)
				{
					lNumerator /= gcd;
					lDenominator /= gcd;
				}

				// Feet are written when nonzero or when zero feet are not suppressed. For example,
				// feet 2, whole inches 3, fraction 1/2 and a '-' separator give 2'-3 1/2".
				if (feet != 0 || !bSupressZeroFeet)
				{
					lNumerator = Math.Abs(lNumerator);
					if (lInteger != 0 || !bSupressZeroInch)
					{
						// A fraction with no whole inch gets a 0 before it, as in 2'-0 1/2". With
						// no fraction, only the whole inches follow the feet, as in 2'-3".
						if (lNumerator != 0 && lDenominator != 0)
						{
							if (lInteger != 0)
							{
								str = feet + "'" + separator + lInteger + " ";
								str = str + lNumerator + "/" + lDenominator + "\"";
							}
							else
							{
								str = feet + "'" + separator + "0 " + lNumerator + "/";
								str = str + lDenominator + "\"";
							}
						}
						else
						{
							str = feet + "'" + separator + lInteger + "\"";
						}
					}
					else
					{
						// With zero whole inches suppressed, the fraction follows the separator
						// directly, as in 2'-1/2". With no fraction, only the feet are written, as
						// in 2'.
						if (lNumerator != 0 && lDenominator != 0)
						{
							str = feet + "'" + separator + lNumerator + "/";
							str = str + lDenominator + "\"";
						}
						else
						{
							str = feet + "'";
						}
					}
				}
				else
				{
					// Without feet the same layouts are used with no feet part: 3 1/2", 1/2" or
					// 3".
					if (lInteger != 0 || !bSupressZeroInch)
					{
						lNumerator = Math.Abs(lNumerator);
						if (lNumerator != 0 && lDenominator != 0)
						{
							if (lInteger != 0)
								str = lInteger + " " + lNumerator + "/" + lDenominator + "\"";
							else
								str = lNumerator + "/" + lDenominator + "\"";
						}
						else
						{
							str = lInteger + "\"";
						}
					}
					else
					{
						// When no fraction survives rounding, the inch value is written with the
						// default decimals of the F format and an inch mark.
						if (lNumerator != 0)
						{
							str = lNumerator + "/" + lDenominator + "\"";
						}
						else
						{
							str = string.Format("{0:F}", remainder);

							try
							{
								if (double.Parse(str) == 0)
									str = str.TrimStart('-');
							}
							catch (Exception)
							{
							}
							str += "\"";
						}
					}
				}   
			}
			else if (feet != 0 || !bSupressZeroFeet)
			{
				// Suppressed zero inches leave only the feet, as in 2'.
				str = feet + "'";

			}
			else
			{
				// With neither feet nor inches to show, the near-zero inch value is written with
				// no decimals and an inch mark.
				str = string.Format("{0:F0}", remainder);
				try
				{
					if (double.Parse(str) == 0)
						str = str.TrimStart('-');
				}
				catch (Exception)
				{
				}
				str += "\"";					
			}

			if (bTrimRight)
				TrimStringRight(ref str);

			// The " ²" suffix marks square units; IsValid removes its two characters again when
			// Power is 2.
			if (2 == Power)
				str += " ²";

			// The minus is added after all layout, so it leads the feet part as well.
			if (bNegative)
				str = "-" + str;

			return str;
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
			// Drops the two characters of the " ²" suffix that GetDisplayString appends for square
			// units.
			if (strVal.Length > 2 && 2 == Power)
				strVal = strVal.Substring(0, strVal.Length - 2);

			int len = strVal.Length;
			// Input with no closing mark is treated as inches by adding a trailing inch mark. An
			// empty string is rejected here.
			if (len == 0)
				return false;
			if ('\"' != strVal[len - 1] && '\'' != strVal[len - 1])
				strVal += "\"";

			len = strVal.Length;
			int indexFoot = strVal.IndexOf("'");
			int indexInch = strVal.IndexOf("\"");

			// With both marks, the foot mark must come first. The foot part, after an optional
			// minus, must parse, so an empty foot part is rejected.
			if (indexFoot > -1 && indexInch > -1)
			{
				if (indexInch < indexFoot)
					return false;

				string foot = strVal.Substring(0, indexFoot);
				string inch = strVal.Substring(indexFoot + 1, indexInch - indexFoot - 1);
				foot = foot.TrimStart();
				inch = inch.TrimStart();
				if (foot != "" && '-' == foot[0])
					foot = foot.Substring(1, foot.Length-1);

				if (!double.TryParse(foot, out tmp))
					return false;

				// The inch part may be whole inches, a space, then either a number or a
				// numerator/denominator pair, as in 2'3 1/2".
				int indexSpaceInInch = inch.IndexOf(' ');

				if (-1 != indexSpaceInInch)
				{
					string wholeText = inch.Substring(0, indexSpaceInInch);
					// fractionText keeps the space; double.TryParse with its default styles
					// accepts leading white space.
					string fractionText = inch.Substring(indexSpaceInInch, inch.Length - indexSpaceInInch);
					if (wholeText != "" && '-' == wholeText[0])
						wholeText = wholeText.Substring(1, wholeText.Length - 1);
					if (!double.TryParse(wholeText, out tmp))
						return false;

					int indexSlash = fractionText.IndexOf('/');

					if (-1 == indexSlash)
					{
						if (!double.TryParse(fractionText, out tmp))
							return false;
					}
					else
					{
						// A slash at either end of the fraction rejects the text, so 1/ and /2
						// both fail.
						if (indexSlash == 0 || indexSlash == fractionText.Length - 1)
							return false;

						string numeratorText = fractionText.Substring(0, indexSlash);
						string denominatorText = fractionText.Substring(indexSlash + 1, fractionText.Length - indexSlash - 1);
						if (numeratorText != "" && '-' == numeratorText[0])
							numeratorText = numeratorText.Substring(1, numeratorText.Length - 1);
						if (!double.TryParse(numeratorText, out tmp)
							|| !double.TryParse(denominatorText, out tmp))
						{
							return false;
						}
					}
				}
				else
				{
					// Without a space, the inch part is a plain number or a single n/d fraction.
					int indexSlash = inch.IndexOf('/');
					if (-1 == indexSlash)
					{
						if (!double.TryParse(inch, out tmp))
							return false;
					}
					else
					{
						if (indexSlash == 0 || indexSlash == inch.Length - 1)
							return false;

						string numeratorText = inch.Substring(0, indexSlash);
						if (numeratorText != "" && '-' == numeratorText[0])
							numeratorText = numeratorText.Substring(1, numeratorText.Length - 1);
						string denominatorText = inch.Substring(indexSlash + 1, inch.Length - indexSlash - 1);
						if (!double.TryParse(numeratorText, out tmp)
							|| !double.TryParse(denominatorText, out tmp))
						{
							return false;
						}
					}
				}
			}
			else if (-1 == indexInch && indexFoot > -1)
			{
				// With only a foot mark, it must be the last character and the number before it
				// must parse, as in -3'.
				string foot = strVal.Substring(0, indexFoot);
				foot = foot.TrimStart();
				if (foot != "" && '-' == foot[0])
					foot = foot.Substring(1, foot.Length - 1);
				if (indexFoot != len - 1 || !double.TryParse(foot, out tmp))
					return false;

			}
			else if (-1 == indexFoot && indexInch > -1)
			{
				// With only an inch mark, it must be the last character; text that had no closing
				// mark meets this because one was added above.
				if (indexInch != len - 1)
					return false;

				string inch = strVal.Substring(0, indexInch);
				inch = inch.TrimStart();
				int indexSpaceInInch = strVal.IndexOf(' ');
				if (-1 != indexSpaceInInch)
				{
					// A space splits the whole inches from the rest, which is a number or a
					// fraction with no slash at either end, as in 3 1/2".
					string inch1 = inch.Substring(0, indexSpaceInInch);
					string inch2 = inch.Substring(indexSpaceInInch + 1, inch.Length - indexSpaceInInch - 1);
					if (inch1 != "" && '-' == inch1[0])
						inch1 = inch1.Substring(1, inch1.Length - 1);
					if (!double.TryParse(inch1, out tmp))
						return false;

					int indexSlash = inch2.IndexOf('/');

					if (-1 == indexSlash)
					{
						if (inch2 != "" && '-' == inch2[0])
							inch2 = inch2.Substring(1, inch2.Length - 1);
						if (!double.TryParse(inch2, out tmp))
							return false;
					}
					else
					{
						if (indexSlash == 0 || indexSlash == inch2.Length - 1)
							return false;

						string inch3 = inch2.Substring(0, indexSlash);
						if (inch3 != "" && '-' == inch3[0])
							inch3 = inch3.Substring(1, inch3.Length - 1);
						string inch4 = inch2.Substring(indexSlash + 1, inch2.Length - indexSlash - 1);
						if (!double.TryParse(inch3, out tmp)
							|| !double.TryParse(inch4, out tmp))
						{
							return false;
						}
					}
				}
				else
				{
					// With no space, the text before the inch mark is a plain number or a single
					// n/d fraction.
					int indexSlash = strVal.IndexOf('/');
					if (-1 == indexSlash)
					{
						if (inch != "" && '-' == inch[0])
							inch = inch.Substring(1, inch.Length - 1);
						if (!double.TryParse(inch, out tmp))
							return false;
					}
					else
					{
						if (indexSlash == 0 || indexSlash == inch.Length - 1)
							return false;

						string inch1 = inch.Substring(0, indexSlash);
						if (inch1 != "" && '-' == inch1[0])
							inch1 = inch1.Substring(1, inch1.Length - 1);
						string inch2 = inch.Substring(indexSlash + 1, inch.Length - indexSlash - 1);
						if (!double.TryParse(inch1, out tmp)
							|| !double.TryParse(inch2, out tmp))
						{
							return false;
						}
					}
				}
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
				// Values of zero or less are stored as 1, so the step scaling and PrecisionDivisor
				// * 3 never use 0 through this setter.
				m_nPrecisionDivisor = (value <= 0) ? 1L : value;
			}
		}
	}
}

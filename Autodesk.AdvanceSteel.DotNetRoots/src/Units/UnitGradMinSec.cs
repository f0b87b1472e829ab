/*
 * Shows an angle in degrees as degrees, minutes and seconds at a precision chosen by
 * PrecisionDivisor, and reads and checks such text. GetDisplayString splits the absolute angle
 * into whole degrees, whole minutes and seconds, and puts the sign on the degree part.
 * GetDoubleValue uses GetDegMinSec to pull the three parts out of text marked with °, ' and ",
 * then turns them back into decimal degrees. IsValid checks the order of those marks and that the
 * parts between them parse.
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
	class UnitGradMinSec : Unit
	{
		public override string GetDisplayString(double dValue, bool bTrimRight,
			bool bTrimStart, bool bSupressZeroFeet, bool bSupressZeroInch,
			char cSeparator, bool bIncludeUnitSymbol = false)
		{
			string str = "";
			// dblDeg is the absolute angle minus its fraction. The minutes are that fraction times
			// 60, and their own fraction carries on into seconds.
			double angle = Fmod(dValue, 360);
			double dblMinutes;
			double dblRest = Fmod(Math.Abs(angle), 1);
			bool bNegative = false;
			if (angle < 0)
				bNegative = true;

			// PrecisionDivisor picks the layout: 0 gives whole degrees, 60 gives degrees and
			// minutes, and 3600 gives degrees, minutes and seconds. Any other value gives seconds
			// with decimals.
			long display = PrecisionDivisor;

			double dblDeg = Math.Abs(angle) - dblRest;

			dblMinutes = dblRest * 60;
			double dblMinFraction = Fmod(dblMinutes, 1);
			dblMinutes -= dblMinFraction;

			// dblMinFraction holds the leftover fraction of a minute, so times 60 gives seconds. For
			// 10.51 degrees that is 10°30'36".
			double dblSec = dblMinFraction * 60;

			if (bNegative)
				dblDeg *= -1;
			switch (display)
			{
			case 0:
				// This case formats the angle itself, rounded to whole degrees, rather than the
				// split parts.
				str = string.Format("{0:F0}", angle);
				try
				{
					if (double.Parse(str) == 0)
						str = str.TrimStart('-');
				}
				catch (Exception)
				{
				}

				str += "°";
				break;
			case 60:
				str = string.Format("{0:F0}", dblDeg);
				try
				{
					// A degree part that reads 0 keeps a minus when the angle is negative and the
					// minutes are not zero, so -0.5 shows as -0°30' rather than 0°30'.
					if (double.Parse(str) == 0)
						str = (bNegative && dblMinutes != 0) ? "-0" : str.TrimStart('-');
				}
				catch (Exception)
				{
				}

				string mins = string.Format("{0:F0}", dblMinutes);
				try
				{
					if (double.Parse(mins) == 0)
						mins = mins.TrimStart('-');
				}
				catch (Exception)
				{
				}

				str = str + "°" + mins + "'";
				break;
			case 3600:
				str = string.Format("{0:F0}", dblDeg);
				try
				{
					// The same rule applies here, and seconds of 0.5 or more also keep the minus.
					if (double.Parse(str) == 0)
						str = (bNegative && (dblMinutes != 0 || dblSec >= 0.5)) ? "-0" : str.TrimStart('-');
				}
				catch (Exception)
				{
				}

				string mins2 = string.Format("{0:F0}", dblMinutes);
				try
				{
					if (double.Parse(mins2) == 0)
						mins2 = mins2.TrimStart('-');
				}
				catch (Exception)
				{
				}

				string secs = string.Format("{0:F0}", dblSec);
				try
				{
					if (double.Parse(secs) == 0)
						secs = secs.TrimStart('-');
				}
				catch (Exception)
				{
				}

				str = str + "°" + mins2 + "'" + secs + "\"";
				break;
			default:
				// The loop counts how often 60 divides into PrecisionDivisor. Two of those steps
				// stand for minutes and seconds and the rest become decimal places, e.g. 216000 =
				// 60·60·60 gives 3 and so 1 decimal place of seconds.
				int nPow60 = 0;
				while (display > 1L)
				{
					display /= 60L;
					nPow60++;
				}

				nPow60 = (nPow60 > 2) ? nPow60 - 2 : 0;

				str = string.Format("{0:F0}", dblDeg);
				try
				{
					// The minus rule here compares the seconds with half of the smallest shown
					// step, 0.5 / 10^nPow60.
					if (double.Parse(str) == 0)
						str = (bNegative && (dblMinutes != 0 || dblSec >= 0.5 / Math.Pow(10, nPow60))) ? "-0" : str.TrimStart('-');
				}
				catch (Exception)
				{
				}

				string tmp2 = string.Format("{0:F0}", dblMinutes);
				try
				{
					if (double.Parse(tmp2) == 0)
						tmp2 = tmp2.TrimStart('-');
				}
				catch (Exception)
				{
				}

				string tmp4 = string.Format("{0:F" + nPow60 + "}", dblSec);
				try
				{
					if (double.Parse(tmp4) == 0)
						tmp4 = tmp4.TrimStart('-');
				}
				catch (Exception)
				{
				}

				str = str + "°" + tmp2 + "'" + tmp4 + "\"";
				break;
			}

			if (bTrimRight)
				TrimStringRight(ref str);

			return str;
		}

		public override double GetDoubleValue(string str)
		{
			str = str.TrimStart();
			str = str.TrimEnd();
			int nDeg = 0, nMin = 0, nSec = 0;
			// GetDegMinSec truncates each part to an int, so 12°30'15" gives 12, 30 and 15, which
			// sum here to about 12.5042.
			GetDegMinSec(str, out nDeg, out nMin, out nSec);
			// The sign applies to the whole angle, so -1°30' adds up to -1.5.
			double dAbs = (double)Math.Abs(nDeg) + (double)nMin / 60.0 + (double)nSec / 3600.0;
			return str.StartsWith("-") ? -dAbs : dAbs;
		}

		public override bool IsValid(string strVal)
		{
			// A trailing Symbol is stripped before the marks are located.
			if (!string.IsNullOrWhiteSpace(Symbol) && strVal.EndsWith(Symbol))
			{
				strVal = strVal.Remove(strVal.Length - Symbol.Length);
			}
			strVal = strVal.TrimStart();
			strVal = strVal.TrimEnd();
			int indexDeg = strVal.IndexOf('°');
			int indexFeet = strVal.IndexOf('\'');
			int indexInch = strVal.IndexOf('\"');

			if (indexDeg > -1)
			{
				// The degree mark must come before the minute and second marks. When either mark
				// is absent its index is -1, and that mark is not compared.
				if ((indexFeet > -1 && indexDeg > indexFeet) || (indexInch > -1 && indexDeg > indexInch))
					return false;
			}                   
			if (indexFeet > -1 && indexInch > -1 && indexFeet > indexInch)
				return false;

			if (indexDeg > -1)
			{
				// The degrees before the ° mark must be a nonempty whole number; int.Parse rejects
				// decimals such as 1.5.
				string Deg = strVal.Substring(0, indexDeg);

				if (Deg == "")
					return false;

				try
				{
					// A part that does not parse is rejected.
					int.Parse(Deg);
				}
				catch (Exception)
				{
					return false;
				}


				if (indexFeet > -1)
				{
					// The minutes between the ° and ' marks must also parse as a whole number.
					string min = strVal.Substring(indexDeg + 1, indexFeet - indexDeg - 1);

					try
					{
						int.Parse(min);
					}
					catch (Exception)
					{
						return false;
					}

					if (indexInch >- 1)
					{
						string sec = strVal.Substring(indexFeet + 1, indexInch - indexFeet - 1);

						try
						{
							double.Parse(min);
						}
						catch (Exception)
						{
							return false;
						}
					}
				}
				else if (indexInch > -1)
				{
					string min = strVal.Substring(indexDeg, indexInch - indexDeg - 1);

					try
					{
						double.Parse(min);
					}
					catch (Exception)
					{
						return false;
					}
				}
			}
			else if (indexFeet > -1)
			{
				// With no ° mark, the text before the ' mark must be a whole number.
				string Deg = strVal.Substring(0, indexFeet);

				try
				{
					int.Parse(Deg);
				}
				catch (Exception)
				{
					return false;
				}

				if (indexInch > -1)
				{
					string min = strVal.Substring(indexFeet + 1, indexInch - indexFeet - 1);

					try
					{
						double.Parse(min);
					}
					catch (Exception)
					{
						return false;
					}
				}
			}
			else if (indexInch > -1)
			{
				// With only a " mark, the text before it must parse as a number, and decimals are
				// allowed.
				string Deg = strVal.Substring(0, indexInch);

				try
				{
					double.Parse(Deg);
				}
				catch (Exception)
				{
					return false;
				}
			}

			// Text with none of the three marks reaches this point without any part being parsed.
			return true;
		}

		/// <summary>
		/// Fills degrees, minutes and seconds from text. Any part that is missing or fails to parse
		/// stays 0, and parsed parts are truncated toward zero, so 12.7° gives 12.
		/// </summary>
		private void GetDegMinSec(string str, out int nDeg, out int nMin, out int nSec)
		{
			bool bNegative = false;

			nDeg = 0;
			nMin = 0;
			nSec = 0;
			str = str.TrimStart();
			// The leading minus is taken off here and put back on nDeg alone at the end.
			if (str.Length > 0 && str[0] == '-')
			{
				bNegative = true;
				str = str.TrimStart('-');
			}

			string strDeg = "";
			string strMin = "";
			string strSec = "";

			int indexDeg = str.IndexOf('°');
			// A lowercase d is accepted in place of the ° mark.
			if (indexDeg < 0)
				indexDeg = str.IndexOf('d');

			int indexFeet = str.IndexOf('\'');
			int indexInch = str.IndexOf('\"');

			// Text that starts with the degree mark leaves all three parts at 0.
			if (0 == indexDeg)
				return;

			if (indexDeg < 0)
			{
				if (indexFeet < 0)
				{
					// With no marks at all, the whole text is read as degrees, e.g. 45 gives 45.
					if (indexInch < 0)
						try
						{
							nDeg = (int)(double.Parse(str));
						}
						catch (Exception)
						{
						}
					else
						try
						{
							nSec = (int)(double.Parse(str));
						}
						catch (Exception)
						{
						}

				}
				else
				{
					// A ' mark with no degree mark makes the number before it minutes and the text
					// after it seconds.
					strMin = str.Substring(0, indexFeet);
					strMin = strMin.TrimStart();
					try
					{
						nMin = (int)(double.Parse(strMin));
					}
					catch (Exception)
					{
					}

					// Without an inch mark, the seconds run to the end of the text.
					if (indexInch < 0)
						indexInch = str.Length;

					if (indexInch > indexFeet)
					{
						strSec = str.Substring(indexFeet + 1, indexInch - indexFeet - 1);
						strSec = strSec.TrimStart();
						try
						{
							nSec = (int)(double.Parse(strSec));
						}
						catch (Exception)
						{
						}
					}
				}
			}
			else
			{
				if (indexFeet < 0)
				{
					if (indexInch < 0)
					{
						indexFeet = str.Length - 1;
						// With only a degree mark, the text before it gives the degrees.
						strDeg = str.Substring(0, indexDeg);
						strDeg = strDeg.TrimStart();
						try
						{
							nDeg = (int)(double.Parse(strDeg));
						}
						catch (Exception)
						{
						}
					}
					else
					{
						if (indexInch > indexDeg)
						{

							strSec = str.Substring(indexDeg + 1,indexInch- indexDeg - 1);
							strSec = strSec.TrimStart();
							try
							{
								nSec = (int)(double.Parse(strSec));
							}
							catch (Exception)
							{
							}
						}
					}
				}
				else
				{
					// With both ° and ' marks, the text splits into degrees, minutes and seconds.
					strDeg = str.Substring(0, indexDeg);
					strDeg.TrimStart();
					try
					{
						nDeg = (int)(double.Parse(strDeg));
					}
					catch (Exception)
					{
					}

					if (indexInch < 0)
						indexInch = str.Length;

					if (indexFeet > indexDeg)
					{
						strMin = str.Substring(indexDeg + 1, indexFeet - indexDeg - 1);
						strMin = strMin.TrimStart();
						try
						{
							nMin = (int)(double.Parse(strMin));
						}
						catch (Exception)
						{
						}

						if (indexInch > indexDeg)
						{
							strSec = str.Substring(indexFeet + 1, indexInch - indexFeet - 1);
							strSec = strSec.TrimStart();
							try
							{
								nSec = (int)(double.Parse(strSec));
							}
							catch (Exception)
							{
							}
						}
					}
				}
			}
			if (bNegative)
				nDeg = nDeg * -1;
		}
	}
}

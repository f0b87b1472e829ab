/*
 * Builds units the way the program does: UnitsSet.SetUnit looks the unit up in the database's unit
 * tables, and GetUnit hands it back. The tests then check display strings and parsing for
 * distances, angles, areas and weights. The values passed in are in base units, as these tests
 * show: millimetres, degrees, square millimetres and grams. They check rounding to the precision,
 * carries into the larger part, signs, bad input, and the dialog lists read from the same tables.
 */
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Xunit;

namespace Tests.SteelDatabase
{
    // The class, not the design add-in's AstorBase namespace.
    using AstorBase = Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorBase;

    /// <summary>Units made as the program makes them: UnitsSet.SetUnit reads the unit tables of the steel database.</summary>
    public class UnitsTests
    {
        /// <summary>
        /// Millimetres per inch, used to write feet-and-inch values in the base unit.
        /// </summary>
        const double Inch = 25.4;

        /// <summary>
        /// xUnit makes a new instance for each test, so the culture is set before every test; it is
        /// not restored afterwards.
        /// </summary>
        public UnitsTests()
        {
            // Display and parsing follow the current culture: these expectations are written with a decimal point.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
        }

        /// <summary>
        /// Casts the enum values to the integer keys that SetUnit takes, then returns the unit
        /// built for that type.
        /// </summary>
        static Unit Make(Unit.eUnitType type, Unit.eSystemUnits unit, Unit.eSystemRepresentation repr, Unit.eUnitsPrecision precision)
        {
            var set = new UnitsSet();
            set.SetUnit(type, (int)unit, (int)repr, (int)precision);
            return set.GetUnit(type);
        }

        [Fact]
        public void LengthsInMillimetresAndMetres()
        {
            Unit mm = Make(Unit.eUnitType.kDistance, Unit.eSystemUnits.kMillimeter, Unit.eSystemRepresentation.kDecimal, Unit.eUnitsPrecision.kDecimal100);
            // The third argument adds the unit suffix; 1234.567 rounds to two decimals, 1234.57.
            Assert.Equal("1234.57 mm", mm.GetDisplayString(1234.567, false, true));
            Assert.Equal(12.5, mm.GetDoubleValue("12.5"), 6);

            Unit m = Make(Unit.eUnitType.kDistance, Unit.eSystemUnits.kMeter, Unit.eSystemRepresentation.kDecimal, Unit.eUnitsPrecision.kDecimal1000);
            // 1234.567 mm is 1.234567 m, shown with three decimals as 1.235; parsing "2.5" gives
            // back 2500 mm.
            Assert.Equal("1.235", m.GetDisplayString(1234.567, false));
            Assert.Equal(2500, m.GetDoubleValue("2.5"), 6);
        }

        [Fact]
        public void LengthsInFeetAndInchesWithFractions()
        {
            Unit ft = Make(Unit.eUnitType.kDistance, Unit.eSystemUnits.kFoot, Unit.eSystemRepresentation.kArchitectural, Unit.eUnitsPrecision.kArchitectural16);
            double value = 14.5 * Inch;
            // 14.5 in is 1 ft and 2.5 in, shown as "1' 2 1/2\""; dash, decimal-inch and inch-only
            // input all parse to the same value.
            Assert.Equal("1' 2 1/2\"", ft.GetDisplayString(value, false));
            Assert.Equal(value, ft.GetDoubleValue("1'-2 1/2\""), 6);
            Assert.Equal(value, ft.GetDoubleValue("1'2.5\""), 6);
            Assert.Equal(value, ft.GetDoubleValue("14 1/2\""), 6);
        }

        [Fact]
        public void FractionsAreRoundedToThePrecisionAndReduced()
        {
            Unit ft = Make(Unit.eUnitType.kDistance, Unit.eSystemUnits.kFoot, Unit.eSystemRepresentation.kArchitectural, Unit.eUnitsPrecision.kArchitectural16);
            // Rounding to sixteenths: 3.249 × 16 = 51.98, so 52/16, reduced to 3 1/4. 11.99 × 16 =
            // 191.84, so 192/16 = 12 in, which carries to 1'. A zero feet part is left out.
            Assert.Equal("3 1/4\"", ft.GetDisplayString(3.249 * Inch, false));
            Assert.Equal("1'", ft.GetDisplayString(11.99 * Inch, false));
            Assert.Equal("-6\"", ft.GetDisplayString(-6.03 * Inch, false));
        }

        [Fact]
        public void BadFeetInchInputReadsAsZeroParts()
        {
            Unit ft = Make(Unit.eUnitType.kDistance, Unit.eSystemUnits.kFoot, Unit.eSystemRepresentation.kArchitectural, Unit.eUnitsPrecision.kArchitectural16);
            // Unreadable parts read as zero: "abc" and "'5\"" give 0, while "1'x\"" keeps its 1
            // foot, 304.8 mm. IsValid rejects all of these, and the empty string too.
            Assert.Equal(0, ft.GetDoubleValue("abc"));
            Assert.Equal(0, ft.GetDoubleValue("'5\""));
            Assert.Equal(12 * Inch, ft.GetDoubleValue("1'x\""), 6);
            Assert.False(ft.IsValid("abc"));
            Assert.False(ft.IsValid("1'2'"));
            Assert.True(ft.IsValid("1'-2 1/2\""));
            Assert.False(ft.IsValid(""));
        }

        [Fact]
        public void AnglesInDegreesAndDegreesMinutesSeconds()
        {
            Unit deg = Make(Unit.eUnitType.kAngle, Unit.eSystemUnits.kDegree, Unit.eSystemRepresentation.kDecimalDegrees, Unit.eUnitsPrecision.kDecimalDegree100);
            // 370° is shown as 10.00, so the display wraps by 360.
            Assert.Equal("10.00", deg.GetDisplayString(370, false));
            Assert.Equal(45.5, deg.GetDoubleValue("45.5"), 6);

            Unit dms = Make(Unit.eUnitType.kAngle, Unit.eSystemUnits.kDegreeMinSec, Unit.eSystemRepresentation.kDegreeMinSec, Unit.eUnitsPrecision.kDegreeMinSec3600);
            // 10.51° is 10° plus 0.51 × 60 = 30.6', that is 30' plus 0.6 × 60 = 36".
            Assert.Equal("10°30'36\"", dms.GetDisplayString(10.51, false));
            Assert.Equal(10.51, dms.GetDoubleValue("10°30'36\""), 6);

            Unit rad = Make(Unit.eUnitType.kAngle, Unit.eSystemUnits.kRadian, Unit.eSystemRepresentation.kRadianDimension, Unit.eUnitsPrecision.kRadian1000);
            // 180° shown in radians is π, 3.142 to three decimals.
            Assert.Equal("3.142", rad.GetDisplayString(180, false));
        }

        [Fact]
        public void DegreesMinutesSecondsKeepTheSignAndAcceptEveryPart()
        {
            Unit dms = Make(Unit.eUnitType.kAngle, Unit.eSystemUnits.kDegreeMinSec, Unit.eSystemRepresentation.kDegreeMinSec, Unit.eUnitsPrecision.kDegreeMinSec3600);
            Unit dm = Make(Unit.eUnitType.kAngle, Unit.eSystemUnits.kDegreeMinSec, Unit.eSystemRepresentation.kDegreeMinSec, Unit.eUnitsPrecision.kDegreeMinSec60);
            // The minus sign applies to the whole angle, so the minutes are subtracted too: -1.5.
            // Seconds parse without a closing mark.
            Assert.Equal(-1.5, dms.GetDoubleValue("-1°30'"), 6);
            Assert.Equal(1.5 + 15 / 3600.0, dms.GetDoubleValue("1°30'15"), 6);
            // Each part is valid on its own, and the unit's own display string is valid input.
            Assert.All(new[] { "10°", "30'", "1'0\"", "0\"", dms.GetDisplayString(10.01, false) }, text => Assert.True(dms.IsValid(text), text));
            // -0.5 keeps its sign even though the degrees part is 0; the precision of 60 drops the
            // seconds.
            Assert.Equal("-0°30'0\"", dms.GetDisplayString(-0.5, false));
            Assert.Equal("-0°30'", dm.GetDisplayString(-0.5, false));
        }

        [Fact]
        public void FeetAndDecimalInchesInputAndAreas()
        {
            Unit ft = Make(Unit.eUnitType.kDistance, Unit.eSystemUnits.kFoot, Unit.eSystemRepresentation.kEngineering, Unit.eUnitsPrecision.kDecimal100);
            Assert.True(ft.IsValid("2'"));
            Assert.True(ft.IsValid("1'2\""));
            Assert.False(ft.IsValid(""));
            // -35.999 in rounds to -36 in, which carries to -3', and the zero inch part is left
            // out.
            Assert.Equal("-3'", ft.GetDisplayString(-35.999 * Inch, false));

            // A square foot is 144 square inches, so 12 in² are left over and not rounded up to the next foot.
            Unit squareFoot = Make(Unit.eUnitType.kArea, Unit.eSystemUnits.kSquareFoot, Unit.eSystemRepresentation.kSquareEngineering, Unit.eUnitsPrecision.kDecimal100);
            Assert.Equal("1' 12.00\" ²", squareFoot.GetDisplayString(156 * Inch * Inch, false));
            Unit squareFootFractions = Make(Unit.eUnitType.kArea, Unit.eSystemUnits.kSquareFoot, Unit.eSystemRepresentation.kSquareArchitectural, Unit.eUnitsPrecision.kArchitectural16);
            // 11.99 × 16 rounds to 192/16 = 12 in², still below 144, so it stays in inches.
            Assert.Equal("12\" ²", squareFootFractions.GetDisplayString(11.99 * Inch * Inch, false));
        }

        [Fact]
        public void AreasAndWeights()
        {
            Unit cm2 = Make(Unit.eUnitType.kArea, Unit.eSystemUnits.kSquareCentimeter, Unit.eSystemRepresentation.kSquareDecimal, Unit.eUnitsPrecision.kDecimalSquare100);
            // 5383 mm² is 53.83 cm²; parsing converts back to square millimetres.
            Assert.Equal("53.83 cm²", cm2.GetDisplayString(5383, false, true));
            Assert.Equal(5383, cm2.GetDoubleValue("53.83"), 6);
            Unit squareInch = Make(Unit.eUnitType.kArea, Unit.eSystemUnits.kSquareInch, Unit.eSystemRepresentation.kSquareDecimalInch, Unit.eUnitsPrecision.kDecimalSquare100);
            // 645.16 mm² is 25.4² mm², one square inch; this unit puts the ² before "in", and
            // IsValid accepts its own display string.
            Assert.Equal("1.00 ² in", squareInch.GetDisplayString(645.16, false, true));
            Assert.True(squareInch.IsValid("1.00 ² in"));

            Unit kg = Make(Unit.eUnitType.kWeight, Unit.eSystemUnits.kKg, Unit.eSystemRepresentation.kDecimal, Unit.eUnitsPrecision.kDecimal10);
            // Weights are in grams: 42200 g is 42.2 kg.
            Assert.Equal("42.2 kg", kg.GetDisplayString(42200, false, true));
            Assert.Equal(1500, kg.GetDoubleValue("1.5"), 6);

            Unit lb = Make(Unit.eUnitType.kWeight, Unit.eSystemUnits.kPound, Unit.eSystemRepresentation.kLbsOunces, Unit.eUnitsPrecision.kDecimal0);
            // 18 oz is 1 lb 2 oz; -31.9 oz rounds to -32 oz, shown as -2 lb with the zero ounces
            // left out.
            Assert.Equal("1 lb 2 oz", lb.GetDisplayString(18 * 28.34952, false));
            Assert.Equal(18 * 28.34952, lb.GetDoubleValue("1 lb 2 oz"), 6);
            Assert.Equal("-2 lb", lb.GetDisplayString(-31.9 * 28.34952, false));
        }

        [Fact]
        public void PoundsAndOuncesWithoutPrecisionAndTons()
        {
            Unit lb = Make(Unit.eUnitType.kWeight, Unit.eSystemUnits.kPound, Unit.eSystemRepresentation.kLbsOunces, Unit.eUnitsPrecision.kDecimal0);
            // As when the precision key has no row in the table.
            lb.PrecisionDivisor = 0;
            Assert.Equal("1 lb 2 oz", lb.GetDisplayString(18 * 28.34952, false));
            // "1 lboz" has no number before "oz", so it is not valid.
            Assert.False(lb.IsValid("1 lboz"));

            // A ton-sized factor (a U.S. ton in grams) switches the unit to tons.
            var set = new UnitsSet();
            // This overload takes the basis unit and the factor in grams directly instead of
            // reading them from the tables; "2.5 tons" parses to 2.5 times that factor.
            set.SetUnit(Unit.eUnitType.kWeight, Unit.eBasisUnit.kOunce, (long)Unit.eUnitsPrecision.kDecimal10, Unit.eSystemRepresentation.kLbsOunces, 907184.74);
            Unit tons = set.GetUnit(Unit.eUnitType.kWeight);
            Assert.Equal(2.5 * tons.Factor, tons.GetDoubleValue("2.5 tons"), 6);
        }

        [Fact]
        public void UnitsDialogListsComeFromTheUnitTables()
        {
            // What the units dialog (WPF) lists: units, the representations of a unit's basis, their precisions.
            var db = AstorBase.Instance;
            string display, key;
            // Select filters the rows by the Key column; column 1 holds the unit's name.
            System.Data.DataRow foot = db.GetUnitsOfDistanceTable(out display, out key).Select("[Key]=1")[0];
            Assert.Equal("Foot", foot[1]);
            System.Data.DataTable formats = db.GetUnitsFormatTable(foot, out display, out key);
            Assert.Contains("Architectural", System.Linq.Enumerable.Select(System.Linq.Enumerable.Cast<System.Data.DataRow>(formats.Rows), r => (string)r[1]));
            // The precisions are looked up by the representation's integer key; the architectural
            // one has seven rows, and the row with key 44 has a divisor of 16.
            System.Data.DataTable precisions = db.GetUnitsPrecision((int)Unit.eSystemRepresentation.kArchitectural, out display, out key);
            Assert.Equal(7, precisions.Rows.Count);
            Assert.Equal(16, (int)precisions.Select("[Key]=44")[0]["Divisor"]);
        }
    }
}

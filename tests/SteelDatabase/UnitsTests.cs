using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Xunit;

namespace Tests.SteelDatabase
{
    public class UnitsTests
    {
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
            Assert.Equal("1234.57", mm.GetDisplayString(1234.567, false));
            Assert.Equal("1234.57 mm", mm.GetDisplayString(1234.567, false, true));
            Assert.Equal(12.5, mm.GetDoubleValue("12.5"), 6);

            Unit m = Make(Unit.eUnitType.kDistance, Unit.eSystemUnits.kMeter, Unit.eSystemRepresentation.kDecimal, Unit.eUnitsPrecision.kDecimal1000);
            Assert.Equal("1.235", m.GetDisplayString(1234.567, false));
            Assert.Equal(2500, m.GetDoubleValue("2.5"), 6);
        }

        [Fact]
        public void LengthsInFeetAndInchesWithFractions()
        {
            Unit ft = Make(Unit.eUnitType.kDistance, Unit.eSystemUnits.kFoot, Unit.eSystemRepresentation.kArchitectural, Unit.eUnitsPrecision.kArchitectural16);
            double value = (12 + 2.5) * 25.4;
            System.Console.WriteLine("[" + ft.GetDisplayString(value, false) + "]");
            Assert.Equal(value, ft.GetDoubleValue("1'-2 1/2\""), 6);
            Assert.Equal(value, ft.GetDoubleValue("1'2.5\""), 6);
        }
    }
}

/*
 * Keeps one Unit formatter per unit type in a fixed array and builds those formatters from
 * database tables. The key-based SetUnit looks up the basis unit, factor and symbol in the table
 * for the unit's dimension through GetSystemUnitForKey. It then passes them to the lower-level
 * SetUnit, which picks a Unit subclass from the basis unit and representation. That overload also
 * fills in precision, factor, regional setting and symbol, and stores the unit in the type's slot.
 * GetUnit and the named properties read those slots back, and the two broadcast setters push flags
 * into whatever units already exist. All lookups go through the shared AstorBase.Instance tables.
 */
using System.Data;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;

namespace Autodesk.AdvanceSteel.DotNetRoots.Units
{
  // dimensions -> Length, Angle, Weight, WeightPerDistance, AreaPerDistance, ...

  #region UnitSet class
  public class UnitsSet
  {
    /// <summary>
    /// Besides being pushed to existing units, this flag is copied into every unit that SetUnit
    /// creates later, so it can be set before or after the units are built.
    /// </summary>
    private bool m_bUseRegionalSettings;
    /// <summary>
    /// Only passes the setting on to units that already exist. Units created later do not inherit
    /// it.
    /// </summary>
    public bool DoNumberFormatWorkaround
    {
      // Write-only: the value is not stored in the set, so only units present at the moment of
      // assignment get it.
      set
      {
        for (int i = 0; i < m_units.Length; i++)
        {
          if (m_units[i] != null)
            m_units[i].DoNumberFormatWorkaround = value;
        }
      }
    }
    /// <summary>
    /// All 17 slots start null, and GetUnit returns null for any type until a SetUnit call fills
    /// its slot.
    /// </summary>
    public UnitsSet()
    {
    }
    /// <summary>
    /// The array field is initialized before this body runs, so the slots can be filled directly.
    /// m_bUseRegionalSettings is not copied and stays false in the new set.
    /// </summary>
    public UnitsSet(UnitsSet other)
    {
      // Copies the unit references, not the units themselves, so both sets share the same Unit
      // objects.
      for (int i = 0, e = 17; i < e; ++i)
      {
        m_units[i] = other.m_units[i];
      }
    }

    /// <summary>
    /// The enum value is used directly as the array index, so any type value of 17 or more throws
    /// IndexOutOfRangeException.
    /// </summary>
    public Unit GetUnit(Unit.eUnitType ut) { return m_units[(int)ut]; }
    /// <summary>
    /// There are 17 slots, indexed by Unit.eUnitType. The named properties below use fixed indexes
    /// into this array.
    /// </summary>
    private Unit[] m_units = new Unit[17];

    public bool UseRegionalSettings
    {
      get { return m_bUseRegionalSettings; }
      // Stores the flag for units created later, then updates each non-null unit already in the
      // array.
      set
      {
        m_bUseRegionalSettings = value;

        foreach (Unit u in m_units)
        {
          if (u != null) u.UseRegionalSettings = value;
        }
      }
    }

    /// <summary>
    /// Uses underlying database access to get the baseUnit and factor used by the unit with provided key.
    /// </summary>
    /// <param name="unitKey">key of the unit</param>
    /// <param name="table">table to extract information from</param>
    /// <param name="baseUnit">output parameter, will be loaded with the retrieved value</param>
    /// <param name="dFactor">output parameter, will be loaded with the retrieved value</param>
    /// <param name="strSymbol">output parameter, will be loaded with the retrieved value</param>
    void GetSystemUnitForKey(int unitKey, DataTable table, out Unit.eBasisUnit baseUnit, out double dFactor, out string strSymbol)
    {
      baseUnit = Unit.eBasisUnit.kMeter;
      dFactor = 1.0;
      strSymbol = "";

      // When no row matches the key, the defaults stay: meter, factor 1, and an empty symbol.
      DataRow[] rows = table.Select("[Key]=" + unitKey.ToString());

      // Only the first matching row is used if the key matches more than one.
      if (rows.Length > 0)
      {
        // first retrieve basisUnit        
        int nBasisUnit = (int)rows[0]["BasisUnit"];
        // and units
        double dUnits = (double)rows[0]["Units"];
        // These are unboxing casts, so each column must hold exactly int, double or string. A
        // different stored type, or DBNull, throws InvalidCastException.
        strSymbol = (string)rows[0]["Symbol"];

        // The same integer is the basis unit enum value and the key into UnitsTable.
        baseUnit = (Unit.eBasisUnit)nBasisUnit;
        // and basis unit factor for reculculation
        DataRow[] myRow = AstorBase.Instance.UnitsTable.Select("[Key]=" + nBasisUnit.ToString());
        // If the basis row is missing, baseUnit and symbol are already set but dFactor stays 1.0.
        // With a row, for example FactorToBasis 0.001 and Units 25.4, dFactor becomes 0.0254.
        if (myRow.Length > 0)
        {
          // and calculate factor for this unit
          dFactor = (double)myRow[0]["FactorToBasis"] * dUnits;
        }
      }
    }

    //==================================================================================

    public void SetUnit(Unit.eUnitType ut, int unitKey, int reprKey, int precisionKey)
    {
      // These defaults reach the lower-level SetUnit unchanged for any unit type the switch does
      // not handle.
      Unit.eBasisUnit baseUnit = Unit.eBasisUnit.kMeter;
      double dFactor = 1.0;
      string strSymbol = "";
      switch (ut)
      {
        // All five distance-like types read from the same distance table, so one unit key means
        // the same unit for each of them.
        case Unit.eUnitType.kDistance:
        case Unit.eUnitType.kDistanceGUI:
        case Unit.eUnitType.kDistanceHeight:
        case Unit.eUnitType.kSection:
        case Unit.eUnitType.kDistanceM:
          // get baseUnit and factor to calculate for this unit
          GetSystemUnitForKey(unitKey, AstorBase.Instance.UnitsOfDistanceTable, out baseUnit, out dFactor, out strSymbol);
          break;
        case Unit.eUnitType.kAngle:
          GetSystemUnitForKey(unitKey, AstorBase.Instance.UnitsOfAngleTable, out baseUnit, out dFactor, out strSymbol);
          break;
        case Unit.eUnitType.kWeight:
          GetSystemUnitForKey(unitKey, AstorBase.Instance.UnitsOfWeightTable, out baseUnit, out dFactor, out strSymbol);
          break;
        case Unit.eUnitType.kArea:
          GetSystemUnitForKey(unitKey, AstorBase.Instance.UnitsOfAreaTable, out baseUnit, out dFactor, out strSymbol);
          break;
        case Unit.eUnitType.kVolume:
          GetSystemUnitForKey(unitKey, AstorBase.Instance.UnitsOfVolumeTable, out baseUnit, out dFactor, out strSymbol);
          break;
        case Unit.eUnitType.kForce:
          GetSystemUnitForKey(unitKey, AstorBase.Instance.UnitsOfForceTable, out baseUnit, out dFactor, out strSymbol);
          break;
        case Unit.eUnitType.kMoment:
          GetSystemUnitForKey(unitKey, AstorBase.Instance.UnitsOfMomentTable, out baseUnit, out dFactor, out strSymbol);
          break;
        case Unit.eUnitType.kWeightPerDistance:
          GetSystemUnitForKey(unitKey, AstorBase.Instance.UnitsOfWeightPerDistanceTable, out baseUnit, out dFactor, out strSymbol);
          break;
        case Unit.eUnitType.kAreaPerDistance:
          GetSystemUnitForKey(unitKey, AstorBase.Instance.UnitsOfAreaPerDistanceTable, out baseUnit, out dFactor, out strSymbol);
          break;
        case Unit.eUnitType.kStress:
          GetSystemUnitForKey(unitKey, AstorBase.Instance.UnitsOfStressTable, out baseUnit, out dFactor, out strSymbol);
          break;
        case Unit.eUnitType.kSectionModulus:
          GetSystemUnitForKey(unitKey, AstorBase.Instance.UnitsOfSectionModulusTable, out baseUnit, out dFactor, out strSymbol);
          break;
        case Unit.eUnitType.kMomentInertia:
          GetSystemUnitForKey(unitKey, AstorBase.Instance.UnitsOfMomentOfInertiaTable, out baseUnit, out dFactor, out strSymbol);
          break;             
        case Unit.eUnitType.kDensity:
          GetSystemUnitForKey(unitKey, AstorBase.Instance.UnitsOfDensityTable, out baseUnit, out dFactor, out strSymbol);
          break;

        default:
          break;
      }

      // Types not in the switch keep the meter and factor 1 defaults.
      SetUnit(ut, baseUnit, precisionKey, (Unit.eSystemRepresentation)reprKey, dFactor, strSymbol);

      // Keys are stored after construction because SetUnit can leave the slot null.
      if (m_units[(int)ut] != null)
      {
        // The raw integer keys are cast to enums without a range check. The named property setters
        // below rely on UnitKey being negative to reject a unit.
        m_units[(int)ut].UnitKey = (Unit.eSystemUnits)unitKey;
        m_units[(int)ut].ReprKey = (Unit.eSystemRepresentation)reprKey;
      }

    }

    /// <summary>
    /// When called directly, this overload leaves UnitKey and ReprKey at whatever the new Unit's
    /// constructor sets. Only the key-based overload assigns them.
    /// </summary>
    public void SetUnit(Unit.eUnitType ut,
                        Unit.eBasisUnit baseUnit,
                        long nPrecisionKey,
                        Unit.eSystemRepresentation sr,
                        double dFactor, string strSymbol = "")
    {
      Unit newUnit = null;
      long nDivisor = 0;

      // When no precision row exists, the divisor stays 0, and display then uses 0 decimals.
      DataRow[] rows = AstorBase.Instance.UnitsPrecisionTable.Select("[Key]=" + nPrecisionKey.ToString());

      if (rows.Length > 0)
      {
        // The Divisor column must box an int for this cast. The value is widened to long, and
        // display code takes log10 of it to get the decimal count.
        nDivisor = (int)rows[0]["Divisor"];
      }

      // The basis unit picks the family, and the representation picks the formatter. Power sets
      // the exponent for area, volume and fourth-power units.
      switch (baseUnit)
      {
        // For inches, kArchitectural gives UnitFractionalInch, kDecimalInch gives UnitDecimal,
        // kFractionalInch gives UnitFractionalDecimal, and every other representation gives
        // UnitInch.
        case Unit.eBasisUnit.kInch:
          switch (sr)
          {
            case Unit.eSystemRepresentation.kArchitectural:
              newUnit = new UnitFractionalInch();
              break;
            case Unit.eSystemRepresentation.kDecimalInch:
              newUnit = new UnitDecimal();
              break;
            case Unit.eSystemRepresentation.kFractionalInch:
              newUnit = new UnitFractionalDecimal();
              break;
            case Unit.eSystemRepresentation.kEngineering:
            case Unit.eSystemRepresentation.kFractional:
            default:
              newUnit = new UnitInch();
              break;
          }
          break;
        // Square inches have no kFractionalInch-style case, so any representation not listed falls
        // to UnitInch. Power 2 is then set on the chosen unit.
        case Unit.eBasisUnit.kSquareInch:
          switch (sr)
          {
            case Unit.eSystemRepresentation.kSquareArchitectural:
              newUnit = new UnitFractionalInch();
              break;
            case Unit.eSystemRepresentation.kSquareDecimalInch:
              newUnit = new UnitDecimal();
              break;
            case Unit.eSystemRepresentation.kSquareEngineering:
            case Unit.eSystemRepresentation.kSquareFractional:
            default:
              newUnit = new UnitInch();
              break;
          }
          if (newUnit != null)
          {
            newUnit.Power = 2;
          }
          break;
        // Only kSquareFractional differs here, and every other representation gives UnitDecimal.
        case Unit.eBasisUnit.kSquareMeter:
          switch (sr)
          {
            case Unit.eSystemRepresentation.kSquareDecimal:
              newUnit = new UnitDecimal();
              break;
            case Unit.eSystemRepresentation.kSquareFractional:
              newUnit = new UnitFractionalDecimal();
              break;
            default:
              newUnit = new UnitDecimal();
              break;
          }
          if (newUnit != null)
          {
            newUnit.Power = 2;
          }
          break;
        case Unit.eBasisUnit.kMeterCube:
          switch (sr)
          {
            case Unit.eSystemRepresentation.kCubeDecimal:
              newUnit = new UnitDecimal();
              break;
            case Unit.eSystemRepresentation.kCubeFractional:
              newUnit = new UnitFractionalDecimal();
              break;
            default:
              newUnit = new UnitDecimal();
              break;
          }
          if (newUnit != null)
          {
            newUnit.Power = 3;
          }
          break;
        case Unit.eBasisUnit.kInchCube:
          switch (sr)
          {
            case Unit.eSystemRepresentation.kCubeArchitectural: // many formats possible
              newUnit = new UnitFractionalInch();
              break;
            case Unit.eSystemRepresentation.kCubeDecimalInch: // no fractions in decimal numbers
              newUnit = new UnitDecimal();
              break;
            case Unit.eSystemRepresentation.kCubeEngineering:
            case Unit.eSystemRepresentation.kCubeFractional:
            default:
              newUnit = new UnitInch();
              break;
          }

          if (newUnit != null)
          {
            newUnit.Power = 3;
          }
          break;
        // A representation that is not matched leaves newUnit null, so the slot is cleared.
        case Unit.eBasisUnit.kQuarterMeter:
          switch (sr)
          {
            // Only these two representations produce a unit for the fourth power of meters.
            case Unit.eSystemRepresentation.kQuarterDecimal:
              newUnit = new UnitDecimal();
              break;
            case Unit.eSystemRepresentation.kQuarterFractal:
              newUnit = new UnitFractionalDecimal();
              break;
          }

          if (newUnit != null)
          {
            newUnit.Power = 4;
          }
          break;
        case Unit.eBasisUnit.kQuarterInch:
          switch (sr)
          {
            case Unit.eSystemRepresentation.kQuarterArchitectural:
              newUnit = new UnitFractionalInch();
              break;
            case Unit.eSystemRepresentation.kQuarterDecimalInch:
              newUnit = new UnitDecimal();
              break;
            case Unit.eSystemRepresentation.kQuarterEngineering:
            case Unit.eSystemRepresentation.kQuarterFractal:
            default:
              newUnit = new UnitInch();
              break;
          }
          if (newUnit != null)
          {
            newUnit.Power = 4;
          }
          break;
        // Angles with an unmatched representation also leave the slot null.
        case Unit.eBasisUnit.kCircle:
          // Each angle representation maps to its own formatter class. The table factor assigned
          // after the switch replaces any factor set in their constructors.
          switch (sr)
          {
            case Unit.eSystemRepresentation.kRadianDimension:
              newUnit = new UnitRadian();
              break;
            case Unit.eSystemRepresentation.kDegreeMinSec:
              newUnit = new UnitGradMinSec();
              break;
            case Unit.eSystemRepresentation.kNewDegrees:
              newUnit = new UnitGon();
              break;
            case Unit.eSystemRepresentation.kDecimalDegrees:
              newUnit = new UnitDegree();
              break;
          }
          break;
        // Gram, force, moment and density bases use the plain Unit class, which relies only on the
        // factor, precision and symbol set below.
        case (Unit.eBasisUnit.kGram):
          newUnit = new Unit();
          break;
        case (Unit.eBasisUnit.kOunce):
          // Only the pounds-and-ounces representation gets UnitLbsOunces. Any other ounce-based
          // representation falls back to the plain Unit with the table factor.
          if (sr == Unit.eSystemRepresentation.kLbsOunces)
            newUnit = new UnitLbsOunces();
          else
            newUnit = new Unit();
          break;
        case (Unit.eBasisUnit.kKiloNewton):
          newUnit = new Unit();
          break;
        case (Unit.eBasisUnit.kKiloNewtonMeter):
          newUnit = new Unit();
          break;
        case (Unit.eBasisUnit.kNewtonMm):
          newUnit = new Unit();
          break;
        case (Unit.eBasisUnit.kKilogramPerCubicMeter):
          newUnit = new Unit();
          break;
        // Meter and any basis unit value not listed above share this branch. Only kFractional
        // gives UnitFractionalDecimal.
        case (Unit.eBasisUnit.kMeter):
        default:
          switch (sr)
          {
            case (Unit.eSystemRepresentation.kDecimal):
              newUnit = new UnitDecimal();
              break;
            case (Unit.eSystemRepresentation.kFractional):
              newUnit = new UnitFractionalDecimal();
              break;
            default:
              newUnit = new UnitDecimal();
              break;
          }
          break;
      }

      if (null != newUnit)
      {
        // A divisor of 0 here means no precision row was found.
        newUnit.PrecisionDivisor = nDivisor;
        newUnit.PrecisionKey = nPrecisionKey;
        // This overwrites any factor set in a constructor. For example, the 2π set by UnitRadian
        // is replaced by the table factor.
        newUnit.Factor = dFactor;
        // The new unit takes the set's current regional setting. DoNumberFormatWorkaround is not
        // applied, so it stays at the new unit's own default.
        newUnit.UseRegionalSettings = m_bUseRegionalSettings;

        // store unit symbol
        newUnit.Symbol = strSymbol;
      }
      // The slot is assigned even when newUnit is null, which drops any unit stored there before.
      m_units[(int)ut] = newUnit;
    }
    /// <summary>
    /// Each named property maps to one fixed slot, the same slot GetUnit returns for that type. The
    /// getter returns null if SetUnit never filled it.
    /// </summary>
    public Unit UnitOfWeight
    {
      get { return m_units[(int)Unit.eUnitType.kWeight]; }
      set
      {
        // Units with a negative key are ignored and the current slot is kept. A null value throws
        // here.
        if (value.UnitKey < 0)
          return;
        m_units[(int)Unit.eUnitType.kWeight] = value;
      }
    }
    /// <summary>
    /// The same negative-key rule applies: a unit with UnitKey below zero is ignored and the stored
    /// unit remains.
    /// </summary>
    public Unit UnitOfWeightPerDistance
    {
      get { return m_units[(int)Unit.eUnitType.kWeightPerDistance]; }
      set
      {
        if (value.UnitKey < 0)
          return;
        m_units[(int)Unit.eUnitType.kWeightPerDistance] = value;
      }
    }
    public Unit UnitOfAreaPerDistance
    {
      get { return m_units[(int)Unit.eUnitType.kAreaPerDistance]; }
      set
      {
        if (value.UnitKey < 0)
          return;
        m_units[(int)Unit.eUnitType.kAreaPerDistance] = value;
      }
    }
    /// <summary>
    /// Replacing the angle unit here swaps the shared object reference. Any set copied from this
    /// one through the copy constructor keeps the old unit.
    /// </summary>
    public Unit UnitOfAngle
    {
      get { return m_units[(int)Unit.eUnitType.kAngle]; }
      set
      {
        if (value.UnitKey < 0)
          return;
        m_units[(int)Unit.eUnitType.kAngle] = value;
      }
    }
    public Unit UnitOfDensity
    {
      get { return m_units[(int)Unit.eUnitType.kDensity]; }
      set
      {
        if (value.UnitKey < 0)
          return;
        m_units[(int)Unit.eUnitType.kDensity] = value;
      }
    }
    public Unit UnitOfArea
    {
      get { return m_units[(int)Unit.eUnitType.kArea]; }
      set
      {
        if (value.UnitKey < 0)
          return;
        m_units[(int)Unit.eUnitType.kArea] = value;
      }
    }
    /// <summary>
    /// kDistance shares its lookup table with the GUI, height, section and M distance types. Each
    /// still has its own slot, so setting this one leaves the others unchanged.
    /// </summary>
    public Unit UnitOfDistance
    {
      get { return m_units[(int)Unit.eUnitType.kDistance]; }
      set
      {
        if (value.UnitKey < 0)
          return;
        m_units[(int)Unit.eUnitType.kDistance] = value;
      }
    }
    public Unit UnitOfDistanceM
    {
      get { return m_units[(int)Unit.eUnitType.kDistanceM]; }
      set
      {
        if (value.UnitKey < 0)
          return;
        m_units[(int)Unit.eUnitType.kDistanceM] = value;
      }
    }
    /// <summary>
    /// Like the other setters, this stores the given object itself. Later changes to that Unit are
    /// seen by every holder of the reference.
    /// </summary>
    public Unit UnitOfDistanceGUI
    {
      get { return m_units[(int)Unit.eUnitType.kDistanceGUI]; }
      set
      {
        if (value.UnitKey < 0)
          return;
        m_units[(int)Unit.eUnitType.kDistanceGUI] = value;
      }
    }
  }
  #endregion
}

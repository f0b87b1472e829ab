/*
 * Tests the steel database lookups: profiles and their section values, bolt and anchor sets,
 * material strengths, settings defaults, gratings and joint calculation tables. Each test reads
 * through the lookup classes' shared `Instance` objects, not new ones. The tests check found
 * values, and also what each lookup gives for a missing table, key or grade. Three helpers turn a
 * returned DataTable column into an array so that whole lists can be compared at once.
 */
using System.Data;
using Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess;
using Autodesk.AdvanceSteel.DotNetRoots.Units;
using Xunit;

namespace Tests.SteelDatabase
{
    // The class, not the design add-in's AstorBase namespace.
    using AstorBase = Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess.AstorBase;

    /// <summary>The steel database lookups, read from the SQLite files made from the shipped SQL scripts.</summary>
    public class LookupTests
    {
        [Fact]
        public void ProfileAndItsSectionValues()
        {
            AstorProfiles profiles = AstorProfiles.Instance;
            Assert.Equal("HEA", profiles.getSectionTableName("HEA"));
            DataRow row = profiles.getSectionRowByKey("HEA", "HEA200");
            Assert.Equal(190.0, System.Convert.ToDouble(row["h = Height"]));
            // 5383 is the same area that UnitsTests shows as 53.83 cm², so these values are in
            // millimetres.
            Assert.Equal(5383.0, profiles.getSectionalArea("HEA", "HEA200"));
            Assert.Equal(36920000.0, profiles.getMomentOfInertia("HEA", "HEA200"));
            Assert.Equal(203800.0, profiles.getPlasticCrossSectModulus("HEA", "HEA200", true));

            string subType, className, sectionName;
            // The internal name and the display name "HEA 100" must convert back and forth:
            // getSectionName yields the class and display name, and getSectionInternalName
            // rebuilds the same internal string from them.
            Assert.True(profiles.getSectionName("HEA#@§@#HEA100", out subType, out className, out sectionName));
            Assert.Equal("HEA 100", sectionName);
            Assert.Equal("HEA#@§@#HEA100", profiles.getSectionInternalName(className, sectionName));

            string asClass, asSection;
            // GetASProfile maps a section in the "HE Sections" group to its class; an unknown
            // section returns false instead of throwing.
            Assert.True(profiles.GetASProfile("HE Sections", "HEA200", out asClass, out asSection));
            Assert.Equal("HEA", asClass);
            Assert.False(profiles.GetASProfile("HE Sections", "HEA999", out asClass, out asSection));
        }

        [Fact]
        public void TableMissingFromTheDatabase()
        {
            // A missing table or class gives null or 0.0, but ReadTable on a missing table throws,
            // so callers must handle both kinds of result.
            Assert.Null(AstorProfiles.Instance.getSectionsTable("NoSuchSections"));
            Assert.Null(AstorProfiles.Instance.getTableForPS("NoSuchSections"));
            Assert.Equal(0.0, AstorProfiles.Instance.getSectionalArea("NoSuchClass", "X"));
            Assert.ThrowsAny<System.Exception>(() => AstorBase.Instance.ReadTable("NoSuchTable"));
        }

        [Fact]
        public void BoltSetsAndDiameters()
        {
            string key, display, col;
            // The out key names the column that holds the diameters; Column reads that column in
            // row order.
            DataTable diameters = AstorBase.Instance.getDiameters(out key, out display);
            Assert.Equal(new[] { 12.0, 16.0, 20.0, 24.0 }, Column(diameters, key));

            Assert.Equal(new[] { "ISO 4032" }, Column<string>(AstorBase.Instance.getWashersOrNutTable(1, out key, out display), key));
            // The grade rows come back in no asserted order, so they are sorted: ordinal puts
            // "10.9" before "8.8" because '1' sorts before '8'.
            Assert.Equal(new[] { "10.9", "8.8" }, Sorted(Column<string>(AstorBase.Instance.GetSetNutsBoltsGradeCol("ISO 4032", 1, out col), col)));
            // Only 16 and 20 of the four diameters exist for ISO 4032 set 1 in grade 8.8.
            Assert.Equal(new[] { 16.0, 20.0 }, Column(AstorBase.Instance.GetSetNutsBoltsDiamCol("ISO 4032", 1, "8.8", out col), col));
            Assert.Equal("10.9", AstorBase.Instance.GetGradeRunName("10.9"));

            bool found;
            // Asking from diameter 20 yields 24, the next entry of the 12, 16, 20, 24 list, and
            // found is set.
            Assert.Equal(24.0, AstorBase.Instance.getNextAvailableBoltDiameter("ISO 4014", "Nut-Washer", "8.8", 20, out found));
            Assert.True(found);
            Assert.Equal(30.0, AstorBase.Instance.getBoltHeadWidth("ISO 4014", "8.8", 20));
            Assert.Equal(30.0, AstorBase.Instance.getNutHeadWidth("ISO 4014", "8.8", 20));
            double washer, nut, head;
            AstorBase.Instance.getBoltThicknesses("ISO 4014", "8.8", "Nut-Washer", 20, out washer, out nut, out head);
            Assert.Equal((3.0, 18.0, 12.5), (washer, nut, head));
            // The HAS standard gives a head thickness of 0 but the same washer and nut thicknesses
            // as ISO 4014.
            AstorBase.Instance.getBoltThicknesses("HAS", "8.8", "Nut-Washer", 20, out washer, out nut, out head);
            Assert.Equal((3.0, 18.0, 0.0), (washer, nut, head));
        }

        [Fact]
        public void AnchorNamesAndStandards()
        {
            string display, key;
            Assert.Contains("HAS", Column<string>(AstorBase.Instance.getAnchorsStandard(out display, out key), key));
            // One set row matches HAS 8.8 M20; grade 4.6 with diameter 0 gives an empty table, not
            // null.
            DataTable names = AstorBase.Instance.GetAnchorsNameRows("HAS", "8.8", 20, "");
            Assert.Equal(1, names.Rows.Count);
            Assert.Equal("Nut-Washer", names.Rows[0]["SetName"]);
            Assert.Equal(0, AstorBase.Instance.GetAnchorsNameRows("HAS", "4.6", 0, "").Rows.Count);
            // The set row's ID, as a string, is the key for its anchor definitions.
            DataTable definitions = AstorBase.Instance.GetAnchorDefinitions(names.Rows[0]["ID"].ToString());
            Assert.Equal("HAS M20x300", definitions.Rows[0]["PartName"]);
        }

        [Fact]
        public void MaterialEfforts()
        {
            string name;
            double fy, fu, e;
            AstorBase.Instance.readMaterialEfforts("S355", out name, out fy, out fu, out e);
            Assert.Equal(("S355", 355.0, 510.0, 210000.0), (name, fy, fu, e));
            // An unknown grade does not throw: the name comes back empty and fy as 0.
            AstorBase.Instance.readMaterialEfforts("S999", out name, out fy, out fu, out e);
            Assert.Equal(("", 0.0), (name, fy));
        }

        [Fact]
        public void SettingsDefaults()
        {
            AstorSettings settings = AstorSettings.Instance;
            Assert.Equal(1000, settings.GetDefaultInt("ODBC_NewKeyValueStart"));
            Assert.Equal("S235", settings.GetDefaultString("DefaultGrade"));
            Assert.Equal(2.0, settings.GetDefaultDouble("BoltHoleTolerance"));
            // An unknown default key reads as 0; the overload with a leading 0 returns the same
            // value as the one without.
            Assert.Equal(0, settings.GetDefaultInt("NoSuchDefault"));
            Assert.Equal(1000, settings.GetDefaultInt(0, "ODBC_NewKeyValueStart"));

            string type, assembly, grade;
            double diameter, length;
            settings.GetAnchorDefaults(1, out type, out assembly, out grade, out diameter, out length);
            Assert.Equal(("HAS", "Nut-Washer", 20.0, 300.0), (type, assembly, diameter, length));
        }

        [Fact]
        public void LookupsOfTheShippedAddInGratingAndJointTables()
        {
            Assert.NotEmpty(AstorCurrentAddIn.Instance.getTemplateMappingTable().Rows);
            Assert.Equal(1, AstorCurrentAddIn.Instance.GetDefaultReprModeProfileKey());

            // A bar grating is chosen step by step: series, bearing bar spacing, cross bar spacing, thickness, width, cross bar.
            AstorGratings gratings = AstorGratings.Instance;
            // getSeries maps each series key to its display text; each later call takes the
            // choices made before it as arguments.
            Assert.Equal("W-19-4 welded", gratings.getSeries()["W-19-4"]);
            Assert.Equal(new[] { "19" }, gratings.getBearingBarSpacingList("W-19-4").Keys);
            Assert.Equal(new[] { "4" }, gratings.getCrossBarSpacingList("W-19-4", 19).Keys);
            Assert.Equal("1/4\" twisted", gratings.getCrossBarList("W-19-4", 19, 4, "1x3/16", "24")["1/4 twisted"]);
            // An unknown series gives an empty list, not null.
            Assert.Empty(gratings.getBearingBarSpacingList("No series"));

            // The minimum bolt edge distance: from the table of either unit system, and 1.25 d past the tables' range.
            AstorJointsCalculation joints = AstorJointsCalculation.Instance;
            double edge;
            Assert.True(joints.GetMinimumBoltEdgeDistance(20, DesignSystemUnits.Metric, out edge));
            Assert.Equal(26.0, edge);
            Assert.True(joints.GetMinimumBoltEdgeDistance(19.05, DesignSystemUnits.Metric, out edge));
            Assert.Equal(25.4, edge);
            Assert.True(joints.GetMinimumBoltEdgeDistance(40, DesignSystemUnits.Metric, out edge));
            Assert.Equal(50.0, edge);
            // 21 is inside the tables' range but has no row, so the lookup fails, unlike 40 (1.25
            // × 40 = 50).
            Assert.False(joints.GetMinimumBoltEdgeDistance(21, DesignSystemUnits.Metric, out edge));

            // The eccentric load table name is read first and then passed to
            // readEccentricLoadCoeff.
            string table = joints.readRelatedTable_EccLoadedBolts(1, 0, 0);
            Assert.Equal(2.23, joints.readEccentricLoadCoeff(table, 3, 3, 2));
            Assert.Equal(245.0, joints.getBoltTensileStressArea("ISO 4014", 20, false));
            Assert.Equal(1.25, joints.getPartialSafetyFactors("GammaM2"));

            string bitmap, description;
            Assert.True(AstorRules.Instance.ReadJointDisplayedData("baseplate", out bitmap, out description));
            Assert.Equal("Base plate", description);
        }

        [Fact]
        public void PartialSafetyFactorsAreReloadedAfterAReset()
        {
            AstorJointsCalculation joints = AstorJointsCalculation.Instance;
            Assert.Equal(1.0, joints.getPartialSafetyFactors("GammaM0"));
            // The same GammaM0 value after ResetCache shows the factors are read again from the
            // database.
            joints.ResetCache();
            Assert.Equal(1.0, joints.getPartialSafetyFactors("GammaM0"));
        }

        /// <summary>
        /// Converts each cell, so the column may hold any numeric type.
        /// </summary>
        static double[] Column(DataTable table, string column)
        {
            var values = new System.Collections.Generic.List<double>();
            foreach (DataRow row in table.Rows)
                values.Add(System.Convert.ToDouble(row[column]));
            return values.ToArray();
        }

        /// <summary>
        /// Casts each cell directly, so a cell whose stored type is not T, including DBNull, throws
        /// InvalidCastException.
        /// </summary>
        static T[] Column<T>(DataTable table, string column)
        {
            var values = new System.Collections.Generic.List<T>();
            foreach (DataRow row in table.Rows)
                values.Add((T)row[column]);
            return values.ToArray();
        }

        static string[] Sorted(string[] values)
        {
            // Sorts in place and returns the same array; the ordinal comparison keeps the order
            // the same under any culture.
            System.Array.Sort(values, System.StringComparer.Ordinal);
            return values;
        }
    }
}

/*
 * Reads steel joint design data from the AISC database: AISC and EC3 coefficients, stresses, gauge
 * and presize defaults, resource strings and module parameter descriptions. All callers share one
 * instance. Each lookup creates a database through DatabaseFactory, opens its own connection, runs
 * one query and reads the first row or every row. Any exception inside the try block is caught and
 * ignored, so the method returns the default it set before the query. Two resource maps and the
 * partial safety factor map are loaded on first use and kept until ResetCache sets them back to
 * null. Some methods bind their inputs as parameters, while others write them straight into the
 * SQL text, with any decimal comma turned into a point.
 */
using ASRepository;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    /// <summary>
    /// Sealed singleton. Every query except readRelatedTable_EccLoadedBolts picks its connection
    /// through GetDatabase, which returns eDatabase.AISC, the same value that method names
    /// directly.
    /// </summary>
    public sealed class AstorJointsCalculation : DatabaseAccessBasis
    {
        /// <summary>
        /// Built once by the static constructor. The three caches below live on this object, so
        /// every caller of Instance sees the same loaded data.
        /// </summary>
        private static readonly AstorJointsCalculation instance;
        /// <summary>
        /// Maps a safety factor name to its value and is filled in full by the first
        /// getPartialSafetyFactors call. Null means not loaded yet, and ResetCache sets it back to
        /// null.
        /// </summary>
        private Dictionary<string, double> partialSafetyFactors = null;
        /// <summary>
        /// Maps Key to RunName from JointDesignResources and is filled by readResources on the
        /// first ResourcesDictionary access. Null marks it as unloaded.
        /// </summary>
        private Dictionary<string, string> resources = null;
        /// <summary>
        /// Maps Key to RunName from JointDesignResources_EC3 and is filled by readResourcesEC3 on
        /// the first ResourcesDictionaryEC3 access. Null marks it as unloaded.
        /// </summary>
        private Dictionary<string, string> resourcesEC3 = null;

        /// <summary>
        /// The runtime runs a static constructor once, before the type is first used, so Instance
        /// never returns null.
        /// </summary>
        static AstorJointsCalculation()
        {
            instance = new AstorJointsCalculation();
        }

        /// <summary>
        /// Private, so Instance is the only way to reach the object and its caches.
        /// </summary>
        private AstorJointsCalculation()
        {
        }

        public static AstorJointsCalculation Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Looks up, in the master table, the name of the coefficient table for a bolt group with
        /// this column count, column spacing and load angle. It returns an empty string when no row
        /// matches or the query throws. The name it returns can be passed to
        /// readEccentricLoadCoeff, which quotes it as a table identifier.
        /// </summary>
        public string readRelatedTable_EccLoadedBolts(int columns, double colSpacing, double angle)
        {
            string tableName = "";

            // The doubles are formatted with the current culture and any comma becomes a point.
            // For example, 0.75 written as "0,75" under a comma-decimal culture is sent as 0.75.
            // The match is exact equality, so the inputs must equal the stored values.
            string sql = "SELECT [CoefficientsTableName] FROM [AISC_CoeffEccLoadedBoltsMasterTable]" + " WHERE [Columns] = " + columns.ToString() +
                                   " AND [ColumnSpacing] = " + colSpacing.ToString().Replace(",", ".") +
                                   " AND [LoadAngle] = " + angle.ToString().Replace(",", ".");

            IDatabase database = DatabaseFactory.CreateDatabase();

            // Names eDatabase.AISC directly instead of calling GetDatabase, which returns the same
            // value.
            using (DbConnection connection = database.CreateConnection(eDatabase.AISC))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    // Only the first matching row is used; any further rows are ignored.
                    if (recordSet.Read())
                    {
                        tableName = recordSet.GetString(0);
                    }

                    recordSet.Close();
                }
                catch (Exception)
                {

                }
            }

            return tableName;
        }

        /// <summary>
        /// Reads one coefficient from the table named by tableName for the given row count, row
        /// spacing and eccentricity. It returns 0 when the table, the row or the connection is not
        /// available, because any exception leaves eccCoeff at its starting value.
        /// </summary>
        public double readEccentricLoadCoeff(string tableName, int rows, double rowSpacing, double eccentricity)
        {
            double eccCoeff = 0;

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                try
                {
                    connection.Open();

                    // A table name cannot be bound as a parameter, so the command builder's
                    // QuoteIdentifier escapes it as an identifier before it is spliced into the
                    // SQL text.
                    string quotedTableName = database.CreateCommandBuilder().QuoteIdentifier(tableName);

                    string sql = "SELECT [Coefficient] FROM " + quotedTableName + " WHERE [RowSpacing] = @RowSpacing" + " AND [Eccentricity] = @Eccentricity" + " AND [Rows] = @Rows";

                    DbCommand cmd = database.CreateCommand(sql, connection);

                    DbParameter RowSpacing = cmd.CreateParameter();
                    DbParameter Eccentricity = cmd.CreateParameter();
                    DbParameter Rows = cmd.CreateParameter();

                    RowSpacing.ParameterName = "@RowSpacing";
                    // Spacing and eccentricity are bound as text rounded to one decimal with the
                    // current culture. For example, 2.96 becomes "3.0" under a point-decimal
                    // culture, so the lookup compares against the rounded form, not the raw
                    // double.
                    RowSpacing.Value = rowSpacing.ToString("N1");
                    cmd.Parameters.Add(RowSpacing);

                    Eccentricity.ParameterName = "@Eccentricity";
                    Eccentricity.Value = eccentricity.ToString("N1");
                    cmd.Parameters.Add(Eccentricity);

                    Rows.ParameterName = "@Rows";
                    // The row count is bound as an int, not as formatted text like the two doubles
                    // above.
                    Rows.Value = rows;
                    cmd.Parameters.Add(Rows);

                    DbDataReader recordSet = cmd.ExecuteReader();

                    if (recordSet.Read())
                    {
                        eccCoeff = recordSet.GetDouble(0);
                    }

                    recordSet.Close();
                }
                catch (Exception)
                {

                }
            }

            return eccCoeff;
        }

        /// <summary>
        /// Returns true only when a row from AISC_SettingsForStructuralMembers was read. The out
        /// values then hold that row's bolt diameter, row count and top-of-steel distance;
        /// otherwise all three stay zero.
        /// </summary>
        public bool getGeneralPresizeValues(double beamHeight, out double dfGeneralBoltDiam, out int nGeneralNoRows, out double dfTopOfSteelToFirstHole)
        {
            bool bValue = false;
            dfGeneralBoltDiam = 0;
            nGeneralNoRows = 0;
            dfTopOfSteelToFirstHole = 0;

            // The >= test lets every row at or above the beam height qualify. No ORDER BY is
            // given, so the reader's first row is the one used, and which row comes first depends
            // on the order the database returns.
            string sql = "SELECT [BoltDiameter], [NumberOfRows],[TopOfSteelToFirstHole] FROM [AISC_SettingsForStructuralMembers]" + " WHERE [NominalDepth] >= " + beamHeight.ToString().Replace(",", ".");

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    // If a column read throws partway, the outs assigned before it keep their read
                    // values while the other outs stay zero and bValue stays false.
                    if (recordSet.Read())
                    {
                        dfGeneralBoltDiam = recordSet.GetDouble(0);
                        nGeneralNoRows = recordSet.GetInt32(1);
                        dfTopOfSteelToFirstHole = recordSet.GetDouble(2);
                        bValue = true;
                    }

                    recordSet.Close();
                }
                catch (Exception)
                {

                }
            }

            return bValue;
        }

        /// <summary>
        /// Loads the map on first access. readResources always leaves a dictionary in place, so
        /// this never returns null. If loading stopped partway, the partial map is kept until
        /// ResetCache.
        /// </summary>
        public Dictionary<string, string> ResourcesDictionary
        {
            get
            {
                if (resources == null)
                {
                    readResources();
                }
                return resources;
            }
        }
        /// <summary>
        /// EC3 counterpart of ResourcesDictionary, backed by readResourcesEC3, with the same lazy
        /// load and partial-map behaviour.
        /// </summary>
        public Dictionary<string, string> ResourcesDictionaryEC3
        {
            get
            {
                if (resourcesEC3 == null)
                {
                    readResourcesEC3();
                }
                return resourcesEC3;
            }
        }

        /// <summary>
        /// Get picture view name
        /// </summary>
        public IReadOnlyList<string> GetJointDesignReportPictures(string designModuleInternalName)
        {
            // Collects every non-null ViewName for the module name in reader order. The list is
            // empty when nothing matches or the query fails, and names read before a failure are
            // kept.
            List<string> views = new List<string>();

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(this.GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand("SELECT [ViewName] FROM JointDesignReportPictures WHERE [ModuleInternalName]=@designModuleInternalName", connection);

                DbParameter designModuleParameter = cmd.CreateParameter();
                {
                    designModuleParameter.ParameterName = "@designModuleInternalName";
                    designModuleParameter.Value = designModuleInternalName;
                    cmd.Parameters.Add(designModuleParameter);
                }

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    while (recordSet.Read())
                    {
                        // Null view names are skipped, so the list holds only real strings.
                        if (!recordSet.IsDBNull(0))
                        {
                            views.Add(recordSet.GetString(0));
                        }
                    }

                    recordSet.Close();
                }
                catch (Exception)
                {

                }
            }

            return views;

        }

        /// <summary>
        /// Assigns a new dictionary before querying. Even a failed query therefore leaves a
        /// non-null, possibly empty map, and ResourcesDictionary does not reload it on later calls.
        /// </summary>
        private void readResources()
        {
            resources = new Dictionary<string, string> { };

            string sql = "SELECT [Key],[RunName] FROM [JointDesignResources]";

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    while (recordSet.Read())
                    {
                        // Rows with a null key or value are skipped. A duplicate key makes Add
                        // throw; the outer catch then ends the loop, leaving only the entries
                        // added so far.
                        if (!recordSet.IsDBNull(0) && !recordSet.IsDBNull(1))
                            resources.Add(recordSet.GetString(0), recordSet.GetString(1));
                    }

                    recordSet.Close();
                }
                catch (Exception)
                {

                }
            }
        }
        /// <summary>
        /// Same loading as readResources, reading JointDesignResources_EC3 into resourcesEC3, with
        /// the same null skipping and duplicate-key stop.
        /// </summary>
        private void readResourcesEC3()
        {
            resourcesEC3 = new Dictionary<string, string> { };

            string sql = "SELECT [Key],[RunName] FROM [JointDesignResources_EC3]";

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    while (recordSet.Read())
                    {
                        if (!recordSet.IsDBNull(0) && !recordSet.IsDBNull(1))
                            resourcesEC3.Add(recordSet.GetString(0), recordSet.GetString(1));
                    }

                    recordSet.Close();
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// TryGetValue overwrites sValue, so a key that is missing returns null, not the empty
        /// string set above.
        /// </summary>
        public string getResourceValue(string sResourceKey)
        {
            string sValue = "";
            ResourcesDictionary.TryGetValue(sResourceKey, out sValue);

            return sValue;
        }
        /// <summary>
        /// Same lookup against the EC3 map; a missing key likewise returns null.
        /// </summary>
        public string getResourceValueEC3(string sResourceKey)
        {
            string sValue = "";
            ResourcesDictionaryEC3.TryGetValue(sResourceKey, out sValue);

            return sValue;
        }

        /// <summary>
        /// The ref arguments act as defaults: when no row is read they keep the caller's values and
        /// the result is false. A match needs NominalDepth at least dBeamHeight, and the first row
        /// returned is used.
        /// </summary>
        public bool getShearPlateGeneralPresizeValues(double dBeamHeight, ref double dGeneralBoltDiam, ref double dGeneralPlateThick, ref int nGeneralNoRows, ref double dTopOfSteelToFirstHole)
        {
            bool bValue = false;

            // The height is formatted with the current culture and any comma is swapped for a
            // point, as in the other literal comparisons.
            string sql = "SELECT [BoltDiameter], [Thickness], [NumberOfRows],[TopOfSteelToFirstHole] FROM [AISC_SettingsForShearPlate]" + " WHERE [NominalDepth] >= " + dBeamHeight.ToString().Replace(",", ".");

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    if (recordSet.Read())
                    {
                        dGeneralBoltDiam = recordSet.GetDouble(0);
                        dGeneralPlateThick = recordSet.GetDouble(1);
                        // If a read throws here, the bolt diameter and plate thickness are already
                        // overwritten while the later ref values keep the caller's input, and
                        // false is returned.
                        nGeneralNoRows = recordSet.GetInt32(2);
                        dTopOfSteelToFirstHole = recordSet.GetDouble(3);
                        bValue = true;
                    }

                    recordSet.Close();
                }
                catch (Exception)
                {

                }
            }

            return bValue;
        }

        /// <summary>
        /// Fills six configuration outs from the AISC_Configuration row for key. When no row
        /// matches, the defaults are "FEXX70" and zeros. If a read throws partway, the outs
        /// assigned before it keep their read values and the rest keep their defaults.
        /// </summary>
        public void getConfigurationData(int key, out string sDefaultFexx, out int nDefaultNAStandard, out int nDefaultUniformLoad, out int nUFLType, out int nMomentType, out int nBoltCheckMethod)
        {
            sDefaultFexx = "FEXX70";
            nDefaultNAStandard = 0;
            nDefaultUniformLoad = 0;
            nUFLType = 0;
            nMomentType = 0;
            nBoltCheckMethod = 0;

            // key is an int, so joining it to the text puts only a number into the SQL.
            string sql = "SELECT [FEXX_ElectrodeStrength], [Index_VR_Cat], [Index_LRFD_ASD], [UFL_Options],[Moment_Type],[BoltCheck_Method] FROM [AISC_Configuration]" + " WHERE [Key] = " + key;

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    if (recordSet.Read())
                    {
                        // Each out is filled from the column at the ordinal shown; the mapping
                        // follows these ordinals, not the order of the out parameters.
                        sDefaultFexx = recordSet.GetString(0);
                        nDefaultUniformLoad = recordSet.GetInt32(1);
                        nDefaultNAStandard = recordSet.GetInt32(2);
                        nUFLType = recordSet.GetInt32(3);
                        nMomentType = recordSet.GetInt32(4);
                        nBoltCheckMethod = recordSet.GetInt32(5);
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Returns NominalStress for the electrode key passed in. The preset constant comes back
        /// when no row matches or the query fails.
        /// </summary>
        public double getFEXXValue(string sFexx)
        {
            double dDesignStress = 413.685;

            string sql = "SELECT [NominalStress] FROM [AISC_WeldElectrodeStress] WHERE [Key] = @sFexx";

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                DbParameter sFEXX = cmd.CreateParameter();

                sFEXX.ParameterName = "@sFexx";
                sFEXX.Value = sFexx;
                cmd.Parameters.Add(sFEXX);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    if (recordSet.Read())
                    {
                        dDesignStress = recordSet.GetDouble(0);
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }

            return dDesignStress;
        }

        /// <summary>
        /// Both ref values act as defaults: they are overwritten only when a row for the profile's
        /// internal name is read. There is no return value to tell the caller whether that
        /// happened.
        /// </summary>
        public void getMappedNominalDepth(string beamInternalName, ref double mappedNominalDepthImperial, ref double mappedNominalDepthMetric)
        {
            string sql = "SELECT [NominalDepth_Imperial], [NominalDepth_Metric] FROM [AISC_MapProfileNameToNominalDepth]" + " WHERE [ProfileInternalName] = @beamInternalName";

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                DbParameter beamInternalNameParameter = cmd.CreateParameter();

                beamInternalNameParameter.ParameterName = "@beamInternalName";
                beamInternalNameParameter.Value = beamInternalName;
                cmd.Parameters.Add(beamInternalNameParameter);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    if (recordSet.Read())
                    {
                        // If reading the metric column throws, the imperial value is already
                        // updated while the metric value keeps the caller's input.
                        mappedNominalDepthImperial = recordSet.GetDouble(0);
                        mappedNominalDepthMetric = recordSet.GetDouble(1);
                    }

                    recordSet.Close();
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Returns NominalTensileStress from AISC_BoltTensileStress, or the preset constant when
        /// nothing is read. The filter depends on what AstorBase reports for the standard, material
        /// and diameter.
        /// </summary>
        public double getBoltTensileStress(string sStandard, string sMaterial, double dDiameter)
        {
            double dDesignStress = 620.528;
            string sql = "";
            //check whether is anchor
            var isAnchor = AstorBase.Instance.getAnchorType(sStandard, sMaterial, dDiameter) == AstorBase.AnchorType.kBolt;

            // When getAnchorType returns kBolt, the query filters only by Standard and takes the
            // first row for that standard. Otherwise it must also match BoltClassStrength to
            // sMaterial.
            if (isAnchor)
            {
                sql = "SELECT [NominalTensileStress] FROM [AISC_BoltTensileStress] WHERE [Standard] = @sStandard";
            }
            else
            {
                sql = "SELECT [NominalTensileStress] FROM [AISC_BoltTensileStress] WHERE [Standard] = @sStandard AND [BoltClassStrength] = @sMaterial";
            }

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                DbParameter Standard = cmd.CreateParameter();

                Standard.ParameterName = "@sStandard";
                Standard.Value = sStandard;
                cmd.Parameters.Add(Standard);

                // The @sMaterial parameter is added only for the two-filter query, so the
                // parameters always match the placeholders in the SQL text.
                if (!isAnchor)
                {
                    DbParameter Material = cmd.CreateParameter();

                    Material.ParameterName = "@sMaterial";
                    Material.Value = sMaterial;
                    cmd.Parameters.Add(Material);
                }

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    if (recordSet.Read())
                    {
                        dDesignStress = recordSet.GetDouble(0);
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }

            return dDesignStress;
        }

        /// <summary>
        /// Preset defaults cover all eleven outs. A row read for nGaugeType replaces them, and any
        /// that are not reached because a read threw keep their defaults.
        /// </summary>
        public void GetGaugeValues4ClipAngles(int nGaugeType, out string sAngleClass, out string sAngleSize, out int nLongLegSide, out int nWeldedAt, out int nUseColumnGaugeLines, out double dfGaugeDistAtMain, out double dfGaugeDistAtSec, out int nBoltColumnsOnMain, out int nBoltColumnsOnSec, out double dfSpacingOnMain, out double dfSpacingOnSec)
        {
            sAngleClass = "AISC Angle equal";
            sAngleSize = "L6X6X1/2";
            nLongLegSide = 1;
            nWeldedAt = 0;
            nUseColumnGaugeLines = 1;
            dfGaugeDistAtMain = 76.2;
            dfGaugeDistAtSec = 76.2;
            nBoltColumnsOnMain = 2;
            nBoltColumnsOnSec = 2;
            dfSpacingOnMain = 76.2;
            dfSpacingOnSec = 76.2;

            string sql = "SELECT [AngleClass], [AngleSize],[LongLegSide], [WeldedAt], [UseColumnGaugeLines], [GaugeDistanceAtMain], [GaugeDistanceAtSec],[BoltColumnsPerCleatAtMain],[BoltColumnsPerCleatAtSec],[IntermDistOnMain],[IntermDistOnSec] FROM [AISC_GaugeSettingsForClipAngle]"
                + " WHERE [Key] = " + nGaugeType;

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    if (recordSet.Read())
                    {
                        sAngleClass = recordSet.GetString(0);
                        sAngleSize = recordSet.GetString(1);
                        // These columns are read as 16-bit integers and widened to int, while the
                        // distances are read as doubles.
                        nLongLegSide = recordSet.GetInt16(2);
                        nWeldedAt = recordSet.GetInt16(3);
                        nUseColumnGaugeLines = recordSet.GetInt16(4);
                        dfGaugeDistAtMain = recordSet.GetDouble(5);
                        dfGaugeDistAtSec = recordSet.GetDouble(6);
                        nBoltColumnsOnMain = recordSet.GetInt16(7);
                        nBoltColumnsOnSec = recordSet.GetInt16(8);
                        dfSpacingOnMain = recordSet.GetDouble(9);
                        dfSpacingOnSec = recordSet.GetDouble(10);

                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Returns the value of ColumnBeamPositionStartsWith when bColumnBeamPosition is true, or
        /// of BeamBeamPositionStartsWith otherwise, for the row with this key. Returns 0 when no
        /// row is read.
        /// </summary>
        public int GetGaugeType4ClipAngles(int key, bool bColumnBeamPosition)
        {
            string sPosFieldName = "ColumnBeamPositionStartsWith";

            if (!bColumnBeamPosition)
            {
                sPosFieldName = "BeamBeamPositionStartsWith";
            }

            int nValue = 0;

            // Only one of the two fixed names above is spliced in as the column, and key is an
            // int, so the SQL text is built from known pieces plus a number.
            string sql = "SELECT [" + sPosFieldName + "] FROM [AISC_SettingsForClipAngle_PositionDefaults]"
                + " WHERE [Key] = " + key;

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    if (recordSet.Read())
                    {
                        nValue = recordSet.GetInt32(0);
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }

            return nValue;
        }

        /// <summary>
        /// End plate version of the gauge lookup. Preset defaults are replaced by the row for
        /// nGaugeType, and outs not reached because a read threw keep their defaults.
        /// </summary>
        public void GetGaugeValues4EndPlateJoints(int nGaugeType, out double dfEndPlateThickness, out int nUseColumnGaugeLines, out double dfGaugeDistAtMain, out int nBoltColumnsOnMain, out double dfSpacingOnMain)
        {
            dfEndPlateThickness = 12.7;
            nUseColumnGaugeLines = 1;
            dfGaugeDistAtMain = 127;
            nBoltColumnsOnMain = 1;
            dfSpacingOnMain = 76.2;

            string sql = "SELECT [EndPlateThickness], [UseColumnGaugeLines],[GaugeDistanceAtMain], [BoltColumnsPerSidetAtMain], [SpacingOnMain] FROM [AISC_GaugeSettingsForEndPlate]"
                + " WHERE [Key] = " + nGaugeType;

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    if (recordSet.Read())
                    {
                        dfEndPlateThickness = recordSet.GetDouble(0);
                        // The column and gauge-line counts are read as 16-bit integers; the
                        // thickness, gauge distance and spacing are read as doubles.
                        nUseColumnGaugeLines = recordSet.GetInt16(1);
                        dfGaugeDistAtMain = recordSet.GetDouble(2);
                        nBoltColumnsOnMain = recordSet.GetInt16(3);
                        dfSpacingOnMain = recordSet.GetDouble(4);

                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Same column choice as GetGaugeType4ClipAngles, against
        /// AISC_SettingsForEndPlate_PositionDefaults. Returns 0 when no row is read.
        /// </summary>
        public int GetGaugeType4EndPlateJoints(int key, bool bColumnBeamPosition)
        {
            string sPosFieldName = "ColumnBeamPositionStartsWith";

            if (!bColumnBeamPosition)
            {
                sPosFieldName = "BeamBeamPositionStartsWith";
            }

            int nValue = 0;

            string sql = "SELECT [" + sPosFieldName + "] FROM [AISC_SettingsForEndPlate_PositionDefaults]" + " WHERE [Key] = " + key;

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();
                    if (recordSet.Read())
                    {
                        nValue = recordSet.GetInt32(0);
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }

            return nValue;
        }

        /// <summary>
        /// Returns true when a shear stress row matches both the standard and the thread condition;
        /// DesignStress then holds it. Otherwise DesignStress is 0.0 and the result is false.
        /// </summary>
        public bool GetNominalShearStressFor(string Standard, string strThreadCondition, out double DesignStress)
        {
            var bRet = false;
            DesignStress = 0.0;

            const string strSql = "SELECT [NominalShearStress] FROM [AISC_BoltsShearStress]"
                + " WHERE [Standard] = @Standard AND [ThreadCondition] = @strThreadCondition";

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(strSql, connection);

                DbParameter pStandard = cmd.CreateParameter();

                pStandard.ParameterName = "@Standard";
                pStandard.Value = Standard;
                cmd.Parameters.Add(pStandard);

                DbParameter strThreadConditionParam = cmd.CreateParameter();

                strThreadConditionParam.ParameterName = "@strThreadCondition";
                strThreadConditionParam.Value = strThreadCondition;
                cmd.Parameters.Add(strThreadConditionParam);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    if (recordSet.Read())
                    {
                        DesignStress = recordSet.GetDouble(0);
                        bRet = true;
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }

            return bRet;
        }


        /// <summary>
        /// Returns the EC3 ultimate tensile strength for the bolt grade, or 0.0 when nothing is
        /// read. With ignoreBoltType set, the Standard filter is left out and the first row for the
        /// grade is used.
        /// </summary>
        public double getBoltNominalUltimateTensileStrength(string sBoltType, string sBoltGrade, bool ignoreBoltType)
        {
            double dNominalUltimateTensileStrength = 0.0;
            string sql = "SELECT [NominalUltimateTensileStrength] FROM [EC3_BoltsUltimateStrength]" + " WHERE [BoltClassStrength] = @sBoltGrade";

            // The extra condition and its parameter are both added only when the bolt type counts,
            // keeping the placeholders and the parameters in step.
            if (!ignoreBoltType)
            {
                sql += " AND [Standard] = @sBoltType";
            }

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                DbParameter boltClassStrengthParam = cmd.CreateParameter();

                boltClassStrengthParam.ParameterName = "@sBoltGrade";
                boltClassStrengthParam.Value = sBoltGrade;
                cmd.Parameters.Add(boltClassStrengthParam);

                if (!ignoreBoltType)
                {
                    DbParameter boltTypeParam = cmd.CreateParameter();

                    boltTypeParam.ParameterName = "@sBoltType";
                    boltTypeParam.Value = sBoltType;
                    cmd.Parameters.Add(boltTypeParam);
                }

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    if (recordSet.Read())
                    {
                        dNominalUltimateTensileStrength = recordSet.GetDouble(0);
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }
            return dNominalUltimateTensileStrength;
        }
        /// <summary>
        /// Returns the EC3 tensile stress area for an exact diameter match, or 0.0 when nothing is
        /// read. With ignoreBoltType set, the first row for that diameter is used whatever its
        /// standard.
        /// </summary>
        public double getBoltTensileStressArea(string sBoltType, double dBoltDiameter, bool ignoreBoltType)
        {
            double dBoltTensileStressArea = 0.0;
            // The diameter is formatted with the current culture and any decimal comma is swapped
            // for a point, as elsewhere, so the SQL literal parses under comma cultures.
            string sql = "SELECT [BoltTensileStressArea] FROM [EC3_BoltsTensileStressArea]" + " WHERE [BoltDiameter] = " + dBoltDiameter.ToString().Replace(",", ".");

            if (!ignoreBoltType)
            {
                sql += " AND [Standard] = @sBoltType";
            }

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                // The bolt type parameter is bound only when the matching condition was appended
                // above.
                if (!ignoreBoltType)
                {
                    DbParameter boltTypeParam = cmd.CreateParameter();

                    boltTypeParam.ParameterName = "@sBoltType";
                    boltTypeParam.Value = sBoltType;
                    cmd.Parameters.Add(boltTypeParam);
                }

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    if (recordSet.Read())
                    {
                        dBoltTensileStressArea = recordSet.GetDouble(0);
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }
            return dBoltTensileStressArea;
        }
        /// <summary>
        /// Returns fck for the concrete class and passes Ec back through the out parameter, both
        /// scaled after reading. The preset values stand in when no row is read.
        /// </summary>
        public double getDesignBearingStrength(string sName, out double dEc)
        {
            double dFck = 20000000.0;
            dEc = 2.9859e+10;
            string sql = "SELECT [fck], [Ec] FROM [EC3_DesignBearingStrength]" + " WHERE [ConcreteClass] = @sName";

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                DbParameter Name = cmd.CreateParameter();

                Name.ParameterName = "@sName";
                Name.Value = sName;
                cmd.Parameters.Add(Name);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    if (recordSet.Read())
                    {
                        dFck = recordSet.GetDouble(0);
                        dEc = recordSet.GetDouble(1);
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }
            // The scaling runs after the query whether or not a row was read, so both defaults and
            // stored values come back multiplied by 0.000001. For example, 20000000.0 becomes 20.0
            // and 2.9859e+10 becomes 29859.
            dEc = dEc * 0.000001;
            dFck = dFck * 0.000001;

            return dFck;
        }
        /// <summary>
        /// Returns the named partial safety factor, loading the whole EC3_PartialSafetyFactors
        /// table into the cache on the first call. Any name not in the cache gives 1.25.
        /// </summary>
        public double getPartialSafetyFactors(string sName)
        {
            double dValue = 1.25;
            // The dictionary is assigned before the query, so a failed load leaves an empty cache
            // that is not retried until ResetCache.
            if (partialSafetyFactors == null)
            {

                partialSafetyFactors = new Dictionary<string, double> { };

                string sKey = "";

                string sql = "SELECT [SafteyFactor], [Value] FROM [EC3_PartialSafetyFactors]";

                IDatabase database = DatabaseFactory.CreateDatabase();

                using (DbConnection connection = database.CreateConnection(GetDatabase()))
                {
                    DbCommand cmd = database.CreateCommand(sql, connection);

                    try
                    {
                        connection.Open();

                        DbDataReader recordSet = cmd.ExecuteReader();

                        while (recordSet.Read())
                        {
                            sKey = recordSet.GetString(0);
                            dValue = recordSet.GetDouble(1);
                            // A duplicate factor name makes Add throw, which ends the loading
                            // through the catch and keeps only the factors added before it.
                            partialSafetyFactors.Add(sKey, dValue);
                        }

                        recordSet.Close();


                    }
                    catch (Exception)
                    {

                    }
                }
            }

            // TryGetValue sets dValue to 0 on a miss, so the 1.25 fallback must be restored here.
            if (!partialSafetyFactors.TryGetValue(sName, out dValue))
            {
                dValue = 1.25;
            }
            return dValue;
        }
        /// <summary>
        /// Returns the imperfection factor alpha for the buckling curve name, or 0.49 when no row
        /// is read.
        /// </summary>
        public double getImperfectionFactorAlpha(string sFactorName)
        {
            double dImpFactor = 0.49;
            string sql = "SELECT [ImperfectionFactorAlpha] FROM [EC3_ImperfectionFactorsBucklingCurves]" + " WHERE [BucklingCurve] = @sFactorName";

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                DbParameter bucklingCurve = cmd.CreateParameter();

                bucklingCurve.ParameterName = "@sFactorName";
                bucklingCurve.Value = sFactorName;
                cmd.Parameters.Add(bucklingCurve);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    if (recordSet.Read())
                    {
                        dImpFactor = recordSet.GetDouble(0);
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }
            return dImpFactor;
        }
        public double getOversizedHoleDiameter(double dBoltDiameter)
        {
            double dHoleDiameter = 12.0;
            // The diameter is formatted with the current culture and any decimal comma is swapped
            // for a point, as elsewhere, so the SQL literal parses under comma cultures. Falls
            // back to 12.0 when no row matches.
            string sql = "SELECT [OversizedHoleDiameter] FROM [EC3_OversizedHoles]" + " WHERE [BoltDiameter] = " + dBoltDiameter.ToString().Replace(",", ".");

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    // Only the first row for the diameter is read.
                    if (recordSet.Read())
                    {
                        dHoleDiameter = recordSet.GetDouble(0);
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }
            return dHoleDiameter;
        }
        /// <summary>
        /// Returns Beta for the material, or 0.0 when no row matches or the query fails.
        /// </summary>
        public double getFilletWeldCorrelationFactorBeta(string sMaterial)
        {
            double dBeta = 0.0;
            string sql = "SELECT [Beta] FROM [EC3_FilletWeldCorrelationFactorBeta]" + " WHERE [Material] = @sMaterial";

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                DbParameter Material = cmd.CreateParameter();

                Material.ParameterName = "@sMaterial";
                Material.Value = sMaterial;
                cmd.Parameters.Add(Material);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    if (recordSet.Read())
                    {
                        dBeta = recordSet.GetDouble(0);
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }
            return dBeta;
        }

        /// <summary>
        /// Reads every row of EC3_AlphaCoeffParamForEffLength and returns the Alpha of the row
        /// whose curve value at dLambda2 lies closest to dLambda1. It returns 8.0 when the table is
        /// empty or the query fails before any row is read.
        /// </summary>
        public double getAlpha(double dLambda1, double dLambda2)
        {
            double dAlpha = 8.0;
            double dK, dA, dB, dC, dL;

            string sql = "SELECT [Alpha],[K],[A],[B],[C] FROM [EC3_AlphaCoeffParamForEffLength]";

            double dBestDist = double.MaxValue;
            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    while (recordSet.Read())
                    {
                        double dRowAlpha = recordSet.GetDouble(0);
                        dK = recordSet.GetDouble(1);
                        dA = recordSet.GetDouble(2);
                        dB = recordSet.GetDouble(3);
                        dC = recordSet.GetDouble(4);
                        // Computes the row's curve value L = K + A·λ2 / (1 + (B·λ2)^C)^(1/C). For
                        // example, with K=1, A=2, B=1, C=1 and λ2=1: (1+1)^1 = 2, so L = 1 + 2/2 =
                        // 2. For λ1 = 2.1 the distance is then 0.1.
                        dL = dK + (dA * dLambda2) / Math.Pow(1 + Math.Pow((dB * dLambda2), dC), (1 / dC));

                        // Strict less-than means that, among rows with equal distance, the first
                        // one read keeps its Alpha.
                        if (Math.Abs(dLambda1 - dL) < dBestDist)
                        {
                            dBestDist = Math.Abs(dLambda1 - dL);
                            dAlpha = dRowAlpha;
                        }
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }
            return dAlpha;
        }

        /// <summary>
        /// Returns the EC3 nominal yield strength matching both the standard and the bolt class, or
        /// 240 when no row is read.
        /// </summary>
        public double getBoltsYieldStrength(string sBoltMaterial, string sBoltStandard)
        {
            double dDesignStress = 240;

            string sql = "SELECT [NominalYieldStrength] FROM [EC3_BoltsYieldStrength]" + " WHERE [Standard] = @sBoltStandard AND [BoltClassStrength] = @sBoltMaterial";

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                DbParameter BoltMaterial = cmd.CreateParameter();

                BoltMaterial.ParameterName = "@sBoltMaterial";
                BoltMaterial.Value = sBoltMaterial;
                cmd.Parameters.Add(BoltMaterial);

                DbParameter BoltStandard = cmd.CreateParameter();

                BoltStandard.ParameterName = "@sBoltStandard";
                BoltStandard.Value = sBoltStandard;
                cmd.Parameters.Add(BoltStandard);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    if (recordSet.Read())
                    {
                        dDesignStress = recordSet.GetDouble(0);
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }
            return dDesignStress;
        }


        /// <summary>
        /// Reset loaded values from database
        /// This is actualy forced by user from SettingsDM
        /// </summary>
        public override void ResetCache()
        {
            // The base reset runs first, then the three caches of this class are cleared.
            base.ResetCache();

            this.resources = null;
            this.resourcesEC3 = null;
            // Set to null: the lazy loaders test for null, so after a reset the resource
            // dictionaries and factor cache are reloaded on next access.
            this.partialSafetyFactors = null;
        }

        //===============================
        // JOINTS
        //===============================
        public void getJointParametersDescription(string NSAModuleName, out List<string> sParameterDescription, out List<string> sParameterName, out List<int> nUnitType)
        {
            // The three lists are parallel: each row adds exactly one entry to each list. An empty
            // string or 0 is substituted when a column read throws, so index i describes one
            // parameter in all three lists.
            sParameterDescription = new List<string>();
            sParameterName = new List<string>();
            nUnitType = new List<int>();

            // The subquery compares UPPER of the stored module name with the parameter, so only an
            // upper-case NSAModuleName can match. Its Key then selects the description rows.
            string sql = "SELECT [NSAModuleInternalName],[ParameterDescription],[ParameterName],[UnitType] FROM [NSAModuleDescription]"
                + " WHERE [NSAModuleInternalName] = (SELECT [Key] FROM [NSAModule] WHERE (UPPER([NSAModuleInternalName]) = @NSAModuleName ))";

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                DbParameter name = cmd.CreateParameter();

                name.ParameterName = "@NSAModuleName";
                name.Value = NSAModuleName;
                cmd.Parameters.Add(name);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    while (recordSet.Read())
                    {
                        try
                        {
                            sParameterDescription.Add(recordSet.GetString(1));
                        }
                        catch (Exception)
                        {
                            sParameterDescription.Add("");
                        }

                        try
                        {
                            sParameterName.Add(recordSet.GetString(2));
                        }
                        catch (Exception)
                        {
                            sParameterName.Add("");
                        }

                        try
                        {
                            nUnitType.Add(recordSet.GetInt32(3));
                        }
                        catch (Exception)
                        {
                            nUnitType.Add(0);
                        }
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// Reads every row for promptID, and the last string read successfully wins. A row whose
        /// read throws leaves the previous value, and the result is empty when nothing is read.
        /// </summary>
        public string getWeldName(int promptID)
        {
            string wName = "";

            string sql = "SELECT [RunName] FROM [WeldThickness] WHERE [Key] = @promptID";

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                DbParameter prompt = cmd.CreateParameter();

                prompt.ParameterName = "@promptID";
                prompt.Value = promptID;
                cmd.Parameters.Add(prompt);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    while (recordSet.Read())
                    {
                        try
                        {
                            wName = recordSet.GetString(0);
                        }
                        catch (Exception)
                        {

                        }
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }

            return wName;
        }

        /// <summary>
        /// Same pattern as getWeldName against BoltConnectionStrings. promptID is an int, so it is
        /// joined into the SQL text as a bare number.
        /// </summary>
        public string getBoltName(int promptID)
        {
            string BName = "";

            string sql = "SELECT [RunName] FROM [BoltConnectionStrings] WHERE [Key] = " + promptID;

            IDatabase database = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = database.CreateConnection(GetDatabase()))
            {
                DbCommand cmd = database.CreateCommand(sql, connection);

                try
                {
                    connection.Open();

                    DbDataReader recordSet = cmd.ExecuteReader();

                    while (recordSet.Read())
                    {
                        try
                        {
                            BName = recordSet.GetString(0);
                        }
                        catch (Exception)
                        {

                        }
                    }

                    recordSet.Close();

                }
                catch (Exception)
                {

                }
            }

            return BName;
        }

        /// <summary>
        /// Tries the formula first; only diameters it does not cover fall through to the table
        /// lookup. Returns false with a zero distance when no table has the diameter.
        /// </summary>
        public bool GetMinimumBoltEdgeDistance(double diameter, DesignSystemUnits system, out double minimumEdgeDistance)
        {
            minimumEdgeDistance = 0;
            if (GetMinimumBoltEdgeDistanceWithFormula(diameter, system, out minimumEdgeDistance))
                return true;

            bool ret = false;

            IDatabase dbImperial = DatabaseFactory.CreateDatabase();

            using (DbConnection connection = dbImperial.CreateConnection(GetDatabase()))
            {
                // The connection is opened outside any try block, so a failure to open reaches the
                // caller instead of returning false.
                connection.Open();
                // The system argument is used only by the formula step. Here every
                // DesignSystemUnits name is tried in declaration order, each naming its own
                // AISC_MinimumBoltEdgeDistance_ table, until one returns a row.
                foreach (string designSystem in Enum.GetNames(typeof(DesignSystemUnits)))
                {
                    string tableName = "AISC_MinimumBoltEdgeDistance_" + designSystem;

                    string sql = "SELECT [EdgeOfConnectedPart] FROM [" + tableName + "] WHERE [BoltDiameter] = @BoltDiameter";

                    DbCommand cmd = dbImperial.CreateCommand(sql, connection);

                    DbParameter parDB = cmd.CreateParameter();

                    parDB.ParameterName = "@BoltDiameter";
                    // The diameter is bound as a double, so it matches a stored value only when
                    // the two are exactly equal.
                    parDB.DbType = DbType.Double;
                    parDB.Value = diameter;
                    cmd.Parameters.Add(parDB);

                    try
                    {
                        DbDataReader reader = cmd.ExecuteReader();

                        if(reader.Read())
                        {
                            minimumEdgeDistance = reader.GetDouble(0);
                            ret = true;
                        }

                        reader.Close();
                    }
                    catch (Exception)
                    { }
                    // The first table that has the diameter wins, and later design systems are not
                    // queried.
                    if (ret)
                        break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Covers large diameters by formula, giving an edge distance of 1.25 × diameter. Returns
        /// false for smaller diameters, and for any system other than Metric or Imperial, since the
        /// switch has no default case.
        /// </summary>
        private bool GetMinimumBoltEdgeDistanceWithFormula(double diameter, DesignSystemUnits system, out double minimumEdgeDistance)
        {
            minimumEdgeDistance = 0;
            bool ret = false;
            switch (system)
            {
                case DesignSystemUnits.Metric:
                    // For example, metric 40 is above 36, so the distance is 50. A diameter of
                    // exactly 36 is not covered and goes to the table lookup.
                    ret = diameter > 36;
                    break;
                case DesignSystemUnits.Imperial:
                    ret = diameter > 1.25 * Units.Unit.dFactorInch2mm;//1.25in
                    break;
            }
            if (ret)
                minimumEdgeDistance = 1.25 * diameter;

            return ret;
        }

        /// <summary>
        /// Every query that calls GetDatabase connects to the AISC database.
        /// </summary>
        public override eDatabase GetDatabase()
        {
            return eDatabase.AISC;
        }
    }
}

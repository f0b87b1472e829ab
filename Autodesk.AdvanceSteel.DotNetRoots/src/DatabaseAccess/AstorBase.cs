/*
 * Serves as one shared object that reads steel-detailing reference data from a database: material
 * strengths, bolt, nut and anchor dimensions, online help topics, an authors table and many lookup
 * tables. Each query method asks the factory for a connector, opens its own connection, binds
 * named parameters and reads the result, and most of them swallow exceptions so that a failed
 * lookup hands back its default (0, an empty string or the caller's diameter). Results are kept in
 * instance fields: dictionaries for material values and bolt thicknesses, and DataTable fields
 * that are filled on first access. ResetCache empties these caches so the next access queries
 * again. getBoltThicknesses ties several queries together: it decides whether the set is a bolt or
 * an anchor, loads that set's component slots, sums the component heights by type and reads the
 * bolt head height.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Data;
using System.Data.Common;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
   public sealed partial class AstorBase : DatabaseAccessBasis
   {

      #region static members
      /// <summary>
      /// instance created as soon as the process of loading the library in memory
      /// </summary>
      static readonly AstorBase instance = new AstorBase();

      #endregion

      #region constructors
      /// <summary>
      /// The constructor is private, so Instance is the only way to reach an object. Nothing is set
      /// up here: every cache field starts as null and is created the first time it is used.
      /// </summary>
      AstorBase()
      {

      }
      #endregion

      #region public member
      /// <summary>
      /// Returns the same object on every call, so every caller shares its caches, and ResetCache
      /// affects every caller.
      /// </summary>
      public static AstorBase Instance
      {
         get
         {
            return instance;
         }
      }
      #endregion

      #region private member
      /// <summary>
      /// Each DataTable cache stays null until its property first reads it. After that the property
      /// hands out the same DataTable object until ResetCache nulls the field, for those fields
      /// ResetCache lists.
      /// </summary>
      DataTable Authors;
      DataTable Units;
      DataTable UnitsOfDistance;
      DataTable UnitsOfWeight;
      DataTable UnitsOfArea;
      DataTable UnitsOfDensity;
      DataTable UnitsOfAngle;
      DataTable UnitsOfVolume;
      DataTable UnitsOfForce;
      DataTable UnitsOfMoment;
      DataTable UnitsOfWeightPerDistance;
      DataTable UnitsOfAreaPerDistance;
      DataTable UnitsOfStress;
      DataTable UnitsOfSectionModulus;
      DataTable UnitsOfMomentOfInertia;

      DataTable SetBolts;
      DataTable SetOfBolts;
      DataTable BoltsDiameters;
      DataTable AnchorsName;
      DataTable ConnectorRelations;
      DataTable WeldTypes;
      DataTable CombiWeldTypes;
      DataTable WeldShapes;
      DataTable WeldDesign;
      DataTable AssemblyLocation;
      DataTable UnitsPrecision;

      /// <summary>
      /// Holds material values keyed by the key string passed to readMaterialEfforts. Only keys
      /// that had a row in the database are stored.
      /// </summary>
      Dictionary<string, MaterialData> Material;
      /// <summary>
      /// Maps a composite key (standard, material, set name and diameter joined with "###") to
      /// three thicknesses joined with '*'. getBoltThicknesses writes these strings and parses them
      /// back.
      /// </summary>
      Dictionary<string, string> BoltThicknesses;
      /// <summary>
      /// Rebuilt from scratch on each GetAllWeldTypes call, so it only holds the result of the
      /// latest call.
      /// </summary>
      Dictionary<Int32, string> AllWeldTypes;
      const double _eps = 0.00001;
      #endregion

      /// <summary>
      /// Returns the run name, Fu, Fy and E for a material key. It uses the Material cache first
      /// and only falls back to the authoring database on a miss. Unlike the other queries in this
      /// class, it connects to kAuthoringDatabase and not to GetDatabase().
      /// </summary>
      public void readMaterialEfforts(string key, out string materialRunName, out double Fy, out double Fu, out double E)
      {
         // Creates the cache lazily, so the first call and the calls after a reset both work
         // without any setup.
         if (Material == null) Material = new Dictionary<string, MaterialData>();

         // The outputs start empty and zero, so a key with no row, or a query that throws, returns
         // "" and 0 for every value.
         materialRunName = "";
         Fy = 0;
         Fu = 0;
         E = 0;

         MaterialData dataY = new MaterialData();
         if (!Material.TryGetValue(key, out dataY))
         {
            // The columns come back in the order RunName, Fu, Fy, E, which matches reader indexes
            // 0 to 3 below. This is not the order of the out parameters.
            string query = "SELECT [RunName],[Fu],[Fy],[E] FROM [Material] WHERE [Key] = @key";

            var databaseConnector = ASRepository.DatabaseFactory.CreateDatabase();
            // The using block disposes the connection even when the swallowed exception below cuts
            // the read short.
            using (DbConnection connection = databaseConnector.CreateConnection(ASRepository.eDatabase.kAuthoringDatabase))
            {
               DbCommand cmd = databaseConnector.CreateCommand(query, connection);

               DbParameter param = cmd.CreateParameter();
               param.ParameterName = "@key";
               param.Value = key;
               cmd.Parameters.Add(param);

               try
               {
                  connection.Open();

                  DbDataReader dataReader = cmd.ExecuteReader();
                  // Only the first matching row is used, because of the break. A NULL column
                  // leaves that field of dataY as it was, so the value returned for it is whatever
                  // dataY already held.
                  while (dataReader.Read())
                  {
                     if (!dataReader.IsDBNull(0))
                        dataY.runName = dataReader.GetString(0);
                     if (!dataReader.IsDBNull(1))
                        dataY.Fu = dataReader.GetDouble(1);
                     if (!dataReader.IsDBNull(2))
                        dataY.Fy = dataReader.GetDouble(2);
                     if (!dataReader.IsDBNull(3))
                        dataY.E = dataReader.GetDouble(3);
                     // The entry is cached only when a row was read. A key with no row, or a query
                     // that threw, is not cached, so every later call for that key queries the
                     // database again.
                     Material.Add(key, dataY);

                     materialRunName = dataY.runName;
                     Fy = dataY.Fy;
                     Fu = dataY.Fu;
                     E = dataY.E;
                     break;
                  }
                  dataReader.Close();
               }
               catch (Exception)
               { }
            }
            // Leaves after the database path whether or not a row was found. The lines below only
            // serve cache hits.
            return;
         }

         // Cache hit: the stored values are copied out without touching the database.
         materialRunName = dataY.runName;
         Fy = dataY.Fy;
         Fu = dataY.Fu;
         E = dataY.E;
      }


      /// <summary>
      /// Builds the online help address in three steps: the fixed base string, then the language
      /// code, then "?contextId=" and the value when the HelpButtons row has a non-empty ContextId.
      /// For example, language "fra" and ContextId "X" give the base followed by "fra?contextId=X".
      /// It returns false only when the query throws; strOnlineHelp then still holds the base plus
      /// the language code. A missing row returns true with no contextId appended.
      /// </summary>
      public bool getHelpTopic(string searchKey, out string strOnlineHelp)
      {
         string contextId = "";

         strOnlineHelp = "http://help.example/adv-steel-help-2020-";

         // The language code depends on the current culture, so the same key can produce different
         // addresses on different threads.
         string languageCode = getLanguageForOnlineHelp();
         strOnlineHelp += languageCode;

         string query = "SELECT ContextId FROM HelpButtons WHERE [Key] =@searchKey";

         var databaseConnector = ASRepository.DatabaseFactory.CreateDatabase();
         using (DbConnection connection = databaseConnector.CreateConnection(GetDatabase()))
         {
            DbCommand cmd = databaseConnector.CreateCommand(query, connection);

            DbParameter param = cmd.CreateParameter();
            param.ParameterName = "@searchKey";
            param.Value = searchKey;
            cmd.Parameters.Add(param);

            try
            {
               connection.Open();

               DbDataReader dataReader = cmd.ExecuteReader();
               // Only the first matching row is read. GetString throws on a NULL ContextId, and
               // that exception is caught below, so the method returns false.
               if (dataReader.HasRows)
               {
                  dataReader.Read();
                  contextId = dataReader.GetString(0);

                  if (!contextId.Equals("") && contextId != null)
                  {
                     strOnlineHelp += "?contextId=" + contextId;
                  }
               }
               dataReader.Close();
            }
            catch (Exception)
            {
               return false;
            }

         }

         return true;
      }

      /// <summary>
      /// Maps the current culture's LCID to a three-letter code. Every case in the first group and
      /// the default case all give "enu", so only the two ids mapped to "fra" and the one mapped to
      /// "deu" change the result. For example, 0x0c0c gives "fra", 0x0407 gives "deu", and any id
      /// not listed gives "enu".
      /// </summary>
      public string getLanguageForOnlineHelp()
      {
         string languageCode = "enu";

         // Reads CultureInfo.CurrentCulture, which belongs to the calling thread, so the result
         // follows that thread's culture.
         int cultureId = CultureInfo.CurrentCulture.LCID;
         switch (cultureId)
         {
            case 0x0009:
            case 0x0405:
            case 0x0406:
            case 0x0408:
            case 0x0409:
            case 0x040a:
            case 0x040b:
            case 0x0410:
            case 0x0415:
            case 0x0416:
            case 0x0419:
            case 0x0809:
               languageCode = "enu";
               break;
            case 0x040c:
            case 0x0c0c:
               languageCode = "fra";
               break;
            case 0x0407:
               languageCode = "deu";
               break;
            default:
               languageCode = "enu";
               break;
         }

         return languageCode;
      }


      /// <summary>
      /// Finds the next larger diameter in SetOfBolts for the same standard, set and material. For
      /// example, if the rows hold 12, 16 and 20 and dDiameter is 16, it returns 20 with the flag
      /// set to true. If dDiameter is 20, it returns 20 with the flag set to false.
      /// </summary>
      public double getNextAvailableBoltDiameter(string sStandard, string sSet, string sMaterial, double dDiameter, out bool bFoundNewDiameter)
      {
         bFoundNewDiameter = false;
         // The fallback is the caller's own diameter, so "nothing larger" and "query failed" both
         // hand the input back with bFoundNewDiameter left false.
         double retVal = dDiameter;
         // Ordered by diameter, so the value returned is the smallest qualifying diameter.
         string query = @"SELECT [Diameter] FROM [SetOfBolts] WHERE [Standard] = @sStandard
                                                                   AND [Set] = @sSet
                                                                   AND [Material] = @sMaterial 
                                                                   AND [Diameter] > @dDiameter
                                                                   ORDER BY [Diameter] ASC;";

         var databaseConnector = ASRepository.DatabaseFactory.CreateDatabase();

         using (DbConnection connection = databaseConnector.CreateConnection(GetDatabase()))
         {
            DbCommand cmd = databaseConnector.CreateCommand(query, connection);

            DbParameter param1 = cmd.CreateParameter();
            param1.ParameterName = "@sStandard";
            param1.Value = sStandard;
            cmd.Parameters.Add(param1);

            DbParameter param2 = cmd.CreateParameter();
            param2.ParameterName = "@sSet";
            param2.Value = sSet;
            cmd.Parameters.Add(param2);

            DbParameter param3 = cmd.CreateParameter();
            param3.ParameterName = "@sMaterial";
            param3.Value = sMaterial;
            cmd.Parameters.Add(param3);

            DbParameter param4 = cmd.CreateParameter();
            param4.ParameterName = "@dDiameter";
            param4.Value = dDiameter;
            cmd.Parameters.Add(param4);

            try
            {
               connection.Open();

               DbDataReader dataReader = cmd.ExecuteReader();
               // Only the first row is read. Because the rows are sorted ascending, that row is
               // the closest larger value.
               if (dataReader.Read())
               {
                  retVal = dataReader.GetDouble(0);
                  bFoundNewDiameter = true;
               }
               dataReader.Close();
            }
            catch (Exception )
            { }
         }
         return retVal;
      }

      /// <summary>
      /// Returns ScrewHeadOuterDiameter from the first SetBolts row that matches the standard, the
      /// material and the exact diameter value, or 0 when no row matches or the query throws.
      /// </summary>
      public double getBoltHeadWidth(string sStandard, string sMaterial, double dDiameter)
      {
         double retVal = 0;
         string query = "SELECT [ScrewHeadOuterDiameter] FROM [SetBolts] WHERE [Standard] = @sStandard AND [Material] = @sMaterial AND [Diameter] = @dDiameter";

         var databaseConnector = ASRepository.DatabaseFactory.CreateDatabase();

         using (DbConnection connection = databaseConnector.CreateConnection(GetDatabase()))
         {
            DbCommand cmd = databaseConnector.CreateCommand(query, connection);

            DbParameter param1 = cmd.CreateParameter();
            param1.ParameterName = "@sStandard";
            param1.Value = sStandard;
            cmd.Parameters.Add(param1);

            DbParameter param2 = cmd.CreateParameter();
            param2.ParameterName = "@sMaterial";
            param2.Value = sMaterial;
            cmd.Parameters.Add(param2);

            DbParameter param3 = cmd.CreateParameter();
            param3.ParameterName = "@dDiameter";
            param3.Value = dDiameter;
            cmd.Parameters.Add(param3);

            try
            {
               connection.Open();

               DbDataReader dataReader = cmd.ExecuteReader();
               if (dataReader.Read())
               {
                  retVal = dataReader.GetDouble(0);
               }
               dataReader.Close();
            }
            catch (Exception)
            { }


         }

         return retVal;
      }

      /// <summary>
      /// Picks one component slot of the bolt set and looks up its OutsideDiameter in SetNutsBolts.
      /// getBoltParams supplies four slots, and the valid slot with the smallest nonzero position
      /// wins. For example, positions {3, 1, 0, 2} with all other fields filled select slot 1.
      /// </summary>
      public double getNutHeadWidth(string sStandard, string sMaterial, double dDiameter)
      {
         double retVal = 0;

         int[] nPoz; double[] dDiam; string[] sDin; string[] sMat;

         getBoltParams(sStandard, sMaterial, dDiameter, out nPoz, out dDiam, out sDin, out sMat);
         // Slot 0 is the fallback used when no slot qualifies in the loop below, including the
         // case where getBoltParams read no row and slot 0 holds null strings and a zero diameter.
         string useMaterial = sMat[0];
         string useDin = sDin[0];
         double useDiam = dDiam[0];
         // Starting at 100 means a slot only qualifies when its position is below 100.
         Int32 poz = 100;

         for (Int32 index = 0; index < 4; index++)
         {
            // A slot qualifies when its position is nonzero and strictly smaller than the best so
            // far, both its strings are non-null and its diameter is nonzero. Because the
            // comparison is strict, a tie keeps the earlier slot.
            if (nPoz[index] != 0 && nPoz[index] < poz &&
                 sDin[index] != null && sMat[index] != null && dDiam[index] != 0)
            {
               useDin = sDin[index];
               useMaterial = sMat[index];
               useDiam = dDiam[index];
               poz = nPoz[index];
            }
         }

         string query = @"SELECT [OutsideDiameter] FROM [SetNutsBolts] WHERE [Standard] = @sSearchedDin 
                                                                            AND [Material] = @sSearchedMaterial 
                                                                            AND [Diameter] = @dSearchedDiam";
         var databaseConnector = ASRepository.DatabaseFactory.CreateDatabase();

         using (DbConnection connection = databaseConnector.CreateConnection(GetDatabase()))
         {
            DbCommand cmd = databaseConnector.CreateCommand(query, connection);

            DbParameter param1 = cmd.CreateParameter();
            param1.ParameterName = "@sSearchedDin";
            param1.Value = useDin;
            cmd.Parameters.Add(param1);

            DbParameter param2 = cmd.CreateParameter();
            param2.ParameterName = "@sSearchedMaterial";
            param2.Value = useMaterial;
            cmd.Parameters.Add(param2);

            DbParameter param3 = cmd.CreateParameter();
            param3.ParameterName = "@dSearchedDiam";
            param3.Value = useDiam;
            cmd.Parameters.Add(param3);

            try
            {
               connection.Open();
               DbDataReader dataReader = cmd.ExecuteReader();
               if (dataReader.Read())
               {
                  retVal = dataReader.GetDouble(0);
               }
               dataReader.Close();
            }
            catch (System.Exception)
            { }
         }

         // Returns 0 when SetNutsBolts has no row for the chosen slot or the query throws.
         return retVal;
      }

      /// <summary>
      /// Fills four component slots from the SetOfBolts row that matches the standard, the material
      /// and the diameter. Slot i comes from columns 4*i to 4*i+3, in the order DIN, diameter,
      /// material, position. The arrays always have length 4. With no row, they keep their defaults
      /// of null and 0.
      /// </summary>
      void getBoltParams(string sStandard, string sMaterial, double dDiameter, out int[] nPoz, out double[] dDiam, out string[] sDin, out string[] sMat)
      {
         nPoz = new int[4];
         dDiam = new double[4];
         sDin = new string[4];
         sMat = new string[4];

         string query = @"SELECT [DIN1],[Diameter1 (mm)],[Material1],[Position1], 
                                    [DIN2],[Diameter2 (mm)],[Material2],[Position2],
                                    [DIN3],[Diameter3 (mm)],[Material3],[Position3],
                                    [DIN4],[Diameter4 (mm)],[Material4],[Position4]
                            FROM [SetOfBolts] WHERE [Standard] = @sStandard 
                                                AND [Material] = @sMaterial 
                                                AND [Diameter] = @dDiameter";

         var databaseConnector = ASRepository.DatabaseFactory.CreateDatabase();

         using (DbConnection connection = databaseConnector.CreateConnection(GetDatabase()))
         {
            DbCommand cmd = databaseConnector.CreateCommand(query, connection);

            DbParameter param1 = cmd.CreateParameter();
            param1.ParameterName = "@sStandard";
            param1.Value = sStandard;
            cmd.Parameters.Add(param1);

            DbParameter param2 = cmd.CreateParameter();
            param2.ParameterName = "@sMaterial";
            param2.Value = sMaterial;
            cmd.Parameters.Add(param2);

            DbParameter param3 = cmd.CreateParameter();
            param3.ParameterName = "@dDiameter";
            param3.Value = dDiameter;
            cmd.Parameters.Add(param3);

            try
            {
               connection.Open();
               DbDataReader dataReader = cmd.ExecuteReader();
               // If several rows match, each row overwrites the slots, so the last row read wins.
               // A NULL cell makes its Get call throw, and the outer catch then ends the read,
               // leaving the slots filled so far and the rest at their defaults.
               while (dataReader.Read())
               {
                  sDin[0] = dataReader.GetString(0);
                  dDiam[0] = dataReader.GetDouble(1);
                  sMat[0] = dataReader.GetString(2);
                  nPoz[0] = dataReader.GetInt32(3);
                  sDin[1] = dataReader.GetString(4);
                  dDiam[1] = dataReader.GetDouble(5);
                  sMat[1] = dataReader.GetString(6);
                  nPoz[1] = dataReader.GetInt32(7);
                  sDin[2] = dataReader.GetString(8);
                  dDiam[2] = dataReader.GetDouble(9);
                  sMat[2] = dataReader.GetString(10);
                  nPoz[2] = dataReader.GetInt32(11);
                  sDin[3] = dataReader.GetString(12);
                  dDiam[3] = dataReader.GetDouble(13);
                  sMat[3] = dataReader.GetString(14);
                  nPoz[3] = dataReader.GetInt32(15);
               }
               dataReader.Close();
            }
            catch (System.Exception)
            { }
         }
      }

      /// <summary>
      /// Works like getBoltParams but reads six slots from AnchorsName and also filters on SetName
      /// = sAssembly. Each cell is read in its own try, so a NULL or mistyped cell leaves only that
      /// value at its default, and reading goes on with the next cell.
      /// </summary>
      void getAnchorParams(string sStandard, string sMaterial, string sAssembly, double dDiameter, out int[] nPoz, out double[] dDiam, out string[] sDin, out string[] sMat)
      {
         nPoz = new int[6];
         dDiam = new double[6];
         sDin = new string[6];
         sMat = new string[6];

         string query = @"SELECT [DIN1],[Diameter1],[Material1],[Position1],
                                    [DIN2],[Diameter2],[Material2],[Position2],
                                    [DIN3],[Diameter3],[Material3],[Position3],
                                    [DIN4],[Diameter4],[Material4],[Position4],
                                    [DIN5],[Diameter5],[Material5],[Position5],
                                    [DIN6],[Diameter6],[Material6],[Position6]
                                    FROM [AnchorsName] 
                                    WHERE [Standard] =@sStandard AND 
                                    [MaterialKey] = @sMaterial AND 
                                    [SetName] = @sAssembly AND 
                                    [Diameter] = @dDiameter";

         var databaseConnector = ASRepository.DatabaseFactory.CreateDatabase();

         using (DbConnection connection = databaseConnector.CreateConnection(GetDatabase()))
         {
            DbCommand cmd = databaseConnector.CreateCommand(query, connection);

            DbParameter param1 = cmd.CreateParameter();
            param1.ParameterName = "@sStandard";
            param1.Value = sStandard;
            cmd.Parameters.Add(param1);

            DbParameter param2 = cmd.CreateParameter();
            param2.ParameterName = "@sMaterial";
            param2.Value = sMaterial;
            cmd.Parameters.Add(param2);

            DbParameter param3 = cmd.CreateParameter();
            param3.ParameterName = "@sAssembly";
            param3.Value = sAssembly;
            cmd.Parameters.Add(param3);

            DbParameter param4 = cmd.CreateParameter();
            param4.ParameterName = "@dDiameter";
            param4.Value = dDiameter;
            cmd.Parameters.Add(param4);

            try
            {
               connection.Open();
               DbDataReader dataReader = cmd.ExecuteReader();
               while (dataReader.Read())
               {
                  // The column index advances inside each Get call's argument, so it moves on even
                  // when that call throws. For example, slot 2 always reads columns 8 to 11.
                  Int32 dataReaderPoz = 0;
                  for (Int32 index = 0; index < nPoz.Length; index++)
                  {
                     try
                     {
                        sDin[index] = dataReader.GetString(dataReaderPoz++);
                     }
                     catch (Exception) { }
                     try
                     {
                        dDiam[index] = dataReader.GetDouble(dataReaderPoz++);
                     }
                     catch (Exception) { }
                     try
                     {
                        sMat[index] = dataReader.GetString(dataReaderPoz++);
                     }
                     catch (Exception) { }
                     try
                     {
                        nPoz[index] = dataReader.GetInt32(dataReaderPoz++);
                     }
                     catch (Exception) { }
                  }
               }
               dataReader.Close();
            }
            catch (System.Exception)
            { }
         }

      }
      /// <summary>
      /// Returns kAnchor when AnchorsName has at least one row for the standard, MaterialKey and
      /// diameter, and kBolt otherwise, including when the query throws. SetName is not part of
      /// this filter.
      /// </summary>
      public AnchorType getAnchorType(string sStandard, string sMaterial, double dDiameter)
      {
         AnchorType retVal = AnchorType.kBolt;
         string query = "SELECT * FROM [AnchorsName] WHERE [Standard] = @sStandard AND [MaterialKey] = @sMaterial AND [Diameter] = @dDiameter";

         var databaseConnector = ASRepository.DatabaseFactory.CreateDatabase();

         using (DbConnection connection = databaseConnector.CreateConnection(GetDatabase()))
         {
            DbCommand cmd = databaseConnector.CreateCommand(query, connection);

            DbParameter param1 = cmd.CreateParameter();
            param1.ParameterName = "@sStandard";
            param1.Value = sStandard;
            cmd.Parameters.Add(param1);

            DbParameter param2 = cmd.CreateParameter();
            param2.ParameterName = "@sMaterial";
            param2.Value = sMaterial;
            cmd.Parameters.Add(param2);

            DbParameter param3 = cmd.CreateParameter();
            param3.ParameterName = "@dDiameter";
            param3.Value = dDiameter;
            cmd.Parameters.Add(param3);

            try
            {
               connection.Open();

               DbDataReader dataReader = cmd.ExecuteReader();
               // The first row is enough to decide, so the loop breaks at once.
               while (dataReader.Read())
               {
                  retVal = AnchorType.kAnchor;
                  break;
               }
               dataReader.Close();
            }
            catch (System.Exception)
            { }
         }

         return retVal;
      }


      /// <summary>
      /// Returns the summed washer and nut heights and the bolt head height, cached per standard,
      /// material, set name and diameter. sAssembly is only used for anchors but is part of the cache
      /// key, so two assemblies with the same other inputs are cached separately.
      /// </summary>
      public void getBoltThicknesses(string sStandard, string sMaterial, string sAssembly, double dDiameter,
          out double dWaserThicknes, out double dNutThickness, out double dBoltHeadThickness)
      {
         // Creates the cache lazily, in the same way as the Material cache.
         if (BoltThicknesses == null) BoltThicknesses = new Dictionary<string, string>();
         // All three outputs start at 0, so a query that finds nothing or throws simply adds
         // nothing to them.
         dWaserThicknes = 0;
         dNutThickness = 0;
         dBoltHeadThickness = 0;
         // The diameter is formatted with the current culture. Example: "S", "M", "A" and 16 give
         // "S###M###A###16".
         string cacheKey = sStandard + "###" + sMaterial + "###" + sAssembly + "###" + dDiameter.ToString();
         string foundData;

         // Cache miss: every query below runs, and the sums are stored under cacheKey before
         // returning.
         if (!BoltThicknesses.TryGetValue(cacheKey, out foundData))
         {

            string query;

            var databaseConnector = ASRepository.DatabaseFactory.CreateDatabase();
            int[] poz;
            double[] diam;
            string[] din, mat;

            // Chooses where the component slots come from. The arrays have four slots for a bolt
            // set and six for an anchor set, and the loops below use poz.Length so that both sizes
            // work.
            if (getAnchorType(sStandard, sMaterial, dDiameter) == AnchorType.kBolt)
            {
               getBoltParams(sStandard, sMaterial, dDiameter, out poz, out diam, out din, out mat);
            }
            else
            {
               getAnchorParams(sStandard, sMaterial, sAssembly, dDiameter, out poz, out diam, out din, out mat);
            }

            Int32 poz1 = 100;
            for (Int32 sollidIndex = 0; sollidIndex < poz.Length; sollidIndex++)
            {
               if (poz[sollidIndex] != 0 && poz[sollidIndex] < poz1 &&
                    din[sollidIndex] != null && mat[sollidIndex] != null && diam[sollidIndex] != 0)
               {
                  poz1 = poz[sollidIndex];
               }
            }


            // Every valid slot adds to the sums, whatever its position. Each slot opens its own
            // connection for its SetNutsBolts lookup.
            for (Int32 index = 0; index < poz.Length; index++)
            {
               if (poz[index] != 0 &&
                    din[index] != null && mat[index] != null && diam[index] != 0)
               {
                  // Only the first matching row counts. Type 1 adds its Height to the nut
                  // thickness, Type 2 adds it to the washer thickness, and any other type is
                  // ignored. For example, a nut of 13 and two washers of 3 give a nut thickness of
                  // 13 and a washer thickness of 6.
                  query = @"SELECT [Height],[Type] FROM [SetNutsBolts] WHERE [Standard] = @sDin AND [Material] = @sMat AND [Diameter] = @dDiam";
                  using (DbConnection connection = databaseConnector.CreateConnection(GetDatabase()))
                  {
                     DbCommand cmd = databaseConnector.CreateCommand(query, connection);

                     DbParameter param1 = cmd.CreateParameter();
                     param1.ParameterName = "@sDin";
                     param1.Value = din[index];
                     cmd.Parameters.Add(param1);

                     DbParameter param2 = cmd.CreateParameter();
                     param2.ParameterName = "@sMat";
                     param2.Value = mat[index];
                     cmd.Parameters.Add(param2);

                     DbParameter param3 = cmd.CreateParameter();
                     param3.ParameterName = "@dDiam";
                     param3.Value = diam[index];
                     cmd.Parameters.Add(param3);

                     try
                     {
                        connection.Open();

                        DbDataReader dataReader = cmd.ExecuteReader();
                        if (dataReader.Read())
                        {
                           double dVal = dataReader.GetDouble(0);
                           int setType = dataReader.GetInt32(1);
                           if (setType == 1)
                              dNutThickness += dVal;
                           else if (setType == 2)
                              dWaserThicknes += dVal;
                        }
                        dataReader.Close();
                     }
                     catch (System.Exception)
                     { }
                  }
               }
            }


            // The head height uses the caller's own standard, material and diameter, not a slot's
            // values, and stays 0 when SetBolts has no such row.
            query = @"SELECT [HeadHeight] FROM [SetBolts] WHERE [Standard] = @sStandard AND [Material] = @sMaterial AND [Diameter] = @dDiameter";

            using (DbConnection connection = databaseConnector.CreateConnection(GetDatabase()))
            {
               DbCommand cmd = databaseConnector.CreateCommand(query, connection);

               DbParameter param1 = cmd.CreateParameter();
               param1.ParameterName = "@sStandard";
               param1.Value = sStandard;
               cmd.Parameters.Add(param1);

               DbParameter param2 = cmd.CreateParameter();
               param2.ParameterName = "@sMaterial";
               param2.Value = sMaterial;
               cmd.Parameters.Add(param2);

               DbParameter param3 = cmd.CreateParameter();
               param3.ParameterName = "@dDiameter";
               param3.Value = dDiameter;
               cmd.Parameters.Add(param3);

               try
               {
                  connection.Open();

                  DbDataReader dataReader = cmd.ExecuteReader();
                  if (dataReader.Read())
                  {
                     dBoltHeadThickness = dataReader.GetDouble(0);
                  }
                  dataReader.Close();
               }
               catch (System.Exception)
               { }
            }

            // The values are formatted with the current culture, and the cache hit path parses
            // them with that same culture. For example, 6, 13 and 10 give "6*13*10". The result is
            // stored even when queries failed, so zeros stay cached for this key until ResetCache.
            foundData = dWaserThicknes.ToString() + "*" + dNutThickness.ToString() + "*" + dBoltHeadThickness.ToString();
            BoltThicknesses.Add(cacheKey, foundData);
            return;
         }

         // Cache hit: a string that does not split into exactly three parts leaves all outputs at
         // 0. A part that fails TryParse sets only its own output to 0.
         string[] opt = foundData.Split('*');
         if (opt.Length == 3)
         {
            double.TryParse(opt[0], out dWaserThicknes);
            double.TryParse(opt[1], out dNutThickness);
            double.TryParse(opt[2], out dBoltHeadThickness);
         }
      }

      /// <summary>
      /// Reads the Authors table once and returns the same DataTable until ResetCache nulls the
      /// field.
      /// </summary>
      public DataTable getAuthorsTable()
      {
         if (Authors == null) Authors = ReadTable("Authors", "SELECT* FROM [Authors]");
         return Authors;
      }


      /// <summary>
      /// Inserts one Authors row from the two values. Every exception, including a failure to open
      /// the connection, is swallowed. The cached Authors table is not refreshed, so
      /// getAuthorsTable keeps returning the earlier table until ResetCache runs.
      /// </summary>
      public void writeToAuthorsTable(string ownerKey, string ownerName)
      {
         try
         {
            var databaseConnector = ASRepository.DatabaseFactory.CreateDatabase();
            using (DbConnection connection = databaseConnector.CreateConnection(GetDatabase()))
            {
               connection.Open();
               string query = "INSERT INTO [Authors] ([CompanyText],[CompanyName]) VALUES (@companyText, @companyName)";

               DbCommand cmd = databaseConnector.CreateCommand(query, connection);

               DbParameter param = cmd.CreateParameter();
               DbParameter param2 = cmd.CreateParameter();


               param.ParameterName = "@companyText";
               param.Value = ownerKey;
               cmd.Parameters.Add(param);

               param2.ParameterName = "@companyName";
               param2.Value = ownerName;
               cmd.Parameters.Add(param2);

               cmd.ExecuteNonQuery();
            }
         }
         catch (Exception)
         { }
      }


      /// <summary>
      /// Deletes every Authors row whose CompanyText equals ownerKey. This method has no catch, so
      /// open and execute errors reach the caller. Like the insert, it leaves the cached Authors
      /// table as it was.
      /// </summary>
      public void deleteFromAuthorsTable(string ownerKey)
      {
         var databaseConnector = ASRepository.DatabaseFactory.CreateDatabase();
         using (DbConnection connection = databaseConnector.CreateConnection(GetDatabase()))
         {
            connection.Open();
            string query = "DELETE FROM [Authors] WHERE [CompanyText] = @companyText";
            DbCommand cmd = databaseConnector.CreateCommand(query, connection);

            DbParameter param = cmd.CreateParameter();

            param.ParameterName = "@companyText";
            param.Value = ownerKey;
            cmd.Parameters.Add(param);

            cmd.ExecuteNonQuery();
            connection.Close();
         }
      }
      #region get tables

      /// <summary>
      /// The unit-table properties below all follow one pattern: the first access reads the named
      /// table, and later accesses return the same DataTable until the field is nulled.
      /// </summary>
      public DataTable UnitsTable
      {
         get
         {
            if (Units == null)
               Units = ReadTable("Units");
            return Units;
         }
      }


      public DataTable UnitsOfDistanceTable
      {
         get
         {
            if (UnitsOfDistance == null)
               UnitsOfDistance = ReadTable("UnitsOfDistance");
            return UnitsOfDistance;
         }
      }

      public DataTable UnitsOfWeightTable
      {
         get
         {
            if (UnitsOfWeight == null)
               UnitsOfWeight = ReadTable("UnitsOfWeight");
            return UnitsOfWeight;
         }
      }

      public DataTable UnitsOfAreaTable
      {
         get
         {
            if (UnitsOfArea == null)
               UnitsOfArea = ReadTable("UnitsOfArea");
            return UnitsOfArea;
         }
      }

      /// <summary>
      /// ResetCache does not null UnitsPrecision, so once read, this table is kept for the life of
      /// the process.
      /// </summary>
      public DataTable UnitsPrecisionTable
      {
         get
         {
            if (UnitsPrecision == null)
               UnitsPrecision = ReadTable("UnitsPrecision");
            return UnitsPrecision;
         }
      }



      public DataTable UnitsOfDensityTable
      {
         get
         {
            if (UnitsOfDensity == null)
               UnitsOfDensity = ReadTable("UnitsOfDensity");
            return UnitsOfDensity;
         }
      }

      public DataTable UnitsOfAngleTable
      {
         get
         {
            if (UnitsOfAngle == null)
               UnitsOfAngle = ReadTable("UnitsOfAngle");
            return UnitsOfAngle;
         }
      }

      public DataTable UnitsOfVolumeTable
      {
         get
         {
            if (UnitsOfVolume == null)
               UnitsOfVolume = ReadTable("UnitsOfVolume");
            return UnitsOfVolume;
         }
      }

      public DataTable UnitsOfForceTable
      {
         get
         {
            if (UnitsOfForce == null)
               UnitsOfForce = ReadTable("UnitsOfForce");
            return UnitsOfForce;
         }
      }

      public DataTable UnitsOfMomentTable
      {
         get
         {
            if (UnitsOfMoment == null)
               UnitsOfMoment = ReadTable("UnitsOfMoment");
            return UnitsOfMoment;
         }
      }

      public DataTable UnitsOfWeightPerDistanceTable
      {
         get
         {
            if (UnitsOfWeightPerDistance == null)
               UnitsOfWeightPerDistance = ReadTable("UnitsOfWeightPerDistance");
            return UnitsOfWeightPerDistance;
         }
      }

      public DataTable UnitsOfAreaPerDistanceTable
      {
         get
         {
            if (UnitsOfAreaPerDistance == null)
               UnitsOfAreaPerDistance = ReadTable("UnitsOfAreaPerDistance");
            return UnitsOfAreaPerDistance;
         }
      }

      public DataTable UnitsOfStressTable
      {
         get
         {
            if (UnitsOfStress == null)
               UnitsOfStress = ReadTable("UnitsOfStress");
            return UnitsOfStress;
         }
      }

      public DataTable UnitsOfSectionModulusTable
      {
         get
         {
            if (UnitsOfSectionModulus == null)
               UnitsOfSectionModulus = ReadTable("UnitsOfSectionModulus");
            return UnitsOfSectionModulus;
         }
      }

      public DataTable UnitsOfMomentOfInertiaTable
      {
         get
         {
            if (UnitsOfMomentOfInertia == null)
               UnitsOfMomentOfInertia = ReadTable("UnitsOfMomentOfInertia");
            return UnitsOfMomentOfInertia;
         }
      }

      /// <summary>
      /// The bolt, anchor, connector and weld properties below fill their field through Instance.
      /// Instance is this same object, so the result is cached in the field of the one shared
      /// object.
      /// </summary>
      public DataTable SetBoltsTable
      {
         get
         {
            if (SetBolts == null)
               SetBolts = Instance.GetSetBoltsTable();
            return SetBolts;
         }
      }

      public DataTable SetOfBoltsTable
      {
         get
         {
            if (SetOfBolts == null)
               SetOfBolts = Instance.GetSetOfBoltsTable();
            return SetOfBolts;
         }
      }

      public DataTable BoltsDiametersTable
      {
         get
         {
            if (BoltsDiameters == null)
               BoltsDiameters = Instance.GetDiametersTable();
            return BoltsDiameters;
         }
      }

      public DataTable AnchorsNameTable
      {
         get
         {
            if (AnchorsName == null)
               AnchorsName = Instance.GetAnchorsNameTable();
            return AnchorsName;
         }
      }

      public DataTable ConnectorRelationsTable
      {
         get
         {
            if (ConnectorRelations == null)
               ConnectorRelations = Instance.GetConnectorRelationsTable();
            return ConnectorRelations;
         }
      }

      /// <summary>
      /// ResetCache does not null WeldTypes, CombiWeldTypes, WeldShapes, WeldDesign or
      /// AssemblyLocation, so those properties keep their first table.
      /// </summary>
      public DataTable WeldTypesTable
      {
         get
         {
            if (WeldTypes == null)
               WeldTypes = Instance.GetWeldTypesTable();
            return WeldTypes;
         }
      }

      public DataTable CombiWeldTypesTable
      {
         get
         {
            if (CombiWeldTypes == null)
               CombiWeldTypes = Instance.GetCombiWeldTypesTable();
            return CombiWeldTypes;
         }
      }

      /// <summary>
      /// Builds a new map on every call from the weld type table and then the combination weld type
      /// table. The first column is cast to Int32 as the key, and the second column is read as a
      /// string. It calls the table readers directly, not the cached properties.
      /// </summary>
      public Dictionary<Int32, string> GetAllWeldTypes()
      {
         AllWeldTypes = new Dictionary<Int32, string>();

         DataTable table = GetWeldTypesTable();
         if (table != null)
         {
            foreach (DataRow row in table.Rows)
            {
               // The direct cast throws if the first column is not boxed as Int32, and a number
               // that repeats within or across the two tables makes Add throw. Neither exception
               // is caught here.
               Int32 num = (Int32)row.ItemArray[0];
               string key = row.ItemArray[1] as string;
               AllWeldTypes.Add(num, key);
            }
         }

         table = GetCombiWeldTypesTable();
         if (table != null)
         {
            foreach (DataRow row in table.Rows)
            {
               Int32 num = (Int32)row.ItemArray[0];
               string key = row.ItemArray[1] as string;
               AllWeldTypes.Add(num, key);
            }
         }

         return AllWeldTypes;
      }

      public DataTable WeldShapesTable
      {
         get
         {
            if (WeldShapes == null)
               WeldShapes = Instance.GetWeldShapesTable();
            return WeldShapes;
         }
      }

      public DataTable WeldDesignTable
      {
         get
         {
            if (WeldDesign == null)
               WeldDesign = Instance.GetWeldDesignTable();
            return WeldDesign;
         }
      }

      public DataTable AssemblyLocationTable
      {
         get
         {
            if (AssemblyLocation == null)
               AssemblyLocation = Instance.GetAssemblyLocationTable();
            return AssemblyLocation;
         }
      }

      #endregion

      #region cleanCach

      /// <summary>
      /// Runs the base reset first, then nulls the listed DataTable fields so that their properties
      /// read them again. The two dictionaries are cleared rather than nulled, so the same
      /// dictionary objects are reused. AllWeldTypes is left as is, because GetAllWeldTypes
      /// rebuilds it on each call anyway.
      /// </summary>
      public override void ResetCache()
      {
         base.ResetCache();
         Authors = null;
         Units = null;
         UnitsOfDistance = null;
         UnitsOfWeight = null;
         UnitsOfArea = null;
         UnitsOfDensity = null;
         UnitsOfAngle = null;
         UnitsOfVolume = null;
         UnitsOfForce = null;
         UnitsOfMoment = null;
         UnitsOfWeightPerDistance = null;
         UnitsOfAreaPerDistance = null;
         UnitsOfStress = null;
         UnitsOfSectionModulus = null;
         UnitsOfMomentOfInertia = null;

         SetBolts = null;
         SetOfBolts = null;
         BoltsDiameters = null;
         AnchorsName = null;
         ConnectorRelations = null;

         if (Material != null)
            Material.Clear();

         if (BoltThicknesses != null)
            BoltThicknesses.Clear();
      }
      #endregion
   }
}

/*
 * Reads grade, source, anchor-standard and nut-set rows from the database returned by GetDatabase.
 * Each direct table read creates a fresh IDatabase from DatabaseFactory, opens a connection scoped
 * by using, and builds a DbDataAdapter with a DbCommandBuilder that wraps identifiers in square
 * brackets. Keyed lookups go through ReadTable with a dictionary of column values. The two nut
 * methods walk caller-supplied anchor or bolt rows and collect matching SetNutsBolts rows. While
 * doing so they push the matching grade, source and diameter rows into four caller-owned tables
 * through the private Add helpers. The Save methods push back only deleted, modified and added
 * rows, in that order.
 */
using ASRepository;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
  public sealed partial class AstorBase : DatabaseAccessBasis
  {
    #region Anchors methods
    /// <summary>
    /// Returns a new SetNutsBolts table built from the rows of tbAncNames, and fills the four other
    /// tables as a side effect. It returns null when tbAncNames has no rows. The four side tables
    /// must already have columns that fit the rows copied into them, because the helpers copy whole
    /// ItemArrays.
    /// </summary>
    public DataTable GetSetNutsRows(DataTable tbAncNames, DataTable tbStrength, DataTable tbSources, DataTable tbDiam,
      DataTable tbDis)
    {
      // A null tbAncNames throws here, since only an empty table is checked.
      if (tbAncNames.Rows.Count > 0)
      {
        // The result table starts empty; only the schema is loaded below, not the data.
        DataTable tbNuts = new DataTable("SetNutsBolts");
        IDatabase database = DatabaseFactory.CreateDatabase();
        using (DbConnection connection = database.CreateConnection(this.GetDatabase()))
        {
          string strSelect = string.Format("SELECT * FROM {0}", "SetNutsBolts");
          using (DbDataAdapter adap = database.CreateDataAdapter())
          {
            adap.SelectCommand = database.CreateCommand(strSelect,connection);
            // The builder is created only for its quoting setup; FillSchema below needs just the
            // select command.
            DbCommandBuilder dbCB = database.CreateCommandBuilder(adap);
            dbCB.QuotePrefix = "[";
            dbCB.QuoteSuffix = "]";
            // FillSchema with SchemaType.Source copies the column list and any primary key
            // reported by the source. Copied rows then line up column by column with SetNutsBolts,
            // and a duplicate key raises an exception.
            adap.FillSchema(tbNuts, SchemaType.Source);
          }
        }
        // Each anchor row can contribute up to six lookups, so the same nut row may be reached
        // more than once across rows.
        foreach (DataRow dataRow in tbAncNames.Rows)
        {
          int iD;
          string standard;
          string material;
          string size1;
          string anchorType;
          double Diam;
          bool Metric;
          int c1;
          int c2;
          string StdN;
          string StdW;
          string StdNW;
          string StdHN;
          string StdHW;
          string StdHNW;
          double DiamN;
          double DiamW;
          double DiamNW;
          double DiamHN;
          double DiamHW;
          double DiamHNW;
          string MatN;
          string MatW;
          string MatNW;
          string MatHN;
          string MatHW;
          string MatHNW;
          int c1N;
          int c1W;
          int c1NW;
          int c1HN;
          int c1HW;
          int c1HNW;
          // GetAnchorsNameRowValues fills every out value from the one row. Only c1 and the six
          // Std/Mat/Diam groups are used below; the remaining values are read but not consulted.
          this.GetAnchorsNameRowValues(dataRow, out iD, out standard, out size1, out Diam, out Metric, out c1, out material, out c2, out anchorType, out StdN, out DiamN, out MatN, out c1N, out StdW, out DiamW, out MatW, out c1W, out StdNW, out DiamNW, out MatNW, out c1NW, out StdHN, out DiamHN, out MatHN, out c1HN, out StdHW,
         out DiamHW, out MatHW, out c1HW, out StdHNW, out DiamHNW, out MatHNW, out c1HNW);
          string selectString;
          Dictionary<string, object> fieldValues;
          // c1 sets how many of the six groups are looked up, in a fixed order: N, W, NW, HN, HW,
          // HNW. For example, c1 = 3 runs the N, W and NW lookups and skips the three H groups. A
          // c1 of 0 or less runs none.
          if (c1 > 0)
          {
            selectString = "SELECT * FROM SetNutsBolts";
            fieldValues = new Dictionary<string, object>();
            fieldValues.Add("Standard", StdN);
            fieldValues.Add("Material", MatN);
            // The diameter is passed as text from double.ToString, so it is formatted with the
            // current culture.
            fieldValues.Add("Diameter", DiamN.ToString());
            // ReadTable receives the table name, base select and the Standard, Material and
            // Diameter values, and each row it returns is copied into tbNuts.
            foreach (DataRow row in this.ReadTable("SetNutsBolts", selectString, fieldValues, "", "").Rows)
            {
              try
              {
                DataRow dataRow1 = tbNuts.NewRow();
                // Copying the ItemArray instead of importing the row makes the new row Added in
                // tbNuts, with values matched by column position.
                dataRow1.ItemArray = row.ItemArray;
                // If the schema carries a primary key, a nut row already added from an earlier
                // lookup throws here. The catch then skips it, along with its grade, source and
                // diameter side rows.
                tbNuts.Rows.Add(dataRow1);
                // The side-table helpers run only after the nut row has been accepted, so they
                // reflect only nut rows that made it into tbNuts.
                this.AddGradeRow(tbStrength, dataRow1["Material"].ToString());
                this.AddSourcesRow(tbSources, dataRow1["Source"].ToString());
                this.AddDiameterRow(tbDiam, Convert.ToDouble(dataRow1["Diameter"]));
                this.AddDiamParameterRow(tbDis, Convert.ToDouble(dataRow1["Diameter"]));
                continue;
              }
              catch (Exception ex)
              {
                // Any exception in the copy is swallowed and the loop moves to the next returned
                // row; nothing is reported to the caller.
                continue;
              }
            }
          }
          // Second group, reached only when c1 is 2 or more. Its empty catch has the same effect
          // as the continue blocks around it.
          if (c1 > 1)
          {
            selectString = "SELECT * FROM SetNutsBolts";
            fieldValues = new Dictionary<string, object>();
            fieldValues.Add("Standard", StdW);
            fieldValues.Add("Material", MatW);
            fieldValues.Add("Diameter", DiamW.ToString());
            foreach (DataRow row in this.ReadTable("SetNutsBolts", selectString, fieldValues, "", "").Rows)
            {
              try
              {
                DataRow dataRow1 = tbNuts.NewRow();
                dataRow1.ItemArray = row.ItemArray;
                tbNuts.Rows.Add(dataRow1);
                this.AddGradeRow(tbStrength, dataRow1["Material"].ToString());
                this.AddSourcesRow(tbSources, dataRow1["Source"].ToString());
                this.AddDiameterRow(tbDiam, Convert.ToDouble(dataRow1["Diameter"]));
                this.AddDiamParameterRow(tbDis, Convert.ToDouble(dataRow1["Diameter"]));
              }
              catch
              {
              }
            }
          }
          // Third group, for c1 of 3 or more.
          if (c1 > 2)
          {
            selectString = "SELECT * FROM SetNutsBolts";
            fieldValues = new Dictionary<string, object>();
            fieldValues.Add("Standard", StdNW);
            fieldValues.Add("Material", MatNW);
            fieldValues.Add("Diameter", DiamNW.ToString());
            foreach (DataRow row in this.ReadTable("SetNutsBolts", selectString, fieldValues, "", "").Rows)
            {
              try
              {
                DataRow dataRow1 = tbNuts.NewRow();
                dataRow1.ItemArray = row.ItemArray;
                tbNuts.Rows.Add(dataRow1);
                this.AddGradeRow(tbStrength, dataRow1["Material"].ToString());
                this.AddSourcesRow(tbSources, dataRow1["Source"].ToString());
                this.AddDiameterRow(tbDiam, Convert.ToDouble(dataRow1["Diameter"]));
                this.AddDiamParameterRow(tbDis, Convert.ToDouble(dataRow1["Diameter"]));
                continue;
              }
              catch (Exception ex)
              {
                continue;
              }
            }
          }
          // Fourth group, for c1 of 4 or more.
          if (c1 > 3)
          {
            selectString = "SELECT * FROM SetNutsBolts";
            fieldValues = new Dictionary<string, object>();
            fieldValues.Add("Standard", StdHN);
            fieldValues.Add("Material", MatHN);
            fieldValues.Add("Diameter", DiamHN.ToString());
            foreach (DataRow row in this.ReadTable("SetNutsBolts", selectString, fieldValues, "", "").Rows)
            {
              try
              {
                DataRow dataRow1 = tbNuts.NewRow();
                dataRow1.ItemArray = row.ItemArray;
                tbNuts.Rows.Add(dataRow1);
                this.AddGradeRow(tbStrength, dataRow1["Material"].ToString());
                this.AddSourcesRow(tbSources, dataRow1["Source"].ToString());
                this.AddDiameterRow(tbDiam, Convert.ToDouble(dataRow1["Diameter"]));
                this.AddDiamParameterRow(tbDis, Convert.ToDouble(dataRow1["Diameter"]));
                continue;
              }
              catch (Exception ex)
              {
                continue;
              }
            }
          }
          // Fifth group, for c1 of 5 or more.
          if (c1 > 4)
          {
            selectString = "SELECT * FROM SetNutsBolts";
            fieldValues = new Dictionary<string, object>();
            fieldValues.Add("Standard", StdHW);
            fieldValues.Add("Material", MatHW);
            fieldValues.Add("Diameter", DiamHW.ToString());
            foreach (DataRow row in this.ReadTable("SetNutsBolts", selectString, fieldValues, "", "").Rows)
            {
              try
              {
                DataRow dataRow1 = tbNuts.NewRow();
                dataRow1.ItemArray = row.ItemArray;
                tbNuts.Rows.Add(dataRow1);
                this.AddGradeRow(tbStrength, dataRow1["Material"].ToString());
                this.AddSourcesRow(tbSources, dataRow1["Source"].ToString());
                this.AddDiameterRow(tbDiam, Convert.ToDouble(dataRow1["Diameter"]));
                this.AddDiamParameterRow(tbDis, Convert.ToDouble(dataRow1["Diameter"]));
                continue;
              }
              catch (Exception ex)
              {
                continue;
              }
            }
          }
          // Sixth and last group, for c1 of 6 or more. Values above 6 add nothing more.
          if (c1 > 5)
          {
            selectString = "SELECT * FROM SetNutsBolts";
            fieldValues = new Dictionary<string, object>();
            fieldValues.Add("Standard", StdHNW);
            fieldValues.Add("Material", MatHNW);
            fieldValues.Add("Diameter", DiamHNW.ToString());
            foreach (DataRow row in this.ReadTable("SetNutsBolts", selectString, fieldValues, "", "").Rows)
            {
              try
              {
                DataRow dataRow1 = tbNuts.NewRow();
                dataRow1.ItemArray = row.ItemArray;
                tbNuts.Rows.Add(dataRow1);
                this.AddGradeRow(tbStrength, dataRow1["Material"].ToString());
                this.AddSourcesRow(tbSources, dataRow1["Source"].ToString());
                this.AddDiameterRow(tbDiam, Convert.ToDouble(dataRow1["Diameter"]));
                this.AddDiamParameterRow(tbDis, Convert.ToDouble(dataRow1["Diameter"]));
                continue;
              }
              catch (Exception ex)
              {
                continue;
              }
            }
          }
        }

        // The returned table holds Added rows that were never saved, so passing it to an adapter
        // Update would insert them.
        return tbNuts;
      }
      return null;
    }

    /// <summary>
    /// Same flow as GetSetNutsRows, but the six Std/Mat/Diam groups come from set-of-bolts rows
    /// through GetSetOfBoltsRowValues. It returns null when tbBolts is empty, and a null tbBolts
    /// throws.
    /// </summary>
    public DataTable GetBoltSetNutsRows(DataTable tbBolts, DataTable tbStrength, DataTable tbSources, DataTable tbDiam,
      DataTable tbDis)
    {
      if (tbBolts.Rows.Count > 0)
      {
        DataTable tbNuts = new DataTable("SetNutsBolts");
        IDatabase database = DatabaseFactory.CreateDatabase();
        using (DbConnection connection = database.CreateConnection(this.GetDatabase()))
        {
          string strSelect = string.Format("SELECT * FROM {0}", "SetNutsBolts");
          using (DbDataAdapter adap = database.CreateDataAdapter())
          {
            adap.SelectCommand = database.CreateCommand(strSelect, connection);
            DbCommandBuilder dbCB = database.CreateCommandBuilder(adap);
            dbCB.QuotePrefix = "[";
            dbCB.QuoteSuffix = "]";
            adap.FillSchema(tbNuts, SchemaType.Source);
          }
        }

        // The lookups and side-table updates below match the anchor version step for step; a
        // change to one usually needs the same change in the other.
        foreach (DataRow dataRow in tbBolts.Rows)
        {
          string standard;
          string material;
          double size1;
          bool Metric;
          int c1;
          string boltName;
          string boltType;
          string StdN;
          string MatN;
          double DiamN;
          int c1N;
          string StdW;
          string MatW;
          double DiamW;
          int c1W;
          string StdNW;
          string MatNW;
          double DiamNW;
          int c1NW;
          string StdHN;
          string MatHN;
          double DiamHN;
          int c1HN;
          string StdHW;
          string MatHW;
          double DiamHW;
          int c1HW;
          string StdHNW;
          string MatHNW;
          double DiamHNW;
          int c1HNW;
          // Only c1 and the six groups drive the lookups; standard, material, size1, Metric,
          // boltName and boltType are read but not consulted.
          this.GetSetOfBoltsRowValues(dataRow, out standard, out material, out size1, out Metric, out c1, out boltName, out boltType, out StdN, out DiamN, out MatN, out c1N, out StdW, out DiamW, out MatW, out c1W, out StdNW, out DiamNW, out MatNW, out c1NW, out StdHN, out DiamHN, out MatHN, out c1HN, out StdHW,
            out DiamHW, out MatHW, out c1HW, out StdHNW, out DiamHNW, out MatHNW, out c1HNW);
          string selectString;
          Dictionary<string, object> fieldValues;
          // With c1 = 2, for example, only the N and W groups are looked up.
          if (c1 > 0)
          {
            selectString = "SELECT * FROM SetNutsBolts";
            fieldValues = new Dictionary<string, object>();
            fieldValues.Add("Standard", StdN);
            fieldValues.Add("Material", MatN);
            fieldValues.Add("Diameter", DiamN.ToString());
            foreach (DataRow row in this.ReadTable("SetNutsBolts", selectString, fieldValues, "", "").Rows)
            {
              try
              {
                DataRow dataRow1 = tbNuts.NewRow();
                dataRow1.ItemArray = row.ItemArray;
                tbNuts.Rows.Add(dataRow1);
                this.AddGradeRow(tbStrength, dataRow1["Material"].ToString());
                this.AddSourcesRow(tbSources, dataRow1["Source"].ToString());
                this.AddDiameterRow(tbDiam, Convert.ToDouble(dataRow1["Diameter"]));
                this.AddDiamParameterRow(tbDis, Convert.ToDouble(dataRow1["Diameter"]));
                continue;
              }
              catch (Exception ex)
              {
                continue;
              }
            }
          }
          if (c1 > 1)
          {
            selectString = "SELECT * FROM SetNutsBolts";
            fieldValues = new Dictionary<string, object>();
            fieldValues.Add("Standard", StdW);
            fieldValues.Add("Material", MatW);
            fieldValues.Add("Diameter", DiamW.ToString());
            foreach (DataRow row in this.ReadTable("SetNutsBolts", selectString, fieldValues, "", "").Rows)
            {
              try
              {
                DataRow dataRow1 = tbNuts.NewRow();
                dataRow1.ItemArray = row.ItemArray;
                tbNuts.Rows.Add(dataRow1);
                this.AddGradeRow(tbStrength, dataRow1["Material"].ToString());
                this.AddSourcesRow(tbSources, dataRow1["Source"].ToString());
                this.AddDiameterRow(tbDiam, Convert.ToDouble(dataRow1["Diameter"]));
                this.AddDiamParameterRow(tbDis, Convert.ToDouble(dataRow1["Diameter"]));
              }
              catch
              {
              }
            }
          }
          if (c1 > 2)
          {
            selectString = "SELECT * FROM SetNutsBolts";
            fieldValues = new Dictionary<string, object>();
            fieldValues.Add("Standard", StdNW);
            fieldValues.Add("Material", MatNW);
            fieldValues.Add("Diameter", DiamNW.ToString());
            foreach (DataRow row in this.ReadTable("SetNutsBolts", selectString, fieldValues, "", "").Rows)
            {
              try
              {
                DataRow dataRow1 = tbNuts.NewRow();
                dataRow1.ItemArray = row.ItemArray;
                tbNuts.Rows.Add(dataRow1);
                this.AddGradeRow(tbStrength, dataRow1["Material"].ToString());
                this.AddSourcesRow(tbSources, dataRow1["Source"].ToString());
                this.AddDiameterRow(tbDiam, Convert.ToDouble(dataRow1["Diameter"]));
                this.AddDiamParameterRow(tbDis, Convert.ToDouble(dataRow1["Diameter"]));
                continue;
              }
              catch (Exception ex)
              {
                continue;
              }
            }
          }
          if (c1 > 3)
          {
            selectString = "SELECT * FROM SetNutsBolts";
            fieldValues = new Dictionary<string, object>();
            fieldValues.Add("Standard", StdHN);
            fieldValues.Add("Material", MatHN);
            fieldValues.Add("Diameter", DiamHN.ToString());
            foreach (DataRow row in this.ReadTable("SetNutsBolts", selectString, fieldValues, "", "").Rows)
            {
              try
              {
                DataRow dataRow1 = tbNuts.NewRow();
                dataRow1.ItemArray = row.ItemArray;
                tbNuts.Rows.Add(dataRow1);
                this.AddGradeRow(tbStrength, dataRow1["Material"].ToString());
                this.AddSourcesRow(tbSources, dataRow1["Source"].ToString());
                this.AddDiameterRow(tbDiam, Convert.ToDouble(dataRow1["Diameter"]));
                this.AddDiamParameterRow(tbDis, Convert.ToDouble(dataRow1["Diameter"]));
                continue;
              }
              catch (Exception ex)
              {
                continue;
              }
            }
          }
          if (c1 > 4)
          {
            selectString = "SELECT * FROM SetNutsBolts";
            fieldValues = new Dictionary<string, object>();
            fieldValues.Add("Standard", StdHW);
            fieldValues.Add("Material", MatHW);
            fieldValues.Add("Diameter", DiamHW.ToString());
            foreach (DataRow row in this.ReadTable("SetNutsBolts", selectString, fieldValues, "", "").Rows)
            {
              try
              {
                DataRow dataRow1 = tbNuts.NewRow();
                dataRow1.ItemArray = row.ItemArray;
                tbNuts.Rows.Add(dataRow1);
                this.AddGradeRow(tbStrength, dataRow1["Material"].ToString());
                this.AddSourcesRow(tbSources, dataRow1["Source"].ToString());
                this.AddDiameterRow(tbDiam, Convert.ToDouble(dataRow1["Diameter"]));
                this.AddDiamParameterRow(tbDis, Convert.ToDouble(dataRow1["Diameter"]));
                continue;
              }
              catch (Exception ex)
              {
                continue;
              }
            }
          }
          if (c1 > 5)
          {
            selectString = "SELECT * FROM SetNutsBolts";
            fieldValues = new Dictionary<string, object>();
            fieldValues.Add("Standard", StdHNW);
            fieldValues.Add("Material", MatHNW);
            fieldValues.Add("Diameter", DiamHNW.ToString());
            foreach (DataRow row in this.ReadTable("SetNutsBolts", selectString, fieldValues, "", "").Rows)
            {
              try
              {
                DataRow dataRow1 = tbNuts.NewRow();
                dataRow1.ItemArray = row.ItemArray;
                tbNuts.Rows.Add(dataRow1);
                this.AddGradeRow(tbStrength, dataRow1["Material"].ToString());
                this.AddSourcesRow(tbSources, dataRow1["Source"].ToString());
                this.AddDiameterRow(tbDiam, Convert.ToDouble(dataRow1["Diameter"]));
                this.AddDiamParameterRow(tbDis, Convert.ToDouble(dataRow1["Diameter"]));
                continue;
              }
              catch (Exception ex)
              {
                continue;
              }
            }
          }
        }

        // The same row can be reached from several bolt rows, and it appears once only if the
        // schema brought a primary key.
        return tbNuts;
      }
      return null;
    }
    #endregion

    #region Grades methods
    /// <summary>
    /// Gets all grades defined in the database Base.
    /// </summary>
    /// <param name="keyColName">The column name that serves as a key. Mandatory unique.</param>
    /// <param name="displayColName">The colomn name that shall be displayed. Might not be unique.</param>
    public DataTable getGrades(out string keyColName, out string displayColName)
    {
      // Both out names are set before the try, so callers receive them even when the read fails
      // and null is returned.
      keyColName = "Key";
      displayColName = "RunName";
      try
      {
        // Only the Key and RunName columns are selected, which match the two out names.
        var selectString = "SELECT [Key], [RunName] FROM [StrengthClass]";
        return this.ReadTable("StrengthClass", selectString);
      }
      catch (Exception)
      {
        // Any failure while reading, such as a missing table, yields null rather than an
        // exception.
        return null;
      }
    }

    /// <summary>
    /// Loads the whole StrengthClass table with its schema and data. It is the editable counterpart
    /// that SaveGradeTable later writes back.
    /// </summary>
    public DataTable GetGradeTable()
    {
      DataTable gradeTable = new DataTable("StrengthClass");
      IDatabase database = DatabaseFactory.CreateDatabase();
      using (DbConnection connection = database.CreateConnection(this.GetDatabase()))
      {
        string strSelect = string.Format("SELECT * FROM {0}", "StrengthClass");
        using (DbDataAdapter adap = database.CreateDataAdapter())
        {
          adap.SelectCommand = database.CreateCommand(strSelect, connection);
          DbCommandBuilder dbCB = database.CreateCommandBuilder(adap);
          dbCB.QuotePrefix = "[";
          dbCB.QuoteSuffix = "]";
          adap.FillSchema(gradeTable, SchemaType.Source);
          // Fill opens and closes the connection itself when it is closed, so no explicit Open is
          // needed.
          adap.Fill(gradeTable);
        }
      }

      return gradeTable;
    }

    /// <summary>
    /// Returns the RunName for one key, or an empty string when no row comes back.
    /// </summary>
    public string GetGradeRunName(string key)
    {
      string result = "";
      var pars = new Dictionary<string, object>();
      pars.Add("Key", key);
      DataTable grade = this.ReadTable("StrengthClass", "SELECT [RunName] from [StrengthClass]", pars);
      // Only the first returned row is used, so any extra matches are ignored.
      if (grade.Rows.Count > 0)
        result = grade.Rows[0]["RunName"].ToString();
      return result;
    }

    /// <summary>
    /// A new grade starts with RunName equal to its key; newRow must come from a table with Key,
    /// RunName and OwnerText columns, such as the one from GetGradeTable.
    /// </summary>
    public void CreateGradeRow(DataRow newRow, string key, string author)
    {
      newRow["Key"] = key;
      newRow["RunName"] = key;
      newRow["OwnerText"] = author;
    }

    /// <summary>
    /// Wraps the key in a one-element array, the shape DataRowCollection.Find takes for a
    /// one-column primary key.
    /// </summary>
    public object[] CreateFindParameters4Grade(string key)
    {
      return new object[1] { key };
    }

    /// <summary>
    /// Builds a DataTable.Select filter for one key. Single quotes are doubled so they stay inside
    /// the literal, and null becomes an empty key. For example, A'B gives Key = 'A''B'.
    /// </summary>
    public string CreateSearchParameters4Grade(string key)
    {
      return "Key = '" + (key ?? "").Replace("'", "''") + "'";
    }

    /// <summary>
    /// Returns the distinct grades named by the rows of filter, each as a Key and RunName pair. It
    /// returns an empty table for a null filter and null on any exception.
    /// </summary>
    public DataTable GetFilteredGrades(DataTable filter, bool isAnchor)
    { 
      string keyColName = "Key";
      string displayColName = "RunName";
      try
      {
        // The result has exactly two string columns, in the same order as the two columns selected
        // below, so a grade row's ItemArray fits it.
        var filtered = new DataTable();
        DataColumn col = new DataColumn();
        col.DataType = System.Type.GetType("System.String");
        col.ColumnName = keyColName;
        filtered.Columns.Add(col);
        col = new DataColumn();
        col.DataType = System.Type.GetType("System.String");
        col.ColumnName = displayColName;
        filtered.Columns.Add(col);

        string matColName;
        // Anchor rows name their grade in MaterialKey, while other rows use Material. A filter row
        // without the chosen column throws, and the method then returns null.
        if(isAnchor)
          matColName = "MaterialKey";
        else
          matColName = "Material";
        
        if (filter != null)
        {
          foreach (DataRow row in filter.Rows)
          {
            // DBNull converts to an empty string here, so a missing material is looked up as an
            // empty key.
            var key = row[matColName].ToString();
            var selectString = "SELECT [Key], [RunName] FROM [StrengthClass]";
            var pars = new Dictionary<string, object>();
            pars.Add("Key", key);
            var grade = this.ReadTable("StrengthClass", selectString, pars);
            if (grade.Rows.Count > 0)
            {
              // This checks for the key already in the result. Two filter rows naming the same
              // grade therefore give one result row, and the first one seen wins.
              string sel = "Key = '" + key.Replace("'", "''") + "'";
              if (filtered.Select(sel).Length == 0)
                filtered.Rows.Add(grade.Rows[0].ItemArray);
            }
          }
        }
        // Rows whose key returns no grade are left out without notice.
        return filtered;
      }
      catch (Exception)
      {
        // Any failure, including a failed ReadTable call, discards the partial result and returns
        // null.
        return null;
      }
    }

    /// <summary>
    /// Writes the pending changes in newTable back to StrengthClass. newTable should carry the
    /// schema from GetGradeTable, since the command builder derives its commands from the select on
    /// that table.
    /// </summary>
    public void SaveGradeTable(DataTable newTable)
    {
      IDatabase database = DatabaseFactory.CreateDatabase();
      using (DbConnection connection = database.CreateConnection(this.GetDatabase()))
      {
        string strSelect = string.Format("SELECT * FROM {0}", "StrengthClass");
        using (DbDataAdapter adap = database.CreateDataAdapter())
        {
          adap.SelectCommand = database.CreateCommand(strSelect, connection);
          // Creating the builder attaches it to the adapter, and that is what lets Update generate
          // the DELETE, UPDATE and INSERT commands. The brackets quote column names such as Key.
          DbCommandBuilder dbCB = database.CreateCommandBuilder(adap); 
          dbCB.QuotePrefix = "[";
          dbCB.QuoteSuffix = "]";
          // Deletions go first, then modifications, then additions. This way, a key removed and
          // re-added in the same edit reaches the database as a delete followed by an insert.
          // Unchanged rows are not sent.
          adap.Update(newTable.Select(null, null, DataViewRowState.Deleted));
          adap.Update(newTable.Select(null, null, DataViewRowState.ModifiedCurrent));
          adap.Update(newTable.Select(null, null, DataViewRowState.Added));
        }
      }
    }

    /// <summary>
    /// For each anchor row, copies every StrengthClass row whose key matches its MaterialKey into a
    /// new table with the StrengthClass schema. It returns null when tbAncNames is empty.
    /// </summary>
    public DataTable GetGradeRows(DataTable tbAncNames)
    {
      if (tbAncNames.Rows.Count > 0)
      {
        DataTable tbGrades = new DataTable("StrengthClass");
        IDatabase database = DatabaseFactory.CreateDatabase();
        using (DbConnection connection = database.CreateConnection(this.GetDatabase()))
        {
          string strSelect = string.Format("SELECT * FROM {0}", "StrengthClass");
          using (DbDataAdapter adap = database.CreateDataAdapter())
          {
            adap.SelectCommand = database.CreateCommand(strSelect, connection);
            DbCommandBuilder dbCB = database.CreateCommandBuilder(adap);
            dbCB.QuotePrefix = "[";
            dbCB.QuoteSuffix = "]";
            adap.FillSchema(tbGrades, SchemaType.Source);
          }
        }
        foreach (DataRow name in tbAncNames.Rows)
        {
          var selectString = "SELECT * FROM [StrengthClass]";
          var pars = new Dictionary<string, object>();
          // DBNull in MaterialKey becomes an empty string key.
          pars.Add("Key", name["MaterialKey"].ToString());
          foreach (DataRow grade in this.ReadTable("StrengthClass", selectString, pars).Rows)
          {
            try
            {
              DataRow tbGradeNewRow = tbGrades.NewRow();
              tbGradeNewRow.ItemArray = grade.ItemArray;
              // Several anchor rows sharing a grade lead to repeated adds. With a primary key from
              // FillSchema, each repeat throws and is skipped by the catch.
              tbGrades.Rows.Add(tbGradeNewRow);
            }
            catch (Exception ex)
            {
              continue;
            }
          }
        }
        return tbGrades;
      }  
      // A null return marks empty input; a table with no rows means there was input but no grade
      // matched.
      return null;
    }

    /// <summary>
    /// Bolt version of GetGradeRows. It reads the grade key from each row's Material column instead
    /// of MaterialKey and returns null when tbBoltsNames is empty.
    /// </summary>
    public DataTable GetGradeRowsBolts(DataTable tbBoltsNames)
    {
      if (tbBoltsNames.Rows.Count > 0)
      {
        DataTable tbGrades = new DataTable("StrengthClass");
        IDatabase database = DatabaseFactory.CreateDatabase();
        using (DbConnection connection = database.CreateConnection(this.GetDatabase()))
        {
          string strSelect = string.Format("SELECT * FROM {0}", "StrengthClass");
          using (DbDataAdapter adap = database.CreateDataAdapter())
          {
            adap.SelectCommand = database.CreateCommand(strSelect, connection);
            DbCommandBuilder dbCB = database.CreateCommandBuilder(adap);
            dbCB.QuotePrefix = "[";
            dbCB.QuoteSuffix = "]";
            adap.FillSchema(tbGrades, SchemaType.Source);
          }
        }
        foreach (DataRow name in tbBoltsNames.Rows)
        {
          var selectString = "SELECT * FROM [StrengthClass]";
          var pars = new Dictionary<string, object>();
          // A row without a Material column throws here, and that exception is not caught.
          pars.Add("Key", name["Material"].ToString());
          foreach (DataRow grade in this.ReadTable("StrengthClass", selectString, pars).Rows)
          {
            try
            {
              DataRow tbGradeNewRow = tbGrades.NewRow();
              tbGradeNewRow.ItemArray = grade.ItemArray;
              tbGrades.Rows.Add(tbGradeNewRow);
            }
            catch (Exception ex)
            {
              continue;
            }
          }
        }
        return tbGrades;
      }
      return null;
    }

    /// <summary>
    /// Appends the StrengthClass rows for one key to the caller's table. It is used by both nut
    /// methods for each accepted nut row.
    /// </summary>
    private void AddGradeRow(DataTable tbGrade, string grade)
    {
      var selectString = "SELECT * FROM [StrengthClass]";
      var pars = new Dictionary<string, object>();
      pars.Add("Key", grade);
      foreach (DataRow row in this.ReadTable("StrengthClass", selectString, pars).Rows)
      {
        try
        {
          // Any exception, such as a duplicate key in tbGrade or an ItemArray with more values
          // than tbGrade has columns, leaves that row out silently.
          DataRow tbGradeNewRow = tbGrade.NewRow();
          tbGradeNewRow.ItemArray = row.ItemArray;
          tbGrade.Rows.Add(tbGradeNewRow);
        }
        catch (Exception ex)
        {
        }
      }
    }

    #endregion

    #region Sources methods
    /// <summary>
    /// Gets all sources defined in the database Base.
    /// </summary>
    /// <param name="keyColName">The column name that serves as a key. Mandatory unique.</param>
    /// <param name="displayColName">The colomn name that shall be displayed. Might not be unique.</param>
    public DataTable getSources(out string keyColName, out string displayColName)
    {
      // Sources use Short both as the unique key and as the displayed text.
      keyColName = "Short";
      displayColName = "Short";
      try
      {
        var selectString = "SELECT * FROM [Sources]";
        return this.ReadTable("Sources", selectString);
      }
      catch (Exception)
      {
        return null;
      }
    }

    public DataTable GetSourcesTable()
    {
      DataTable sourcesTable = new DataTable("Sources");
      IDatabase database = DatabaseFactory.CreateDatabase();
      using (DbConnection connection = database.CreateConnection(this.GetDatabase()))
      {
        string strSelect = string.Format("SELECT * FROM {0}", "Sources");
        using (DbDataAdapter adap = database.CreateDataAdapter())
        {
          adap.SelectCommand = database.CreateCommand(strSelect, connection);
          DbCommandBuilder dbCB = database.CreateCommandBuilder(adap);
          dbCB.QuotePrefix = "[";
          dbCB.QuoteSuffix = "]";
          adap.FillSchema(sourcesTable, SchemaType.Source);
          adap.Fill(sourcesTable);
        }
      }

      return sourcesTable;
    }

    /// <summary>
    /// Fills a new Sources row. An empty long name falls back to the short name, while a null long
    /// name is not replaced.
    /// </summary>
    public void CreateSourcesRow(DataRow newRow, string shortName, string longName)
    {
      newRow["Short"] = shortName;
      // For example, CreateSourcesRow(row, "X", "") stores X in both Short and Long.
      if(longName == "")
        longName = shortName;
      newRow["Long"] = longName;
    }

    public object[] CreateFindParameters4Sources(string key)
    {
      return new object[1] { key };
    }

    /// <summary>
    /// Builds a DataTable.Select filter for one short name, quoted the same way as
    /// CreateSearchParameters4Grade.
    /// </summary>
    public string CreateSearchParameters4Sources(string key)
    {
      return "Short = '" + (key ?? "").Replace("'", "''") + "'";
    }

    /// <summary>
    /// Same three-pass write-back as SaveGradeTable, applied to the Sources table.
    /// </summary>
    public void SaveSourcesTable(DataTable newTable)
    {
      IDatabase database = DatabaseFactory.CreateDatabase();
      using (DbConnection connection = database.CreateConnection(this.GetDatabase()))
      {
        string strSelect = string.Format("SELECT * FROM {0}", "Sources");
        using (DbDataAdapter adap = database.CreateDataAdapter())
        {
          adap.SelectCommand = database.CreateCommand(strSelect, connection);
          DbCommandBuilder dbCB = database.CreateCommandBuilder(adap); 
          dbCB.QuotePrefix = "[";
          dbCB.QuoteSuffix = "]";
          adap.Update(newTable.Select(null, null, DataViewRowState.Deleted));
          adap.Update(newTable.Select(null, null, DataViewRowState.ModifiedCurrent));
          adap.Update(newTable.Select(null, null, DataViewRowState.Added));
        }
      }
    }

    /// <summary>
    /// For each row, copies the Sources rows whose Short matches the row's Source column into a new
    /// table with the Sources schema. It returns null when tbAncNames is empty.
    /// </summary>
    public DataTable GetSourcesRows(DataTable tbAncNames)
    {
      if (tbAncNames.Rows.Count > 0)
      {
        DataTable tbGrades = new DataTable("Sources");
        IDatabase database = DatabaseFactory.CreateDatabase();
        using (DbConnection connection = database.CreateConnection(this.GetDatabase()))
        {
          string strSelect = string.Format("SELECT * FROM {0}", "Sources");
          using (DbDataAdapter adap = database.CreateDataAdapter())
          {
            adap.SelectCommand = database.CreateCommand(strSelect, connection);
            DbCommandBuilder dbCB = database.CreateCommandBuilder(adap);
            dbCB.QuotePrefix = "[";
            dbCB.QuoteSuffix = "]";
            adap.FillSchema(tbGrades, SchemaType.Source);
          }
        }
        foreach (DataRow name in tbAncNames.Rows)
        {
          var selectString = "SELECT * FROM [Sources]";
          var pars = new Dictionary<string, object>();
          // DBNull in Source becomes an empty short name. A row without a Source column throws,
          // and that exception is not caught.
          pars.Add("Short", name["Source"].ToString());
          foreach (DataRow grade in this.ReadTable("Sources", selectString, pars).Rows)
          {
            try
            {
              DataRow tbGradeNewRow = tbGrades.NewRow();
              tbGradeNewRow.ItemArray = grade.ItemArray;
              tbGrades.Rows.Add(tbGradeNewRow);
            }
            catch (Exception ex)
            {
              continue;
            }
          }
        }
        return tbGrades;
      }
      return null;
    }

    /// <summary>
    /// Appends the Sources rows for one short name to tbSources. Duplicate or misfitting rows are
    /// dropped by the empty catch, as in AddGradeRow.
    /// </summary>
    private void AddSourcesRow(DataTable tbSources, string source)
    {
      var selectString = "SELECT * FROM [Sources]";
      var pars = new Dictionary<string, object>();
      pars.Add("Short", source);
      foreach (DataRow row in this.ReadTable("Sources", selectString, pars).Rows)
      {
        try
        {
          DataRow tbSrcNewRow = tbSources.NewRow();
          tbSrcNewRow.ItemArray = row.ItemArray;
          tbSources.Rows.Add(tbSrcNewRow);
        }
        catch (Exception ex)
        {
        }
      }
    }
    #endregion

    #region Anchors Standard methods
    /// <summary>
    /// Gets all anchors standards defined in the database Base.
    /// </summary>
    /// <param name="keyColName">The column name that serves as a key. Mandatory unique.</param>
    /// <param name="displayColName">The colomn name that shall be displayed. Might not be unique.</param>
    public DataTable getAnchorsStandard(out string displayColName, out string keyColName)
    {
      // The out parameters are declared display first, then key, unlike getGrades and getSources.
      // A positional caller therefore gets RunName in the first argument and Key in the second.
      keyColName = "Key";
      displayColName = "RunName";
      try
      {
        var selectString = "SELECT * FROM [AnchorsStandard]";
        return this.ReadTable("AnchorsStandard", selectString);
      }
      catch (Exception)
      {
        return null;
      }
    }

    /// <summary>
    /// Adds a standard entry for an anchor name, using the name as both Key and RunName, unless
    /// ReadTable already returns a row for that key.
    /// </summary>
    public void AddAnchorToStandard(string anchorName, string author)
    {
      IDatabase database = DatabaseFactory.CreateDatabase();
      using (DbConnection connection = database.CreateConnection(this.GetDatabase()))
      { 
        DataTable AnchorsStandard = new DataTable("AnchorsStandard");
        string strSelect = string.Format("SELECT * FROM {0}", "AnchorsStandard");
        using (DbDataAdapter adap = database.CreateDataAdapter())
        {
          adap.SelectCommand = database.CreateCommand(strSelect, connection);
          DbCommandBuilder dbCB = database.CreateCommandBuilder(adap);
          dbCB.QuotePrefix = "[";
          dbCB.QuoteSuffix = "]";
          adap.FillSchema(AnchorsStandard, SchemaType.Source);
          // The table is filled in full so the new row joins a table whose schema and data match
          // what the command builder expects.
          adap.Fill(AnchorsStandard);

          var selectString = "SELECT * FROM [AnchorsStandard]";
          var pars = new Dictionary<string, object>();
          pars.Add("Key", anchorName);
          // The existence check goes through a separate ReadTable call rather than the table just
          // filled.
          if (this.ReadTable("AnchorsStandard", selectString, pars).Rows.Count == 0)
          {
            DataRow newRow = AnchorsStandard.NewRow();
            newRow["Key"] = anchorName;
            newRow["RunName"] = anchorName;
            newRow["OwnerText"] = author;
            AnchorsStandard.Rows.Add(newRow);

            try
            {
              // The table was just filled and only the new row has been added, so only the Added
              // pass has a row to send. A failed insert is swallowed, and the caller cannot tell
              // whether the anchor was stored.
              adap.Update(AnchorsStandard.Select(null, null, DataViewRowState.Deleted));
              adap.Update(AnchorsStandard.Select(null, null, DataViewRowState.ModifiedCurrent));
              adap.Update(AnchorsStandard.Select(null, null, DataViewRowState.Added));
            }
            catch
            {

            }
          }
        }
      }
    }

    /// <summary>
    /// Deletes every AnchorsStandard row whose Key equals anchorName. Unlike the add, a failed
    /// update throws to the caller.
    /// </summary>
    public void DeleteAnchorFromStandard(string anchorName)
    {
      IDatabase database = DatabaseFactory.CreateDatabase();
      using (DbConnection connection = database.CreateConnection(this.GetDatabase()))
      {
        DataTable AnchorsStandard = new DataTable("AnchorsStandard");
        string strSelect = string.Format("SELECT * FROM {0}", "AnchorsStandard");
        using (DbDataAdapter adap = database.CreateDataAdapter())
        {
          adap.SelectCommand = database.CreateCommand(strSelect, connection);
          DbCommandBuilder dbCB = database.CreateCommandBuilder(adap);
          dbCB.QuotePrefix = "[";
          dbCB.QuoteSuffix = "]";
          adap.FillSchema(AnchorsStandard, SchemaType.Source);
          adap.Fill(AnchorsStandard);

          // The filter doubles single quotes, and a null name becomes an empty key, so only rows
          // with an empty Key would match.
          foreach (DataRow row in AnchorsStandard.Select("Key = '" + (anchorName ?? "").Replace("'", "''") + "'"))
          {
            row.Delete();
          }

          // Only the rows marked deleted above are sent. With no matching rows, nothing is sent
          // and nothing changes.
          adap.Update(AnchorsStandard.Select(null, null, DataViewRowState.Deleted));
        }
      }
    }

    /// <summary>
    /// Returns the AnchorsStandard rows that ReadTable gives for the key, or null if the read
    /// throws.
    /// </summary>
    public DataTable GetAnchorFromStandard(string anchorKey)
    {
      try
      {
        var selectString = "SELECT * FROM [AnchorsStandard]";
        var pars = new Dictionary<string, object>();
        pars.Add("Key", anchorKey);
        return this.ReadTable("AnchorsStandard", selectString, pars);
      }
      catch (Exception)
      {
        return null;
      }
    }
    #endregion
  }
}

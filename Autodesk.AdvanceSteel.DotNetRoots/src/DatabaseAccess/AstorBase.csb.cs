/*
 * Converts screw grip-length rules between the ScrewNew database layout and four-row editing
 * tables, and sums nut and bolt heights from the SetNutsBolts table. A ScrewNew record holds up to
 * seven rules, each made of four distances with suffixes 1 to 7 (GripLengthMin, GripLengthMax,
 * ScrewLengthBase, ScrewLengthDelta), plus a NumberOfItems count. The editing tables turn this
 * around: each rule is a column Rule1 to Rule7 and each of the four values is a row.
 * CreateGripLengthTable reads a record into such a table as display strings, SetGripLengths parses
 * the table back into a database row, and GetGripLengthsConvert parses it into a table of doubles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;
using System.Collections;
using Autodesk.AdvanceSteel.DotNetRoots.Units;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    public sealed partial class AstorBase : DatabaseAccessBasis
    {
        /// <summary>
        /// Returns a table with eight string columns and exactly four rows. The rows hold, in
        /// order, the minimum grip length, the maximum grip length, the base screw length and the
        /// length step of each rule, formatted in the distance unit of unitSet. Only the first
        /// ScrewNew row that matches all four filters is read, and numItems is set from its
        /// NumberOfItems. When nothing matches, numItems stays 0 and every cell of the four rows is
        /// DBNull. The Descr column is never filled here.
        /// </summary>
        public DataTable CreateGripLengthTable(string standard, string material, double diameter, string set, UnitsSet unitSet, out int numItems)
        {
            DataTable tableRet = new DataTable();
            // Set before the lookup so the out parameter already has a value on the no-match path.
            numItems = 0;
            {
                // The column order Descr, Rule1 to Rule7 matches, index for index, the names
                // returned by GetBoltGripLengthsColumns and the columns built by
                // GetGripLengthsConvert.
                DataColumn newCol = new DataColumn();
                newCol.DataType = System.Type.GetType("System.String");
                newCol.ColumnName = "Descr";
                tableRet.Columns.Add(newCol);

                newCol = new DataColumn();
                newCol.DataType = System.Type.GetType("System.String");
                newCol.ColumnName = "Rule1";
                tableRet.Columns.Add(newCol);

                newCol = new DataColumn();
                newCol.DataType = System.Type.GetType("System.String");
                newCol.ColumnName = "Rule2";
                tableRet.Columns.Add(newCol);

                newCol = new DataColumn();
                newCol.DataType = System.Type.GetType("System.String");
                newCol.ColumnName = "Rule3";
                tableRet.Columns.Add(newCol);

                newCol = new DataColumn();
                newCol.DataType = System.Type.GetType("System.String");
                newCol.ColumnName = "Rule4";
                tableRet.Columns.Add(newCol);

                newCol = new DataColumn();
                newCol.DataType = System.Type.GetType("System.String");
                newCol.ColumnName = "Rule5";
                tableRet.Columns.Add(newCol);

                newCol = new DataColumn();
                newCol.DataType = System.Type.GetType("System.String");
                newCol.ColumnName = "Rule6";
                tableRet.Columns.Add(newCol);

                newCol = new DataColumn();
                newCol.DataType = System.Type.GetType("System.String");
                newCol.ColumnName = "Rule7";
                tableRet.Columns.Add(newCol);


            }
            // The four rows are created up front and added only at the end, so the table always
            // has four rows no matter how many rules are filled. SetGripLengths and
            // GetGripLengthsConvert read Rows[0] to Rows[3] and depend on this.
            DataRow row1 = tableRet.NewRow();
            DataRow row2 = tableRet.NewRow();
            DataRow row3 = tableRet.NewRow();
            DataRow row4 = tableRet.NewRow();

            // The query has no WHERE clause. The standard, material, diameter and set to match go
            // to ReadTable in searchCol, keyed by column name. The diameter is passed as text from
            // double.ToString, which formats with the current culture.
            string readString = "SELECT * FROM [ScrewNew]";
            Dictionary<string, object> searchCol = new Dictionary<string, object>();
            searchCol.Add("Standard", standard);
            searchCol.Add("Material", material);
            searchCol.Add("Diameter", diameter.ToString());
            searchCol.Add("Set", set);

            DataTable table = ReadTable("ScrewNew", readString, searchCol, "", "");
            // When several rows match, only the first one in the order ReadTable returns is used.
            if (table.Rows.Count > 0)
            {
                DataRow tableRow = table.Rows[0];

                // NumberOfItems decides how many rule columns get filled, because each block below
                // runs only when the count exceeds the rule's index minus one. For example,
                // NumberOfItems 3 fills Rule1 to Rule3 and leaves Rule4 to Rule7 as DBNull. A
                // value above 7 fills all seven columns, and 0 or less fills none.
                numItems = System.Convert.ToInt32(tableRow["NumberOfItems"]);

                double tmpVal;
                if (numItems > 0)
                {
                    tmpVal = System.Convert.ToDouble(tableRow["GripLengthMin1"]);
                    // GetDisplayString turns the stored number into text in unitSet's distance
                    // unit. SetGripLengths and GetGripLengthsConvert read it back with
                    // GetDoubleValue on the same unit.
                    row1["Rule1"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["GripLengthMax1"]);
                    row2["Rule1"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["ScrewLengthBase1"]);
                    row3["Rule1"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["ScrewLengthDelta1"]);
                    row4["Rule1"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);
                }
                // Each further block repeats the same four reads for the next rule, using the
                // columns with that rule's numeric suffix.
                if (numItems > 1)
                {
                    tmpVal = System.Convert.ToDouble(tableRow["GripLengthMin2"]);
                    row1["Rule2"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["GripLengthMax2"]);
                    row2["Rule2"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["ScrewLengthBase2"]);
                    row3["Rule2"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["ScrewLengthDelta2"]);
                    row4["Rule2"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);
                }
                if (numItems > 2)
                {
                    tmpVal = System.Convert.ToDouble(tableRow["GripLengthMin3"]);
                    row1["Rule3"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["GripLengthMax3"]);
                    row2["Rule3"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["ScrewLengthBase3"]);
                    row3["Rule3"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["ScrewLengthDelta3"]);
                    row4["Rule3"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);
                }
                if (numItems > 3)
                {
                    tmpVal = System.Convert.ToDouble(tableRow["GripLengthMin4"]);
                    row1["Rule4"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["GripLengthMax4"]);
                    row2["Rule4"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["ScrewLengthBase4"]);
                    row3["Rule4"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["ScrewLengthDelta4"]);
                    row4["Rule4"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);
                }
                if (numItems > 4)
                {
                    tmpVal = System.Convert.ToDouble(tableRow["GripLengthMin5"]);
                    row1["Rule5"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["GripLengthMax5"]);
                    row2["Rule5"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["ScrewLengthBase5"]);
                    row3["Rule5"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["ScrewLengthDelta5"]);
                    row4["Rule5"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);
                }
                if (numItems > 5)
                {
                    tmpVal = System.Convert.ToDouble(tableRow["GripLengthMin6"]);
                    row1["Rule6"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["GripLengthMax6"]);
                    row2["Rule6"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["ScrewLengthBase6"]);
                    row3["Rule6"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["ScrewLengthDelta6"]);
                    row4["Rule6"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);
                }
                if (numItems > 6)
                {
                    tmpVal = System.Convert.ToDouble(tableRow["GripLengthMin7"]);
                    row1["Rule7"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["GripLengthMax7"]);
                    row2["Rule7"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["ScrewLengthBase7"]);
                    row3["Rule7"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);

                    tmpVal = System.Convert.ToDouble(tableRow["ScrewLengthDelta7"]);
                    row4["Rule7"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(tmpVal, false);
                }
            }


            // Rows are appended in the fixed order min, max, base, delta. Readers of this table
            // identify each value by its row position, not by any label.
            tableRet.Rows.Add(row1);
            tableRet.Rows.Add(row2);
            tableRet.Rows.Add(row3);
            tableRet.Rows.Add(row4);

            return tableRet;
        }

        /// <summary>
        /// Writes the four-row rule table back into a ScrewNew-shaped row. For each RuleN column
        /// whose first-row cell is non-empty, the four rows are parsed as distances into
        /// GripLengthMinN, GripLengthMaxN, ScrewLengthBaseN and ScrewLengthDeltaN. NumberOfItems is
        /// then set to how many such columns there were. The table needs at least four rows, or
        /// Rows[3] throws. A null table leaves row untouched, including NumberOfItems.
        /// </summary>
        private void SetGripLengths(DataTable table, DataRow row, UnitsSet unitSet)
        {
            int numItems = 0;

            if (table != null)
            {
                // Row order carries the meaning: row1 holds minimums, row2 maximums, row3 base
                // lengths and row4 steps, as built by CreateGripLengthTable.
                DataRow row1 = table.Rows[0];
                DataRow row2 = table.Rows[1];
                DataRow row3 = table.Rows[2];
                DataRow row4 = table.Rows[3];

                // DBNull.ToString() returns an empty string, so a rule cell that
                // CreateGripLengthTable left unfilled counts as absent. Only the first row is
                // tested; rows two to four of a present rule are parsed as they are.
                if (row1["Rule1"].ToString() != "")
                {
                    // GetDoubleValue parses the text in unitSet's distance unit, reversing
                    // GetDisplayString. Passing a different unitSet from the one that built the
                    // table would read the numbers in another unit.
                    row["GripLengthMin1"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row1["Rule1"].ToString());
                    row["GripLengthMax1"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row2["Rule1"].ToString());
                    row["ScrewLengthBase1"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row3["Rule1"].ToString());
                    row["ScrewLengthDelta1"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row4["Rule1"].ToString());
                    // One is added per present rule column, so a table with Rule1 to Rule3 filled
                    // ends with NumberOfItems 3.
                    numItems++;
                }
                if (row1["Rule2"].ToString() != "")
                {
                    row["GripLengthMin2"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row1["Rule2"].ToString());
                    row["GripLengthMax2"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row2["Rule2"].ToString());
                    row["ScrewLengthBase2"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row3["Rule2"].ToString());
                    row["ScrewLengthDelta2"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row4["Rule2"].ToString());
                    numItems++;
                }
                if (row1["Rule3"].ToString() != "")
                {
                    row["GripLengthMin3"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row1["Rule3"].ToString());
                    row["GripLengthMax3"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row2["Rule3"].ToString());
                    row["ScrewLengthBase3"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row3["Rule3"].ToString());
                    row["ScrewLengthDelta3"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row4["Rule3"].ToString());
                    numItems++;
                }
                if (row1["Rule4"].ToString() != "")
                {
                    row["GripLengthMin4"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row1["Rule4"].ToString());
                    row["GripLengthMax4"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row2["Rule4"].ToString());
                    row["ScrewLengthBase4"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row3["Rule4"].ToString());
                    row["ScrewLengthDelta4"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row4["Rule4"].ToString());
                    numItems++;
                }
                if (row1["Rule5"].ToString() != "")
                {
                    row["GripLengthMin5"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row1["Rule5"].ToString());
                    row["GripLengthMax5"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row2["Rule5"].ToString());
                    row["ScrewLengthBase5"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row3["Rule5"].ToString());
                    row["ScrewLengthDelta5"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row4["Rule5"].ToString());
                    numItems++;
                }
                if (row1["Rule6"].ToString() != "")
                {
                    row["GripLengthMin6"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row1["Rule6"].ToString());
                    row["GripLengthMax6"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row2["Rule6"].ToString());
                    row["ScrewLengthBase6"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row3["Rule6"].ToString());
                    row["ScrewLengthDelta6"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row4["Rule6"].ToString());
                    numItems++;
                }
                if (row1["Rule7"].ToString() != "")
                {
                    row["GripLengthMin7"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row1["Rule7"].ToString());
                    row["GripLengthMax7"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row2["Rule7"].ToString());
                    row["ScrewLengthBase7"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row3["Rule7"].ToString());
                    row["ScrewLengthDelta7"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(row4["Rule7"].ToString());
                    numItems++;
                }
                // Assigned for any non-null table, so it becomes 0 when no rule column is present.
                row["NumberOfItems"] = numItems;
            }
        }

        /// <summary>
        /// Builds a new four-row table with the same column names as the editing table, but with
        /// Rule1 to Rule7 typed as double. Each filled text cell is parsed with unitSet's distance
        /// unit. A rule column is converted only when its first-row cell is non-empty. Cells left
        /// unconverted, and the whole Descr column, stay DBNull. A null input yields four rows of
        /// DBNull, and a non-null input with fewer than four rows throws at Rows[3].
        /// </summary>
        public DataTable GetGripLengthsConvert(DataTable table, UnitsSet unitSet)
        {
            DataTable tableRet = new DataTable();

            {
                DataColumn newCol = new DataColumn();
                newCol.DataType = System.Type.GetType("System.String");
                newCol.ColumnName = "Descr";
                tableRet.Columns.Add(newCol);

                newCol = new DataColumn();
                // Unlike the string columns of CreateGripLengthTable, these rule columns hold
                // numbers, so the converted values are stored as doubles.
                newCol.DataType = System.Type.GetType("System.Double");
                newCol.ColumnName = "Rule1";
                tableRet.Columns.Add(newCol);

                newCol = new DataColumn();
                newCol.DataType = System.Type.GetType("System.Double");
                newCol.ColumnName = "Rule2";
                tableRet.Columns.Add(newCol);

                newCol = new DataColumn();
                newCol.DataType = System.Type.GetType("System.Double");
                newCol.ColumnName = "Rule3";
                tableRet.Columns.Add(newCol);

                newCol = new DataColumn();
                newCol.DataType = System.Type.GetType("System.Double");
                newCol.ColumnName = "Rule4";
                tableRet.Columns.Add(newCol);

                newCol = new DataColumn();
                newCol.DataType = System.Type.GetType("System.Double");
                newCol.ColumnName = "Rule5";
                tableRet.Columns.Add(newCol);

                newCol = new DataColumn();
                newCol.DataType = System.Type.GetType("System.Double");
                newCol.ColumnName = "Rule6";
                tableRet.Columns.Add(newCol);

                newCol = new DataColumn();
                newCol.DataType = System.Type.GetType("System.Double");
                newCol.ColumnName = "Rule7";
                tableRet.Columns.Add(newCol);
            }
            // All four rows exist even when table is null, so callers always receive the same
            // shape.
            DataRow row1 = tableRet.NewRow();
            DataRow row2 = tableRet.NewRow();
            DataRow row3 = tableRet.NewRow();
            DataRow row4 = tableRet.NewRow();

            if (table != null)
            {
                DataRow rowTable1 = table.Rows[0];
                DataRow rowTable2 = table.Rows[1];
                DataRow rowTable3 = table.Rows[2];
                DataRow rowTable4 = table.Rows[3];

                // For this rule, rows two to four are each checked on their own, so an empty max,
                // base or step cell stays DBNull instead of being parsed.
                if (rowTable1["Rule1"].ToString() != "")
                {
                    row1["Rule1"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable1["Rule1"].ToString());
                    if (rowTable2["Rule1"].ToString() != "")
                    {
                        row2["Rule1"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable2["Rule1"].ToString());
                    }
                    if (rowTable3["Rule1"].ToString() != "")
                    {
                        row3["Rule1"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable3["Rule1"].ToString());
                    }
                    if (rowTable4["Rule1"].ToString() != "")
                    {
                        row4["Rule1"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable4["Rule1"].ToString());
                    }
                }
                if (rowTable1["Rule2"].ToString() != "")
                {
                    row1["Rule2"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable1["Rule2"].ToString());
                    if (rowTable2["Rule2"].ToString() != "")
                    {
                        row2["Rule2"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable2["Rule2"].ToString());
                    }
                    if (rowTable3["Rule2"].ToString() != "")
                    {
                        row3["Rule2"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable3["Rule2"].ToString());
                    }
                    if (rowTable4["Rule2"].ToString() != "")
                    {
                        row4["Rule2"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable4["Rule2"].ToString());
                    }
                }
                if (rowTable1["Rule3"].ToString() != "")
                {
                    row1["Rule3"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable1["Rule3"].ToString());
                    if (rowTable2["Rule3"].ToString() != "")
                    {
                        row2["Rule3"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable2["Rule3"].ToString());
                    }
                    if (rowTable3["Rule3"].ToString() != "")
                    {
                        row3["Rule3"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable3["Rule3"].ToString());
                    }
                    if (rowTable4["Rule3"].ToString() != "")
                    {
                        row4["Rule3"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable4["Rule3"].ToString());
                    }
                }
                if (rowTable1["Rule4"].ToString() != "")
                {
                    row1["Rule4"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable1["Rule4"].ToString());
                    if (rowTable2["Rule4"].ToString() != "")
                    {
                        row2["Rule4"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable2["Rule4"].ToString());
                    }
                    if (rowTable3["Rule4"].ToString() != "")
                    {
                        row3["Rule4"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable3["Rule4"].ToString());
                    }
                    if (rowTable4["Rule4"].ToString() != "")
                    {
                        row4["Rule4"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable4["Rule4"].ToString());
                    }
                }
                if (rowTable1["Rule5"].ToString() != "")
                {
                    row1["Rule5"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable1["Rule5"].ToString());
                    row2["Rule5"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable2["Rule5"].ToString());
                    row3["Rule5"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable3["Rule5"].ToString());
                    row4["Rule5"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable4["Rule5"].ToString());
                }
                if (rowTable1["Rule6"].ToString() != "")
                {
                    row1["Rule6"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable1["Rule6"].ToString());
                    if (rowTable2["Rule6"].ToString() != "")
                    {
                        row2["Rule6"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable2["Rule6"].ToString());
                    }
                    if (rowTable3["Rule6"].ToString() != "")
                    {
                        row3["Rule6"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable3["Rule6"].ToString());
                    }
                    if (rowTable4["Rule6"].ToString() != "")
                    {
                        row4["Rule6"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable4["Rule6"].ToString());
                    }
                }
                if (rowTable1["Rule7"].ToString() != "")
                {
                    row1["Rule7"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable1["Rule7"].ToString());
                    if (rowTable2["Rule7"].ToString() != "")
                    {
                        row2["Rule7"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable2["Rule7"].ToString());
                    }
                    if (rowTable3["Rule7"].ToString() != "")
                    {
                        row3["Rule7"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable3["Rule7"].ToString());
                    }
                    if (rowTable4["Rule7"].ToString() != "")
                    {
                        row4["Rule7"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(rowTable4["Rule7"].ToString());
                    }
                }
            }

            // Rows are added in the same order as the input rows, so row positions keep their min,
            // max, base, step meaning.
            tableRet.Rows.Add(row1);
            tableRet.Rows.Add(row2);
            tableRet.Rows.Add(row3);
            tableRet.Rows.Add(row4);

            return tableRet;
        }

        /// <summary>
        /// Returns the eight column names Descr and Rule1 to Rule7. Through columns it returns
        /// eight label entries at the same indexes, every one IDS_BOLTS_RULE. The out list is
        /// assigned before the try, so it is set even on the path that returns null.
        /// </summary>
        public ArrayList GetBoltGripLengthsColumns(out ArrayList columns)
        {
            columns = new ArrayList();
            ArrayList colTypes = new ArrayList();

            try
            {
                columns.Add("IDS_BOLTS_RULE");
                columns.Add("IDS_BOLTS_RULE");
                columns.Add("IDS_BOLTS_RULE");
                columns.Add("IDS_BOLTS_RULE");
                columns.Add("IDS_BOLTS_RULE");
                columns.Add("IDS_BOLTS_RULE");
                columns.Add("IDS_BOLTS_RULE");
                columns.Add("IDS_BOLTS_RULE");

                colTypes.Add("Descr");
                colTypes.Add("Rule1");
                colTypes.Add("Rule2");
                colTypes.Add("Rule3");
                colTypes.Add("Rule4");
                colTypes.Add("Rule5");
                colTypes.Add("Rule6");
                colTypes.Add("Rule7");

                return colTypes;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Adds up the SetNutsBolts heights of at most six rows of table, taking the rows with the
        /// highest Position first. Each row supplies Type as the standard, Grade as the material
        /// and DiameterReal as the diameter. A row with no matching height, or whose lookup fails,
        /// adds 0. An empty table returns 0, and a null table throws at Rows.Count.
        /// </summary>
        public double GetHeightFromSetParameterTable(DataTable table)
        {
            string strStandard = "";
            double dDiameter = 0.0;
            string strMaterial = "";
            double dHeight = 0.0;

            int numRows = table.Rows.Count;

            // Select with an empty filter keeps the rows and sorts them by Position, descending.
            // For example, with eight rows at positions 1 to 8, the loop below sums rows 8, 7, 6,
            // 5, 4 and 3 and ignores rows 1 and 2.
            DataRow[] sortedRows = table.Select("", "Position DESC");

            // Limit to 6 items
            if (numRows > 6)
                numRows = 6;

            if (numRows > 0)
            {
                for (int i = 0; i < numRows; i++)
                {
                    DataRow row = sortedRows[i];
                    strStandard = row["Type"].ToString();
                    dDiameter = System.Convert.ToDouble(row["DiameterReal"]);
                    strMaterial = row["Grade"].ToString();

                    dHeight += GetSetNutsBoltsHeight(strStandard, strMaterial, dDiameter);
                }
            }

            return dHeight;
        }

        /// <summary>
        /// Looks up the height for one standard, material and diameter in SetNutsBolts and returns
        /// the Height of the first match. No match and any exception during the read both give 0.0,
        /// so a caller cannot tell a missing entry from a failed read or a stored zero.
        /// </summary>
        public double GetSetNutsBoltsHeight(string Standard, string Material, double Diameter)
        {
            try
            {
                double dResult = 0.0;
                string strReadString = "SELECT [Height] FROM [SetNutsBolts]";
                Dictionary<string, object> searchCol = new Dictionary<string, object>();
                searchCol.Add("Standard", Standard);
                searchCol.Add("Material", Material);
                // The diameter goes to ReadTable as text from double.ToString, the same way as in
                // CreateGripLengthTable.
                searchCol.Add("Diameter", Diameter.ToString());

                DataTable table = ReadTable("SetNutsBolts", strReadString, searchCol, "", "");
                if (table.Rows.Count > 0)
                {
                    dResult = System.Convert.ToDouble(table.Rows[0]["Height"]);
                }

                return dResult;
            }
            catch (Exception)
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Returns the ScrewNew rows for a standard, optionally narrowed by material and diameter.
        /// An empty Grade or a Diameter of 0 or less drops that filter. For example, a name with
        /// Grade "" and Diameter 0 matches every material and diameter of that standard. An empty
        /// Name returns null without reading, and any exception also returns null, so callers must
        /// check for null before using Rows.
        /// </summary>
        public DataTable GetScrewNewRows(string Name, string Grade, double Diameter)
        {
            try
            {
                if (Name != "")
                {
                    string readString = "SELECT * FROM [ScrewNew]";
                    Dictionary<string, object> searchCol = new Dictionary<string, object>();
                    searchCol.Add("Standard", Name);
                    if (Grade != "")
                    {
                        searchCol.Add("Material", Grade);
                    }
                    if (Diameter > 0.0)
                    {
                        // Here the diameter is added as a double, whereas CreateGripLengthTable
                        // and GetSetNutsBoltsHeight pass it as a string.
                        searchCol.Add("Diameter", Diameter);
                    }
                    return ReadTable("ScrewNew", readString, searchCol, "", "");
                }

                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

/*
 * Reads, converts and writes bolt-set data held in the SetOfBolts, SetBolts and ScrewNew tables,
 * and reads the screw hole lookup tables; all of it belongs to the partial class AstorBase.
 * SetBolts is edited in four steps. GetConvertedSetBoltsTable builds a display table whose Length
 * and Weight are unit-formatted strings, the caller edits that table, ConvertSetBoltsTableRows
 * maps each Deleted, Modified or Added display row back onto the stored table, and
 * SaveSetBoltsTable writes the stored table's pending changes. Every save opens its own
 * connection, lets a DbCommandBuilder derive write commands from a SELECT * of the table, and
 * sends deleted rows, then modified rows, then added rows. The ScrewNew methods load the whole
 * table, find rows with GetSetOfBoltsFilterCriteria and write the changes back on the same
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using ASRepository;
using Autodesk.AdvanceSteel.DotNetRoots.Units;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    public sealed partial class AstorBase : DatabaseAccessBasis
    {
        /// <summary>
        /// Unpacks one SetOfBolts row into loose values. The "Length" column is read as the item
        /// count, and that count decides how many of the six numbered column groups (DINn,
        /// "Diametern (mm)", Materialn, Positionn) are read. Items beyond the count keep the
        /// defaults "" and 0. For example, numItems = 3 fills items 1 to 3 and leaves items 4 to 6
        /// empty. A count of 0 or less reads no group, and a count above 6 still reads only six.
        /// </summary>
        public void GetSetOfBoltsRowValues(DataRow row, out string standard, out string material, out double diameter, out bool explodable,
            out int numItems, out string source, out string setName,
            out string din1, out double diam1, out string mat1, out int pos1,
            out string din2, out double diam2, out string mat2, out int pos2,
            out string din3, out double diam3, out string mat3, out int pos3,
            out string din4, out double diam4, out string mat4, out int pos4,
            out string din5, out double diam5, out string mat5, out int pos5,
            out string din6, out double diam6, out string mat6, out int pos6
            )
        {
            // ToString turns a DBNull cell into "", so the string columns never yield null. The
            // numeric Convert calls below throw InvalidCastException on DBNull, so those cells
            // must hold values.
            standard = row["Standard"].ToString();
            material = row["Material"].ToString();
            source = row["Source"].ToString();
            setName = row["Set"].ToString();
            diameter = Convert.ToDouble(row["Diameter"]);
            explodable = Convert.ToBoolean(row["Explodeable"]);
            numItems = Convert.ToInt32(row["Length"]);
            // Every out parameter must be assigned before the method returns, so each slot gets a
            // default here; the guarded blocks below overwrite only the slots the count covers.
            din1 = ""; diam1 = 0.0; mat1 = ""; pos1 = 0;
            din2 = ""; diam2 = 0.0; mat2 = ""; pos2 = 0;
            din3 = ""; diam3 = 0.0; mat3 = ""; pos3 = 0;
            din4 = ""; diam4 = 0.0; mat4 = ""; pos4 = 0;
            din5 = ""; diam5 = 0.0; mat5 = ""; pos5 = 0;
            din6 = ""; diam6 = 0.0; mat6 = ""; pos6 = 0;
            if (numItems > 0)
            {
                // The column names hold spaces and parentheses, so the row must come from a table
                // that keeps these exact names.
                din1 = row["DIN1"].ToString();
                diam1 = Convert.ToDouble(row["Diameter1 (mm)"]);
                mat1 = row["Material1"].ToString();
                pos1 = Convert.ToInt32(row["Position1"]);
            }
            if (numItems > 1)
            {
                din2 = row["DIN2"].ToString();
                diam2 = Convert.ToDouble(row["Diameter2 (mm)"]);
                mat2 = row["Material2"].ToString();
                pos2 = Convert.ToInt32(row["Position2"]);
            }
            if (numItems > 2)
            {
                din3 = row["DIN3"].ToString();
                diam3 = Convert.ToDouble(row["Diameter3 (mm)"]);
                mat3 = row["Material3"].ToString();
                pos3 = Convert.ToInt32(row["Position3"]);
            }
            if (numItems > 3)
            {
                din4 = row["DIN4"].ToString();
                diam4 = Convert.ToDouble(row["Diameter4 (mm)"]);
                mat4 = row["Material4"].ToString();
                pos4 = Convert.ToInt32(row["Position4"]);
            }
            if (numItems > 4)
            {
                din5 = row["DIN5"].ToString();
                diam5 = Convert.ToDouble(row["Diameter5 (mm)"]);
                mat5 = row["Material5"].ToString();
                pos5 = Convert.ToInt32(row["Position5"]);
            }
            if (numItems > 5)
            {
                din6 = row["DIN6"].ToString();
                diam6 = Convert.ToDouble(row["Diameter6 (mm)"]);
                mat6 = row["Material6"].ToString();
                pos6 = Convert.ToInt32(row["Position6"]);
            }
        }

        /// <summary>
        /// Builds a DataTable filter expression that matches one bolt set exactly on Standard,
        /// Material and Diameter. The strings are passed through EscapeFilterValue before they are
        /// put in quotes.
        /// </summary>
        public string CreateSearchParameters4SetOfBolts(string Standard, string Material, double Diameter)
        {
            // The invariant culture keeps a '.' decimal separator, so 12.5 gives "Diameter = 12.5"
            // under any locale. This is an exact equality test, unlike the _eps band used in
            // GetSetBoltsFilterCriteria.
            return "Standard = '" + EscapeFilterValue(Standard) + "' AND Material = '" + EscapeFilterValue(Material) + "' AND Diameter = " + Diameter.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes the pending row changes of newTable to the SetOfBolts table. Rows are matched to
        /// database rows through the update and delete commands that the command builder derives
        /// from the SELECT below, so newTable's columns must match that table.
        /// </summary>
        public void SaveSetOfBoltsTable(DataTable newTable)
        {
            // A new database object and connection are made on each call; nothing is kept between
            // saves.
            IDatabase db = DatabaseFactory.CreateDatabase();

            // open the connection with the database
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                // Any failure, whether opening, building commands or updating, ends the method
                // silently. Batches already sent before the failure stay written, and the caller
                // gets no signal.
                try
                {
                    // The builder can only derive commands when this select returns the table's
                    // key columns, which SELECT * does.
                    string sqlsearch = string.Format("SELECT * FROM {0}", "SetOfBolts");

                    using (DbDataAdapter dbad = db.CreateDataAdapter())
                    {
                        dbad.SelectCommand = db.CreateCommand(sqlsearch, conn);

                        // Creating the builder for the adapter is enough for Update to get insert,
                        // update and delete commands; the local variable is not used again.
                        DbCommandBuilder dbcb = db.CreateCommandBuilder(dbad);
                        // Brackets quote the generated column names, which is needed for names
                        // that contain spaces, such as "Diameter1 (mm)".
                        dbcb.QuotePrefix = "[";
                        dbcb.QuoteSuffix = "]";

                        //upload and update of the deleted and modified rows
                        dbad.Update(newTable.Select(null, null, DataViewRowState.Deleted));
                        // Deletions are sent first, then modifications, then additions. A row
                        // deleted and re-added with the same key values is therefore removed from
                        // the database before its replacement is inserted. By default Update
                        // accepts each row that succeeds, so a second save does not resend it.
                        dbad.Update(newTable.Select(null, null, DataViewRowState.ModifiedCurrent));
                        //upload and update of the inserted rows
                        dbad.Update(newTable.Select(null, null, DataViewRowState.Added));
                    }
                }
                catch (Exception)
                {
                    // Returning here disposes the connection through the using block.
                    return;
                }
            }
        }

        /// <summary>
        /// These setters write one column of a row. On an unchanged row that has been added to a
        /// table, the row becomes Modified and is picked up by the ModifiedCurrent pass of a save.
        /// </summary>
        public void ModifyBoltStandard(DataRow newRow, string standard)
        {
            newRow["Standard"] = standard;
        }

        public void ModifyBoltGrade(DataRow newRow, string grade)
        {
            newRow["Material"] = grade;
        }

        public void ModifyBoltDiameter(DataRow newRow, double diameter)
        {
            newRow["Diameter"] = diameter;
        }

        public void ModifyBoltSet(DataRow newRow, string setname)
        {
            newRow["Set"] = setname;
        }

        /// <summary>
        /// Loads the whole SetBolts table with its source schema. Unlike most readers here it has
        /// no try/catch, so connection or query errors reach the caller.
        /// </summary>
        public DataTable GetSetBoltsTable()
        {
            DataTable table = new DataTable("SetBolts");
            // The connection is not opened explicitly; Fill and FillSchema open a closed
            // connection and close it again.
            IDatabase db = DatabaseFactory.CreateDatabase();
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                string sqlsearch = string.Format("SELECT * FROM {0}", "SetBolts");
                using (DbDataAdapter dbad = db.CreateDataAdapter())
                {
                    dbad.SelectCommand = db.CreateCommand(sqlsearch, conn);
                    DbCommandBuilder dbcb = db.CreateCommandBuilder(dbad);
                    dbcb.QuotePrefix = "[";
                    dbcb.QuoteSuffix = "]";
                    // FillSchema runs first so the table gets the database's column types and
                    // primary key. With a primary key in place, Fill merges rows by key instead of
                    // appending duplicates.
                    dbad.FillSchema(table, SchemaType.Source);
                    dbad.Fill(table);
                }
            }
            return table;
        }

        /// <summary>
        /// Returns the SetBolts rows for one standard, narrowed further by grade and diameter when
        /// they are given. An empty Name returns null without querying, and any exception also
        /// returns null, so callers must check for null.
        /// </summary>
        public DataTable GetSetBoltsRows(string Name, string Grade, double Diameter)
        {
            try
            {
                if (Name != "")
                {
                    string sqlsearch = "SELECT * FROM [SetBolts]";
                    Dictionary<string, object> keys = new Dictionary<string, object>();
                    keys.Add("Standard", Name);
                    // An empty Grade adds no Material key, so all grades of the standard are
                    // returned.
                    if (Grade != "")
                    {
                        keys.Add("Material", Grade);
                    }
                    // A Diameter of 0 or less adds no Diameter key. For example ("X", "", 0)
                    // filters on Standard only.
                    if (Diameter > 0.0)
                    {
                        keys.Add("Diameter", Diameter);
                    }
                    // ReadTable receives the keys as column and value pairs together with the
                    // select text.
                    return ReadTable("SetBolts", sqlsearch, keys, "", "");
                }
                else
                    return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the schema of the display table used for editing SetBolts. It has 13 columns and
        /// no key. Length and Weight are strings so they can hold unit-formatted text. OrigLength
        /// keeps the stored numeric length, which is used to find the stored row again and to sort.
        /// </summary>
        private DataTable CreateConvertedSetBoltsTable()
        {
            DataTable convTable = new DataTable();
            DataColumn column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "Standard";
            convTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "Material";
            convTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Double");
            column.ColumnName = "Diameter";
            convTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            // Length is a String here while the stored column is numeric; ConvertSetBoltsRow
            // parses it back.
            column.ColumnName = "Length";
            convTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Double");
            column.ColumnName = "ScrewHeadOuterDiameter";
            convTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Double");
            column.ColumnName = "HeadHeight";
            convTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Int32");
            column.ColumnName = "NumberOfCorners";
            convTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "Name";
            convTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "Weight";
            convTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "OwnerText";
            convTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.String");
            column.ColumnName = "Source";
            convTable.Columns.Add(column);
            column = new DataColumn();
            column.DataType = System.Type.GetType("System.Int32");
            column.ColumnName = "Type";
            convTable.Columns.Add(column);
            column = new DataColumn();
            // OrigLength does not exist in SetBolts; it is filled only by
            // GetConvertedSetBoltsTable.
            column.DataType = System.Type.GetType("System.Double");
            column.ColumnName = "OrigLength";
            convTable.Columns.Add(column);
            return convTable;
        }

        /// <summary>
        /// Names the display column that holds the formatted length; it is the same name the stored
        /// table uses for the numeric length.
        /// </summary>
        public string GetSetBoltsLengthColName()
        {
            return "Length";
        }

        /// <summary>
        /// Reads the whole SetBolts table and returns a display copy in which Length and Weight are
        /// formatted with the distance and weight units of unitSet. The copy has no link to the
        /// stored table; ConvertSetBoltsTableRows re-finds stored rows by value.
        /// </summary>
        public DataTable GetConvertedSetBoltsTable(UnitsSet unitSet)
        {
            DataTable origTable = GetSetBoltsTable();
            DataTable convTable = CreateConvertedSetBoltsTable();
            // Columns are copied by name, so SetBolts must contain every column named below or the
            // indexer throws.
            foreach (DataRow origRow in origTable.Rows)
            {
                DataRow convRow = convTable.NewRow();
                convRow["Standard"] = origRow["Standard"];
                convRow["Material"] = origRow["Material"];
                convRow["Diameter"] = origRow["Diameter"];
                convRow["ScrewHeadOuterDiameter"] = origRow["ScrewHeadOuterDiameter"];
                convRow["HeadHeight"] = origRow["HeadHeight"];
                convRow["NumberOfCorners"] = origRow["NumberOfCorners"];
                convRow["Name"] = origRow["Name"];
                convRow["OwnerText"] = origRow["OwnerText"];
                convRow["Source"] = origRow["Source"];
                convRow["Type"] = origRow["Type"];
                if (origRow["Length"].ToString() != "")
                {
                    // GetDisplayString turns the stored number into display text for the distance
                    // unit. The boolean and separator arguments are passed unchanged to the unit
                    // formatter.
                    convRow["Length"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDisplayString(Convert.ToDouble(origRow["Length"]), false, false, false, false, ' ', false);
                    // The raw value is kept so that lookups and sorting do not depend on
                    // re-parsing the formatted text.
                    convRow["OrigLength"] = origRow["Length"];
                }
                if (origRow["Weight"].ToString() != "")
                {
                    // The stored weight is multiplied by 1000 before formatting, and
                    // ConvertSetBoltsRow divides by 1000 on the way back. For example, a stored
                    // 0.05 is formatted from 50.
                    convRow["Weight"] = unitSet.GetUnit(Unit.eUnitType.kWeight).GetDisplayString(Convert.ToDouble(origRow["Weight"]) * 1000.0, false, false, false, false, ' ', false);
                }
                convTable.Rows.Add(convRow);
            }
            // Accepting here makes every display row Unchanged. Later edits then show up as
            // Modified, Added or Deleted, which is the row state ConvertSetBoltsTableRows switches
            // on.
            convTable.AcceptChanges();
            return convTable;
        }

        /// <summary>
        /// Applies the edits made in a display table from GetConvertedSetBoltsTable onto origTable,
        /// which must be the stored SetBolts table. The stored row is found by Standard, Material,
        /// and Diameter and OrigLength within _eps. A failure on one row skips only that row. The
        /// changes stay pending in origTable until SaveSetBoltsTable writes them.
        /// </summary>
        public void ConvertSetBoltsTableRows(DataTable convTable, DataTable origTable, UnitsSet unitSet)
        {
            foreach (DataRow convRow in convTable.Rows)
            {
                // Unchanged rows fall through all branches and are left as they are.
                if (convRow.RowState == DataRowState.Deleted)
                {
                    try
                    {
                        // The values of a Deleted row cannot be read through the default row
                        // version. RejectChanges restores the row so its key values can be read,
                        // and the row is deleted again below.
                        convRow.RejectChanges();
                        string sStandard = convRow["Standard"].ToString();
                        string sMaterial = convRow["Material"].ToString();
                        double dDiameter = Convert.ToDouble(convRow["Diameter"]);
                        double dLength = Convert.ToDouble(convRow["OrigLength"]);
                        // Band matching avoids exact floating-point equality. For dDiameter = 16
                        // the filter keeps diameters strictly between 16 - _eps and 16 + _eps, and
                        // OrigLength is matched the same way against the stored Length.
                        string searchString = "Standard = '" + EscapeFilterValue(sStandard) + "' AND Material = '" + EscapeFilterValue(sMaterial) + "' AND Diameter < " + (dDiameter + _eps).ToString(CultureInfo.InvariantCulture) + " AND Diameter > " + (dDiameter - _eps).ToString(CultureInfo.InvariantCulture) + " AND Length < " + (dLength + _eps).ToString(CultureInfo.InvariantCulture) + " AND Length > " + (dLength - _eps).ToString(CultureInfo.InvariantCulture);
                        DataRow[] foundRows = origTable.Select(searchString);
                        // Only the first match is deleted. When nothing matches, only the display
                        // row is deleted again.
                        if (foundRows.Length != 0)
                        {
                            foundRows[0].Delete();
                        }
                        // The row was accepted earlier, so Delete marks it Deleted instead of
                        // removing it. The Rows collection being enumerated therefore keeps its
                        // size.
                        convRow.Delete();
                    }
                    catch (Exception)
                    {
                        // If the lookup or conversion throws after RejectChanges, the display row
                        // stays Unchanged rather than Deleted.
                        continue;
                    }
                }
                else if (convRow.RowState == DataRowState.Modified)
                {
                    // The lookup uses the row's current Standard, Material and Diameter. When
                    // these no longer match any stored row, the else branch appends a new stored
                    // row instead of changing one.
                    try
                    {
                        string sStandard = convRow["Standard"].ToString();
                        string sMaterial = convRow["Material"].ToString();
                        double dDiameter = Convert.ToDouble(convRow["Diameter"]);
                        double dLength = Convert.ToDouble(convRow["OrigLength"]);
                        string searchString = "Standard = '" + EscapeFilterValue(sStandard) + "' AND Material = '" + EscapeFilterValue(sMaterial) + "' AND Diameter < " + (dDiameter + _eps).ToString(CultureInfo.InvariantCulture) + " AND Diameter > " + (dDiameter - _eps).ToString(CultureInfo.InvariantCulture) + " AND Length < " + (dLength + _eps).ToString(CultureInfo.InvariantCulture) + " AND Length > " + (dLength - _eps).ToString(CultureInfo.InvariantCulture);
                        DataRow[] foundRows = origTable.Select(searchString);
                        // Only the first matching stored row is overwritten.
                        if (foundRows.Length != 0)
                        {
                            DataRow origRow = foundRows[0];
                            ConvertSetBoltsRow(convRow, origRow, unitSet);
                        }
                        else
                        {
                            DataRow origRow = origTable.NewRow();
                            ConvertSetBoltsRow(convRow, origRow, unitSet);
                            origTable.Rows.Add(origRow);
                        }
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
                else if (convRow.RowState == DataRowState.Added)
                {
                    // Added rows have no OrigLength to search by, so they always become new stored
                    // rows. Conversion errors drop the row silently.
                    try
                    {
                        DataRow origRow = origTable.NewRow();
                        ConvertSetBoltsRow(convRow, origRow, unitSet);
                        origTable.Rows.Add(origRow);
                    }
                    catch (Exception)
                    { }
                }
            }
        }

        /// <summary>
        /// Copies a display row into a stored row and turns the formatted Length and Weight text
        /// back into numbers with the units of unitSet. It is the inverse of the conversion in
        /// GetConvertedSetBoltsTable.
        /// </summary>
        private void ConvertSetBoltsRow(DataRow convRow, DataRow origRow, UnitsSet unitSet)
        {
            origRow["Standard"] = convRow["Standard"];
            origRow["Material"] = convRow["Material"];
            origRow["Diameter"] = convRow["Diameter"];
            origRow["ScrewHeadOuterDiameter"] = convRow["ScrewHeadOuterDiameter"];
            origRow["HeadHeight"] = convRow["HeadHeight"];
            origRow["NumberOfCorners"] = convRow["NumberOfCorners"];
            origRow["Name"] = convRow["Name"];
            origRow["OwnerText"] = convRow["OwnerText"];
            origRow["Source"] = convRow["Source"];
            origRow["Type"] = convRow["Type"];
            // An empty Length or Weight text leaves the stored column untouched. A new row keeps
            // its column default, and an existing row keeps its old value.
            if (convRow["Length"].ToString() != "")
            {
                origRow["Length"] = unitSet.GetUnit(Unit.eUnitType.kDistance).GetDoubleValue(convRow["Length"].ToString());
            }
            if (convRow["Weight"].ToString() != "")
            {
                // Dividing by 1000 undoes the multiplication by 1000 used for display. For
                // example, an entered 50 is stored as 0.05.
                origRow["Weight"] = unitSet.GetUnit(Unit.eUnitType.kWeight).GetDoubleValue(convRow["Weight"].ToString()) / 1000.0;
            }
        }

        /// <summary>
        /// Returns three SetBolts column names, and through the out parameter the three resource
        /// string ids that label them. The lists are paired by index: Length with
        /// IDS_ANCHORS_LENGTH, Weight with IDS_ANCHORS_WEIGHT, Name with IDS_ANCHORS_PARTNAME.
        /// </summary>
        public System.Collections.ArrayList GetSetBoltsColumns(out System.Collections.ArrayList columns)
        {
            try
            {
                columns = new System.Collections.ArrayList();
                System.Collections.ArrayList dbColumns = new System.Collections.ArrayList();
                columns.Add("IDS_ANCHORS_LENGTH");
                dbColumns.Add("Length");
                columns.Add("IDS_ANCHORS_WEIGHT");
                dbColumns.Add("Weight");
                columns.Add("IDS_ANCHORS_PARTNAME");
                dbColumns.Add("Name");
                return dbColumns;
            }
            catch (Exception)
            {
                columns = null;
                return null;
            }
        }

        /// <summary>
        /// Builds a DataTable filter for SetBolts rows of one standard, optionally narrowed by
        /// material and diameter.
        /// </summary>
        public string GetSetBoltsFilterCriteria(string standard, string material, double diam)
        {
            string filterCriteria = "Standard = '" + EscapeFilterValue(standard) + "'";
            // An empty material adds no Material condition.
            if (material != "")
            {
                filterCriteria += " AND Material = '" + EscapeFilterValue(material) + "'";
            }
            // -1.0 is the marker for "any diameter"; any other value adds an _eps band. For
            // example ("A", "", -1.0) yields just "Standard = 'A'".
            if (diam != -1.0)
            {
                filterCriteria += " AND Diameter < " + (diam + _eps).ToString(CultureInfo.InvariantCulture) + " AND Diameter > " + (diam - _eps).ToString(CultureInfo.InvariantCulture);
            }
            return filterCriteria;
        }

        /// <summary>
        /// Copies the twelve stored SetBolts columns between two rows without unit conversion.
        /// OrigLength is not copied, so both rows need the stored columns and the copy works
        /// between stored rows.
        /// </summary>
        public void CopySetBoltsRow(DataRow newRow, DataRow oldRow)
        {
            newRow["Standard"] = oldRow["Standard"];
            newRow["Material"] = oldRow["Material"];
            newRow["Diameter"] = oldRow["Diameter"];
            newRow["ScrewHeadOuterDiameter"] = oldRow["ScrewHeadOuterDiameter"];
            newRow["HeadHeight"] = oldRow["HeadHeight"];
            newRow["NumberOfCorners"] = oldRow["NumberOfCorners"];
            newRow["Name"] = oldRow["Name"];
            newRow["OwnerText"] = oldRow["OwnerText"];
            newRow["Source"] = oldRow["Source"];
            newRow["Type"] = oldRow["Type"];
            newRow["Length"] = oldRow["Length"];
            newRow["Weight"] = oldRow["Weight"];
        }

        /// <summary>
        /// Sorting uses the numeric OrigLength, because the display Length is text and would order
        /// "10" before "9".
        /// </summary>
        public string GetSetBoltsSortColumn()
        {
            return "OrigLength ASC";
        }

        /// <summary>
        /// Fills a new SetBolts row from raw values; length and weight are stored as given, with no
        /// unit conversion. Type is fixed to 1, while ModifySetBoltsStudRow writes Type 2.
        /// </summary>
        public void CreateSetBoltsRow(DataRow newRow, string standard, string material, double diameter,
            double length, double OuterDiam, double headHeight, int numCorners, string partName,
            double weight, string author, string source)
        {
            newRow["Standard"] = standard;
            newRow["Material"] = material;
            newRow["Diameter"] = diameter;
            newRow["Length"] = length;
            newRow["ScrewHeadOuterDiameter"] = OuterDiam;
            newRow["HeadHeight"] = headHeight;
            newRow["NumberOfCorners"] = numCorners;
            newRow["Name"] = partName;
            newRow["OwnerText"] = author;
            newRow["Source"] = source;
            newRow["Type"] = 1;
            newRow["Weight"] = weight;
        }

        /// <summary>
        /// Updates the descriptive columns of a SetBolts row and sets Type to 1. Length, Weight and
        /// Name are left as they are.
        /// </summary>
        public void ModifySetBoltsRow(DataRow row, string standard, string material, double diameter,
            double OuterDiam, double headHeight, int numCorners, string author, string source, UnitsSet unitSet)
        {
            row["Standard"] = standard;
            row["Material"] = material;
            row["Diameter"] = diameter;
            row["ScrewHeadOuterDiameter"] = OuterDiam;
            row["HeadHeight"] = headHeight;
            row["NumberOfCorners"] = numCorners;
            row["Source"] = source;
            row["Type"] = 1;
            // An empty author keeps the existing OwnerText instead of clearing it.
            if (author != "")
            {
                row["OwnerText"] = author;
            }
        }

        /// <summary>
        /// Same updates as ModifySetBoltsRow, except that Type is set to 2.
        /// </summary>
        public void ModifySetBoltsStudRow(DataRow row, string standard, string material, double diameter,
            double OuterDiam, double headHeight, int numCorners, string author, string source, UnitsSet unitSet)
        {
            row["Standard"] = standard;
            row["Material"] = material;
            row["Diameter"] = diameter;
            row["ScrewHeadOuterDiameter"] = OuterDiam;
            row["HeadHeight"] = headHeight;
            row["NumberOfCorners"] = numCorners;
            row["Source"] = source;
            row["Type"] = 2;
            if (author != "")
            {
                row["OwnerText"] = author;
            }
        }

        /// <summary>
        /// Writes the pending changes of newTable to the SetBolts table, with the same connection,
        /// command building, ordering and silent failure as SaveSetOfBoltsTable. newTable must
        /// carry the stored SetBolts columns, such as the origTable updated by
        /// ConvertSetBoltsTableRows, not the display table.
        /// </summary>
        public void SaveSetBoltsTable(DataTable newTable)
        {
            IDatabase db = DatabaseFactory.CreateDatabase();

            // open the connection with the database
            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                try
                {
                    string sqlsearch = string.Format("SELECT * FROM {0}", "SetBolts");

                    using (DbDataAdapter dbad = db.CreateDataAdapter())
                    {
                        dbad.SelectCommand = db.CreateCommand(sqlsearch, conn);

                        DbCommandBuilder dbcb = db.CreateCommandBuilder(dbad);
                        dbcb.QuotePrefix = "[";
                        dbcb.QuoteSuffix = "]";

                        //upload and update of the deleted and modified rows
                        dbad.Update(newTable.Select(null, null, DataViewRowState.Deleted));
                        // The order is deleted, then modified, then added, so deletions reach the
                        // database before inserts that may reuse their key values.
                        dbad.Update(newTable.Select(null, null, DataViewRowState.ModifiedCurrent));
                        //upload and update of the inserted rows
                        dbad.Update(newTable.Select(null, null, DataViewRowState.Added));
                    }
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Looks up the head geometry of one bolt set in SetBolts and returns the first matching
        /// row's values. When nothing matches, or when anything throws, the outputs stay 0.
        /// </summary>
        public void GetSetBoltsParameters(string standard, string material, double diameter,
            out double OuterDiam, out double headHeight, out int Corners)
        {
            OuterDiam = 0.0;
            headHeight = 0.0;
            Corners = 0;
            try
            {
                string sqlsearch = "SELECT * FROM [SetBolts]";
                Dictionary<string, object> keys = new Dictionary<string, object>();
                keys.Add("Standard", standard);
                keys.Add("Material", material);
                // The diameter is passed to ReadTable as text from the current culture's ToString,
                // not as a number.
                keys.Add("Diameter", diameter.ToString());
                DataTable temp = ReadTable("SetBolts", sqlsearch, keys, "", "");
                // Only the first matching row is used.
                if (temp.Rows.Count > 0)
                {
                    DataRow row = temp.Rows[0];
                    OuterDiam = Convert.ToDouble(row["ScrewHeadOuterDiameter"]);
                    headHeight = Convert.ToDouble(row["HeadHeight"]);
                    Corners = Convert.ToInt32(row["NumberOfCorners"]);
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Unpacks the stud-related columns of one SetBolts row. DBNull in any numeric column makes
        /// Convert throw InvalidCastException to the caller.
        /// </summary>
        public void GetStudSetBoltsRowValues(DataRow row, out string standard, out string material, out double diameter,
            out double OuterDiam, out double headHeight, out int numCorners, out string source)
        {
            standard = row["Standard"].ToString();
            material = row["Material"].ToString();
            diameter = Convert.ToDouble(row["Diameter"]);
            OuterDiam = Convert.ToDouble(row["ScrewHeadOuterDiameter"]);
            headHeight = Convert.ToDouble(row["HeadHeight"]);
            numCorners = Convert.ToInt32(row["NumberOfCorners"]);
            source = row["Source"].ToString();
        }

        /// <summary>
        /// Returns the ScrewHoleLocation choices with the names of their key and display columns,
        /// for binding a selection list. On failure it returns null, while the out names are still
        /// set.
        /// </summary>
        public DataTable getHoleLocation(out string keyColName, out string displayColName)
        {
            keyColName = "Key";
            displayColName = "RunName";
            try
            {
                // Only the two columns named by the out parameters are selected.
                string sqlsearch = "SELECT [Key], [RunName] FROM [ScrewHoleLocation]";
                return ReadTable("ScrewHoleLocation", sqlsearch);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Like getHoleLocation, but for ScrewHoleType and restricted to the rows with Key 1, 5 or
        /// 6.
        /// </summary>
        public DataTable getHoleType(out string keyColName, out string displayColName)
        {
            keyColName = "Key";
            displayColName = "RunName";
            try
            {
                string sqlsearch = "SELECT [Key], [RunName] FROM [ScrewHoleType] WHERE [Key] = 1 OR [Key] = 5 OR [Key] = 6";
                return ReadTable("ScrewHoleType", sqlsearch);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the hole settings stored in ScrewNew for one bolt set identified by standard,
        /// material, diameter and set name. Only the first matching row is used. There is no
        /// try/catch, so ReadTable errors reach the caller.
        /// </summary>
        public void getHoleSettings(string standard, string material, double diameter, string set,
            out int location, out int holeType, out double tolerance, out double depth, out double angle,
            out double headDiam)
        {
            // -1 for location and hole type, and 0 for the measures, are what the caller gets when
            // no row matches or a cell is empty.
            location = -1;
            holeType = -1;
            tolerance = 0.0;
            depth = 0.0;
            angle = 0.0;
            headDiam = 0.0;
            string sqlsearch = "SELECT * FROM [ScrewNew]";
            Dictionary<string, object> keys = new Dictionary<string, object>();
            keys.Add("Standard", standard);
            keys.Add("Material", material);
            keys.Add("Diameter", diameter.ToString());
            keys.Add("Set", set);
            DataTable temp = ReadTable("ScrewNew", sqlsearch, keys, "", "");
            if (temp.Rows.Count > 0)
            {
                DataRow row = temp.Rows[0];
                // Each column is converted only when its text is not empty, so a DBNull cell keeps
                // the default instead of throwing.
                if (row["Location"].ToString() != "")
                {
                    location = Convert.ToInt32(row["Location"]);
                }
                if (row["HoleType"].ToString() != "")
                {
                    holeType = Convert.ToInt32(row["HoleType"]);
                }
                if (row["HoleTolerance"].ToString() != "")
                {
                    tolerance = Convert.ToDouble(row["HoleTolerance"]);
                }
                if (row["Depth"].ToString() != "")
                {
                    depth = Convert.ToDouble(row["Depth"]);
                }
                if (row["Angle"].ToString() != "")
                {
                    angle = Convert.ToDouble(row["Angle"]);
                }
                if (row["HeadDiameter"].ToString() != "")
                {
                    headDiam = Convert.ToDouble(row["HeadDiameter"]);
                }
            }
        }

        /// <summary>
        /// Writes hole settings given as text into a ScrewNew row. An empty string leaves that
        /// column unchanged. Text that is not a number makes Convert throw FormatException, which
        /// reaches the caller.
        /// </summary>
        private void setHoleSettings(DataRow row, string location, string holeType, string tolerance, string depth, string angle,
            string headDiam)
        {
            if (location != "")
            {
                row["Location"] = Convert.ToInt32(location);
            }
            if (holeType != "")
            {
                row["HoleType"] = Convert.ToInt32(holeType);
            }
            if (tolerance != "")
            {
                row["HoleTolerance"] = Convert.ToDouble(tolerance);
            }
            if (depth != "")
            {
                row["Depth"] = Convert.ToDouble(depth);
            }
            if (angle != "")
            {
                row["Angle"] = Convert.ToDouble(angle);
            }
            if (headDiam != "")
            {
                row["HeadDiameter"] = Convert.ToDouble(headDiam);
            }
        }

        /// <summary>
        /// Stores hole settings and grip lengths for one bolt set in ScrewNew. It updates the first
        /// row that matches the set, or adds a new row when none does, and writes the change on the
        /// same connection. Any exception, including a parse error in setHoleSettings, ends the
        /// method silently with nothing saved.
        /// </summary>
        public void saveGripsAndHoles(string standard, string material, double diameter, string setName, DataTable table,
            UnitsSet unitSet,
            string location, string holeType, string tolerance, string depth, string angle,
            string headDiam)
        {
            // The whole ScrewNew table is loaded so that the match and the write use the same
            // adapter and schema.
            DataTable setOfBoltsTable = new DataTable("ScrewNew");
            IDatabase db = DatabaseFactory.CreateDatabase();

            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                try
                {
                    string sqlsearch = string.Format("SELECT * FROM {0}", "ScrewNew");
                    using (DbDataAdapter dbad = db.CreateDataAdapter())
                    {
                        dbad.SelectCommand = db.CreateCommand(sqlsearch, conn);

                        DbCommandBuilder dbcb = db.CreateCommandBuilder(dbad);
                        dbcb.QuotePrefix = "[";
                        dbcb.QuoteSuffix = "]";

                        // FillSchema gives the table its key and column types before Fill, which
                        // the generated update commands rely on.
                        dbad.FillSchema(setOfBoltsTable, SchemaType.Source);
                        dbad.Fill(setOfBoltsTable);

                        string strCriteria = GetSetOfBoltsFilterCriteria(standard, material, diameter, setName);
                        DataRow[] existingRows = setOfBoltsTable.Select(strCriteria);
                        DataRow newRow = null;
                        // When several rows match, only the first is changed.
                        if (existingRows.Length != 0)
                        {
                            newRow = existingRows[0];
                            setHoleSettings(newRow, location, holeType, tolerance, depth, angle, headDiam);
                            SetGripLengths(table, newRow, unitSet);
                        }
                        else
                        {
                            // A new row gets the four identifying columns before the settings, so
                            // the filter criteria will match it the next time.
                            newRow = setOfBoltsTable.NewRow();
                            newRow["Standard"] = standard;
                            newRow["Material"] = material;
                            newRow["Diameter"] = diameter;
                            newRow["Set"] = setName;
                            setHoleSettings(newRow, location, holeType, tolerance, depth, angle, headDiam);
                            SetGripLengths(table, newRow, unitSet);
                            setOfBoltsTable.Rows.Add(newRow);
                        }
                        //upload and update of the deleted rows
                        dbad.Update(setOfBoltsTable.Select(null, null, DataViewRowState.Deleted));
                        //upload and update of the modified rows
                        dbad.Update(setOfBoltsTable.Select(null, null, DataViewRowState.ModifiedCurrent));
                        //upload and update of the inserted rows
                        dbad.Update(setOfBoltsTable.Select(null, null, DataViewRowState.Added));
                    }
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Deletes every ScrewNew row that matches the given bolt set and writes the deletions.
        /// Errors end the method silently.
        /// </summary>
        public void deleteGripsAndHoles(string standard, string material, double diameter, string setName)
        {
            DataTable setOfBoltsTable = new DataTable("ScrewNew");
            IDatabase db = DatabaseFactory.CreateDatabase();

            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                try
                {
                    string sqlsearch = string.Format("SELECT * FROM {0}", "ScrewNew");
                    using (DbDataAdapter dbad = db.CreateDataAdapter())
                    {
                        dbad.SelectCommand = db.CreateCommand(sqlsearch, conn);

                        DbCommandBuilder dbcb = db.CreateCommandBuilder(dbad);
                        dbcb.QuotePrefix = "[";
                        dbcb.QuoteSuffix = "]";

                        dbad.FillSchema(setOfBoltsTable, SchemaType.Source);
                        dbad.Fill(setOfBoltsTable);

                        string strCriteria = GetSetOfBoltsFilterCriteria(standard, material, diameter, setName);
                        DataRow[] existingRows = setOfBoltsTable.Select(strCriteria);
                        if (existingRows.Length != 0)
                        {
                            // A row loaded by Fill is Unchanged, so Delete only marks it Deleted.
                            // Looping over the array returned by Select is not affected by those
                            // marks.
                            foreach (DataRow row in existingRows)
                            {
                                row.Delete();
                            }
                        }
                        //upload and update of the deleted rows
                        dbad.Update(setOfBoltsTable.Select(null, null, DataViewRowState.Deleted));
                        //upload and update of the modified rows
                        dbad.Update(setOfBoltsTable.Select(null, null, DataViewRowState.ModifiedCurrent));
                        //upload and update of the inserted rows
                        dbad.Update(setOfBoltsTable.Select(null, null, DataViewRowState.Added));
                    }
                }
                catch (Exception)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Copies every ScrewNew row of a source bolt set to a target set. The target takes the
        /// standard from name, and material, diameter and set from the arguments when given,
        /// otherwise from the source. Copies whose target already exists are skipped, and the new
        /// rows are written on the same connection. Errors end the method silently.
        /// </summary>
        public void dupeAndSaveGripsAndHoles(string copyFromName, string copyFromGrade, double copyFromDiameter, string copyFromSet,
            string name, string material, double diameter, string setName)
        {
            DataTable setOfBoltsTable = new DataTable("ScrewNew");
            IDatabase db = DatabaseFactory.CreateDatabase();

            using (DbConnection conn = db.CreateConnection(GetDatabase()))
            {
                try
                {
                    string sqlsearch = string.Format("SELECT * FROM {0}", "ScrewNew");
                    using (DbDataAdapter dbad = db.CreateDataAdapter())
                    {
                        dbad.SelectCommand = db.CreateCommand(sqlsearch, conn);

                        DbCommandBuilder dbcb = db.CreateCommandBuilder(dbad);
                        dbcb.QuotePrefix = "[";
                        dbcb.QuoteSuffix = "]";
                        dbad.FillSchema(setOfBoltsTable, SchemaType.Source);
                        dbad.Fill(setOfBoltsTable);

                        string strCriteria = GetSetOfBoltsFilterCriteria(copyFromName, copyFromGrade, copyFromDiameter, copyFromSet);
                        DataRow[] existingRows = setOfBoltsTable.Select(strCriteria);
                        if (existingRows.Length != 0)
                        {
                            foreach (DataRow row in existingRows)
                            {
                                DataRow newRow = setOfBoltsTable.NewRow();
                                // Copying ItemArray copies every column value of the source row,
                                // key columns included, before the target values overwrite them.
                                newRow.ItemArray = row.ItemArray;
                                // The standard is always replaced by name, even when it is empty.
                                newRow["Standard"] = name;
                                // grade, diam and set are the values the copy will carry. They are
                                // used only to check whether the target already exists.
                                string grade = copyFromGrade;
                                if (material != "")
                                {
                                    newRow["Material"] = material;
                                    grade = material;
                                }
                                // When both the new and the source grade are blank, the row's own
                                // Material is used. For example, copying from grade "" to material
                                // "" checks against the source row's Material.
                                if (string.IsNullOrWhiteSpace(grade))
                                {
                                    grade = row["Material"].ToString();
                                }
                                // A diameter of -1.0 keeps the source diameter in the copy. A
                                // resulting diam of 0 or less is then replaced by the row's own
                                // Diameter.
                                double diam = copyFromDiameter;
                                if (diameter != -1.0)
                                {
                                    newRow["Diameter"] = diameter;
                                    diam = diameter;
                                }
                                if (diam <= 0.0)
                                {
                                    diam = Convert.ToDouble(row["Diameter"]);
                                }
                                // An empty setName keeps the source set. A blank result falls back
                                // to the row's own Set.
                                string set = copyFromSet;
                                if (setName != "")
                                {
                                    newRow["Set"] = setName;
                                    set = setName;
                                }
                                if (string.IsNullOrWhiteSpace(set))
                                {
                                    set = row["Set"].ToString();
                                }
                                string strExCrit = GetSetOfBoltsFilterCriteria(name, grade, diam, set);
                                // The copy is added only if no row, whether loaded or added
                                // earlier in this loop, already matches the target. Two source
                                // rows that map to the same target therefore produce a single
                                // copy.
                                if (setOfBoltsTable.Select(strExCrit).Length < 1)
                                {
                                    setOfBoltsTable.Rows.Add(newRow);
                                }
                            }
                        }
                        //upload and update of the deleted and modified rows
                        dbad.Update(setOfBoltsTable.Select(null, null, DataViewRowState.Deleted));
                        // Only added rows are pending from this method, so the deleted and
                        // modified passes normally send nothing.
                        dbad.Update(setOfBoltsTable.Select(null, null, DataViewRowState.ModifiedCurrent));
                        //upload and update of the inserted rows
                        dbad.Update(setOfBoltsTable.Select(null, null, DataViewRowState.Added));
                    }
                }
                catch (Exception)
                {
                    return;
                }
            }
        }
    }
}

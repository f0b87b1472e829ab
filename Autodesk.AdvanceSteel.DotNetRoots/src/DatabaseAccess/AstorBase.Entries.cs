using ASRepository;
using ASRepository.Migration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    public sealed partial class AstorBase : DatabaseAccessBasis
    {
        /*
         Imports the studs from argument.
        
        :param DatabaseName: 
        :type DatabaseName: string
        */
        public void ImportStudEditorStuds(string DatabaseName)
        {
            // The file's schema is brought up to date before any table is opened, so the reads
            // below see the current column set.
            DatabaseUpdater.Instance.UpdateDatabase(DatabaseName);
            // The file is attached under its own handle and always detached in the finally block,
            // even when an open or save throws.
            var Db = new DbFile(DatabaseName);
            try
            {
                // All seven tables are read from the attached file before any is written, so a
                // missing table stops the import before the default database changes.
                var ConnectorStandard = OpenTable(Db, "ConnectorStandard");
                var SetBolts = OpenTable(Db, "SetBolts");
                var ConnectorMaterial = OpenTable(Db, "ConnectorMaterial");
                var Sources = OpenTable(Db, "Sources");
                var ConnectorDiameters = OpenTable(Db, "ConnectorDiameters");
                var ConnectorRelations = OpenTable(Db, "ConnectorRelations");
                var ConnectorDistances = OpenTable(Db, "ConnectorDistances");



                //save the table to the default database
                //we need to keep the same order otherwise saveable table will throw  a foreign constraint error
                SaveTable(this.GetDatabase(), ConnectorStandard);
                // The save order runs parent tables before the tables that refer to them.
                // Reordering these calls makes a save fail on a foreign-key constraint, which
                // SaveTable swallows, leaving the table unwritten without any signal.
                SaveTable(this.GetDatabase(), SetBolts);
                SaveTable(this.GetDatabase(), ConnectorDiameters);
                SaveTable(this.GetDatabase(), ConnectorDistances);
                SaveTable(this.GetDatabase(), ConnectorRelations);
                SaveTable(this.GetDatabase(), Sources);
                // ConnectorStandard is saved a second time here, after the tables that depend on
                // it.
                SaveTable(this.GetDatabase(), ConnectorStandard);
                SaveTable(this.GetDatabase(), ConnectorMaterial);
            }
            catch (Exception)
            {
                throw;
            }
            finally
            {
                // close the database
                DatabaseFactory.CreateDatabase().DetachDatabase(Db);
            }
        }


        /*
         Returns the name of the key and display columnm for the material entry.
        
        :param keyCol: The name of the key column
        :type keyCol: string
        :param displayCol: The name of the display column
        :type displayCol: string
        */
        public void GetMaterialCols(out string keyCol, out string displayCol)
        {
            // The material catalogue is keyed by Key and shown to the user by RunName.
            keyCol = "Key";
            displayCol = "RunName";
        }

        /*
         Returns Materialrow vlaues.
        
        :param row: 
        :type row: DataRow
        :param key: 
        :type key: string
        :param name: 
        :type name: string
        :param group: 
        :type group: int
        :param weight: 
        :type weight: string
        :param hatch: 
        :type hatch: string
        :param drawing: 
        :type drawing: string
        :param Fy: 
        :type Fy: string
        :param Fu: 
        :type Fu: string
        :param E: 
        :type E: string
        */
        public void GetMaterialRowValues(DataRow row,
         out string key, out string name, out int group, out string weight, out string hatch, out string drawing, out string Fy, out string Fu, out string E)
        {
            // Each value is read as text except Group, which goes through Convert.ToInt32. A
            // DBNull or non-numeric Group throws here and is not caught.
            key = row["Key"].ToString();
            name = row["RunName"].ToString();
            group = Convert.ToInt32(row["Group"]);
            weight = row["weight"].ToString();
            hatch = row["HatchPattern"].ToString();
            drawing = row["Drawing"].ToString();
            Fy = row["Fy"].ToString();
            Fu = row["Fu"].ToString();
            E = row["E"].ToString();
        }

        /*
         Gets the material groups.
        
        :param keyColName: 
        :type keyColName: 
        :param displayColName: 
        :type displayColName: 
        */
        public DataTable getMaterialGroups(out string keyColName, out string displayColName)
        {
            // The out column names are set before the try, so a caller still gets them when the
            // read fails and null is returned.
            keyColName = "Key";
            displayColName = "RunName";

            try
            {
                string sGroupCmd = "SELECT [Key], [RunName] FROM [MaterialGroups]";

                // Any read failure is swallowed and null is returned, so callers must check for
                // null before using the table.
                return ReadTable("MaterialGroups", sGroupCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /*
         Changes a material entry.
        
        :param key: key of the entry to be modified
        :type key: string
        :param name: new name of the entry
        :type name: string
        :param group: new group of the entry
        :type group: int
        :param author: new author of the entry
        :type author: string
        :param drawing: new drawing name of the entry
        :type drawing: string
        */
        public void ChangeMaterialEntry(string key, string name, int group, string weight, string hatch, string author, string drawing, string Fy, string Fu, string E)
        {
            try
            {
                // Every change method below follows one pattern: load the whole table with its
                // schema, edit one row in memory, then write back through a command builder. Any
                // exception is swallowed, so a failed write looks the same to the caller as a
                // success.
                IDatabase Db = DatabaseFactory.CreateDatabase();

                using (DbConnection Connection = Db.CreateConnection(GetDatabase()))
                {
                    DataTable Material = new DataTable("Material");
                    string commandText = string.Format("SELECT * FROM {0}", "Material");

                    using (DbDataAdapter dataAdapter = Db.CreateDataAdapter())
                    {
                        // The command builder derives UPDATE, INSERT and DELETE statements from
                        // this select, so the query must return the table's key columns.
                        dataAdapter.SelectCommand = Db.CreateCommand(commandText, Connection);

                        var rCommandBuilder = Db.CreateCommandBuilder(dataAdapter);
                        // Bracket quoting lets generated statements use column names such as Key
                        // and Group, which would otherwise clash with SQL keywords.
                        rCommandBuilder.QuotePrefix = "[";
                        rCommandBuilder.QuoteSuffix = "]";
                        // FillSchema loads the primary key, which the command builder needs to
                        // form the WHERE clause of each generated update.
                        dataAdapter.FillSchema(Material, SchemaType.Source);


                        //fill the table
                        dataAdapter.Fill(Material);

                        //find the chosen entry
                        string Filter = "Key = '" + EscapeFilterValue(key) + "'";
                        // Quotes inside the key are doubled so that a key such as O'Neil still
                        // matches in the row filter. A key that is not found leaves the database
                        // unchanged.
                        DataRow[] rows = Material.Select(Filter);

                        //if the entry is not found - problem
                        if (rows.Length == 0)
                            return;

                        //change the properties
                        DataRow row = rows[0];
                        // These columns are always overwritten; the author argument is stored in
                        // OwnerText.
                        row["RunName"] = name;
                        row["Group"] = group;
                        row["HatchPattern"] = hatch;
                        row["OwnerText"] = author;
                        row["Drawing"] = drawing;

                        //optional entries
                        if (Fy != "")
                            row["Fy"] = Fy;
                        // An empty string means keep the stored value for Fy, Fu, E and weight.
                        // There is no way to clear one of these fields through this method.
                        if (Fu != "")
                            row["Fu"] = Fu;
                        if (E != "")
                            row["E"] = E;
                        if (weight != "")
                            row["weight"] = weight;


                        //update the database
                        //first the deleted entries
                        dataAdapter.Update(Material.Select(null, null, DataViewRowState.Deleted));

                        // second the modified data
                        dataAdapter.Update(Material.Select(null, null, DataViewRowState.ModifiedCurrent));

                        // and finaly the new rows
                        dataAdapter.Update(Material.Select(null, null, DataViewRowState.Added));
                    }
                }
            }
            catch (System.Exception)
            {
                return;
            }
        }

        /*
         Returns the name of the key and display columnm for the coating entry.
        
        :param keyCol: The name of the key column
        :type keyCol: string
        :param displayCol: The name of the display column
        :type displayCol: string
        */
        public void GetCoatingCols(out string keyCol, out string displayCol)
        {
            // Coatings use the same Key and RunName layout as materials.
            keyCol = "Key";
            displayCol = "RunName";
        }

        /*
         Returns Coatingrow values.
        
        :param row: 
        :type row: DataRow
        :param key: 
        :type key: string
        :param name: 
        :type name: string
        :param drawing: 
        :type drawing: string
        */
        public void GetCoatingRowValues(DataRow row, out string key, out string name, out string drawing)
        {
            key = row["Key"].ToString();
            name = row["RunName"].ToString();
            drawing = row["Drawing"].ToString();
        }

        /*
         Changes a coating entry. 
        
        :param key: key of the entry to be modified
        :type key: string
        :param name: new name of the entry
        :type name: string
        :param author: new author of the entry
        :type author: string
        :param drawing: new drawing name of the entry
        :type drawing: string
        */
        public void ChangeCoatingEntry(string key, string name, string author, string drawing)
        {
            try
            {
                IDatabase Db = DatabaseFactory.CreateDatabase();

                // Same load, edit and write-back pattern as ChangeMaterialEntry; only RunName,
                // OwnerText and Drawing are written.
                using (DbConnection Connection = Db.CreateConnection(GetDatabase()))
                {
                    DataTable Coating = new DataTable("Coating");
                    var commandText = string.Format("SELECT * FROM {0}", "Coating");

                    using (DbDataAdapter dataAdapter = Db.CreateDataAdapter())
                    {
                        dataAdapter.SelectCommand = Db.CreateCommand(commandText, Connection);

                        var rCommandBuilder = Db.CreateCommandBuilder(dataAdapter);
                        rCommandBuilder.QuotePrefix = "[";
                        rCommandBuilder.QuoteSuffix = "]";
                        dataAdapter.FillSchema(Coating, SchemaType.Source);

                        //fill the table
                        dataAdapter.Fill(Coating);

                        //find the chosen entry
                        string Filter = "Key = '" + EscapeFilterValue(key) + "'";
                        DataRow[] rows = Coating.Select(Filter);

                        //if the entry is not found - problem
                        if (rows.Length == 0)
                            return;

                        //change the properties
                        DataRow row = rows[0];
                        row["RunName"] = name;
                        row["OwnerText"] = author;
                        row["Drawing"] = drawing;

                        //update the database
                        //first the deleted entries
                        dataAdapter.Update(Coating.Select(null, null, DataViewRowState.Deleted));

                        // second the modified data
                        dataAdapter.Update(Coating.Select(null, null, DataViewRowState.ModifiedCurrent));

                        // and finaly the new rows
                        dataAdapter.Update(Coating.Select(null, null, DataViewRowState.Added));
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /*
         Returns the name of the key and display columnm for the model role entry.
        
        :param keyCol: The name of the key column
        :type keyCol: string
        :param displayCol: The name of the display column
        :type displayCol: string
        */
        public void GetModelRoleCols(out string keyCol, out string displayCol)
        {
            // Model roles are keyed by Key; their group lives in the ObjectGroup column, not
            // Group.
            keyCol = "Key";
            displayCol = "RunName";
        }

        /*
         Returns ModelRole row values.
        
        :param row: 
        :type row: DataRow
        :param key: 
        :type key: string
        :param name: 
        :type name: string
        :param group: 
        :type group: int
        */
        public void GetModelRoleRowValues(DataRow row,
         out string key, out string name, out int group)
        {
            key = row["Key"].ToString();
            name = row["RunName"].ToString();
            // ObjectGroup goes through Convert.ToInt32, so a DBNull or non-numeric value throws
            // and is not caught.
            group = Convert.ToInt32(row["ObjectGroup"]);
        }

        /*
         Gets the modelrole groups table.
        
        :param keyColName: 
        :type keyColName: 
        :param displayColName: 
        :type displayColName: 
        */
        public DataTable getModelRoleGroups(out string keyColName, out string displayColName)
        {
            keyColName = "Key";
            displayColName = "RunName";

            // As with material groups, failures return null, while the column names are still set.
            try
            {
                string sGroupCmd = "SELECT [Key], [RunName] FROM [ObjectGroupName]";

                return ReadTable("ObjectGroupName", sGroupCmd);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /*
         Changes the ModelRole entry.
        
        :param key: key of the entry to be modified
        :type key: string
        :param name: new name of the entry
        :type name: string
        :param author: new author of the entry
        :type author: string
        :param group: new group of the entry
        :type group: int
        */
        public void ChangeModelRoleEntry(string key, string name, string author, int group)
        {
            try
            {
                IDatabase Db = DatabaseFactory.CreateDatabase();

                // Same load, edit and write-back pattern; group is written into ObjectGroup.
                using (DbConnection Connection = Db.CreateConnection(GetDatabase()))
                {
                    DataTable ModelRole = new DataTable("ModelRole");
                    string commandText = string.Format("SELECT * FROM {0}", "ModelRole");

                    using (DbDataAdapter dataAdapter = Db.CreateDataAdapter())
                    {
                        dataAdapter.SelectCommand = Db.CreateCommand(commandText, Connection);

                        var rCommandBuilder = Db.CreateCommandBuilder(dataAdapter);
                        rCommandBuilder.QuotePrefix = "[";
                        rCommandBuilder.QuoteSuffix = "]";
                        dataAdapter.FillSchema(ModelRole, SchemaType.Source);


                        //fill the table
                        dataAdapter.Fill(ModelRole);

                        //find the chosen entry
                        string Filter = "Key = '" + EscapeFilterValue(key) + "'";
                        DataRow[] rows = ModelRole.Select(Filter);

                        //if the entry is not found - problem
                        if (rows.Length == 0)
                            return;

                        //change the properties
                        DataRow row = rows[0];
                        row["RunName"] = name;
                        row["OwnerText"] = author;
                        row["ObjectGroup"] = group;

                        //update the database
                        //first the deleted entries
                        dataAdapter.Update(ModelRole.Select(null, null, DataViewRowState.Deleted));

                        // second the modified data
                        dataAdapter.Update(ModelRole.Select(null, null, DataViewRowState.ModifiedCurrent));

                        // and finaly the new rows
                        dataAdapter.Update(ModelRole.Select(null, null, DataViewRowState.Added));
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /*
         Returns the name of the key and display columnm for the bolts coating entry.
        
        :param keyCol: The name of the key column
        :type keyCol: string
        :param displayCol: The name of the display column
        :type displayCol: string
        */
        public void GetBoltsCoatingCols(out string keyCol, out string displayCol)
        {
            // Bolt coatings have no drawing column; only Key and RunName are exposed.
            keyCol = "Key";
            displayCol = "RunName";
        }

        /*
         Returns bolts ocatingrow values.
        
        :param row: 
        :type row: DataRow
        :param key: 
        :type key: string
        :param name: 
        :type name: string
        */
        public void GetBoltsCoatingRowValues(DataRow row, out string key, out string name)
        {
            key = row["Key"].ToString();
            name = row["RunName"].ToString();
        }

        /*
         Changes a Bolt Coating entry.
        
        :param key: key of the entry to be modified
        :type key: string
        :param name: new name of the entry
        :type name: string
        :param author: new author of the entry
        */
        public void ChangeBoltsCoatingEntry(string key, string name, string author)
        {
            try
            {
                IDatabase Db = DatabaseFactory.CreateDatabase();

                // Same load, edit and write-back pattern; only RunName and OwnerText are written.
                using (DbConnection Connection = Db.CreateConnection(GetDatabase()))
                {
                    DataTable BoltsCoating = new DataTable("BoltsCoating");
                    var commandText = string.Format("SELECT * FROM {0}", "BoltsCoating");

                    using (DbDataAdapter dataAdapter = Db.CreateDataAdapter())
                    {
                        dataAdapter.SelectCommand = Db.CreateCommand(commandText, Connection);

                        var rCommandBuilder = Db.CreateCommandBuilder(dataAdapter);
                        rCommandBuilder.QuotePrefix = "[";
                        rCommandBuilder.QuoteSuffix = "]";
                        dataAdapter.FillSchema(BoltsCoating, SchemaType.Source);


                        //fill the table
                        dataAdapter.Fill(BoltsCoating);

                        //find the chosen entry
                        string Filter = "Key = '" + EscapeFilterValue(key) + "'";
                        DataRow[] rows = BoltsCoating.Select(Filter);

                        //if the entry is not found - problem
                        if (rows.Length == 0)
                            return;

                        //change the properties
                        DataRow row = rows[0];
                        row["RunName"] = name;
                        row["OwnerText"] = author;

                        //update the database
                        //first the deleted entries
                        dataAdapter.Update(BoltsCoating.Select(null, null, DataViewRowState.Deleted));

                        // second the modified data
                        dataAdapter.Update(BoltsCoating.Select(null, null, DataViewRowState.ModifiedCurrent));

                        // and finaly the new rows
                        dataAdapter.Update(BoltsCoating.Select(null, null, DataViewRowState.Added));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /*
         Returns the name of the key and display columnm for the notes entry.
        
        :param keyCol: The name of the key column
        :type keyCol: string
        :param displayCol: The name of the display column
        :type displayCol: string
        */
        public void GetNotesCols(out string keyCol, out string displayCol)
        {
            // Notes have no separate display name, so the key is also shown to the user.
            keyCol = "Key";
            displayCol = "Key";
        }

        /*
         Returns notesrow values.
        
        :param row: 
        :type row: DataRow
        :param key: 
        :type key: string
        :param descr: 
        :type descr: string
        */
        public void GetNotesRowValues(DataRow row,
         out string key, out string descr)
        {
            key = row["Key"].ToString();
            descr = row["Description"].ToString();
        }

        /*
         Changes the notes entry.
        
        :param key: key of the entry to be modified
        :type key: string
        :param descr: new desciption of the entry
        :type descr: string
        */
        public void ChangeNotesEntry(string key, string descr)
        {
            try
            {
                IDatabase Db = DatabaseFactory.CreateDatabase();

                // Same load, edit and write-back pattern; only Description is written.
                using (DbConnection Connection = Db.CreateConnection(GetDatabase()))
                {
                    DataTable Notes = new DataTable("Notes");
                    var commandText = string.Format("SELECT * FROM {0}", "Notes");

                    using (DbDataAdapter dataAdapter = Db.CreateDataAdapter())
                    {
                        dataAdapter.SelectCommand = Db.CreateCommand(commandText, Connection);

                        var rCommandBuilder = Db.CreateCommandBuilder(dataAdapter);
                        rCommandBuilder.QuotePrefix = "[";
                        rCommandBuilder.QuoteSuffix = "]";
                        dataAdapter.FillSchema(Notes, SchemaType.Source);


                        //fill the table
                        dataAdapter.Fill(Notes);

                        //find the chosen entry
                        string Filter = "Key = '" + EscapeFilterValue(key) + "'";
                        DataRow[] rows = Notes.Select(Filter);

                        //if the entry is not found - problem
                        if (rows.Length == 0)
                            return;

                        //change the properties
                        DataRow row = rows[0];
                        row["Description"] = descr;

                        //update the database
                        //first the deleted entries
                        dataAdapter.Update(Notes.Select(null, null, DataViewRowState.Deleted));

                        // second the modified data
                        dataAdapter.Update(Notes.Select(null, null, DataViewRowState.ModifiedCurrent));

                        // and finaly the new rows
                        dataAdapter.Update(Notes.Select(null, null, DataViewRowState.Added));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /*
         Returns the name of the key and display columnm for the approval comment entry.
        
        :param keyCol: The name of the key column
        :type keyCol: string
        :param displayCol: The name of the display column
        :type displayCol: string
        */
        public void GetApprovalCommentCols(out string keyCol, out string displayCol)
        {
            // Approval comments are shown by their key, as notes are.
            keyCol = "Key";
            displayCol = "Key";
        }

        /*
         Returns the approval comment row values.
        
        :param row: 
        :type row: DataRow
        :param key: 
        :type key: string
        :param descr: 
        :type descr: string
        */
        public void GetApprovalCommentRowValues(DataRow row,
         out string key, out string descr)
        {
            key = row["Key"].ToString();
            descr = row["Description"].ToString();
        }

        /*
         Change approval comment entry.
        
        :param key: key of the entry to be modified
        :type key: string
        :param descr: new desciption of the entry
        :type descr: string
        */
        public void ChangeApprovalCommentEntry(string key, string descr)
        {
            try
            {
                IDatabase Db = DatabaseFactory.CreateDatabase();

                // Same load, edit and write-back pattern; only Description is written.
                using (DbConnection Connection = Db.CreateConnection(GetDatabase()))
                {
                    DataTable ApprovalComment = new DataTable("ApprovalComment");
                    var commandText = string.Format("SELECT * FROM {0}", "ApprovalComment");

                    using (DbDataAdapter dataAdapter = Db.CreateDataAdapter())
                    {
                        dataAdapter.SelectCommand = Db.CreateCommand(commandText, Connection);

                        var rCommandBuilder = Db.CreateCommandBuilder(dataAdapter);
                        rCommandBuilder.QuotePrefix = "[";
                        rCommandBuilder.QuoteSuffix = "]";
                        dataAdapter.FillSchema(ApprovalComment, SchemaType.Source);


                        //fill the table
                        dataAdapter.Fill(ApprovalComment);

                        //find the chosen entry
                        string Filter = "Key = '" + EscapeFilterValue(key) + "'";
                        DataRow[] rows = ApprovalComment.Select(Filter);

                        //if the entry is not found - problem
                        if (rows.Length == 0)
                            return;

                        //change the properties
                        DataRow row = rows[0];
                        row["Description"] = descr;

                        //update the database
                        //first the deleted entries
                        dataAdapter.Update(ApprovalComment.Select(null, null, DataViewRowState.Deleted));

                        // second the modified data
                        dataAdapter.Update(ApprovalComment.Select(null, null, DataViewRowState.ModifiedCurrent));

                        // and finaly the new rows
                        dataAdapter.Update(ApprovalComment.Select(null, null, DataViewRowState.Added));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /*
         Gets the name of the key and display columnm for the texts entry.
        
        :param keyCol: The name of the key column
        :type keyCol: string
        :param displayCol: The name of the display column
        :type displayCol: string
        */
        public void GetTextsCols(out string keyCol, out string displayCol)
        {
            // Texts are keyed and shown by their Short column.
            keyCol = "Short";
            displayCol = "Short";
        }

        /*
         Returns the name of the key and display columnm for the approvals entry.
        
        :param keyCol: The name of the key column
        :type keyCol: string
        :param displayCol: The name of the display column
        :type displayCol: string
        :param colorIdx: 
        :type colorIdx: 
        */
        public void GetApprovalStatusCols(out string keyCol, out string displayCol, out string colorIdx)
        {
            // Approval statuses use the Id column as key, unlike the other catalogues, and carry a
            // colour index in Color.
            keyCol = "Id";
            displayCol = "RunName";
            colorIdx = "Color";
        }

        /*
         Gets the ApprovalStatus row values.
        
        :param row: 
        :type row: DataRow
        :param key: 
        :type key: string
        :param name: 
        :type name: string
        :param colorIdx: 
        :type colorIdx: string
        */
        public void GetApprovalStatusRowValues(DataRow row,
         out string key, out string name, out string colorIdx)
        {
            key = row["Id"].ToString();
            name = row["RunName"].ToString();
            // The colour index is returned as text; ChangeApprovalStatusEntry parses it back to an
            // integer.
            colorIdx = row["Color"].ToString();
        }

        /*
         Changes the approval status entry.
        
        :param name: name of the entry to be modified
        :type name: string
        :param colorIdx: new colorIndex of the entry
        :type colorIdx: string
        */
        public void ChangeApprovalStatusEntry(string name, string colorIdx)
        {
            try
            {
                IDatabase Db = DatabaseFactory.CreateDatabase();

                using (DbConnection Connection = Db.CreateConnection(GetDatabase()))
                {
                    DataTable ApprovalStatus = new DataTable("ApprovalStatus");
                    var commandText = string.Format("SELECT * FROM {0}", "ApprovalStatus");

                    using (DbDataAdapter dataAdapter = Db.CreateDataAdapter())
                    {
                        dataAdapter.SelectCommand = Db.CreateCommand(commandText, Connection);

                        var rCommandBuilder = Db.CreateCommandBuilder(dataAdapter);
                        rCommandBuilder.QuotePrefix = "[";
                        rCommandBuilder.QuoteSuffix = "]";
                        dataAdapter.FillSchema(ApprovalStatus, SchemaType.Source);


                        //fill the table
                        dataAdapter.Fill(ApprovalStatus);

                        //find the chosen entry
                        string Filter = "RunName = '" + EscapeFilterValue(name) + "'";
                        // The status is looked up by RunName, not by Id, so a duplicate RunName
                        // edits only the first match.
                        DataRow[] rows = ApprovalStatus.Select(Filter);

                        //if the entry is not found - problem
                        if (rows.Length == 0)
                        {
                            return;
                        }

                        //search if we find the same colour for another entry
                        string FilterCol = "Color = '" + EscapeFilterValue(colorIdx) + "'";
                        // A colour already held by any status, including this one, blocks the
                        // change, so each colour stays used by at most one status. A blocked
                        // change is dropped without notice and the write-back below then finds no
                        // modified rows.
                        DataRow[] rowsCol = ApprovalStatus.Select(FilterCol);
                        if (rowsCol.Length == 0)
                        {
                            //change the properties
                            DataRow row = rows[0];
                            // A colorIdx that is not an integer makes Convert.ToInt32 throw; the
                            // exception is swallowed and nothing is saved.
                            row["Color"] = Convert.ToInt32(colorIdx);
                        }
                        //update the database
                        //first the deleted entries
                        dataAdapter.Update(ApprovalStatus.Select(null, null, DataViewRowState.Deleted));

                        // second the modified data
                        dataAdapter.Update(ApprovalStatus.Select(null, null, DataViewRowState.ModifiedCurrent));

                        // and finaly the new rows
                        dataAdapter.Update(ApprovalStatus.Select(null, null, DataViewRowState.Added));
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /*
         Gets the texts row values.
        
        :param row: 
        :type row: DataRow
        :param sShort: 
        :type sShort: string
        :param sLong: 
        :type sLong: string
        */
        public void GetTextsRowValues(DataRow row, out string sShort, out string sLong)
        {
            sShort = row["Short"].ToString();
            sLong = row["Long"].ToString();
        }

        /*
         Changes the texts entry.
        
        :param sShort: short description of the entry to be modified
        :type sShort: string
        :param sLong: new desciption of the entry
        :type sLong: string
        */
        public void ChangeTextsEntry(string sShort, string sLong)
        {
            try
            {
                IDatabase Db = DatabaseFactory.CreateDatabase();

                using (DbConnection Connection = Db.CreateConnection(GetDatabase()))
                {
                    DataTable Texts = new DataTable("Texts");
                    var commandText = string.Format("SELECT * FROM {0}", "Texts");

                    using (DbDataAdapter dataAdapter = Db.CreateDataAdapter())
                    {
                        dataAdapter.SelectCommand = Db.CreateCommand(commandText, Connection);

                        var rCommandBuilder = Db.CreateCommandBuilder(dataAdapter);
                        rCommandBuilder.QuotePrefix = "[";
                        rCommandBuilder.QuoteSuffix = "]";
                        dataAdapter.FillSchema(Texts, SchemaType.Source);


                        //fill the table
                        dataAdapter.Fill(Texts);

                        //find the chosen entry
                        string Filter = "Short = '" + EscapeFilterValue(sShort) + "'";
                        // Rows are matched on Short with quotes escaped; only the Long text is
                        // changed.
                        DataRow[] rows = Texts.Select(Filter);

                        //if the entry is not found - problem
                        if (rows.Length == 0)
                            return;

                        //change the properties
                        DataRow row = rows[0];
                        row["Long"] = sLong;

                        //update the database
                        //first the deleted entries
                        dataAdapter.Update(Texts.Select(null, null, DataViewRowState.Deleted));

                        // second the modified data
                        dataAdapter.Update(Texts.Select(null, null, DataViewRowState.ModifiedCurrent));

                        // and finaly the new rows
                        dataAdapter.Update(Texts.Select(null, null, DataViewRowState.Added));
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /*
         Retrieves the working plane link methods
        
        :param methods: list of methods
        :type methods: List<string>
        */
        public void GetWorkingPlaneLinkMethods(out List<string> methods)
        {
            methods = new List<string>();

            string sGroupCmd = "SELECT [RunName] FROM [WorkingPlaneLinkMethod]";

            // Unlike the group readers this has no try, so a read failure reaches the caller. If
            // ReadTable returns null, the loop throws.
            DataTable pTable = ReadTable("WorkPlaneLinkInfo", sGroupCmd);

            foreach (DataRow pRow in pTable.Rows)
            {
                // The as cast gives null for a DBNull RunName, so the list can hold null entries.
                methods.Add(pRow["RunName"] as string);
            }
        }

        public override eDatabase GetDatabase()
        {
            // Every query in this class goes to the A360 database.
            return eDatabase.A360;
        }

        private struct MaterialData
        {
            public string runName;
            public double Fy;
            public double Fu;
            public double E;
        }
        public enum AnchorType
        {
            kAnchor = 0,
            kBolt = 1
        }
    }


}

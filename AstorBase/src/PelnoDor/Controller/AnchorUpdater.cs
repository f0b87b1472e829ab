using ASRepository;
using AstorBase.Controller;
using AstorBase.Model;
using PelnoDor.Model;
using Plugins.Common.Interfaces.Services;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PelnoDor.Controller
{
    /// <summary>
    /// Base of the technical-data download: the signed-in user and the HTTP client that sends
    /// their token. It writes the downloaded anchors into the steel database's anchor tables
    /// (AnchorsStandard, AnchorsName, AnchorsDefinition, Authors), under IDs of the database's
    /// own that AnchorsMapping keeps, and reads them back.
    /// </summary>
    public abstract class AnchorUpdater : IAnchorUpdater
    {
        /// <summary>The author the downloaded anchors are written under (OwnerText).</summary>
        public const string Owner = "Elteza";

        private readonly IDatabase _database = DatabaseFactory.CreateDatabase();
        private DbFile _dbFile;
        private DbConnection _connection;

        public IAuthenticationService AuthenticationService { get; set; }

        public IHttpProviderService HttpProviderService { get; set; }

        public TechnicalDBController _dbController { get; set; }

        /// <summary>
        /// The folder of the technical database of the host's version and language, as the
        /// updater's screen lists them (a culture code such as "de-DE" is turned into its
        /// language's name).
        /// </summary>
        public string DBPath { get; private set; }

        public void SetDBPath(string version, string language, bool IsCultureCode)
        {
            if (IsCultureCode)
            {
                var culture = new CultureInfo(language);
                language = (culture.IsNeutralCulture ? culture : culture.Parent).EnglishName;
            }

            DBPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Elteza", "TechnicalDatabse " + version, language);
        }

        /// <summary>
        /// The steel database is SQLite here: SQL Server's connection is made, never opened.
        /// </summary>
        public SqlConnection ConnectAstorBase()
        {
            return new SqlConnection("Data Source=(LocalDB)\\MSSQLLocalDB;Integrated Security=True;AttachDbFilename=" + Path.Combine(DBPath ?? string.Empty, "AstorBase.mdf"));
        }

        public void CloseConnection()
        {
            _connection?.Dispose();
            _connection = null;
        }

        private DbConnection Connection()
        {
            if (_connection == null)
            {
                _connection = _dbFile != null ? _database.CreateConnection(_dbFile) : _database.CreateConnection(eDatabase.A360);
                _connection.Open();
                // Which row each of the server's anchors and definitions was written to (see LocalId).
                using (DbCommand command = _database.CreateCommand("CREATE TABLE IF NOT EXISTS [AnchorsMapping] ([TableName] TEXT, [ServerID] INT, [ID] INT, PRIMARY KEY ([TableName], [ServerID]))", _connection))
                {
                    command.ExecuteNonQuery();
                }
            }

            return _connection;
        }

        /// <summary>
        /// Downloads the technical data of the country and writes its anchors into the anchor
        /// tables of the database file (the steel database when no file is named). False when the
        /// download or a write fails.
        /// </summary>
        public async Task<bool> UpdateAstorBase(string filePath, int countryid)
        {
            CloseConnection();
            _dbFile = string.IsNullOrEmpty(filePath) ? null : new DbFile(filePath);
            try
            {
                AstorBaseModel model = ToAstorBase(await _dbController.FillPelnoDor(countryid));
                if (model.AnchorsName.Count == 0)
                {
                    return false;
                }

                model.AnchorAuthors.ForEach(a => UpsertAnchors(a, "Authors"));
                model.AnchorStandard.ForEach(a => UpsertAnchors(a, "AnchorsStandard"));
                // Written under the database's own ids, so that the rows it ships stay.
                model.AnchorsName.ForEach(a =>
                {
                    a.ID = LocalId("AnchorsName", a.ID);
                    UpsertAnchors(a, "AnchorsName");
                });
                model.AnchorDefinitions.ForEach(a =>
                {
                    a.ID = LocalId("AnchorsDefinition", a.ID);
                    a.AnchorID = LocalId("AnchorsName", a.AnchorID);
                    UpsertAnchors(a, "AnchorsDefinition");
                });
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                CloseConnection();
                _dbFile = null;
            }
        }

        /// <summary>
        /// Writes the anchor's properties into the table's columns of the same names: a row with the
        /// same key is replaced, any other is added.
        /// </summary>
        public void UpsertAnchors(AnchorBase anchor, string tableName)
        {
            var properties = anchor.GetType().GetProperties();
            var columns = string.Join(", ", properties.Select(p => "[" + p.Name + "]"));
            var values = string.Join(", ", properties.Select(p => "@" + p.Name));
            using (DbCommand command = _database.CreateCommand($"INSERT OR REPLACE INTO [{tableName}] ({columns}) VALUES ({values})", Connection()))
            {
                foreach (var property in properties)
                {
                    AddParameter(command, "@" + property.Name, property.GetValue(anchor));
                }

                command.ExecuteNonQuery();
            }
        }

        public DataTable ReadAstorAnchor(string tableName, string identifier, string identifierValue)
        {
            return ReadAstorAnchor(tableName, identifier, new List<string> { identifierValue });
        }

        /// <summary>
        /// The table's rows whose identifier column holds one of the values.
        /// </summary>
        public DataTable ReadAstorAnchor(string tableName, string identifier, List<string> identifierValue)
        {
            var names = identifierValue.Select((v, i) => "@v" + i).ToList();
            var table = new DataTable(tableName);
            using (DbCommand command = _database.CreateCommand($"SELECT * FROM [{tableName}] WHERE [{identifier}] IN ({string.Join(", ", names)})", Connection()))
            {
                for (int i = 0; i < names.Count; i++)
                {
                    AddParameter(command, names[i], identifierValue[i]);
                }

                DbDataAdapter adapter = _database.CreateDataAdapter();
                adapter.SelectCommand = command;
                adapter.Fill(table);
            }

            return table;
        }

        public bool StandardCheck(string tableName, string identifier, string standard)
        {
            return !string.IsNullOrEmpty(standard) && ReadAstorAnchor(tableName, identifier, standard).Rows.Count > 0;
        }

        /// <summary>
        /// Which row of AnchorsName (its ID) each downloaded anchor (the server's ID) was written to.
        /// </summary>
        public AstorMapper ReadIdMappings()
        {
            var mapper = new AstorMapper();
            using (DbCommand command = _database.CreateCommand("SELECT [ServerID], [ID] FROM [AnchorsMapping] WHERE [TableName] = @table", Connection()))
            {
                AddParameter(command, "@table", "AnchorsName");
                using (DbDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        mapper.AnchorNameMapping[Convert.ToInt32(reader[0])] = Convert.ToInt32(reader[1]);
                    }
                }
            }

            return mapper;
        }

        /// <summary>
        /// The table's ID of the server's row: the one it was first written to, else the next ID
        /// that no row and no mapping holds, which is then mapped to it.
        /// </summary>
        private int LocalId(string tableName, int serverId)
        {
            object id = Scalar("SELECT [ID] FROM [AnchorsMapping] WHERE [TableName] = @table AND [ServerID] = @server", tableName, serverId, null);
            if (id == null)
            {
                id = Scalar($"SELECT COALESCE(MAX([ID]), 0) + 1 FROM (SELECT [ID] FROM [{tableName}] UNION ALL SELECT [ID] FROM [AnchorsMapping] WHERE [TableName] = @table)", tableName, serverId, null);
                Scalar("INSERT INTO [AnchorsMapping] ([TableName], [ServerID], [ID]) VALUES (@table, @server, @id)", tableName, serverId, id);
            }

            return Convert.ToInt32(id);
        }

        private object Scalar(string sql, string tableName, int serverId, object id)
        {
            using (DbCommand command = _database.CreateCommand(sql, Connection()))
            {
                AddParameter(command, "@table", tableName);
                AddParameter(command, "@server", serverId);
                AddParameter(command, "@id", id);
                return command.ExecuteScalar();
            }
        }

        private static void AddParameter(DbCommand command, string name, object value)
        {
            DbParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value ?? DBNull.Value;
            command.Parameters.Add(parameter);
        }

        /// <summary>
        /// The downloaded data as anchor rows: a standard per fastener family, an anchor per
        /// fastener (its ID, with its family's name and material and its components' parts) and a
        /// definition per insert of a fastener, named by the insert's article number.
        /// </summary>
        private static AstorBaseModel ToAstorBase(PelnoDorModel pelnoDor)
        {
            var model = new AstorBaseModel();
            model.AnchorAuthors.Add(new AnchorAuthors { CompanyText = Owner, CompanyName = Owner });
            foreach (var name in pelnoDor.FastenerFamilies.Select(f => f.FamilyName).Distinct())
            {
                model.AnchorStandard.Add(new AnchorStandard { Key = name, RunName = name, OwnerText = Owner });
            }

            foreach (var fastener in pelnoDor.Fasteners)
            {
                var family = pelnoDor.FastenerFamilies.First(f => f.ID == fastener.FamilyID);
                var component = pelnoDor.FastenerComponents.FirstOrDefault(c => c.Id == fastener.Id) ?? new FastenerRecord();
                model.AnchorsName.Add(new AnchorsName
                {
                    ID = fastener.Id, Standard = family.FamilyName, MaterialKey = family.Material, Source = Owner, Diameter = fastener.FastenerSize,
                    SetName = family.FamilyName, OwnerText = Owner, NumItems = component.DIN2 == null ? 1 : 2,
                    DIN1 = component.DIN1, Diameter1 = fastener.FastenerSize, Material1 = family.Material, Position1 = (int)component.Position1,
                    DIN2 = component.DIN2, Diameter2 = component.DIN2 == null ? (double?)null : fastener.FastenerSize,
                    Material2 = component.DIN2 == null ? null : family.Material, Position2 = (int)component.Position2
                });

                foreach (var fastenerInsert in pelnoDor.FastenerInserts.Where(fi => fi.FastenerID == fastener.Id))
                {
                    var insert = pelnoDor.Inserts.First(i => i.ID == fastenerInsert.InsertID);
                    model.AnchorDefinitions.Add(new AnchorDefinition
                    {
                        ID = insert.ID, AnchorID = fastener.Id, Length = insert.InsertLength, TopDistance = component.TopDistance,
                        HeadHeight = component.HeadHeight, HeadDiameter = component.HeadDiameter, NumberOfHeadEdges = component.NumberOfHeadEdges,
                        PartName = insert.ArticleNumber, OwnerText = Owner
                    });
                }
            }

            return model;
        }
    }
}

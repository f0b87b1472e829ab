/*
 * Contract for writing downloaded anchor rows into the technical database and reading them back.
 * In AnchorUpdater, SetDBPath must run before ConnectAstorBase, which builds its file path from
 * the path it sets. CloseConnection releases the connection that the upsert and read calls share.
 */
using AstorBase.Model;
using PelnoDor.Controller;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Resources;
using System.Threading.Tasks;

namespace AstorBase.Controller
{
    public interface IAnchorUpdater
    {
        void SetDBPath(string version, string language, bool IsCultureCode);
        void CloseConnection();
        Task<bool> UpdateAstorBase(string filePath, int countryid);
        void UpsertAnchors(AnchorBase anchor, string tableName);
        SqlConnection ConnectAstorBase();
        TechnicalDBController _dbController { get; set; }
        DataTable ReadAstorAnchor(string tableName, string identifier, string identifierValue);
        DataTable ReadAstorAnchor(string tableName, string identifier, List<string> identifierValue);
        bool StandardCheck(string tableName, string identifier, string standard);
        AstorMapper ReadIdMappings();
    }
}

/*
 * Gives one shared instance over the Environment database that reads two tables on first request
 * and keeps them in memory afterwards. Each getter runs its query only while its field is null.
 * ResetCache clears the base cache and both fields, so the next call to either getter reads its
 * table again.
 */
using ASRepository;
using ASRepository.SQLite;
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Windows.Forms;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    public sealed class AstorKernelEnvironment : DatabaseAccessBasis
    {
        private static readonly AstorKernelEnvironment instance = new AstorKernelEnvironment();
        private AstorKernelEnvironment() { }
        public static AstorKernelEnvironment Instance { get { return instance; } }
        /// <summary>
        /// Null in either field means the table has not been read since start-up or since the last
        /// ResetCache.
        /// </summary>
        private DataTable TemplateReportObjects, BomExternTokens;
        public DataTable getBomExternTokensTable()
        {
            // The table name is passed along with the query, and rows come back sorted by RunName.
            if (BomExternTokens == null)
                BomExternTokens = ReadTable(nameof(BomExternTokens), "SELECT * FROM [" + nameof(BomExternTokens) + "] ORDER BY [RunName]");
            return BomExternTokens;
        }
        public DataTable getTemplateReportObjectsTable()
        {
            if (TemplateReportObjects == null)
                TemplateReportObjects = ReadTable("TemplateReportObjects", "SELECT * FROM [TemplateReportObjects] ORDER BY [Key]");
            return TemplateReportObjects;
        }
        public override void ResetCache()
        {
            base.ResetCache();
            BomExternTokens = null;
            TemplateReportObjects = null;
        }
        public override eDatabase GetDatabase() { return eDatabase.Environment; }
    }
}

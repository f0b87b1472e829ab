/*
 * Gives one shared instance over the Project database that reads three template tables on first
 * request and keeps them in memory. Each getter selects only the columns it names, and the tag
 * table comes back sorted by Key. ResetCache clears the base cache and all three fields, so the
 * next call to each getter reads its table again.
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
    public sealed class AstorProject : DatabaseAccessBasis
    {
        private static readonly AstorProject instance = new AstorProject();
        private AstorProject() { }
        public static AstorProject Instance { get { return instance; } }
        /// <summary>
        /// Null means the table has not been read since start-up or since the last ResetCache.
        /// </summary>
        private DataTable  TemplateDStVObjects, TemplateDStVPart, TemplateDStVTag;
        #region configurationdatabase
        public override eDatabase GetDatabase() { return eDatabase.Project; }
        public DataTable getTemplateDStVObjectsTable()
        {
            if (TemplateDStVObjects == null)
                TemplateDStVObjects = ReadTable("TemplateDStVObjects", "SELECT [Key],[RunName],[NameObject] FROM [TemplateDStVObjects]");
            return TemplateDStVObjects;
        }
        public DataTable getTemplateDStVPartTable()
        {
            if (TemplateDStVPart == null)
                TemplateDStVPart = ReadTable("TemplateDStVPart", "SELECT [Key],[RunName] FROM [TemplateDStVPart]");
            return TemplateDStVPart;
        }
        public DataTable getTemplateDStVTagTable()
        {
            if (TemplateDStVTag == null)
                TemplateDStVTag = ReadTable("TemplateDStVTag", "SELECT [Key],[RunName],[Type],[Length],[Decimal],[Value],[Part],[Editable] FROM [TemplateDStVTag] ORDER BY [Key]");
            return TemplateDStVTag;
        }
        public override void ResetCache()
        {
            base.ResetCache();
            TemplateDStVObjects = null;
            TemplateDStVPart = null;
            TemplateDStVTag = null;
        }
        #endregion
    }
}

/*
 * Keeps one shared instance that reads the SawCutBitmaps and BitmapIndex tables from the Bitmaps
 * database on first request and caches each one. A getter queries only while its field is null, so
 * later calls return the same DataTable object. ResetCache clears both fields, and the next getter
 * call reads the table again.
 */
using ASRepository;
using System.Data;

namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    public sealed class AstorBitmaps : DatabaseAccessBasis
    {
        private static readonly AstorBitmaps instance = new AstorBitmaps();

        private DataTable SawCutBitmaps = null;
        private DataTable BitmapIndex = null;

        // Explicit static constructor to tell C# compiler
        // not to mark type as beforefieldinit
        static AstorBitmaps()
        {
        }

        private AstorBitmaps()
        {
        }

        /*
         Gets the singleton instance of this class
        
        */
        public static AstorBitmaps Instance
        {
            get
            {
                return instance;
            }
        }

        /*
         Get SawCutBitmaps table.
        
        */
        public DataTable getSawCutBitmapsTable()
        {
            if (SawCutBitmaps == null)
            {
                SawCutBitmaps = ReadTable("SawCutBitmaps", "SELECT * FROM [SawCutBitmaps]");
            }

            return SawCutBitmaps;
        }

        /*
         Gets BitmapIndex table.
        
        */
        public DataTable getBitmapIndexTable()
        {
            if (BitmapIndex == null)
            {
                BitmapIndex = ReadTable("BitmapIndex", "SELECT * FROM [BitmapIndex]");
            }

            return BitmapIndex;
        }

        /*
         Resets all cached content.
        
        */
        public override void ResetCache()
        {
            // Runs the base reset first, then drops both cached tables, so callers holding the old
            // DataTable objects keep stale copies while new calls reread.
            base.ResetCache();
            SawCutBitmaps = null;
            BitmapIndex = null;
        }

        public override eDatabase GetDatabase()
        {
            return eDatabase.Bitmaps;
        }
    }
}

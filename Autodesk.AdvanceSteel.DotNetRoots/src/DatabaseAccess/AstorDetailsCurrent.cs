/*
 * Exposes one shared instance that reads the DetObjQualifierSet table from the
 * astor_details_current database on first request and returns the same DataTable on later calls.
 * GetDatabase names that database for the inherited access code.
 */
using System.Data;
using System.Data.Common;
using ASRepository;


namespace Autodesk.AdvanceSteel.DotNetRoots.DatabaseAccess
{
    public sealed class AstorDetailsCurrent : DatabaseAccessBasis
    {
        static AstorDetailsCurrent(){}
        

        private static readonly AstorDetailsCurrent instance = new AstorDetailsCurrent();
        
        private AstorDetailsCurrent()
        {
        }
        
        public static AstorDetailsCurrent Instance
        {
            get
            {
                return instance;
            }
        }
        
        private DataTable DetObjQualifierSet;

        public DataTable getDetObjQualifierSetTable()
        {
            // A null result leaves the field null, so the read is attempted again on the next
            // call.
            if (DetObjQualifierSet == null)
                DetObjQualifierSet = ReadTable("DetObjQualifierSet", _SQL_SELECT_DETOBJQUALIFIERSET);
            return DetObjQualifierSet;
        }

        public override eDatabase GetDatabase()
        {
            return eDatabase.astor_details_current;
        }
    }
}

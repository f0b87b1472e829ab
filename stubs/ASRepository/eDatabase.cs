// Stand-in for the steel repository's list of databases; each one is a SQLite file of its own.
namespace ASRepository
{
    public enum eDatabase
    {
        AstorBase,
        A360,
        AISC,
        ASAViewer,
        AstorDetails,
        AstorGratings,
        AstorProject,
        Bitmaps,
        Environment,
        Profiles,
        Project,
        Rules,
        astor_details_current,
        astordb,
        kAuthoringDatabase,
        kUPS
    }

    /// <summary>A database file named by its path, such as an editor's export file.</summary>
    public class DbFile
    {
        public DbFile(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}

namespace ASRepository.SQLite
{
    /// <summary>The profile tables that the profile lists name by number.</summary>
    public enum ASTable
    {
        ProfileMasterTable = 1,
        ProfileSubtypes = 2,
        ProfileTypeClassDefinition = 3
    }
}

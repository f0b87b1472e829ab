/*
 * Holds the updater screen's state: installed versions, languages, portfolio countries and the
 * user name. All of these start empty rather than null, so readers see empty values until they are
 * filled.
 */
using System.Collections.ObjectModel;
using AstorBase.Model.TechnicalDatabase;

namespace AstorBase.Model
{
    class UpdaterModel
    {
        public UpdaterModel()
        {
            InstalledVersions = new ObservableCollection<string>();
            Languages = new ObservableCollection<string>();
            Portfolios = new ObservableCollection<Country>();
            UserName = string.Empty;
        }
      
        #region Properties

        public ObservableCollection<string> InstalledVersions { get; set; }
        public ObservableCollection<string> Languages { get; set; }
        public ObservableCollection<Country> Portfolios { get; set; }
        public string UserName { get; set; }

        #endregion
    }
}

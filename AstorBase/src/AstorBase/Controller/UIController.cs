/*
 * Gathers what the updater screen offers: technical-database versions found under the common
 * application data folder, the languages of the first such version, and portfolio files beside the
 * assembly. Each constructor puts a new UpdaterSession into AppContextHolder and stores the found
 * versions in it, and the three-argument one also stores the languages. GetLanguages reads the
 * static ptdVersions and adPath that GetInstalledSteelConnectionsVersions sets, so it must run
 * after it.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows;
using AstorBase.Model;
using Plugins.Common.Models;


namespace AstorBase.Controller
{
    public class UIController
    {

        /// <summary>
        /// Static and replaced on each version scan, so GetLanguages always sees the result of the
        /// last scan.
        /// </summary>
        private static ObservableCollection<string> ptdVersions = new ObservableCollection<string>();

        public UIController()
        {
            AppContextHolder.Session(new UpdaterSession());
            AppContextHolder.Session().InstalledVersions = GetInstalledSteelConnectionsVersions();
        }
        
        public UIController(string UILanguage)
        {
            AppContextHolder.Session(new UpdaterSession(UILanguage));
            AppContextHolder.Session().InstalledVersions = GetInstalledSteelConnectionsVersions();
        }

        public UIController(string UILanguage, string RevitVersion, AuthenticationData data)
        {
            AppContextHolder.Session(new UpdaterSession(UILanguage, RevitVersion, data));
            AppContextHolder.Session().InstalledVersions = GetInstalledSteelConnectionsVersions();
            // This has to follow the version scan on the line above, or GetLanguages would find no
            // versions and return an empty list.
            AppContextHolder.Session().Languages = GetLanguages();

        }
        private static string commonAppData = string.Empty;
        private static string adPath = string.Empty;

        #region Methods
        internal static string GetPluginsFolderPath()
        {
            string applicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // The last folder segment comes from a resource string.
            return Path.Combine(applicationData, "Elteza", "Addins", "Revit", ResourceStrings.GetString(1997083281));
        }
        internal static ObservableCollection<string> GetInstalledSteelConnectionsVersions()
        {
            ptdVersions = new ObservableCollection<string>();
            commonAppData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            adPath = Path.Combine(commonAppData, "Elteza");

            if (Directory.Exists(adPath))
            {
                foreach (var ptdVersion in Directory.GetDirectories(adPath))
                {
                    // The folder name is matched with this spelling, and the version is the text
                    // after the last space, so a folder "TechnicalDatabse 12.1" yields "12.1".
                    if (ptdVersion.Contains("TechnicalDatabse"))
                    {
                        ptdVersions.Add(ptdVersion.Split(' ').Last());
                    }
                }
            }

            
            return ptdVersions;
        }

        internal static ObservableCollection<string> GetLanguages()
        {
            var languages = new ObservableCollection<string>();

            // With no installed version, the result is an empty list.
            if (ptdVersions != null && ptdVersions.Count > 0)
            {
                // Languages come only from the first listed version's folder, one per subfolder.
                var ptdVersion = ptdVersions.FirstOrDefault();
                var ptdLanguages = Directory.GetDirectories(Path.Combine(adPath, "TechnicalDatabse " + ptdVersion));

                foreach (var ptdLanguage in ptdLanguages)
                {
                    LanguageLoader.AddLanguage(Path.GetFileName(ptdLanguage), languages);
                }
            }
           

            return languages;
        }

        internal static ObservableCollection<string> GetPortfolios()
        {
            var portfolios = new ObservableCollection<string>();

            string path = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Portfolios");

            if (Directory.Exists(path))
            {
                foreach (var file in Directory.GetFiles(path))
                {
                    var fileName = Path.GetFileNameWithoutExtension(file);
                    // The portfolio name is the text after the last underscore of the file name
                    // without its extension, so "TDB_Europe.json" gives "Europe".
                    portfolios.Add(fileName.Split('_').Last());
                }
            }
            return portfolios;
        }
        #endregion
    }
}

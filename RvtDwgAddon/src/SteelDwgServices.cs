/*
 * Hosts a single, lazily initialized steel modelling and DWG environment inside Revit and connects
 * its databases to the add-in's change tracking. The first read of Instance runs InitFramework.
 * That step refreshes the local steel databases from a packaged zip under a named cross-process
 * mutex, starts the managed and native DWG services, registers the Revit modeler, and creates a
 * default database and enabler. LoadDwg then opens or creates one DWG per SteelAttDocument, writes
 * its project id and subscribes database and construction events. The handlers filter objects by
 * type, record appended, modified, erased and transferred items in the shared ChangesFromExt, and
 * post or clear connection warnings. CloseDwg undoes what LoadDwg set up, so the two are called as
 * a pair, and SafeSaveDwg writes a temporary copy of one document's DWG.
 */
using System;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using Autodesk.AdvanceSteel.ConstructionTypes;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.CADLink;
using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.AdvanceSteel.Modelling;
using Autodesk.AdvanceSteel.Utils;
using Autodesk.AdvanceSteel.Modeler;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using System.Diagnostics;
using RvtDwgAddon.Utils;
using System.Runtime.InteropServices;
using System.Threading;
using System.IO;
using AutoC = Autodesk.AutoCAD.DatabaseServices;

using ADS = Autodesk.AutoCAD.Runtime;           // for autocad initialization


namespace RvtDwgAddon
{
    /// <summary>
    /// Process-wide singleton. The constructor is private and the only instance is created by the
    /// static field initializer, so every caller reaches the same mutex, change store, default
    /// database and enabler.
    /// </summary>
    class SteelDwgServices : IDisposable
    {
        /// <summary>
        /// The single instance, created when the type is first used. Creating it only opens the
        /// named mutex; the heavy setup waits until Instance is first read.
        /// </summary>
        static SteelDwgServices _has = new SteelDwgServices();
        /// <summary>
        /// Named system mutex shared by every process and add-in that opens the same name. It
        /// serializes unpacking of the steel database files in PrepareAdvanceSteelDatabases.
        /// </summary>
        Mutex _Mutex;

        /// <summary>
        /// Passing false means the mutex is opened without being owned; ownership is taken later,
        /// only around the database refresh.
        /// </summary>
        SteelDwgServices()
        {
            // Due to the shared Revit document mechanism, it could be possible that multiple
            // Add-Ins try to initialize and use AdvanceSteel concurrently
            // To avoid such behavior we shall use an (inter process / application) locking technique 
            _Mutex = new Mutex(false, "Autodesk_Revit_SteelConnections_SHARED_Mutex_{9A8D4C77-3C30-4AE3-B8BB-76293B5BFCE3}");
        }

        /// <summary>
        /// Every read calls InitFramework, but only the first read does the work, because
        /// _bInitialized is set at the start of that first run.
        /// </summary>
        public static SteelDwgServices Instance
        {
            get
            {
                _has.InitFramework();
                return _has;
            }
        }

        /// <summary>
        /// Static entry used from InitFramework. It forwards to the singleton, so the build-number
        /// check and unpacking run on the shared instance.
        /// </summary>
        internal static void PrepareDatabases()
        {
            _has.PrepareAdvanceSteelDatabases();
        }


        /// <summary>
        /// Database created once at the end of InitFramework and handed to the enabler. It stays
        /// null if initialization throws before that point.
        /// </summary>
        internal Database DefaultDb { get; set; }
       
        /// <summary>
        /// Shared store of changes per external model id. The database event handlers below fill
        /// it, and Db_ObjectsTransferred reads from it.
        /// </summary>
        ChangesFromExt _extChanges = new ChangesFromExt();
        internal ChangesFromExt Changes { get { return _extChanges; } }

        /// <summary>
        /// Created in InitFramework around DefaultDb. LoadDwg uses it to switch the current
        /// database and to turn on undo for each opened DWG.
        /// </summary>
        Autodesk.AdvanceSteel.ASRealDWGLoader.ASRealDWGEnabler _enabler;
        internal Autodesk.AdvanceSteel.ASRealDWGLoader.ASRealDWGEnabler Enabler { get { return _enabler; } }

        /// <summary>
        /// Module handle from LoadLibrary in InitializeRevitModeler; it is kept so the library
        /// stays loaded.
        /// </summary>
        IntPtr _hDLL;

        /// <summary>
        /// Set before any initialization step runs, so a failed start is not retried on later reads
        /// of Instance. Dispose checks it to decide whether to stop the DWG host.
        /// </summary>
        bool _bInitialized;

        /// <summary>
        /// True only while InitFramework is running. It lets the assert at the top of InitFramework
        /// catch a call that re-enters during initialization.
        /// </summary>
        bool _bDuringASInitialization;
        private void InitFramework()
        {
            // A nested call here would return at once anyway, because _bInitialized is already
            // true, so the assert is what exposes such a path.
            SCAssert.Assert(!_bDuringASInitialization, "Revit model extension error: How did we end up here while initializing the AS Framework");

            if (!_bInitialized)
            {
                // During initialization of the environment, we would not like to get
                // false positives regarding hang situation.

                bool isMaster = Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().IsMasterProcess();

                // Only non-master processes time their start-up; the elapsed time later sets the
                // heartbeat's performance factor.
                Stopwatch stopwatch = null;
                if (!isMaster)
                {
                    stopwatch = Stopwatch.StartNew();
                }

                // The flag is raised before the try, so even if initialization fails part way,
                // InitFramework is never run a second time.
                _bInitialized = true;
                _bDuringASInitialization = true;
                try
                {
                    // Ensure to set the environment for our Dlls...
                    HelperMethods.EnsureAddinEnvironmentSet();

                    // Inner try: a failure anywhere in this chain shows the load warning but does
                    // not stop the default database and enabler from being created below.
                    try
                    {
                        // First update the local database (if needed)
                        PrepareDatabases();

                        // Init the standard managed services
                        Autodesk.AdvanceSteel.ASServicesMgd.InitializeManagedComponents();

                        // For Revit, a special context shall be loaded for the various Steel services managed and unmanged...
                        // This will also initialize and configure RealDWG ...
                        ExtRevitDwgHost.StartExtRealDwg();
                        {
                            // Initialize the AutoCAD facets
                            System.Globalization.CultureInfo cti = System.Threading.Thread.CurrentThread.CurrentCulture.Clone() as System.Globalization.CultureInfo;
                            // Both cultures are cloned before the runtime start-up and restored
                            // right after it. Without this, the runtime start-up and Initialize
                            // could leave the Revit thread with different formatting or UI
                            // culture.
                            System.Globalization.CultureInfo ctui = System.Threading.Thread.CurrentThread.CurrentUICulture.Clone() as System.Globalization.CultureInfo;

                            // RuntimeSystem.Main and the native Initialize entry must run after
                            // StartExtRealDwg has set up the host, and before the settings load
                            // and modeler registration below.
                            ADS.RuntimeSystem.Main(null);
                            Initialize();

                            System.Threading.Thread.CurrentThread.CurrentCulture = cti;
                            System.Threading.Thread.CurrentThread.CurrentUICulture = ctui;
                        }

                        // Passing IntPtr.Zero sets the DWG layer's default graphics-interface
                        // context to none; the returned previous value is not used.
                        acdbSetDefaultAcGiContext(IntPtr.Zero);

                        // Synchronization with AS Settings object
                        Loader.LoadAdvanceSteel(false);
                        // Loads the facet library and registers the Revit modeler factory. It runs
                        // after LoadAdvanceSteel, so the settings have been synchronized first.
                        _has.InitializeRevitModeler();

                        //Assign the constructionUpdate Validator
                        Autodesk.AdvanceSteel.ConstructionTypes.ActiveConstructionElement.setConstructionUpdateValidator(new Utils.SteelModelUpdateValidator());

                        // This setting is applied once per process here, as part of
                        // initialization.
                        Autodesk.AdvanceSteel.Utils.Utils.ForceOnFeaturesVisibility();

                        // Debug switch that throws on purpose inside the inner try. It shows the
                        // warning path while the rest of the setup below still runs.
                        if (ApplicationUtilities.IsDebugModeEnabled("RvtDwgAddonSimulateSteelInitFailure"))
                        {
                            throw new System.Exception("Simulate failure to initialize the Steel services to verify that user gets a warning.");
                        }
                    }
                    catch (System.Exception)
                    {
                        // Shows a warning and carries on. Code that needs the steel services must
                        // cope with them being only partly started.
                        MessageBox.Show(RvtDwgAddon.Properties.Resources.RvtExtWarning_ASEngineFailedToLoad, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }

                    // And initialize our DWG - AS context for Revit
                    SetupEnvironmentForRevit();
                    // The default database, the enabler and the external resolver are set up even
                    // after an inner failure. If one of these throws, the outer catch shows the
                    // same warning a second time.
                    _has.DefaultDb = Autodesk.AdvanceSteel.CADLink.Database.Database.CreateDatabase(true, true);
                    _has._enabler = new Autodesk.AdvanceSteel.ASRealDWGLoader.ASRealDWGEnabler(_has.DefaultDb, false);
                    Autodesk.AdvanceSteel.ConstructionTypes.ExternalConElement.RegisterExternalResolver(new RvtDwgAddon.ExternalElementResolverImpl());

                }
                catch (System.Exception)
                {
                    // Outer catch, for failures outside the inner block, such as
                    // EnsureAddinEnvironmentSet or the default database creation. It shows the
                    // same user warning.
                    MessageBox.Show(RvtDwgAddon.Properties.Resources.RvtExtWarning_ASEngineFailedToLoad, "", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }

                if (!isMaster)
                {
                    // Scale timeout
                    stopwatch.Stop();
                    // Rounds start-up time up to whole 2-second units, for example 4500 ms gives
                    // ceil(2.25) = 3. Any time above 0 and up to 2000 ms gives 1.
                    SteelHeart.Instance.MachinePerformanceFactor = Math.Ceiling(stopwatch.ElapsedMilliseconds / 2000.0);
                    // An elapsed time of 0 ms gives a factor of 0, so it is raised to 1; the
                    // factor is never below 1.
                    if (SteelHeart.Instance.MachinePerformanceFactor < 1.0)
                    {
                        SteelHeart.Instance.MachinePerformanceFactor = 1.0;
                    }
                }

                // Cleared only after all steps, including the timing, have run. A later Instance
                // read sees _bInitialized true and skips everything.
                _bDuringASInitialization = false;
            }
        }

        #region Multi User handling: Ensure to update to the latest Db Data as early as possible
#region Windows Methods
        /// <summary>
        /// Native exports from the DWG runtime libraries, bound by their exported symbol names;
        /// InitFramework calls Initialize and acdbSetDefaultAcGiContext.
        /// </summary>
        [DllImport("acdb23.dll", EntryPoint = "?acdbInitializeManagedLayer@@YAJXZ")]
        private static extern int acdbInitializeManagedLayer();

        [DllImport("acdbmgd.dll", EntryPoint = "Initialize")]
        private static extern int Initialize();

        /// <summary>
        /// Win32 loader functions, declared with ANSI strings to match LoadLibraryA and
        /// GetProcAddress; InitializeRevitModeler uses LoadLibrary.
        /// </summary>
        [DllImportAttribute("Kernel32.dll", EntryPoint = "LoadLibrary", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        extern static IntPtr LoadLibrary([MarshalAs(UnmanagedType.LPStr)] string lpFileName);

        [DllImportAttribute("Kernel32.dll", EntryPoint = "GetProcAddress", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        extern static IntPtr GetProcAddress(IntPtr hModule, [MarshalAs(UnmanagedType.LPStr)] string lpProcName);

        [DllImport("acdb23.dll", EntryPoint = "acdbSetDefaultAcGiContext", CallingConvention = CallingConvention.Cdecl)]
        static private extern IntPtr acdbSetDefaultAcGiContext(IntPtr context);
#endregion

        /// <summary>
        /// Exported by the DWG loader assembly and called once in InitFramework, after the inner
        /// initialization block.
        /// </summary>
        [DllImport("ASRealDWGLoaderMgd.dll")]
        public static extern int SetupEnvironmentForRevit();

        /// <summary>
        /// Waits in 500 ms steps until this process owns the mutex. Exceptions from WaitOne are
        /// handled inside the loop, and the outer catch swallows the rest, so the method never
        /// throws.
        /// </summary>
        private void LockMutex()
        {
            try
            {
                bool bLocked = false;
                while (!bLocked)
                {
                    try
                    {
                        // WaitOne returns false on timeout, so the loop keeps polling; a true
                        // result means the mutex is now owned and must be released by UnlockMutex.
                        bLocked = _Mutex.WaitOne(500);
                    }
                    catch (System.Exception)
                    {
                        _Mutex.ReleaseMutex();
                    }
                }
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// Must be called on the same thread that took the mutex in LockMutex, because a Mutex is
        /// owned by a thread.
        /// </summary>
        private void UnlockMutex()
        {
            _Mutex.ReleaseMutex();
        }

        //Purpose: To make a copy of the incremental version of AS Db
        //So useful to make copy of the 
        //1. SteelConnections_<ProjectPath>.zip file
        //2. AS_buildNumber.txt of the modeler portion
        void PrepareAdvanceSteelDatabases()
        {
            // Paths are joined by hand with the platform separator, so every file name below is
            // DataPath plus a separator plus the file name.
            string strBackSlash = Path.DirectorySeparatorChar.ToString();           //That "\"
            char[] achPathSeparators = new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            // Trailing separators are trimmed, so the last path segment is the project folder. For
            // example, a path ending in Root\Proj\ gives project name Proj and zip file
            // Root\Proj\SteelConnections_Proj.zip. An empty DataPath makes Last() throw, and
            // InitFramework's inner catch turns that into the load warning.
            string strDataPath = Autodesk.AdvanceSteel.ASSettings.ASSettingsHandler.Instance.GetValue(Autodesk.AdvanceSteel.ASSettings.ASSettingsUtils.ASSettingsPath_MachineEnvironment, "DataPath", "").ToString().TrimEnd(achPathSeparators);
            string strProjectName = strDataPath.Split(achPathSeparators, StringSplitOptions.RemoveEmptyEntries).Last();
            string strZipFileName = strDataPath + strBackSlash + "SteelConnections_" + strProjectName + ".zip";

            //Assumption is the folder for the projectName exists always greater than or equal to that of Modeler steel database
            string strSteelModelerPath = Directory.GetParent(strDataPath).FullName;
            // The refresh is driven by comparing the first line of two build-number files. An
            // empty result from GetBuildNumber on the modeler side means nothing is done.
            string strModelerBuildNumber = GetBuildNumber(strSteelModelerPath + strBackSlash + "AS_BuildNumber.txt");

            string strSCPBuildNumber = GetBuildNumber(strDataPath + strBackSlash + "AS_BuildNumber.txt");
            // A quick check without the lock; most start-ups stop here because the two build
            // numbers match, compared case-insensitively.
            if (!string.IsNullOrWhiteSpace(strModelerBuildNumber) && !strModelerBuildNumber.Equals(strSCPBuildNumber, StringComparison.InvariantCultureIgnoreCase))
            {
                // Only one process may replace the database files at a time. Another add-in that
                // got the lock first may already have done the refresh.
                LockMutex();
                try
                {
                    //Re-evaluate after locking
                    strSCPBuildNumber = GetBuildNumber(strDataPath + strBackSlash + "AS_BuildNumber.txt");
                    // Checked again under the lock, and the zip must exist. If another process has
                    // already copied the new build number, the files are left alone.
                    if (!string.IsNullOrWhiteSpace(strModelerBuildNumber) && !strModelerBuildNumber.Equals(strSCPBuildNumber, StringComparison.InvariantCultureIgnoreCase) && System.IO.File.Exists(strZipFileName))
                    {
                        // Existing database and log files are removed first, so files still
                        // attached or locked do not block the extraction below.
                        CleanUpExistingDataBases(strDataPath);

                        // Use ZipArchive with overwrite option!!!
                        using (System.IO.Compression.ZipArchive archive = System.IO.Compression.ZipFile.OpenRead(strZipFileName))
                        {
                            foreach (System.IO.Compression.ZipArchiveEntry entry in archive.Entries)
                            {
                                // Entries are written into the data folder by their full names,
                                // and the true argument overwrites files that already exist.
                                entry.ExtractToFile(strDataPath + strBackSlash + entry.FullName, true);
                            }
                        }

                        //Though we know that we shall be copying the "|SteelConnection_<Project_Name>.zip" file (ASintuned)
                        //it is the "AS_BuildNumber.txt" that needs updation to the latest version (SCP downloaded)
                        string strf2 = strDataPath + strBackSlash + "AS_BuildNumber.txt";            //Making sure that we shall always overwrite this file lets defensively remove ReadOnly flag on the file
                        
                        // ensure that we got more universal file overwrite by removing read only flag
                        if( File.Exists(strf2) )
                        {
                            // The read-only bit is cleared because File.Copy with overwrite fails
                            // on a read-only target.
                            FileAttributes attributes = File.GetAttributes(strf2);
                            attributes = attributes & ~FileAttributes.ReadOnly;
                            File.SetAttributes(strf2, attributes);
                        }

                        // Copying the modeler's build number last marks the refresh as complete.
                        // If the copy fails, the numbers still differ and the next start tries
                        // again.
                        System.IO.File.Copy(strSteelModelerPath + strBackSlash + "AS_BuildNumber.txt", strf2, true);
                    }
                }
                catch (System.Exception e)
                {
                    // Extraction or copy errors are reported as an assert, not rethrown, so
                    // initialization goes on with whatever files are there.
                    SCAssert.Assert(false, "Revit model extension error - Database unpacking error: " + e.Message);
                }
                // Runs after the try and catch, so the mutex is released even when unpacking
                // fails.
                UnlockMutex();
            }
        }

        /// <summary>
        /// Removes each .ldf log file in the folder, top level only, together with its .mdf data
        /// file. A database that is still attached is detached before its files are deleted.
        /// </summary>
        private void CleanUpExistingDataBases(string strPath)
        {
            try
            {
                // Only the top directory is searched; each log file found is paired with a data
                // file of the same name.
                string[] logfiles = System.IO.Directory.GetFiles(strPath, "*.ldf", System.IO.SearchOption.TopDirectoryOnly);

                ASRepository.IDatabase db = ASRepository.DatabaseFactory.CreateDatabase();
                foreach (string strFilename in logfiles)
                {
                    // Replace changes every occurrence of ".ldf" in the full path, not only the
                    // extension.
                    string strmdbName = strFilename.Replace(".ldf", ".mdf");

                    // A log file that cannot be deleted is taken to be in use; the database is
                    // then detached through the repository.
                    if (!DeleteFile(strFilename))
                    {
                        // The two files are deleted only when DetachDatabase returns a non-zero
                        // result. With a zero result both files stay in place.
                        if (0 != db.DetachDatabase(new ASRepository.DbFile(strmdbName)))
                        {
                            DeleteFile(strmdbName);
                            DeleteFile(strFilename);
                        }
                    }
                    else
                    {
                        // The log was deleted, so the matching data file is deleted as well; a
                        // failure here is ignored.
                        DeleteFile(strmdbName);
                    }
                }
            }
            catch (System.Exception e)
            {
                // Errors such as an unreadable folder are reported by assert and swallowed; the
                // caller goes on to extract the zip.
                SCAssert.Assert(false, "Revit model extension error - Database cleanup error: " + e.Message);
            }
        }

        /// <summary>
        /// Returns false when any exception occurs. File.Delete does not throw for a file that does
        /// not exist, so a missing file counts as success.
        /// </summary>
        static private bool DeleteFile(string strPath)
        {
            bool bSuccess = false;
            try
            {
                System.IO.File.Delete(strPath);
                bSuccess = true;
            }
            catch (System.Exception) { }
            return (bSuccess);
        }

        /// <summary>
        /// Returns the first line with trailing spaces removed, or an empty string when the file is
        /// missing or cannot be read. An empty file makes ReadLine return null; the resulting
        /// exception is caught and also gives an empty string.
        /// </summary>
        private string GetBuildNumber(string fullFilePath)
        {
            string strBuildNumber = "";
            try
            {
                if (System.IO.File.Exists(fullFilePath))
                {
                    using (System.IO.StreamReader sr = new System.IO.StreamReader(fullFilePath))
                    {
                        strBuildNumber = sr.ReadLine().TrimEnd(' ');
                    }
                }
            }
            catch (System.Exception) { }
            return (strBuildNumber);
        }
        #endregion

        private void InitializeRevitModeler()
        {
            // The handle is stored in _hDLL and never freed here, so the library stays loaded for
            // the life of the process.
            _hDLL = LoadLibrary("DscUtilFacet_ADESK.dll");
            // A negative ModelerType means the factory is not registered yet, so registration
            // happens at most once per process even if this runs again.
            if (RvtModeler4AS.RevitModeler.ModelerType < 0)
            {
                RvtModeler4AS.RevitModeler.ModelerType = Autodesk.AdvanceSteel.Modeler.Utilities.RegisterExternalModelerFactory(new RvtModeler4AS.RevitModelerFactory());
            }
            // Selects the active modeler type by its numeric id after the external factory is
            // registered.
            Autodesk.AdvanceSteel.Modeler.Utilities.SetModelerType(1);
        }

        /// <summary>
        /// Loads the Steel Dwg and returns the ProjectID from this Dwg
        /// </summary>
        internal string LoadDwg(SteelAttDocument att, string strFullFilePath, string strExtModelId)
        {
            // Returned as is if anything fails before the project id is read, so callers can get
            // an empty string on error.
            string strProjectId = "";
            // True for a path that has no file yet; the database is then created new instead of
            // being opened from disk.
            bool bCreate = false;

            // newly created files aren't  existing yet
            if (!File.Exists(strFullFilePath))
            {
                // A new file is only created in memory here; nothing is written to strFullFilePath
                // in this method.
                bCreate = true;
            }

            try
            {

                // create the document from the dwg file, so that there is a partition
                Autodesk.AdvanceSteel.CADLink.Database.Database opdb = Database.CreateDatabase(bCreate, true);

                // create the document from the file
                if (bCreate || (!bCreate && opdb.Open(strFullFilePath)))
                {
                    // The new database must be current before DocumentManager.GetCurrentDocument,
                    // which reads the document for the current database.
                    Enabler.SetCurrentDatabase(opdb);

                    // retrieve the document just created from the cad database
                    Autodesk.AdvanceSteel.DocumentManagement.Document doc = DocumentManager.GetCurrentDocument();

                    // export the project id so that the Revit link
                    // shall know about, also add event handling
                    if (doc != null)
                    {
                        // set the doc in the mapping
                        att.ASDoc = doc;

                        // set this partition to be the CurrentPartition
                        doc.CurrentCADDatabase = opdb;


                        // get database object
                        att.Db = doc.CurrentDatabase;

                        //Attach database events
                        att.Db.ObjectAppended += OpDb_ObjectAppended;
                        // These handlers feed _extChanges. They are removed in CloseDwg by
                        // att.Db.Dispose rather than by explicit unsubscription.
                        att.Db.ObjectModified += OpDb_ObjectModified;
                        att.Db.ObjectErased += OpDb_ObjectErased;
                        att.Db.ObjectsTransferred += Db_ObjectsTransferred;
                        // These are static events. CloseDwg removes one handler each per call, so
                        // LoadDwg and CloseDwg calls must stay in step.
                        Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject.UpdateFailed += new Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject.UpdatedEvent(UserAutoConstructionObject_Failed);
                        Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject.QueryFailed += new Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject.UpdatedEvent(UserAutoConstructionObject_QueryFailed);
                        Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject.BeginUpdate += new Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject.UpdatedEvent(UserAutoConstructionObject_BeginUpdate);

                        // Read and write access to the document. The project data changes only
                        // take effect through Commit below.
                        using (DocumentAccess acc = new DocumentAccess(doc, false))
                        {
                            ProjectData pd = ProjectDataManager.GetProjectData();
                            strProjectId = pd.GetProjectId();

                            // Check whether it is the first time that we open the file
                            // We need to attach the id to this file
                            bool bNeeded2Set = false;
                            // If either id is blank, the external id is used when it is set, and a
                            // new GUID otherwise. For example, stored "p1" with an empty external
                            // id gives a fresh GUID, not "p1".
                            if (String.IsNullOrWhiteSpace(strProjectId) || String.IsNullOrWhiteSpace(strExtModelId))
                            {
                                if( String.IsNullOrWhiteSpace(strExtModelId) )
                                {
                                    strProjectId = System.Guid.NewGuid().ToString();
                                }
                                else
                                {
                                    strProjectId = strExtModelId;
                                }
                                bNeeded2Set = true;
                            }
                            else
                            {
                                // When both are set and they differ, the external model id takes
                                // over, so the DWG follows the Revit side.
                                if (strProjectId != strExtModelId)
                                {
                                    strProjectId = strExtModelId;
                                    bNeeded2Set = true;
                                }
                            }

                            // force configuration definition update; needed for Dependency Viewer
                            bNeeded2Set = true;

                            // This is always true here because of the assignment above, so
                            // SetProjectId runs on every load.
                            if (bNeeded2Set)
                            {
                                pd.SetProjectId(strProjectId);
                            }

                            acc.Commit();
                        }

                        // we have do call this directly after new db creation, because it saves to the right db
                        bool bUndo = _enabler.EnableUndo(opdb);
                        // A failed undo setup is reported but does not stop loading.
                        SCAssert.Assert(bUndo, "Revit model extension error: failed to activate undo / redo for: " + strFullFilePath);

                        // when we open an existing file we should check in which state we shall write it back
                        // now we are in master processs (not in multi threading)
                        if (Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().IsMasterProcess())
                        {
                            // save currently opened database as copy to dwg
                            // it has been reinitialized when loaded from storage
                            using (SafeSaveDwg(att))
                            {
                            }
                        }
                    }
                }
                else
                {
                    // Reached when Open returns false for an existing file; no document is
                    // attached and an empty id is returned.
                    SCAssert.Assert(false, "Revit model extension error: Error opening dwg: " + strFullFilePath);
                }
            }
            catch (System.Exception e)
            {
                // Any exception during loading is turned into an assert, and the id gathered so
                // far is returned.
                SCAssert.Assert(false, "Revit model extension error: " + e.Message);
            }
            return (strProjectId);
        }

        /// <summary>
        /// Records that an object was replaced by a new one with a new handle. The check runs on
        /// the old object, and a change is recorded only when that document's changes are being
        /// tracked.
        /// </summary>
        void Db_ObjectsTransferred(object source, ObjectsTransferredEventArgs args)
        {
            // Each event reports progress to the heartbeat, so long bursts of database events are
            // not taken for a hang.
            SteelHeart.Instance.ImAlive();
            Database origDb = args.Db;
            // Events from databases that are not mapped to an attachment document, such as the
            // default database, give null and are ignored.
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(origDb);
            if (att != null)
            {
                FilerObject objOld = args.ObjOld;
                FilerObject objNew = args.ObjNew;

                if (IsAnyRelevantObject(objOld))
                {
                    String docId = att.ExtModelId;

                    // Update only in case that we are tracking changes of the current AS-documment
                    SteelModelChanges changes = Instance.Changes.GetChanges(docId);
                    // GetChanges returns null for documents that are not tracked, so transfers are
                    // dropped for them, unlike the append, modify and erase handlers.
                    if (changes != null)
                    {
                        changes.ItemTransferred(objOld.Handle, objNew.Handle, objNew.GetUniqueId());
                    }
                }
            }
        }

        /// <summary>
        /// Saves a copy of the current Dwg to a temporary file
        /// </summary>
        internal static TemporaryFile SafeSaveDwg(SteelAttDocument att)
        {
            // Starts with an empty path, which is what the caller gets back when the attachment
            // has no document or database.
            TemporaryFile tmpFile = new TemporaryFile("");

            if (att != null && att.ASDoc != null && att.Db != null)
            {
                string path = System.IO.Path.GetTempPath();
                // A fresh GUID file name in the user temp folder, so copies made at the same time
                // never clash.
                path = System.IO.Path.Combine(path, Guid.NewGuid().ToString() + ".dwg");

                // temporal override of current saved document/database
                using (Autodesk.AdvanceSteel.DocumentManagement.Document pdoc = DocumentManager.GetCurrentDocument())
                {
                    Autodesk.AdvanceSteel.DocumentManagement.OpenDatabase tmpOpenDb = null;
                    // The current document and its database are remembered so they can be restored
                    // after the save.
                    if (pdoc != null)
                    {
                        tmpOpenDb = pdoc.CurrentDatabase;
                    }

                    // The attachment's document and database are made current, so WorkingDatabase
                    // below is the one that belongs to att.
                    DocumentManager.SetCurrentDocument(att.ASDoc);
                    att.ASDoc.CurrentDatabase = att.Db;

                    // get a new database object from the current partition
                    AutoC.Database origDb = AutoC.HostApplicationServices.WorkingDatabase;
                    // Wblock makes a new database from the current working database, and the copy
                    // is saved instead of the open original.
                    using (AutoC.Database temp = origDb.Wblock())
                    {
                        // save database object
                        // method is necessary since we have to insert the logic into input object list
                        // when irgnoring opend input dwgs --> WBLOCK defines a new selection
                        AutoC.HostApplicationServices.WorkingDatabase = temp;
                        // Saved in the current DWG format; the path is wrapped in a TemporaryFile
                        // only after a successful save.
                        temp.SaveAs(path, AutoC.DwgVersion.Current);
                        tmpFile = new TemporaryFile(path);

                        // After the working database changes, the current steel database is the
                        // one attached to the copy. It is closed and destroyed so it does not stay
                        // open.
                        Database wbCopy = DocumentManager.GetCurrentDatabase();
                        if (wbCopy != null)
                        {
                            wbCopy.CloseInput(true);
                            DocumentManager.DestroyDatabase(wbCopy);
                        }
                        else
                        {
                            SCAssert.Assert(false, "temp copy database assumption fail");
                        }

                        // return to previous saved database
                        DocumentManager.SetCurrentDocument(pdoc);
                        if (pdoc != null)       // restore previous db
                        {
                            pdoc.CurrentDatabase = tmpOpenDb;
                        }

                        // Returning here disposes both the Wblock copy and pdoc on the way out of
                        // their using blocks.
                        return (tmpFile);
                    }
                }

            }

            // temporary file is deleted when out of scope
            return (tmpFile);
        }

        /// <summary>
        /// Closes current Dwg and cleans up all resources  
        /// </summary>
        internal void CloseDwg(SteelAttDocument att)
        {

            // remove warning callbacks
            Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject.UpdateFailed -= new Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject.UpdatedEvent(UserAutoConstructionObject_Failed);
            // Removing a freshly built delegate works because delegate equality compares target
            // and method, so this removes one handler that LoadDwg added.
            Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject.QueryFailed -= new Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject.UpdatedEvent(UserAutoConstructionObject_QueryFailed);
            Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject.BeginUpdate -= new Autodesk.AdvanceSteel.ConstructionTypes.UserAutoConstructionObject.UpdatedEvent(UserAutoConstructionObject_BeginUpdate);

            // cleanup partition
            if (att.Db != null)
            {
                // The CAD database is taken before Dispose, because att.Db can no longer be used
                // afterwards.
                Autodesk.AdvanceSteel.CADLink.Database.Database cadDb = att.Db.CADDatabase;

                // close ASTechnology database
                att.Db.Dispose();

                // close cad database
                cadDb.CloseInput(true);
                // Steps run in order: close the input file, remove the database from the document
                // manager, then release it. att.Db and att.ASDoc are cleared so later calls skip
                // this block.
                DocumentManager.DestroyDatabase(cadDb);
                cadDb.ReleaseDatabase();
                att.Db = null;
                att.ASDoc = null;
            }

            // Cleanup the custom-connection template databases as well
            foreach (Guid customConnectionTemplateUid in att.CustomConnectionTemplateUids.ToList())
            {
                // The collection is copied with ToList first because cleanupDbAndFile is expected
                // to remove each uid from it, as the assert after the loop checks.
                CustomConnectionUtils.cleanupDbAndFile(att, customConnectionTemplateUid);
            }
            // Any uid still in the list after cleanup means a template database is still open.
            SCAssert.Assert(att.CustomConnectionTemplateUids.Count == 0, "There are custom connection template databases not closed!\nPossible memory leak.");
        }

        /// <summary>
        /// Records an erased object under the attachment's external model id. Objects with an empty
        /// unique id are skipped.
        /// </summary>
        void OpDb_ObjectErased(object source, DatabaseEventArgs args)
        {
            SteelHeart.Instance.ImAlive();
            Database db = args.Db;
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(db);
            if (att != null)
            {
                FilerObject fo = args.Obj;
                if (IsAnyRelevantObject(fo))
                {
                    Guid extId = fo.GetUniqueId();
                    // Guid.Empty means the object has no external id, so there is nothing to match
                    // on the Revit side.
                    if (Guid.Empty != extId)
                    {
                        _extChanges.AddErasedItem(this, att.ExtModelId, fo.Handle, extId);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the erase handler, but the object is recorded as changed, through
        /// AddChangedItem.
        /// </summary>
        void OpDb_ObjectModified(object source, DatabaseEventArgs args)
        {
            SteelHeart.Instance.ImAlive();
            Database db = args.Db;
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(db);
            if (att != null)
            {
                FilerObject fo = args.Obj;
                if (IsAnyRelevantObject(fo))
                {


                    Guid extId = fo.GetUniqueId();
                    if (Guid.Empty != extId)
                    {
                        _extChanges.AddChangedItem(this, att.ExtModelId, fo.Handle, extId);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the erase handler, but the object is recorded as new, through AddNewItem.
        /// </summary>
        void OpDb_ObjectAppended(object source, DatabaseEventArgs args)
        {
            SteelHeart.Instance.ImAlive();
            Database db = args.Db;
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(db);
            if (att != null)
            {
                FilerObject fo = args.Obj;
                if (IsAnyRelevantObject(fo))
                {
                    Guid extId = fo.GetUniqueId();
                    if (Guid.Empty != extId)
                    {
                        _extChanges.AddNewItem(this, att.ExtModelId, fo.Handle, extId);
                    }
                }
            }
        }

        //A class of Warning Message:begin warning objects
        void UserAutoConstructionObject_BeginUpdate(OpenDatabase db, ObjectId id)
        {
            SteelHeart.Instance.ImAlive();
            // The handler uses the CAD database of the open database to find the attachment, so
            // events from documents without an attachment are ignored.
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(db.CADDatabase);
            if (att != null)
            {
                Guid conId = att.RevitLink.GetExtUniqueId(id.Handle);
                // A subelement is mapped to its main connection; Guid.Empty means there is no
                // parent, so the connection's own id is used.
                Guid masterConId = att.SubelementsInfo.GetMainElement(conId);
                if (Guid.Empty == masterConId)
                {
                    masterConId = conId;
                }
                // only master process is allowed to report warnings
                if (Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().IsMasterProcess())
                {
                    // In the master process, warnings are tied to the Revit element when one
                    // exists. If there is none, they are tied to the connection id.
                    ElementId ownerId = att.RevitLink.GetRevitId(masterConId);
                    if (ElementId.InvalidElementId != ownerId)
                    {
                        RvtExtWarnings.ClearWarnings(att.RvtDoc, ownerId);
                        // Pending warnings for the Revit element are cleared and flushed before
                        // the update, so a retried update starts from no warnings.
                        RvtExtWarnings.FlushWarnings(att.RvtDoc, ownerId);
                    }
                    else
                    {
                        RvtExtWarnings.ClearWarnings(att.RvtDoc, masterConId);
                    }
                }
                else
                {
                    // Other processes clear the warnings under the connection id only, without
                    // looking up a Revit element.
                    RvtExtWarnings.ClearWarnings(att.RvtDoc, masterConId);
                }
            }
        }
        //A class of Warning Message:Failed warning objects update
        void UserAutoConstructionObject_Failed(OpenDatabase db, ObjectId id)
        {
            SteelHeart.Instance.ImAlive();
            SteelAttDocument att = SteelModelManager.Instance.GetAttachments(db.CADDatabase);
            if (att != null)
            {
                Guid conId = att.RevitLink.GetExtUniqueId(id.Handle);
                Guid masterConId = att.SubelementsInfo.GetMainElement(conId);
                if (Guid.Empty == masterConId)
                {
                    masterConId = conId;
                }
                // only master process is allowed to report warnings
                if (Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().IsMasterProcess())
                {
                    // An InvalidElementId result means the connection has no Revit element yet, so
                    // the warning is keyed by its external id.
                    ElementId ownerId = att.RevitLink.GetRevitId(masterConId);
                    if (ElementId.InvalidElementId != ownerId)
                    {
                        RvtExtWarnings.PostWarning(att.RvtDoc, ownerId, RvtExtWarnings.ConnectionFailedWarning);
                    }
                    else
                    {
                        RvtExtWarnings.PostWarning(att.RvtDoc, masterConId, RvtExtWarnings.ConnectionFailedWarning);
                    }
                }
                else
                {
                    RvtExtWarnings.PostWarning(att.RvtDoc, masterConId, RvtExtWarnings.ConnectionFailedWarning);
                }
            }
        }
        //A class of Warning Message:Failed warning objects query
        void UserAutoConstructionObject_QueryFailed(OpenDatabase db, ObjectId id)
        {
            // A failed query is treated like a failed update. The forwarded call signals the
            // heartbeat a second time.
            SteelHeart.Instance.ImAlive();
            UserAutoConstructionObject_Failed(db, id);
        }

        /// <summary>
        /// Filters are built on first use and then cached for the process. Callers get the shared
        /// instance, so changes made to it affect every later check.
        /// </summary>
        static ClassTypeFilter _sFilter = null;
        static ClassTypeFilter _sFilterAdditional = null;
        static ClassTypeFilter _sFilterComplete = null;

        /// <summary>
        /// True for a non-null object whose type the user filter does not reject; any filter state
        /// other than isRejected counts as relevant.
        /// </summary>
        public static bool IsUserRelevantObject(FilerObject fo)
        {
            bool bNecessary = ((null != fo) && (ClassTypeFilter.ObjectState.isRejected != GetFilterForRvtUserRelevantObjects().Filter(fo.Type())));
            return (bNecessary);
        }

        // Issue: ClassTypeFilter_AS.cs / ClassTypeFilter_AS_Worksharing.cs
        public static bool IsAnyRelevantObject(FilerObject fo)
        {
            bool bNecessary = ((null != fo) && (ClassTypeFilter.ObjectState.isRejected != GetFilterForAllRelevantObjectsInAllCases().Filter(fo.Type())));
            return (bNecessary);
        }

        /// <summary>
        /// Builds a new filter on each call, accepting columns, beams and plates as base classes
        /// and rejecting the group, helper and annotation types listed. Callers then extend it in
        /// different ways.
        /// </summary>
        static ClassTypeFilter GetBaseFilterForUserRelevantObjects()
        {
            ClassTypeFilter rt = new ClassTypeFilter();

            // 19 FilerObject.eObjectType.kBeamObj      --> Revit: IsBeam 
            // 199 FilerObject.eObjectType.kPlateObj    --> Revit: IsPlate
            // 3 FilerObject.eObjectType.kColumnObj    --> Revit: IsColumn 

            rt.AppendAcceptedBaseClass(FilerObject.eObjectType.kColumnObj);
            rt.AppendAcceptedBaseClass(FilerObject.eObjectType.kBeamObj);
            rt.AppendAcceptedBaseClass(FilerObject.eObjectType.kPlateObj);

            // 255 FilerObject.eObjectType.kBendingLine
            // 225 FilerObject.eObjectType.kNode
            // 90 FilerObject.eObjectType.kGroup
            // 220 FilerObject.eObjectType.kAttribute
            // 337 FilerObject.eObjectType.kAttributeDefinition
            // 223 FilerObject.eObjectType.kMasterModelObject
            // 315 FilerObject.eObjectType.kModelledCopy
            // 1050 FilerObject.eObjectType.kFittingGrp
            // 1051 FilerObject.eObjectType.kBeamGrp
            // 1054 FilerObject.eObjectType.kScrewsGrp
            // 1053 FilerObject.eObjectType.kSheetMetalGroup
            // 218 FilerObject.eObjectType.kDimensionRecord
            // 336 FilerObject.eObjectType.kDimensionRecordGroup
            // 221 FilerObject.eObjectType.kMarkText
            // 335 FilerObject.eObjectType.kMarkTextGroup

            rt.AppendRejectedBaseClass(FilerObject.eObjectType.kBendingLine);
            rt.AppendRejectedBaseClass(FilerObject.eObjectType.kNode);
            rt.AppendRejectedBaseClass(FilerObject.eObjectType.kGroup);
            rt.AppendRejectedBaseClass(FilerObject.eObjectType.kAttribute);
            rt.AppendRejectedBaseClass(FilerObject.eObjectType.kMasterModelObject);
            rt.AppendRejectedBaseClass(FilerObject.eObjectType.kAttributeDefinition);
            rt.AppendRejectedBaseClass(FilerObject.eObjectType.kModelledCopy);
            rt.AppendRejectedBaseClass(FilerObject.eObjectType.kFittingGrp);
            rt.AppendRejectedBaseClass(FilerObject.eObjectType.kBeamGrp);
            rt.AppendRejectedBaseClass(FilerObject.eObjectType.kScrewsGrp);
            rt.AppendRejectedBaseClass(FilerObject.eObjectType.kSheetMetalGroup);
            rt.AppendRejectedBaseClass(FilerObject.eObjectType.kDimensionRecord);
            rt.AppendRejectedBaseClass(FilerObject.eObjectType.kDimensionRecordGroup);
            rt.AppendRejectedBaseClass(FilerObject.eObjectType.kMarkText);
            rt.AppendRejectedBaseClass(FilerObject.eObjectType.kMarkTextGroup);

            return (rt);
        }

        /// <summary>
        /// Adds rejections for assembly, single element group and parametric root group on top of
        /// the base filter. The complete filter accepts assembly and parametric root group instead.
        /// </summary>
        public static ClassTypeFilter GetFilterForRvtUserRelevantObjects()
        {
            if (null == _sFilter)
            {
                _sFilter = GetBaseFilterForUserRelevantObjects();
                // 15 FilerObject.eObjectType.kAssemblyObj
                // 376 FilerObject.eObjectType.kSingleElementGrp
                // 1205 FilerObject.eObjectType.kParametricRootGroup
                _sFilter.AppendRejectedBaseClass(FilerObject.eObjectType.kAssemblyObj);
                _sFilter.AppendRejectedBaseClass(FilerObject.eObjectType.kSingleElementGrp);
                _sFilter.AppendRejectedBaseClass(FilerObject.eObjectType.kParametricRootGroup);
            }
            return (_sFilter);
        }

        /// <summary>
        /// Complete filter containing RvtUser-relevant objects for dependencies 
        /// </summary>
        public static void EnhanceFilterForAdditionalWorksharingDependencies(ClassTypeFilter filter)
        {
            if (null != filter)
            {
                // 7 FilerObject.eObjectType.kConnection
                // 15 FilerObject.eObjectType.kAssemblyObj
                // 17 FilerObject.eObjectType.kHeightReference
                // 14 FilerObject.eObjectType.kGenObj
                // 313 FilerObject.eObjectType.kFeatureNode
                // 1205 FilerObject.eObjectType.kParametricRootGroup

                filter.AppendAcceptedBaseClass(FilerObject.eObjectType.kConnection);
                filter.AppendAcceptedBaseClass(FilerObject.eObjectType.kAssemblyObj);
                filter.AppendAcceptedBaseClass(FilerObject.eObjectType.kHeightReference);
                filter.AppendAcceptedBaseClass(FilerObject.eObjectType.kGenObj);
                filter.AppendAcceptedBaseClass(FilerObject.eObjectType.kFeatureNode);
                filter.AppendAcceptedBaseClass(FilerObject.eObjectType.kParametricRootGroup);
            }
        }

        /// <summary>
        /// Contains only the additional accepted types and no base rules, unlike the complete
        /// filter.
        /// </summary>
        public static ClassTypeFilter GetFilterForAdditionalWorksharingDependencies()
        {
            // Additional freats
            if (null == _sFilterAdditional)
            {
                _sFilterAdditional = new ClassTypeFilter();
                EnhanceFilterForAdditionalWorksharingDependencies(_sFilterAdditional);
            }
            return (_sFilterAdditional);
        }

        /// <summary>
        /// The base filter plus the additional accepted types, so connections, assemblies and
        /// features count as relevant for change tracking.
        /// </summary>
        public static ClassTypeFilter GetFilterForAllRelevantObjectsInAllCases()
        {
            if (null == _sFilterComplete)
            {
                _sFilterComplete = GetBaseFilterForUserRelevantObjects();
                EnhanceFilterForAdditionalWorksharingDependencies(_sFilterComplete);
            }
            return (_sFilterComplete);
        }

        /// <summary>
        /// The mutex is disposed only on an explicit Dispose. Stopping the DWG host runs on both
        /// paths, including the finalizer, once InitFramework has started.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    if (_Mutex != null)
                        _Mutex.Dispose();
                }

                // Only if we initialized services once!
                if (_bInitialized)
                {
                    // Depends on _bInitialized, which is set even when initialization failed part
                    // way, so the host is stopped after any start attempt.
                    ExtRevitDwgHost.StopExtRealDWG();
                }
            }
            // Set after cleanup, so a second Dispose call does nothing.
            _disposedValue = true;
        }

        ~SteelDwgServices()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie oben in Dispose(bool disposing) Bereinigungscode ein.
            Dispose(false);
        }

        // Dieser Code wird hinzugefügt, um das Dispose-Muster richtig zu implementieren.
        public void Dispose()
        {
            // Ändern Sie diesen Code nicht. Fügen Sie oben in Dispose(bool disposing) Bereinigungscode ein.
            Dispose(true);
            // Stops the finalizer from running Dispose(false) again after an explicit Dispose.
            GC.SuppressFinalize(this);
        }
        #region IDisposable Support
        /// <summary>
        /// Guards Dispose(bool) so the cleanup runs at most once.
        /// </summary>
        private bool _disposedValue = false;
        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using AstorBase.Controller;
using PE.IO;
using PE.Model.Common.Pattern;
using PE.Model.Entities.Baseplate.ProjectDesign;
using PelnoDor.Controller;
using Plugins.Common.Interfaces.Services;
using Plugins.Common.Log;
using Plugins.Common.ViewModels;

namespace Revit.Plugin
{
    /// <summary>
    /// The anchor catalog of the session, keyed by the host's version and UI culture name: the
    /// designs to place, the anchor pattern mappings, and the anchors of the steel database's
    /// anchor tables.
    /// </summary>
    public class AnchorManager
    {
        private readonly string _version;
        private readonly string _culture;
        private readonly IAnchorUpdater _anchorUpdater;
        private PatternMapping _currentMapping;

        public AnchorManager(string version, string culture)
        {
            _version = version;
            _culture = culture;
            _anchorUpdater = new TechnicalDBController(IoC.Get<IAuthenticationService>());
            _anchorUpdater.SetDBPath(_version, _culture, true);
        }

        /// <summary>
        /// Asks the user for a design file and reads it; null when the user cancels or the file is
        /// no design. The dialog is WPF's, so this runs only in the host.
        /// </summary>
        public static ProjectDesignConcreteEntity SelectProjectDesignFile()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = PluginLanguageConstants.DesignFileFilterConstant };
            if (dialog.ShowDialog() != true)
            {
                return null;
            }

            return ReadDesign(() => Serialization.Deserialize(dialog.FileName));
        }

        /// <summary>
        /// The design the user imported on the designs pane; null when there is none or it can't
        /// be read.
        /// </summary>
        public static ProjectDesignConcreteEntity LoadSelectedDocument()
        {
            if (string.IsNullOrEmpty(SelectedDocument.SelectedDocumentModel))
            {
                return null;
            }

            return ReadDesign(() => Serialization.DeserializeFromString(SelectedDocument.SelectedDocumentModel));
        }

        private static ProjectDesignConcreteEntity ReadDesign(Func<ProjectDesignConcreteEntity> read)
        {
            try
            {
                return read();
            }
            catch (Exception ex)
            {
                StackFrame frame = new StackTrace(ex).GetFrame(0);
                FileLogger.Log(string.Format(PluginLanguageConstants.UnexpectedErrorConstant, ex.Message, frame?.GetMethod()?.Name, frame?.GetFileLineNumber()),
                    LogBase.LogState.Error);
                return null;
            }
        }

        /// <summary>
        /// The anchor layouts' patterns, from the mappings file beside the add-in; when there is no
        /// such file, the default mappings, which are written to it.
        /// </summary>
        public static List<PatternMapping> GetPatternMappings()
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(AnchorManager).Assembly.Location), PluginLanguageConstants.PatternMappingsFileConstant);
            if (File.Exists(path))
            {
                return Serialization.OpenFile(path).LayoutMappings;
            }

            var holder = new PatternMappingHolder();
            holder.FillLayoutMapping();
            Serialization.WriteFile(holder, path);
            return holder.LayoutMappings;
        }

        public void SetCurrentMapping(PatternMapping mapping)
        {
            _currentMapping = mapping;
        }

        public PatternMapping GetCurrentMapping()
        {
            return _currentMapping;
        }

        /// <summary>
        /// The anchor definition named by one of the article numbers that belongs to the fastener;
        /// its FastenerId is the anchor's ID in AnchorsName. Null when there is none.
        /// </summary>
        public DataRow FindAnchorRow(List<string> boltIds, int? fastenerId)
        {
            // The design names the server's fastener, which the update wrote under an ID of the
            // database's; an anchor the update did not write keeps its own.
            if (fastenerId.HasValue && _anchorUpdater.ReadIdMappings().AnchorNameMapping.TryGetValue(fastenerId.Value, out int anchorId))
            {
                fastenerId = anchorId;
            }

            DataTable definitions = _anchorUpdater.ReadAstorAnchor("AnchorsDefinition", "PartName", boltIds);
            definitions.Columns.Add("FastenerId", typeof(int), "AnchorID");
            return definitions.Rows.Cast<DataRow>().FirstOrDefault(row => row.Field<int>("FastenerId") == fastenerId);
        }

        /// <summary>
        /// The anchor (AnchorsName's row) with its standard, its grade (the material) and its name
        /// (the set); null when there is none.
        /// </summary>
        public DataRow FindAnchorRowById(int id)
        {
            DataTable anchors = _anchorUpdater.ReadAstorAnchor("AnchorsName", "ID", id.ToString());
            anchors.Columns.Add("Grade", typeof(string), "MaterialKey");
            anchors.Columns.Add("Name", typeof(string), "SetName");
            return anchors.Rows.Count > 0 ? anchors.Rows[0] : null;
        }

        /// <summary>
        /// Whether the steel database knows the anchor standard.
        /// </summary>
        public bool CheckStandard(string standard)
        {
            return _anchorUpdater.StandardCheck("AnchorsStandard", "Key", standard);
        }
    }
}

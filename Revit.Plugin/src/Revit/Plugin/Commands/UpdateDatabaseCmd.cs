using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading.Tasks;
using AstorBase.Controller;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using PelnoDor.Controller;
using Plugins.Common.Interfaces.Services;
using Plugins.Common.Log;
using Revit.Plugin.Extensions;

namespace Revit.Plugin.Commands
{
    /// <summary>
    /// Downloads the technical data of the country of the host's UI language into the anchor
    /// database.
    /// </summary>
    public class UpdateDatabaseCmd : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            var application = commandData.Application.ControlledApplication;
            var authenticationService = IoC.Get<IAuthenticationService>();
            var culture = application.Language.ToCultureInfo();
            var title = IoC.Get<ILocalizationService>().GetLocalizedString(PluginLanguageConstants.UpdateDatabaseLanguageConstant);

            try
            {
                new UIController(culture.Name, application.VersionNumber, authenticationService.Data);
                // Run off the host's UI thread: the downloads' awaits then never wait for it.
                var summary = Task.Run(() => DownloadAsync(authenticationService, culture, application.VersionNumber)).GetAwaiter().GetResult();
                TaskDialog.Show(title, summary);
                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                StackFrame frame = new StackTrace(ex).GetFrame(0);
                FileLogger.Log(string.Format(PluginLanguageConstants.UnexpectedErrorConstant, ex.Message, frame?.GetMethod()?.Name, frame?.GetFileLineNumber()),
                    LogBase.LogState.Error);
                message = ex.Message;
                return Result.Failed;
            }
        }

        /// <summary>
        /// Downloads the country's technical data and writes its anchors into the steel database's
        /// anchor tables.
        /// </summary>
        private static async Task<string> DownloadAsync(IAuthenticationService authenticationService, CultureInfo culture, string version)
        {
            var controller = new TechnicalDBController(authenticationService);
            var region = new RegionInfo(culture.Name).EnglishName;
            var countryId = await new PelnoDorLoader(controller).GetCountryId(region);
            if (countryId == null)
            {
                return $"The technical database has no data for {region}.";
            }

            controller.SetDBPath(version, culture.Name, true);
            var updated = await controller.UpdateAstorBase(string.Empty, countryId.Value);
            var anchors = controller.ReadIdMappings().AnchorNameMapping.Count;
            controller.CloseConnection();
            return updated ? $"{region}: the anchor database is updated ({anchors} anchors)." : $"{region}: the anchor database could not be updated.";
        }
    }
}

using System;
using System.IO;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Xunit;

namespace Tests.SteelAddin
{
    /// <summary>The steel add-in started by the stand-in host, as the example starts it.</summary>
    public class SteelAddinTests : IDisposable
    {
        private readonly UIApplication _host = new UIApplication(new ControlledApplication("2022", LanguageType.English_USA));
        private readonly RvtDwgAddon.Main _addIn = new RvtDwgAddon.Main();

        public SteelAddinTests()
        {
            Assert.Equal(ExternalDBApplicationResult.Succeeded, _addIn.OnStartup(_host.ControlledApplication));
        }

        public void Dispose()
        {
            _addIn.OnShutdown(_host.ControlledApplication);
        }

        private static readonly Type ManagerType = typeof(RvtDwgAddon.Main).Assembly.GetType("RvtDwgAddon.SteelModelManager");

        private static object Manager => ManagerType.GetProperty("Instance", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(null);

        private static object Call(string method, params object[] args) =>
            ManagerType.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, Array.ConvertAll(args, a => a.GetType()), null).Invoke(Manager, args);

        private static object Attachments(Document doc) => Call("GetAttachments", doc);

        [Fact]
        public void OpenSaveClose_KeepsTheSteelModelWithTheDocument()
        {
            var host = _host;
            Document doc = host.NewDocument().Document;
            Assert.True((bool)Call("CreateAttachedModel", doc));
            Assert.NotNull(Attachments(doc));

            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".rvt");
            host.SaveActiveDocument(path);
            host.CloseDocument();
            Assert.Null(Attachments(doc));

            Document reopened = host.OpenDocument(path).Document;
            Assert.NotNull(Attachments(reopened));
        }
    }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AdvanceSteel.DocumentManagement;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RvtDwgAddon;
using Xunit;
using AsDocument = Autodesk.AdvanceSteel.DocumentManagement.Document;
using Document = Autodesk.Revit.DB.Document;

namespace Tests.SteelAddin
{
    /// <summary>
    /// The stand-in host with the steel add-in started, as the example starts them; at the end the
    /// active document is closed, the add-in shut down and the steel session's document given back.
    /// </summary>
    public abstract class SteelSession : IDisposable
    {
        /// <summary>Connection types of the palette the add-in ships.</summary>
        protected static readonly Guid BasePlate = new Guid("1f2e992b-d6e4-4be7-b370-41763f47dfff"), EndPlate = new Guid("b1e94e56-9690-49a4-a986-9af42681fd06");

        protected readonly UIApplication _host = new UIApplication(new ControlledApplication("2022", LanguageType.English_USA));
        protected readonly Main _addIn = new Main();
        private readonly AsDocument _session = DocumentManager.GetCurrentDocument();
        private readonly Autodesk.AdvanceSteel.CADLink.Database.Database _sessionDb = DocumentManager.GetCurrentDocument().CurrentCADDatabase;

        protected SteelSession()
        {
            Assert.Equal(ExternalDBApplicationResult.Succeeded, _addIn.OnStartup(_host.ControlledApplication));
        }

        public virtual void Dispose()
        {
            SteelModelManager.Instance.UIProxy = null;
            if (_host.ActiveUIDocument != null)
                _host.CloseDocument();
            _addIn.OnShutdown(_host.ControlledApplication);
            DocumentManager.SetCurrentDocument(_session);
            _session.CurrentCADDatabase = _sessionDb;
        }

        /// <summary>The add-in's failed assertions, as written to the host's journal.</summary>
        protected IEnumerable<string> Assertions() => _host.ControlledApplication.JournalLines.Where(line => line.Contains("Assertion failed"));

        /// <summary>
        /// A user's model in a new file: columns 1 and 2 between levels 7 and 8, beam 3 (family
        /// types 5 and 6, sections by width and height), a generic box 4, the steel material 9
        /// (its structural asset 10: 7850 kg/m3).
        /// </summary>
        protected static string NewModel()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
            const string column = @"{{ ""id"": {0}, ""class"": ""FamilyInstance"", ""category"": ""OST_StructuralColumns"", ""typeId"": 5, ""location"": [{1}, 0, 0, 0],
                ""parameters"": {{ ""FAMILY_BASE_LEVEL_PARAM"": {{ ""elementId"": 7 }}, ""FAMILY_TOP_LEVEL_PARAM"": {{ ""elementId"": 8 }} }} }}";
            File.WriteAllText(path, @"{ ""elements"": [ " + string.Format(column, 1, 0) + ", " + string.Format(column, 2, 20) + @",
                { ""id"": 3, ""class"": ""FamilyInstance"", ""category"": ""OST_StructuralFraming"", ""typeId"": 6, ""curve"": [[0, 0, 13], [20, 0, 13]] },
                { ""id"": 4, ""class"": ""Element"", ""category"": ""OST_GenericModel"", ""location"": [5, 5, 0, 0] },
                { ""id"": 5, ""class"": ""FamilySymbol"", ""category"": ""OST_StructuralColumns"", ""name"": ""HEA 200"", ""familyName"": ""HEA"", ""parameters"": { ""b"": 0.66, ""h"": 0.62 } },
                { ""id"": 6, ""class"": ""FamilySymbol"", ""category"": ""OST_StructuralFraming"", ""name"": ""IPE 300"", ""familyName"": ""IPE"", ""parameters"": { ""b"": 0.49, ""h"": 0.98 } },
                { ""id"": 7, ""class"": ""Level"", ""elevation"": 0 }, { ""id"": 8, ""class"": ""Level"", ""elevation"": 13 },
                { ""id"": 9, ""class"": ""Material"", ""name"": ""Steel S235"", ""structuralAssetId"": 10 },
                { ""id"": 10, ""class"": ""PropertySetElement"", ""density"": 222.2872457472 } ] }");
            return path;
        }

        /// <summary>The user's model (<see cref="NewModel"/>), opened.</summary>
        protected Document OpenModel()
        {
            string path = NewModel();
            try
            {
                return _host.OpenDocument(path).Document;
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>In the user's model, the user connects column 2 and the beam with an end plate.</summary>
        protected Autodesk.Revit.DB.Structure.StructuralConnectionHandler Connect(out Document doc)
        {
            doc = OpenModel();
            return _host.Connect(EndPlate, new List<ElementId> { new ElementId(2), new ElementId(3) });
        }
    }
}

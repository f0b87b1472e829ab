// Stand-in for the host's structural connections: connection handlers (their input elements, type, origin and parameters), their types (the detailed parameters and custom templates they store), steel proxy elements and the steel connection utilities.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB.Steel;

namespace Autodesk.Revit.DB.Structure
{
    public partial class StructuralConnectionHandler
    {
        internal const string InputsParameter = "ConnectionInputs";

        /// <summary>Connects the elements with a connection of the type.</summary>
        public static StructuralConnectionHandler Create(Document doc, IList<ElementId> elementIds, ElementId typeId)
        {
            StructuralConnectionHandler handler = doc.AddElement(new StructuralConnectionHandler
            {
                Category = new Category(BuiltInCategory.OST_StructConnections),
                TypeId = typeId
            });
            handler.SetParameterValue(InputsParameter, string.Join(",", elementIds.Select(id => id.IntegerValue)));
            XYZ[] points = elementIds.Select(id => (doc.GetElement(id)?.Location as LocationPoint)?.Point ?? (doc.GetElement(id)?.Location as LocationCurve)?.Curve.GetEndPoint(0))
                .Where(p => p != null).ToArray();
            if (points.Length > 0)
                handler.Location = new LocationPoint(points.Aggregate(XYZ.Zero, (a, b) => a + b) / points.Length, 0);
            return handler;
        }

        public IList<ElementId> GetConnectedElementIds()
        {
            string value = LookupParameter(InputsParameter)?.AsString();
            return string.IsNullOrEmpty(value) ? new List<ElementId>() : value.Split(',').Select(s => new ElementId(int.Parse(s))).ToList();
        }

        public XYZ GetOrigin() => (Location as LocationPoint)?.Point ?? XYZ.Zero;

        /// <summary>
        /// This setter, like that of SingleElementEndIndex, needs no open transaction here; Revit
        /// throws for such a change made outside one.
        /// </summary>
        public bool OverrideTypeParams
        {
            get => LookupParameter(nameof(OverrideTypeParams))?.AsInteger() == 1;
            set => SetParameterValue(nameof(OverrideTypeParams), value ? 1 : 0);
        }

        public int SingleElementEndIndex
        {
            get => LookupParameter(nameof(SingleElementEndIndex))?.AsInteger() ?? 0;
            set => SetParameterValue(nameof(SingleElementEndIndex), value);
        }

        private StructuralConnectionHandlerType Type => Document?.GetElement(GetTypeId()) as StructuralConnectionHandlerType;

        /// <summary>The name of the steel connection rule of the handler's type.</summary>
        public string GetConnectionRule(Document doc) => (doc.GetElement(GetTypeId()) as StructuralConnectionHandlerType)?.Name ?? string.Empty;

        public Guid GetConnectionHandlerTypeGuid(Document doc) => (doc.GetElement(GetTypeId()) as StructuralConnectionHandlerType)?.ConnectionGuid ?? Guid.Empty;

        public bool IsDetailed() => Type?.IsDetailed() ?? false;
        public bool IsCustom() => Type?.IsCustom() ?? false;

        /// <summary>Whether the host failed to build the connection.</summary>
        public bool GetFailed() => LookupParameter("Failed")?.AsInteger() == 1;

        /// <summary>
        /// No open transaction is needed here, unlike Revit, where changing the type outside one
        /// throws.
        /// </summary>
        public void ChangeTypeId(ElementId typeId) { TypeId = typeId; }
    }

    public partial class StructuralConnectionHandlerType
    {
        public static StructuralConnectionHandlerType Create(Document doc, string name, Guid connectionGuid, string familyName, ElementId categoryId)
        {
            // The category id is ignored here and every type is made detailed; Revit gives the
            // type the category passed in.
            StructuralConnectionHandlerType type = doc.AddElement(new StructuralConnectionHandlerType { Name = name });
            type.SetParameterValue(nameof(ConnectionGuid), connectionGuid.ToString());
            type.SetParameterValue(nameof(FamilyName), familyName ?? string.Empty);
            type.SetParameterValue("Detailed", 1);
            return type;
        }

        /// <summary>The generic type (no steel connection behind it), made when the document has none.</summary>
        public static ElementId CreateDefaultStructuralConnectionHandlerType(Document doc)
        {
            StructuralConnectionHandlerType generic = FindGenericType(doc);
            return generic != null ? generic.Id : doc.AddElement(new StructuralConnectionHandlerType { Name = "Generic" }).Id;
        }

        public static ElementId FindGenericConnectionType(Document doc) => FindGenericType(doc)?.Id ?? ElementId.InvalidElementId;

        private static StructuralConnectionHandlerType FindGenericType(Document doc) =>
            doc.Elements.OfType<StructuralConnectionHandlerType>().FirstOrDefault(t => t.ConnectionGuid == Guid.Empty);

        public string FamilyName => LookupParameter(nameof(FamilyName))?.AsString() ?? string.Empty;

        public bool IsDetailed() => LookupParameter("Detailed")?.AsInteger() == 1;
        public bool IsCustom() => LookupParameter("CustomTemplateData") != null && !string.IsNullOrEmpty(LookupParameter("CustomTemplateData").AsString());

        private byte[] Bytes(string name) => string.IsNullOrEmpty(LookupParameter(name)?.AsString()) ? new byte[0] : Convert.FromBase64String(LookupParameter(name).AsString());

        public int GetDetailedParametersBufferSize() => Bytes("DetailedParameters").Length;

        public void GetDetailedParameters(IntPtr buffer, int size)
        {
            byte[] bytes = Bytes("DetailedParameters");
            Marshal.Copy(bytes, 0, buffer, Math.Min(size, bytes.Length));
        }

        public void SetDetailedParameters(IntPtr buffer, int size)
        {
            SetParameterValue("DetailedParameters", Convert.ToBase64String(SteelModelInfo.ToBytes(buffer, size)));
        }

        public int GetCustomConnectionTemplateDataSize() => Bytes("CustomTemplateData").Length;

        public bool GetCustomConnectionTemplateData(IntPtr buffer, int size)
        {
            byte[] bytes = Bytes("CustomTemplateData");
            if (size < bytes.Length)
                return false;
            Marshal.Copy(bytes, 0, buffer, bytes.Length);
            return true;
        }

        public bool GetCustomConnectionTemplateDataHash(out Guid hash) => Guid.TryParse(LookupParameter("CustomTemplateHash")?.AsString(), out hash);

        public bool GetCustomConnectionTemplateUniqueId(out Guid uid) => Guid.TryParse(LookupParameter("CustomTemplateUid")?.AsString(), out uid);
    }
}

namespace Autodesk.Revit.DB
{
    public partial class Family
    {
        public string StructuralFamilyNameKey => LookupParameter(nameof(StructuralFamilyNameKey))?.AsString() ?? string.Empty;
    }
}

namespace Autodesk.Revit.DB.Steel
{
    using Autodesk.Revit.DB.Structure;

    public partial class SteelProxyElement
    {
        /// <summary>A new steel proxy element of the kind in the document.</summary>
        public static SteelProxyElement Create(Document doc, GeomObjectType type)
        {
            SteelProxyElement element = new SteelProxyElement { Category = new Category(BuiltInCategory.OST_GenericModel) };
            element.SetParameterValue("GeomObjectType", (int)type);
            if (type == GeomObjectType.AnchorPattern || type == GeomObjectType.ExtAnchorPattern)
                element.SetParameterValue(nameof(BuiltInParameter.STEEL_ELEM_ANCHOR_NAME), string.Empty);
            return doc.AddElement(element);
        }
    }

    public static partial class SteelConnectionUtil
    {
        /// <summary>The connection's input elements and the steel objects they stand for.</summary>
        public static IList<SteelInputMemberInfo> GetInputMemberInfos(StructuralConnectionHandler handler)
        {
            return handler.GetConnectedElementIds()
                .Select(id => new SteelInputMemberInfo(id, SteelElementProperties.GetExternalId(handler.Document, id)))
                .ToList();
        }

        public static IList<SteelInputMemberInfo> GetInputMemberInfos(Element handler) =>
            handler is StructuralConnectionHandler sch ? GetInputMemberInfos(sch) : new List<SteelInputMemberInfo>();

        public static StructuralConnectionHandler CreateStructuralConnectionHandler(Document doc, IList<SteelInputMemberInfo> inputs, ElementId typeId, string name)
        {
            StructuralConnectionHandler handler = StructuralConnectionHandler.Create(doc, inputs.Select(i => i.ElementId).ToList(), typeId);
            handler.Name = name;
            return handler;
        }

        /// <summary>This host has no edit mode for custom connections.</summary>
        public static bool IsCustomConnectionInEditMode(Document doc, out ElementId connectionId)
        {
            connectionId = ElementId.InvalidElementId;
            return false;
        }

        /// <summary>Whether the host holds back its idle processing (it does not here).</summary>
        public static bool IsIdleBlocked(Document doc) => false;
    }

    public partial class SteelModelManager
    {
        private readonly Dictionary<Document, SteelElementTempGeometryContainer> _containers = new Dictionary<Document, SteelElementTempGeometryContainer>();
        private byte[] _history = new byte[0];

        public SteelElementTempGeometryContainer GetSteelElementTempGeometryContainer(Document doc)
        {
            if (!_containers.TryGetValue(doc, out var container))
                _containers[doc] = container = new SteelElementTempGeometryContainer();
            return container;
        }

        /// <summary>The graphics history of the element whose graphics are being made (the host keeps only its bytes, SetHistory).</summary>
        public void StartSteelGeometryGenerationHistory() { }

        public void EndSteelGeometryGenerationHistory() { }

        public void SetHistory(IntPtr buffer, int size)
        {
            _history = SteelModelInfo.ToBytes(buffer, size);
        }

        public int GetHistoryBufferSize() => _history.Length;

        public int GetHistory(IntPtr buffer, int size)
        {
            int n = Math.Min(size, _history.Length);
            if (n > 0)
                Marshal.Copy(_history, 0, buffer, n);
            return n;
        }

        public void ReferenceAndAddGeometryObjectToHistory(GeometryObject obj, IList<int> keys) { }

        /// <summary>The elements whose steel objects changed get their graphics made again.</summary>
        public void RebuildSteelSubelementsGraphicsCache(Document doc, IDictionary<ElementId, Guid> elementsChanged)
        {
            RequestGraphicalUpdateForSteelElements(doc, new HashSet<ElementId>(elementsChanged.Keys), new HashSet<ElementId>());
        }
    }

    public partial class SteelModelInfo
    {
        /// <summary>Forgets the model: id, data and increments.</summary>
        public void Reset(Document doc)
        {
            foreach (Parameter parameter in _storage.Parameters.ToList())
                _storage.SetParameterValue(parameter.Definition.Name, string.Empty);
        }
    }

    public partial class FramingProfileServiceData
    {
        public Document Document { get; internal set; }
        public ElementId FramingElementId { get; internal set; } = ElementId.InvalidElementId;
        public int ErrorCode { get; set; }
    }
}

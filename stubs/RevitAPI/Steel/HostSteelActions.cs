// Stand-in for the user's steel actions in the host (each in a transaction of the active document) and the host's calls into the steel add-in that follow them: giving members steel, sketching steel elements, connecting members, changing a connection's type or the override of its type's parameters, reading a connection's code-check status, and the steel parameters of an element as the host's property palette shows and sets them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Steel;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.UI
{
    public partial class UIApplication
    {
        /// <summary>The active document, which the user's actions act on.</summary>
        private Document SteelDocument => ActiveUIDocument?.Document ?? throw new InvalidOperationException("No document is open.");

        private static ISteelModelCallback SteelCallback => Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().Callback;

        /// <summary>Runs the user's action in a transaction of the active document: committed when it succeeds, rolled back otherwise.</summary>
        private bool InTransaction(string name, Func<Document, bool> action)
        {
            Document document = SteelDocument;
            using (Transaction transaction = new Transaction(document, name))
            {
                transaction.Start();
                bool done = action(document);
                if (done)
                    transaction.Commit();
                else
                    transaction.RollBack();
                return done;
            }
        }

        /// <summary>The user gives members steel (fabrication information); the members that have it after.</summary>
        public IList<ElementId> Fabricate(IList<ElementId> memberIds)
        {
            InTransaction("Fabrication information", document =>
            {
                SteelElementProperties.AddFabricationInformationForRevitElements(document, memberIds);
                return true;
            });
            return memberIds.Where(id => SteelElementProperties.GetExternalId(SteelDocument, id) != Guid.Empty).ToList();
        }

        /// <summary>The user sketches a steel element as a closed outline of straight lines through the points (feet; none for fewer than two): see the sketch of curves.</summary>
        public ElementId Sketch(GeomObjectType type, ElementId elementId, IList<ElementId> parentIds, IList<XYZ> points, out int subelementKey)
        {
            List<Curve> outline = new List<Curve>();
            for (int i = 0; i < points.Count && points.Count > 1; ++i)
                outline.Add(Line.CreateBound(points[i], points[(i + 1) % points.Count]));
            return Sketch(type, elementId, parentIds, outline, out subelementKey);
        }

        /// <summary>
        /// The user sketches a steel element of the creation type (a plate: GEOM_BODY; a hole:
        /// GEOM_NOTCH; a plate's contour: GEOM_PROFILE; a beam's notch: GEOM_MULTI_NOTCH; a bolt
        /// pattern: GEOM_PARAMETRIC; GEOM_ANCHORPATTERN; GEOM_SHEARSTUD) as a closed outline of
        /// lines and arcs, each starting where the one before ends (feet; a circle is two half
        /// arcs), on the parents. A new element (elementId null) is made for the kinds that have one
        /// (holes, contours and notches are their parent's), then the steel add-in makes its steel
        /// object; editing an element's sketch gives the add-in the new outline. The sketched
        /// element's id (invalid for a parent's feature), or null when the add-in makes nothing.
        /// </summary>
        public ElementId Sketch(GeomObjectType type, ElementId elementId, IList<ElementId> parentIds, IList<Curve> outline, out int subelementKey)
        {
            List<CurveLoop> outlines = outline.Count > 0 ? new List<CurveLoop> { CurveLoop.Create(outline) } : new List<CurveLoop>();
            List<XYZ> points = outline.SelectMany(c => c is Arc ? new[] { c.GetEndPoint(0), c.Evaluate(0.5, true) } : new[] { c.GetEndPoint(0) }).ToList();
            XYZ normal = points.Count > 2 ? (points[1] - points[0]).CrossProduct(points[2] - points[0]).Normalize() : XYZ.BasisZ;
            List<Reference> parents = parentIds.Select(id => new Reference(SteelDocument.GetElement(id) ?? throw new ArgumentException($"No element {id}."))).ToList();
            bool feature = type == GeomObjectType.GEOM_NOTCH || type == GeomObjectType.GEOM_PROFILE || type == GeomObjectType.GEOM_MULTI_NOTCH;
            ElementId sketched = null;
            int key = -1;
            bool made = InTransaction("Sketch", document =>
            {
                sketched = feature ? ElementId.InvalidElementId : elementId ?? SteelProxyElement.Create(document, type).Id;
                Guid uid = elementId == null ? Guid.Empty : SteelElementProperties.GetExternalId(document, elementId);
                if (uid != Guid.Empty && type != GeomObjectType.GEOM_BODY)
                    return SteelCallback.ModifyExternalObject(document, uid, parents, type, outlines, normal);
                return SteelCallback.CreateExternalElement(document, sketched, type, outlines, parents, normal, out key);
            });
            subelementKey = key;
            return made ? sketched : null;
        }

        /// <summary>The document's connection type for one the connections provider lists (made from the provider's description when the document has none).</summary>
        private static StructuralConnectionHandlerType ConnectionType(Document document, Guid connectionTypeGuid)
        {
            StructuralConnectionHandlerType type = document.Elements.OfType<StructuralConnectionHandlerType>().FirstOrDefault(t => t.ConnectionGuid == connectionTypeGuid);
            if (type != null)
                return type;
            StructuralConnectionTypeInfoData info = StructuralConnectionsProviderRegistry.GetTypeInfo(document, connectionTypeGuid)
                ?? throw new ArgumentException($"The connections provider lists no type {connectionTypeGuid}.");
            return StructuralConnectionHandlerType.Create(document, info.Name, connectionTypeGuid, info.Name, info.CategoryId);
        }

        /// <summary>
        /// The user connects members with a connection type of the provider's list: the connection
        /// element, then the steel add-in makes its joint (the connection has no steel when the
        /// add-in makes none).
        /// </summary>
        public StructuralConnectionHandler Connect(Guid connectionTypeGuid, IList<ElementId> memberIds)
        {
            StructuralConnectionHandler connection = null;
            InTransaction("Structural connection", document =>
            {
                connection = StructuralConnectionHandler.Create(document, memberIds, ConnectionType(document, connectionTypeGuid).Id);
                SteelCallback?.CreateExternalElement(document, connection.Id, GeomObjectType.GEOM_JOINT, new List<XYZ>(), new List<Guid>());
                return true;
            });
            return connection;
        }

        /// <summary>The user gives a connection another type of the provider's list, or none (the generic type); the steel add-in follows.</summary>
        public bool ChangeConnectionType(ElementId connectionId, Guid? connectionTypeGuid)
        {
            return InTransaction("Connection type", document =>
            {
                StructuralConnectionHandler connection = (StructuralConnectionHandler)document.GetElement(connectionId);
                connection.ChangeTypeId(connectionTypeGuid == null ? StructuralConnectionHandlerType.CreateDefaultStructuralConnectionHandlerType(document)
                    : ConnectionType(document, connectionTypeGuid.Value).Id);
                return SteelCallback.ConnectionTypeOrInputChanged(document, connectionId, true);
            });
        }

        /// <summary>The user turns a connection's override of its type's parameters on or off; the steel add-in follows.</summary>
        public bool OverrideConnectionTypeParameters(ElementId connectionId, bool overriding)
        {
            return InTransaction("Override type parameters", document =>
            {
                ((StructuralConnectionHandler)document.GetElement(connectionId)).OverrideTypeParams = overriding;
                return SteelCallback.ConnectionOverrideParametersChanged(document, connectionId);
            });
        }

        /// <summary>Whether the connection's type can be code-checked, as the connections provider answers; null when it does not know the type.</summary>
        public bool? GetCodeCheckingStatus(ElementId connectionId)
        {
            Document document = SteelDocument;
            StructuralConnectionHandler connection = (StructuralConnectionHandler)document.GetElement(connectionId);
            return StructuralConnectionsProviderRegistry.GetTypeCodeCheckingStatus(document, connection.GetConnectionHandlerTypeGuid(document));
        }

        /// <summary>
        /// The element's steel parameters, as the property palette shows them: those the steel
        /// add-in's proxy lists (shown, then computed) and a plate's sizes (which the proxy lists
        /// for a plate shown as a sub-element), with the values the proxy gives; then those the
        /// host keeps on the element, which it reads itself.
        /// </summary>
        public IList<Parameter> GetSteelParameters(ElementId elementId)
        {
            Element element = SteelDocument.GetElement(elementId);
            ISteelElement steel = element?.SteelElement;
            if (steel == null)
                return new List<Parameter>();
            steel.ListParams(out IList<ElementId> shown);
            steel.ListAllParams(out IList<ElementId> computed);
            IEnumerable<BuiltInParameter> sizes = steel.GetObjectType() != GeomObjectType.Plate ? Enumerable.Empty<BuiltInParameter>()
                : Enum.GetValues(typeof(BuiltInParameter)).Cast<BuiltInParameter>().Where(p => p.ToString().StartsWith("STEEL_ELEM_PLATE_")).OrderBy(p => p.ToString());
            return shown.Concat(computed).Select(id => (BuiltInParameter)id.IntegerValue).Concat(sizes).Distinct().Except(HostKeptSteelParameters)
                .Select(p => element.SteelParameter(p)).Where(p => p != null)
                .Concat(element.Parameters.Where(p => p.Definition.Name.StartsWith("STEEL_"))).ToList();
        }

        /// <summary>
        /// Steel parameters the steel add-in lists that the host keeps on the element and reads
        /// itself (the add-in gives no value of them): type name and comments, body colour,
        /// construction item name, a fastener's hole tolerance and preloading.
        /// </summary>
        private static readonly BuiltInParameter[] HostKeptSteelParameters =
        {
            BuiltInParameter.STEEL_ELEM_TYPE_NAME, BuiltInParameter.STEEL_ELEM_TYPECOMMENTS_PARAM, BuiltInParameter.STEEL_ELEM_BODY_COLOR,
            BuiltInParameter.STEEL_ELEM_CITEM_NAME, BuiltInParameter.STEEL_ELEM_BOLT_HOLE_TOLERANCE, BuiltInParameter.STEEL_ELEM_FASTENER_PRELOADED,
        };

        /// <summary>
        /// The user types a steel parameter's new value in the property palette; false when the
        /// element has no steel or the steel add-in refuses the value. A parameter the add-in's
        /// proxy takes goes to the proxy, when it lets the parameter change, as the kind of value
        /// it gives (a number in the host's internal units, an integer, a text or an element id).
        /// Any other steel parameter, and one the host keeps itself (HostKeptSteelParameters), the
        /// host keeps on the element, and tells the proxy of.
        /// A value of no known kind is an integer, else a number, else (or when quoted) a text.
        /// </summary>
        public bool SetSteelParameter(ElementId elementId, BuiltInParameter parameter, string value)
        {
            return InTransaction("Steel parameter", document =>
            {
                Element element = document.GetElement(elementId);
                ISteelElement proxy = element?.SteelElement;
                ElementId id = new ElementId(parameter);
                if (proxy == null)
                    return false;
                if (!proxy.IsParameterValid(id) || HostKeptSteelParameters.Contains(parameter))
                {
                    object kept = Typed(value, StorageType.None);
                    element.SetParameterValue(parameter.ToString(), kept);
                    return proxy.SetParameterValue(id, Parameter.SteelValue(kept));
                }
                object typed = Typed(value, element.SteelParameter(parameter)?.StorageType ?? StorageType.None);
                return proxy.IsParameterModifiable(id) && proxy.SetParameterValue(id, Parameter.SteelValue(typed));
            });
        }

        /// <summary>A typed value as a parameter of the kind holds it (a kind not known: see SetSteelParameter).</summary>
        private static object Typed(string value, StorageType kind)
        {
            switch (kind)
            {
                case StorageType.Double: return double.Parse(value, CultureInfo.InvariantCulture);
                case StorageType.Integer: return int.Parse(value, CultureInfo.InvariantCulture);
                case StorageType.String: return value;
                case StorageType.ElementId: return new ElementId(int.Parse(value, CultureInfo.InvariantCulture));
            }
            return value.Length > 1 && value.StartsWith("\"") && value.EndsWith("\"") ? value.Substring(1, value.Length - 2)
                : int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i
                : double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (object)d : value;
        }
    }
}

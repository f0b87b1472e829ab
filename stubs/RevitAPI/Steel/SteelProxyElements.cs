// Stand-in for the host's elements the steel add-in draws (steel proxy elements and structural connections): their graphics (made when the host regenerates them: at open, when the add-in asks, or when first shown) and the steel parameters of any element with steel come from the steel add-in's proxy of the element's steel object (the callback's GetObject).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Steel;

namespace Autodesk.Revit.DB
{
    public partial class Parameter
    {
        /// <summary>The steel add-in's proxy that holds this parameter's value; null for a host parameter.</summary>
        internal ISteelElement SteelElement { get; set; }

        /// <summary>A value as the host hands it to the steel add-in.</summary>
        internal static ParameterValue SteelValue(object value) =>
            value is double d ? new DoubleParameterValue(d) : value is int i ? new IntegerParameterValue(i)
                : value is string s ? new StringParameterValue(s) : (ParameterValue)new ElementIdParameterValue((ElementId)value);

        /// <summary>A new value goes to the steel add-in, when its proxy lets the parameter change.</summary>
        private bool SetSteelValue(object value)
        {
            Element.Document?.AssertModifiable();
            ElementId id = new ElementId((BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), Definition.Name));
            if (!SteelElement.IsParameterModifiable(id) || !SteelElement.SetParameterValue(id, SteelValue(value)))
                return false;
            Value = value;
            return true;
        }
    }

    public partial class Element
    {
        /// <summary>The steel add-in's proxy of the element's steel object; null when the add-in gives none.</summary>
        internal ISteelElement SteelElement
        {
            get
            {
                Guid uid = SteelElementProperties.GetSteelElementProperties(this)?.UniqueID ?? Guid.Empty;
                return uid == Guid.Empty ? null : SteelModelManager.GetInstance().Callback?.GetObject(Document, uid);
            }
        }

        /// <summary>Whether the steel add-in draws the element: a steel proxy element or a structural connection.</summary>
        internal bool DrawnBySteel => this is SteelProxyElement || this is Structure.StructuralConnectionHandler;

        /// <summary>The graphics the host made when it last regenerated the element; null before.</summary>
        private SteelElementGeometryData _graphics;

        /// <summary>The host regenerates the element: it asks the add-in's proxy for new graphics (none without a proxy).</summary>
        internal void Regenerate()
        {
            ISteelElement steel = SteelElement;
            _graphics = new SteelElementGeometryData();
            if (steel != null)
                steel.GetGraphics(false, _graphics);
        }

        /// <summary>
        /// The graphics of the element's last regeneration when the steel add-in draws it (made now
        /// when it has had none; a host element has none): the fine view shows the nailing
        /// representation, the coarse view all of it, and the main one stands in for either when
        /// missing.
        /// </summary>
        public virtual GeometryElement get_Geometry(Options options)
        {
            GeometryElement geometry = new GeometryElement();
            if (!DrawnBySteel)
                return geometry;
            if (_graphics == null)
                Regenerate();
            IList<GeometryObject> shown = options?.DetailLevel == ViewDetailLevel.Fine ? _graphics.m_proxy.Nailing
                : options?.DetailLevel == ViewDetailLevel.Coarse ? _graphics.m_proxy.All : null;
            geometry.Objects.AddRange(shown ?? _graphics.m_proxy.Main ?? new List<GeometryObject>());
            return geometry;
        }

        /// <summary>
        /// Where the host shows the graphics of an element the steel add-in draws: their placement
        /// as the add-in gave it, moved by the move the user made that the add-in has yet to apply
        /// (its proxy's trick transform); identity for a host element.
        /// </summary>
        public Transform GetGraphicsTransform()
        {
            if (!DrawnBySteel)
                return Transform.Identity;
            if (_graphics == null)
                Regenerate();
            Transform placement = _graphics.m_proxy.Transform ?? Transform.Identity;
            Transform pending = SteelElement?.GetTrickTransform();
            return pending == null ? placement : pending.Multiply(placement);
        }

        /// <summary>A steel parameter the add-in's proxy takes for the element and gives a value of (none without steel).</summary>
        internal Parameter SteelParameter(BuiltInParameter parameter)
        {
            ISteelElement steel = SteelElement;
            ElementId id = new ElementId(parameter);
            if (steel == null || !steel.IsParameterValid(id))
                return null;
            ParameterValue value = steel.GetParameterValue(id);
            if (value == null)
                return null;
            object stored = value is DoubleParameterValue d ? d.Value : value is IntegerParameterValue i ? (object)i.Value
                : value is StringParameterValue s ? s.Value : (value as ElementIdParameterValue)?.Value;
            return new Parameter(this, parameter.ToString(), stored) { SteelElement = steel };
        }
    }
}

namespace Autodesk.Revit.DB.Steel
{
    public partial class SteelModelManager
    {
        /// <summary>The host regenerates the elements the steel add-in draws among the ids.</summary>
        internal void RegenerateSteelElements(Document doc, IEnumerable<ElementId> ids)
        {
            foreach (Element element in ids.Select(doc.GetElement).Where(e => e != null && e.DrawnBySteel).ToList())
                element.Regenerate();
        }

        /// <summary>When idle, the host regenerates the steel elements the add-in asked it to, once.</summary>
        internal void RegenerateRequestedGraphics(Document doc)
        {
            if (GraphicsRequests.TryGetValue(doc, out HashSet<ElementId> ids))
            {
                GraphicsRequests.Remove(doc);
                RegenerateSteelElements(doc, ids);
            }
        }
    }
}

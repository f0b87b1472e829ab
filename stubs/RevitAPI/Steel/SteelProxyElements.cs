// Stand-in for the host's steel proxy elements: their graphics and their steel parameters come from the steel add-in's proxy of the element's steel object (the callback's GetObject), as the host asks for them.
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB.Steel;

namespace Autodesk.Revit.DB
{
    public partial class Element
    {
        /// <summary>A parameter the element has through the steel add-in (none for a host element).</summary>
        internal virtual Parameter SteelParameter(BuiltInParameter parameter) => null;
    }

    public partial class Parameter
    {
        /// <summary>The steel add-in's proxy that holds this parameter's value; null for a host parameter.</summary>
        internal ISteelElement SteelElement { get; set; }

        /// <summary>A new value goes to the steel add-in, when its proxy lets the parameter change.</summary>
        private bool SetSteelValue(object value)
        {
            Element.Document?.AssertModifiable();
            ElementId id = new ElementId((BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), Definition.Name));
            ParameterValue steelValue = value is double d ? new DoubleParameterValue(d) : value is int i ? new IntegerParameterValue(i)
                : value is string s ? new StringParameterValue(s) : (ParameterValue)new ElementIdParameterValue((ElementId)value);
            if (!SteelElement.IsParameterModifiable(id) || !SteelElement.SetParameterValue(id, steelValue))
                return false;
            Value = value;
            return true;
        }
    }
}

namespace Autodesk.Revit.DB.Steel
{
    public partial class SteelProxyElement
    {
        /// <summary>The steel add-in's proxy of the element's steel object; null when the add-in gives none.</summary>
        private ISteelElement SteelElement
        {
            get
            {
                Guid uid = SteelElementProperties.GetSteelElementProperties(this)?.UniqueID ?? Guid.Empty;
                return uid == Guid.Empty ? null : SteelModelManager.GetInstance().Callback?.GetObject(Document, uid);
            }
        }

        /// <summary>
        /// The graphics the add-in makes for the element: the fine view shows the nailing
        /// representation, the coarse view all of it, and the main one stands in for either when
        /// missing.
        /// </summary>
        public override GeometryElement get_Geometry(Options options)
        {
            GeometryElement geometry = new GeometryElement();
            ISteelElement steel = SteelElement;
            SteelElementGeometryData data = new SteelElementGeometryData();
            if (steel != null && steel.GetGraphics(false, data))
            {
                IList<GeometryObject> shown = options?.DetailLevel == ViewDetailLevel.Fine ? data.m_proxy.Nailing
                    : options?.DetailLevel == ViewDetailLevel.Coarse ? data.m_proxy.All : null;
                geometry.Objects.AddRange(shown ?? data.MainRepresentation ?? new List<GeometryObject>());
            }
            return geometry;
        }

        /// <summary>A steel parameter the add-in's proxy takes for the element and gives a value of.</summary>
        internal override Parameter SteelParameter(BuiltInParameter parameter)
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

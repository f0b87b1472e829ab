// Stand-in for the host's rotation of elements and its fabrication data for design elements (the steel add-in makes it through its callback).
using System;
using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public static partial class ElementTransformUtils
    {
        /// <summary>
        /// Rotates the element around the axis by angle (radians): a point location turns, and a
        /// steel element's object is transformed by the steel add-in, as the host asks it to.
        /// </summary>
        public static void RotateElement(Document document, ElementId elementId, Line axis, double angle)
        {
            document.AssertModifiable();
            Element element = document.GetElement(elementId);
            (element?.Location as LocationPoint)?.Rotate(axis, angle);
            element?.SteelElement?.TransformBy(Transform.CreateRotationAtPoint(axis.Direction, angle, axis.Origin));
        }
    }
}

namespace Autodesk.Revit.DB.Steel
{
    public partial class SteelElementProperties
    {
        /// <summary>Gives the elements their steel objects: the steel add-in makes them (its callback's AddFabricationData).</summary>
        public static void AddFabricationInformationForRevitElements(Document doc, IList<ElementId> elementIds)
        {
            SteelModelManager.GetInstance().Callback?.AddFabricationData(doc, elementIds, true);
        }
    }
}

using System.Collections.Generic;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    public partial class UserAutoConstructionObject
    {
        /// <summary>
        /// A joint of the given rule over its input objects (each with the point it was picked
        /// at), with the parameters from pFiler.
        /// </summary>
        public unsafe UserAutoConstructionObject(string ruleName, Dictionary<FilerObject, Point3d> inputDrivers, IFiler pFiler, object reserved)
            : this((ASObjectsAPI.FilerObject*)Kernel.NewObject())
        {
            ObjectsApiEntry.SetText(m_pFilerObject, "RuleName", ruleName);
            if (inputDrivers != null)
                foreach (KeyValuePair<FilerObject, Point3d> input in inputDrivers)
                    ObjectsApiEntry.AddDriver(m_pFilerObject, input.Key.GetFilerObject());
            if (pFiler != null)
                ObjectsApiEntry.SetFilerItems(m_pFilerObject, pFiler.GetItems());
        }

        private void DestroyObject()
        {
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AdvanceSteel.CADAccess;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.ConstructionTypes
{
    public partial class UserAutoConstructionObject
    {
        /// <summary>
        /// A joint of the given rule over its input objects (each with the point it was picked
        /// at), with the parameters from pFiler; uniqueId, when given, becomes its unique id.
        /// With inputs it is written to the current database.
        /// </summary>
        public UserAutoConstructionObject(string ruleName, Dictionary<FilerObject, Point3d> inputDrivers, IFiler pFiler, Guid? uniqueId)
            : this(ruleName, inputDrivers == null ? null : inputDrivers.Select(kv => Tuple.Create(kv.Key, kv.Value)).ToList(), pFiler, uniqueId)
        {
        }

        public UserAutoConstructionObject(string ruleName, List<Tuple<FilerObject, Point3d>> inputDrivers, IFiler pFiler)
            : this(ruleName, inputDrivers, pFiler, null)
        {
        }

        public unsafe UserAutoConstructionObject(string ruleName, List<Tuple<FilerObject, Point3d>> inputDrivers, IFiler pFiler, Guid? uniqueId)
            : this(ObjectsApiEntry.NewFilerObject((int)FilerObject.eObjectType.kUserAutoConstructionObject))
        {
            ObjectsApiEntry.SetText(m_pFilerObject, "RuleName", ruleName);
            if (uniqueId.HasValue)
                ObjectsApiEntry.SetUniqueId(m_pFilerObject, uniqueId.Value);
            if (inputDrivers != null)
                foreach (Tuple<FilerObject, Point3d> input in inputDrivers)
                    ObjectsApiEntry.AddDriver(m_pFilerObject, input.Item1.GetFilerObject());
            if (pFiler != null)
                ObjectsApiEntry.SetFilerItems(m_pFilerObject, pFiler.GetItems());
            // Built over its inputs, the joint is in the current database at once.
            if (inputDrivers != null)
                WriteToDb();
        }

        private void DestroyObject()
        {
        }
    }
}

using System.Collections.Generic;
using Autodesk.AdvanceSteel.CADLink.Database;

namespace Autodesk.AdvanceSteel.CADAccess
{
    public partial class DatabaseManager
    {
        /// <summary>
        /// The object with the given id in the current document's database, or null.
        /// </summary>
        public static unsafe FilerObject Open(ObjectId id, FilerObject.eOpenMode mode)
        {
            if (id == null || id.IsNull)
                return null;
            return FilerObject.GetFilerObject((ASObjectsAPI.FilerObject*)ObjectsApiEntry.DatabaseFindObject(Module1.ecz(), id.Handle));
        }

        /// <summary>
        /// The id of the steel object that owns the given entity; a steel object owns itself.
        /// </summary>
        public static ObjectId GetFilerObjectId(ObjectId idCadEntity, bool bCheckOwner)
        {
            using (FilerObject fo = Open(idCadEntity, FilerObject.eOpenMode.kNormal))
                return fo == null ? null : fo.GetObjectId();
        }

        /// <summary>
        /// The ids of the model's objects in the current document's database that the filter
        /// accepts (all of them without a filter); an object another one owns (a feature, a
        /// joint's node) is not a model object.
        /// </summary>
        public static unsafe void GetModelObjectIds(out ObjectId[] ids, ClassTypeFilter pFilter, object pIterator)
        {
            List<ObjectId> list = new List<ObjectId>();
            foreach (string handle in ObjectsApiEntry.DatabaseHandles(Module1.ecz()))
            {
                using (FilerObject fo = Open(new ObjectId(handle), FilerObject.eOpenMode.kNormal))
                    if (fo != null && ObjectsApiEntry.Owner(fo.GetFilerObject()) == null && (pFilter == null || pFilter.Accepts(fo)))
                        list.Add(new ObjectId(handle));
            }
            ids = list.ToArray();
        }
    }
}

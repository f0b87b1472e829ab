using Autodesk.AdvanceSteel.CADLink.Database;
using Autodesk.AdvanceSteel.Geometry;

namespace Autodesk.AdvanceSteel.Modelling
{
    public partial class FoldedPlate
    {
        /// <summary>
        /// Adds the fold to the plate after fold nIdxFoldToConnectTo; returns the new fold's id
        /// (its index among the folds), or -1 for a detached plate.
        /// </summary>
        public unsafe int ExtendBy(PlateFold pPlateFold, int nIdxFoldToConnectTo, Point3d ptRelStart, Point3d ptRelEnd, double dAngleTolerance)
        {
            if (m_pFilerObject == null || pPlateFold == null)
                return -1;
            ObjectsApiEntry.AddItem(m_pFilerObject, pPlateFold.GetFilerObject());
            return ObjectsApiEntry.ItemCount(m_pFilerObject) - 1;
        }

        /// <summary>
        /// Joins two plates into a folded plate; featureObjectIds gets the ids of the two plates.
        /// </summary>
        public static unsafe FoldedPlate CreateFoldedPlate(Plate pPlate1, Plate pPlate2, Point3d ptPlate1, Point3d ptPlate2, int nFoldId1, int nFoldId2, out ObjectId[] featureObjectIds, int nFlags)
        {
            featureObjectIds = new ObjectId[] { pPlate1.GetObjectId(), pPlate2.GetObjectId() };
            FoldedPlate result = new FoldedPlate((ASObjectsAPI.FilerObject*)Kernel.NewObject());
            ObjectsApiEntry.AddItem(result.m_pFilerObject, pPlate1.GetFilerObject());
            ObjectsApiEntry.AddItem(result.m_pFilerObject, pPlate2.GetFilerObject());
            return result;
        }
    }
}

/*
 * Selects which variant of a body's geometry is wanted. The values are implicit and run 0 to 16 in
 * declaration order, so kNormal is 0 and kData is 16.
 */
namespace Autodesk.AdvanceSteel.Modeler
{
    public class BodyContext
    {
        public enum eBodyContext
        {
            kNormal,
            kDetailed,
            kHull,
            kUnNotched,
            kSymbol,
            kCollision,
            kExactDetailing,
            kOverviewDetailing,
            kOverviewDetailingExact,
            kGTENormal,
            kNC,
            kUnNotchedHullBox,
            kMaxDetailed,
            kReprMesh,
            kNoContext,
            kCutRef,
            kData
        }
    }
}

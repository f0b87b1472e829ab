/*
 * Holds a raw pointer to a native ASObjectsAPI.ProjectData, null until SetNative assigns it, and
 * lists the eID numbers of its entries.
 */
namespace Autodesk.AdvanceSteel.Modelling
{
    public class ProjectData
    {
        private unsafe ASObjectsAPI.ProjectData* m_pNative;

        public unsafe ProjectData()
        {
            this.m_pNative = null;
        }

        internal unsafe void SetNative(ASObjectsAPI.ProjectData* pNative)
        {
            this.m_pNative = pNative;
        }

        internal unsafe ASObjectsAPI.ProjectData* GetNative() => 
            this.m_pNative;

        /// <summary>
        /// The fifteen entries take 0 to 14, so kMAXPROJECTDATA at 15 is one past the last and
        /// equals their count.
        /// </summary>
        public enum eID
        {
            kMAXPROJECTDATA = 15,
            kBuilding = 3,
            kBuilding_place = 4,
            kClient = 2,
            kConstruction_date = 8,
            kContractor = 5,
            kDrawer = 9,
            kOrder_date = 6,
            kProject = 0,
            kProject_Nr = 1,
            kTech_designer = 7,
            kUserAttr1 = 10,
            kUserAttr2 = 11,
            kUserAttr3 = 12,
            kUserAttr4 = 13,
            kUserAttr5 = 14
        }
    }
}

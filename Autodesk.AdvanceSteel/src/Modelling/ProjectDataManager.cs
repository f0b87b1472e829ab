/*
 * Builds ProjectData wrappers from Module1.djj, for a given OpenDatabase or with no argument; each
 * call makes a new wrapper.
 */
namespace Autodesk.AdvanceSteel.Modelling
{
    using Autodesk.AdvanceSteel.DocumentManagement;

    public class ProjectDataManager
    {
        public static unsafe ProjectData GetProjectData(OpenDatabase pFromDatabase)
        {
            ProjectData data = new ProjectData();
            // pFromDatabase must not be null, since its Native is read directly.
            data.SetNative(Module1.djj(pFromDatabase.Native));
            return data;
        }

        public static unsafe ProjectData GetProjectData()
        {
            ProjectData data = new ProjectData();
            data.SetNative(Module1.djj());
            return data;
        }
    }
}

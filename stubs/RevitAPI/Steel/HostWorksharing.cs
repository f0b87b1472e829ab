// Stand-in for the host's worksharing: a document made workshared, and the synchronization of its steel model with the central model (the steel add-in reloads the increments other users checked in, writes its local increment, and the host checks that increment in).
namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        /// <summary>Makes the document workshared (the worksets are not kept here).</summary>
        public void EnableWorksharing(string worksetNameGridLevel, string worksetName)
        {
            IsWorkshared = true;
        }
    }
}

namespace Autodesk.Revit.DB.Steel
{
    public partial class SteelModelInfo
    {
        /// <summary>The local increment becomes the central model's next increment of changes.</summary>
        internal void CheckInLocalIncrement()
        {
            string local = Read("LocalIncrement");
            if (string.IsNullOrEmpty(local))
                return;
            int count = GetExtModelChangesIncrementsCount();
            Write("Increment." + count, local);
            Write("Increments", (count + 1).ToString());
            ResetLocalIncrementalChanges();
        }
    }
}

namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.DB;
    using Autodesk.Revit.DB.Steel;

    public partial class UIApplication
    {
        /// <summary>
        /// The host's part of a synchronization for the steel model, before the central file is
        /// written: the increments not yet applied are reloaded, the local changes are checked in.
        /// </summary>
        private static void CheckInSteelModel(Document document)
        {
            ISteelModelCallback callback = Autodesk.Revit.DB.Steel.SteelModelManager.GetInstance().Callback;
            SteelModelInfo info = SteelModelInfo.Instance(document);
            if (callback == null || info == null)
                return;
            callback.ReloadLatest(document, info.ExtModelId, info.GetExtModelChangesIncrementsCount());
            if (callback.PrepareForCheckin(document))
                info.CheckInLocalIncrement();
        }
    }
}

// Stand-in for the host's worksharing: a document made workshared, and the synchronization of its steel model with the central model (the steel add-in reloads the increments other users checked in, writes its local increment, and the host checks that increment in).
namespace Autodesk.Revit.DB
{
    public partial class Document
    {
        /// <summary>The central model's file of a local copy, or null.</summary>
        internal string CentralPath { get; set; }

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
        /// <summary>The central model's increments of changes that this model lacks.</summary>
        internal void TakeIncrementsFrom(SteelModelInfo central)
        {
            int count = central.GetExtModelChangesIncrementsCount();
            for (int i = GetExtModelChangesIncrementsCount(); i < count; ++i)
                Write("Increment." + i, central.Read("Increment." + i));
            if (count > GetExtModelChangesIncrementsCount())
                Write("Increments", count.ToString());
        }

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
        /// <summary>The user's local copy of the central model, opened; made from the central model first when there is none.</summary>
        public UIDocument OpenLocal(string centralPath, string localPath)
        {
            if (!System.IO.File.Exists(localPath))
                System.IO.File.Copy(centralPath, localPath);
            UIDocument local = OpenDocument(localPath);
            local.Document.CentralPath = System.IO.Path.GetFullPath(centralPath);
            local.Document.IsWorkshared = true;
            return local;
        }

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
            int synchronized = info.GetExtModelChangesIncrementsCount();
            string centralModelId = info.ExtModelId;
            if (document.CentralPath != null)
            {
                SteelModelInfo central = SteelModelInfo.Instance(Document.Load(document.CentralPath));
                info.TakeIncrementsFrom(central);
                centralModelId = central.ExtModelId;
            }
            callback.ReloadLatest(document, centralModelId, synchronized);
            if (callback.PrepareForCheckin(document))
                info.CheckInLocalIncrement();
        }
    }
}

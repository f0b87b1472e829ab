using System;

namespace Autodesk.AdvanceSteel.CADLink.Database
{
    /// <summary>
    /// The CAD database an open steel database lives in, by its unmanaged object.
    /// </summary>
    public class Database
    {
        public Database(IntPtr unmanagedObject)
        {
            UnmanagedObject = unmanagedObject;
        }

        public IntPtr UnmanagedObject { get; }
    }
}

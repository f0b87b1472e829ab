using System;
using System.IO;

namespace RvtDwgAddon
{
    /// <summary>
    /// A file written for a moment (a copy of the steel model saved to be stored in the Revit
    /// document); it is deleted when disposed. An empty path stands for no file.
    /// </summary>
    internal sealed class TemporaryFile : IDisposable
    {
        internal TemporaryFile(string filePath)
        {
            FilePath = filePath ?? string.Empty;
        }

        internal string FilePath { get; private set; }

        public void Dispose()
        {
            if (!string.IsNullOrEmpty(FilePath) && File.Exists(FilePath))
            {
                try
                {
                    File.Delete(FilePath);
                }
                catch (IOException)
                {
                }
            }
            FilePath = string.Empty;
        }
    }
}

using System;
using System.IO;
using ZalriLor.Properties;

namespace ZalriLor.Tests
{
    /// <summary>
    /// Points the program's database setting at a new file in a temporary folder.
    /// </summary>
    public class TempDatabase : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public TempDatabase()
        {
            Settings.Default.DatabasePath = Path.Combine(Folder, "test.db");
        }

        public virtual void Dispose()
        {
            Settings.Default.DatabasePath = "";
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}

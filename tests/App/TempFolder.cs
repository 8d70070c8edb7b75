using System;
using System.IO;

namespace Teldanor.Tests.App
{
    /// <summary>
    /// A fresh folder under the system temp folder, removed again on Dispose.
    /// </summary>
    sealed class TempFolder : IDisposable
    {
        public string Path { get; } = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "teldanor-" + Guid.NewGuid().ToString("N")) + "/";

        public TempFolder() { Directory.CreateDirectory(Path); }

        public void Dispose()
        {
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}

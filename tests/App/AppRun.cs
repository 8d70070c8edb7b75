using System;
using System.IO;
using Android.StandIn;
using Android.Views;
using Teldanor.MobileNav;
using Xunit;

namespace Teldanor.Tests.App
{
    /// <summary>
    /// Tests that use the device run one after another: the device is one for the whole process.
    /// </summary>
    [CollectionDefinition("Device", DisableParallelization = true)]
    public class DeviceCollection
    {
    }

    /// <summary>
    /// The app started from its launcher on a fresh device folder, as a person starts it; ended on
    /// Dispose, which also ends the device's log.
    /// </summary>
    sealed class AppRun : IDisposable
    {
        readonly string oldFolder = Device.Folder;
        public TempFolder Folder { get; } = new TempFolder();

        /// <summary>The app's data folder on the device.</summary>
        public string Data { get { return Folder.Path + "sdcard/Teldanor/"; } }

        public AppRun(bool start = true)
        {
            Device.Folder = Folder.Path;
            lock (Device.Errors) Device.Errors.Clear();
            if (start)
                Start();
        }

        public void Start() { Device.Start(typeof(MainActivity).Assembly); }

        /// <summary>The shown view on top with this id name.</summary>
        public T View<T>(string idName) where T : View { return (T)Device.Find(idName); }

        public void Tap(string idName) { Device.Tap(Device.Find(idName)); }

        public void Dispose()
        {
            Device.Stop();
            Device.Log = TextWriter.Null;
            Device.Folder = oldFolder;
            Folder.Dispose();
        }
    }
}

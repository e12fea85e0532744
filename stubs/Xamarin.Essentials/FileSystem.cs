// Stand-in for Xamarin.Essentials' FileSystem: the app's data folder is the one named by the
// WATCHFLIX_DATA_DIR environment variable, else Watchflix under the user's local data.
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory =>
            Environment.GetEnvironmentVariable("WATCHFLIX_DATA_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Watchflix");
    }
}

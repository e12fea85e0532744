// Stand-in for a phone's Forms platform: the platform services, screen, system resources and
// the file that keeps Application.Properties, which a platform head sets up before the App.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Watchflix.Device
{
    /// <summary>
    /// RequestedTheme is always Unspecified here, whereas a phone's platform reports the system's
    /// light or dark setting.
    /// </summary>
    public class Platform : IPlatformServices, ISystemResourcesProvider, IDeserializer
    {
        static readonly HttpClient Http = new HttpClient();
        readonly UiThread ui;

        Platform(UiThread ui)
        {
            this.ui = ui;
        }

        /// <summary>Sets Forms going on this console, as a platform's Forms.Init does.</summary>
        public static void Init(UiThread ui)
        {
            var platform = new Platform(ui);
            Xamarin.Forms.Device.PlatformServices = platform;
            Xamarin.Forms.Device.Info = new ScreenInfo();
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);
            DependencyService.RegisterSingleton<IDeserializer>(platform);
        }

        public bool IsInvokeRequired => Thread.CurrentThread != ui.Thread;

        public string RuntimePlatform => "Console";

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        public void BeginInvokeOnMainThread(Action action) => ui.Post(_ => action(), null);

        public Ticker CreateTicker() => new FrameTicker(ui);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: case NamedSize.Caption: return 12;
                case NamedSize.Medium: return 16;
                case NamedSize.Large: return 20;
                case NamedSize.Subtitle: return 18;
                case NamedSize.Title: return 22;
                case NamedSize.Header: return 24;
                default: return 14;
            }
        }

        /// <summary>
        /// Every name gives Color.Default here, whereas a phone's platform services look the name
        /// up among the platform's own colors.
        /// </summary>
        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Http.GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new Store();

        /// <summary>
        /// This only prints the address, whereas a phone's platform hands it to another app, such
        /// as the browser, to open.
        /// </summary>
        public void OpenUriAction(Uri uri) => Console.WriteLine("open " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => ui.Post(__ => { if (timer != null && !callback()) { timer.Dispose(); timer = null; } }, null), null, interval, interval);
        }

        public void QuitApplication() { }

        /// <summary>
        /// Nothing is measured here: each view asks for its constraints capped at 100 by 40,
        /// whereas a phone measures the native control.
        /// </summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
            new SizeRequest(new Size(Math.Min(widthConstraint, 100), Math.Min(heightConstraint, 40)));

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        // Application.Properties, with each value's type, in a file of the app's data folder.
        static string PropertiesPath => Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "properties.json");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            var stored = File.Exists(PropertiesPath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string[]>>(File.ReadAllText(PropertiesPath))
                : new Dictionary<string, string[]>();
            return Task.FromResult<IDictionary<string, object>>(stored.ToDictionary(p => p.Key,
                p => p.Value[0] == null ? null : JsonConvert.DeserializeObject(p.Value[1], Type.GetType(p.Value[0]))));
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            Directory.CreateDirectory(Xamarin.Essentials.FileSystem.AppDataDirectory);
            File.WriteAllText(PropertiesPath, JsonConvert.SerializeObject(properties.ToDictionary(p => p.Key,
                p => new[] { p.Value?.GetType().AssemblyQualifiedName, JsonConvert.SerializeObject(p.Value) })));
            return Task.CompletedTask;
        }

        class FrameTicker : Ticker
        {
            readonly UiThread ui;
            Timer timer;

            public FrameTicker(UiThread ui) => this.ui = ui;

            protected override void EnableTimer() => timer = new Timer(_ => ui.Post(__ => SendSignals(), null), null, 0, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }

        // The app's own file store, a folder of the app's data folder.
        class Store : IIsolatedStorageFile
        {
            static string Full(string path) => Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult<DateTimeOffset>(File.GetLastWriteTimeUtc(Full(path)));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
        }

        /// <summary>
        /// The screen is a fixed 400 by 800, or 800 by 400 in landscape, at scale 1, whereas a
        /// phone reports its real display.
        /// </summary>
        class ScreenInfo : DeviceInfo
        {
            public override Size PixelScreenSize => ScaledScreenSize;

            public override Size ScaledScreenSize => CurrentOrientation == DeviceOrientation.Landscape ? new Size(800, 400) : new Size(400, 800);

            public override double ScalingFactor => 1;
        }
    }
}

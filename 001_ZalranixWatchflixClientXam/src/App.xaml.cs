/*
 * Bootstraps the app. The constructor registers the service client and the watch-history
 * repository with DependencyService, starts App Center analytics, crash reporting and OneSignal
 * push, loads the XAML resources, applies the saved theme and shows the shell. The theme name is
 * kept in Application.Current.Properties under "Theme". Lifecycle callbacks and theme changes are
 * sent to Analytics as events.
 */
using System.Runtime.CompilerServices;
using Zalranix.Watchflix.Client.Xam.Data;
using Zalranix.Watchflix.Shared.ServiceClient.Abstraction;
using Zalranix.Watchflix.Shared.ServiceClient.Configuration;
using Zalranix.Watchflix.Shared.ServiceClient.Services;
using Com.OneSignal;
using Com.OneSignal.Abstractions;
using DLToolkit.Forms.Controls;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Xamarin.Forms;

namespace Zalranix.Watchflix.Client.Xam
{
    public partial class App : Application
    {
        static string CurrentTheme
        {
            get
            {
                // With no stored key this falls back to "DarkTheme". A stored value that is not a
                // string comes back as null.
                return Application.Current.Properties.TryGetValue("Theme", out var value) ? value as string : "DarkTheme";
            }

            set
            {
                Application.Current.Properties["Theme"] = value;
                // The save is not awaited, so the setter returns before the properties reach
                // storage.
                Application.Current.SavePropertiesAsync();
            }
        }

        public App()
        {
            // Abstracted Client Definition
            Urls.BearerToken = "YOUR_BEARER_TOKEN";
            Urls.BaseUrl = "https://streaming-api.example";
            
            DependencyService.Register<IWatchflixClient, WatchflixClient>();
            DependencyService.Register<Services.IWatchHistoryRepository, WatchHistoryRepository>();

            AppCenter.Start("android=YOUR_APPCENTER_SECRET;", typeof(Analytics), typeof(Crashes));

            OneSignal.Current.StartInit("YOUR_ONESIGNAL_APP_ID").InFocusDisplaying(OSInFocusDisplayOption.Notification).EndInit();
            OneSignal.Current.RegisterForPushNotifications();
            OneSignal.Current.SetSubscription(true);
            
            // ApplyTheme reads the theme dictionary from the resources this call loads, so theming
            // must come after it.
            InitializeComponent();

            FlowListView.Init();
            
            ApplyTheme(CurrentTheme);

            MainPage = new AppShell();
        }

        protected override void OnStart()
        {
            TrackMethod();
        }

        protected override void OnSleep()
        {
            TrackMethod();
        }

        protected override void OnResume()
        {
            TrackMethod();
        }

        public static void ApplyTheme(string name)
        {
            // Each entry of the named dictionary is copied into the top-level resources,
            // overwriting matching keys. If the name is not a ResourceDictionary resource, the
            // cast gives null and the loop throws.
            foreach (var item in Application.Current.Resources[name] as ResourceDictionary)
            {
                Application.Current.Resources[item.Key] = item.Value;
            }
        }

        public static string GetTheme()
        {
            return CurrentTheme;
        }

        /// <summary>
        /// The compiler fills in the caller's name, for example "OnSleep", so each lifecycle
        /// override logs itself.
        /// </summary>
        private void TrackMethod([CallerMemberName] string member = "")
        {
            Analytics.TrackEvent("LifeCycle", new System.Collections.Generic.Dictionary<string, string>()
            {
                { "Value", member }
            });
        }

        public static void SetTheme(string name)
        {
            // The theme is persisted first, then applied to the live resources, then reported.
            CurrentTheme = name;
            ApplyTheme(name);

            Analytics.TrackEvent("Theme", new System.Collections.Generic.Dictionary<string, string>()
            {
                { "Value", name }
            });
        }
    }
}

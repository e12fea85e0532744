// Stand-in for a phone running the app: it creates the real App on the console platform, shows
// the visible page as text and turns typed commands into the taps, gestures and device events a
// user would make.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Plugin.InputKit.Shared.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Zalranix.Watchflix.Client.Xam;
using Zalranix.Watchflix.Client.Xam.Services;
using Zalranix.Watchflix.Shared.ServiceClient.Configuration;

namespace Watchflix.Device
{
    public partial class ConsoleDevice
    {
        static readonly HttpClient Web = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly string apiUrl;
        readonly List<string> notes = new List<string>();
        readonly HashSet<WebView> webViews = new HashSet<WebView>();
        readonly Dictionary<WebView, string> webUrls = new Dictionary<WebView, string>();
        AlertArguments alert;
        Page shown;

        public ConsoleDevice(string apiUrl)
        {
            this.apiUrl = apiUrl;
        }

        public static ConsoleDevice Current { get; private set; }

        public UiThread Ui { get; } = new UiThread();

        public App App { get; private set; }

        public bool FullScreen { get; set; }

        public bool Quit { get; private set; }

        public void Note(string text) => notes.Add(text);

        public string Start()
        {
            Current = this;
            SynchronizationContext.SetSynchronizationContext(Ui);
            Platform.Init(Ui);
            DependencyService.Register<IAdInterstitial, AdInterstitial>();
            DependencyService.Register<ILayoutService, LayoutService>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => alert = args);
            App = new App();
            Urls.BaseUrl = apiUrl;
            App.SendStart();
            Attach(Shell);
            return Show();
        }

        public Shell Shell => (Shell)App.MainPage;

        Page VisiblePage()
        {
            var section = Shell.CurrentItem.CurrentItem;
            if (Shell.Navigation.ModalStack.Count > 0)
                return Shell.Navigation.ModalStack.Last();
            if (section.Stack.Count > 1)
                return section.Stack.Last();
            return ((IShellContentController)section.CurrentItem).GetOrCreateContent();
        }

        /// <summary>Runs one command line (or answers the open alert) and returns the screen.</summary>
        public string Run(string line)
        {
            Ui.Thread = Thread.CurrentThread;
            SynchronizationContext.SetSynchronizationContext(Ui);
            line = line.Trim();
            if (alert != null)
            {
                var accept = alert.Accept != null && (line == "1" || line.Equals(alert.Accept, StringComparison.OrdinalIgnoreCase));
                var args = alert;
                alert = null;
                args.SetResult(accept);
                return Show();
            }
            var word = line.Split(' ')[0].ToLowerInvariant();
            var rest = line.Substring(word.Length).Trim();
            int.TryParse(rest, out var n);
            var page = VisiblePage();
            string error = null;
            switch (word)
            {
                case "tab":
                    var tabs = Shell.CurrentItem.Items;
                    if (n < 1 || n > tabs.Count) error = "there is no tab " + rest;
                    else Shell.CurrentItem.CurrentItem = tabs[n - 1];
                    break;
                case "tap":
                    if (n < 1 || n > taps.Count) error = "there is no item " + rest;
                    else taps[n - 1]();
                    break;
                case "search":
                    var bar = Find<SearchBar>(page).FirstOrDefault();
                    if (bar == null) error = "there is no search bar here";
                    else
                    {
                        bar.Text = rest;
                        ((ISearchBarController)bar).OnSearchButtonPressed();
                    }
                    break;
                case "toolbar":
                    if (n < 1 || n > page.ToolbarItems.Count) error = "there is no toolbar item " + rest;
                    else ((IMenuItemController)page.ToolbarItems[n - 1]).Activate();
                    break;
                case "pull":
                    var pulled = Find<ListView>(page).FirstOrDefault(l => l.IsPullToRefreshEnabled);
                    if (pulled == null) error = "there is nothing to pull here";
                    else ((IListViewController)pulled).SendRefreshing();
                    break;
                case "more":
                    var list = Find<ListView>(page).FirstOrDefault();
                    var cells = list == null ? null : ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    if (cells == null || cells.Count == 0) error = "there is no list to scroll here";
                    else ((IListViewController)list).SendCellAppearing(cells[cells.Count - 1]);
                    break;
                case "source":
                    var choices = Find<SelectionView>(page).SelectMany(s => s.Children.OfType<Button>()).ToList();
                    if (n < 1 || n > choices.Count) error = "there is no source " + rest;
                    else ((IButtonController)choices[n - 1]).SendClicked();
                    break;
                case "link":
                    var webView = Find<WebView>(page).FirstOrDefault();
                    if (webView == null) error = "there is no web page here";
                    else Navigate(webView, rest);
                    break;
                case "rotate":
                    Xamarin.Forms.Device.Info.CurrentOrientation = Xamarin.Forms.Device.Info.CurrentOrientation == DeviceOrientation.Landscape
                        ? DeviceOrientation.Portrait : DeviceOrientation.Landscape;
                    page.Layout(new Rectangle(Point.Zero, Xamarin.Forms.Device.Info.ScaledScreenSize));
                    break;
                case "back":
                    if (Shell.Navigation.ModalStack.Count > 0)
                    {
                        if (!page.SendBackButtonPressed())
                            Shell.Navigation.PopModalAsync();
                    }
                    else if (!Shell.SendBackButtonPressed())
                        error = "there is nothing to go back to";
                    break;
                case "offline":
                case "online":
                    Connectivity.SetNetworkAccess(word == "online" ? NetworkAccess.Internet : NetworkAccess.None);
                    break;
                case "quit":
                    Quit = true;
                    App.SendSleep();
                    Ui.Settle(() => false);
                    return "bye";
                default:
                    error = "unknown command; try: tab N, tap N, search TEXT, toolbar N, pull, more, source N, link URL, rotate, back, offline, online, quit";
                    break;
            }
            if (error != null) Note(error);
            return Show();
        }

        string Show()
        {
            Ui.Settle(() => alert != null);
            for (var i = 0; i < 5 && VisiblePage() != shown; i++)
            {
                ((IPageController)shown)?.SendDisappearing();
                shown = VisiblePage();
                Attach(shown);
                shown.Layout(new Rectangle(Point.Zero, Xamarin.Forms.Device.Info.ScaledScreenSize));
                ((IPageController)shown).SendAppearing();
                foreach (var webView in Find<WebView>(shown).Where(webViews.Add))
                {
                    webView.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == WebView.SourceProperty.PropertyName) Navigate(webView, (webView.Source as UrlWebViewSource)?.Url);
                    };
                    Navigate(webView, (webView.Source as UrlWebViewSource)?.Url);
                }
                Ui.Settle(() => alert != null);
            }
            var screen = Render(shown);
            notes.Clear();
            return screen;
        }

        // What a renderer does when it takes a page on screen: alerts and layout then go through.
        static void Attach(Page page) => page.IsPlatformEnabled = true;

        /// <summary>As a web view does: Navigating (which may cancel), a plain GET, then Navigated.</summary>
        void Navigate(WebView webView, string url)
        {
            if (string.IsNullOrEmpty(url)) return;
            var source = new UrlWebViewSource { Url = url };
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, source, url);
            ((IWebViewController)webView).SendNavigating(navigating);
            if (navigating.Cancel)
            {
                Note("the web page did not follow " + url);
                return;
            }
            webUrls[webView] = url;
            Ui.OperationStarted();
            Task.Run(async () =>
            {
                try
                {
                    using (var response = await Web.GetAsync(url))
                        return response.IsSuccessStatusCode ? WebNavigationResult.Success : WebNavigationResult.Failure;
                }
                catch (TaskCanceledException) { return WebNavigationResult.Timeout; }
                catch (Exception) { return WebNavigationResult.Failure; }
            }).ContinueWith(t => Ui.Post(_ =>
            {
                Ui.OperationCompleted();
                if (t.Result != WebNavigationResult.Success) Note("the web page could not load " + url);
                ((IWebViewController)webView).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, url, t.Result));
            }, null));
        }

        static IEnumerable<T> Find<T>(Element element) where T : Element
        {
            if (element is T found) yield return found;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var item in Find<T>(child))
                    yield return item;
        }
    }
}

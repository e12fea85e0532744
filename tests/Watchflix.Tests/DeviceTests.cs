/*
 * Drives the real app through ConsoleDevice's text commands (tap, tab, more, pull, search, source,
 * link, rotate, offline, toolbar) and reads the printed screen back. Each test gets its own empty
 * data folder through WATCHFLIX_DATA_DIR, so saved settings, history and cached pages start empty.
 * A second Start within one test shares that folder and so sees what the first device saved.
 * Dispose puts the static Connectivity back online so a test that went offline leaves no trace.
 */
using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Watchflix.Device;
using Xamarin.Essentials;
using Zalranix.Watchflix.Client.Xam.ViewModels;

namespace Watchflix.Tests;

/// <summary>The jobs, run as the start runs them: the real App on the console device, against the API stand-in.</summary>
[Collection("Forms")]
public class DeviceTests : IDisposable
{
    private readonly string _baseUrl;

    public DeviceTests(ApiServerFixture server)
    {
        _baseUrl = server.BaseUrl;
        // The variable is process-wide; xUnit runs tests of one collection one at a time, so each
        // test sees only its own folder.
        Environment.SetEnvironmentVariable("WATCHFLIX_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
    }

    public void Dispose() => Connectivity.SetNetworkAccess(NetworkAccess.Internet);

    private ConsoleDevice Start(out string screen, string? url = null)
    {
        var device = new ConsoleDevice(url ?? _baseUrl);
        screen = device.Start();
        return device;
    }

    /// <summary>
    /// A list item is a line that starts with a number and a dot, as the screen numbers them; every
    /// other line is dropped.
    /// </summary>
    private static string[] Items(string screen) =>
        screen.Split('\n').Where(l => Regex.IsMatch(l, @"^\d+\. ")).Select(l => l.TrimEnd()).ToArray();

    [Fact]
    public void Dashboard_PagesRefreshesAndShowsCachedFirstPageWhileApiIsDown()
    {
        var device = Start(out var screen);
        // The first dashboard screen shows 18 items, "more" brings it to 25, and "pull" refreshes
        // it back to 18.
        Assert.Equal(18, Items(screen).Length);
        var offUiThread = false;
        var dashboard = (WatchesViewModel)device.Shell.CurrentPage.BindingContext;
        ((INotifyCollectionChanged)dashboard.Items).CollectionChanged += (s, e) => offUiThread |= Xamarin.Forms.Device.IsInvokeRequired;
        Assert.Equal(25, Items(device.Run("more")).Length);
        Assert.False(offUiThread);
        Assert.Equal(18, Items(device.Run("pull")).Length);

        // A second device aimed at a closed port cannot load, yet it must show the same items as
        // the first. It gets them from the first page cached in the shared data folder.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var deadUrl = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Start(out var cached, deadUrl);
        Assert.Equal(Items(screen), Items(cached));
    }

    [Fact]
    public void Browse_ShowsCategoriesWithTitlesAndOpensOne()
    {
        var device = Start(out _);
        Assert.Equal(new[] { "1. Action | 8", "2. Comedy | 7", "3. Drama | 9", "4. Documentary | 5" }, Items(device.Run("tab 2")));
        var categories = (CategoriesViewModel)device.Shell.CurrentPage.BindingContext;
        // The refresh command is run directly, and the UI queue is pumped until quiet, after which
        // IsBusy must be false again.
        categories.RefreshCommand.Execute(false);
        device.Ui.Settle(() => false);
        Assert.False(categories.IsBusy);
        var titles = device.Run("tap 4");
        Assert.Contains("Title: Documentary", titles);
        Assert.Equal(5, Items(titles).Length);
    }

    [Fact]
    public void Search_FindsTitlesWithCategoriesAndClearingShowsAll()
    {
        var device = Start(out _);
        device.Run("tab 3");
        var found = Items(device.Run("search LANTERN"));
        Assert.Equal(3, found.Length);
        // Each found row joins the title and its category with " | ", as the screen prints a row's
        // texts.
        Assert.All(found, f => Assert.Matches(@"Lantern.* \| (Action|Drama)", f));
        Assert.Equal(18, Items(device.Run("search")).Length);
    }

    [Fact]
    public void Watch_OpensPlayerOnFirstSourceWithChoiceBlocksForeignLinksAndGoesFullScreen()
    {
        var device = Start(out _);
        var player = device.Run("tap 1");
        Assert.Contains("* an interstitial ad was shown", player);
        // Item 1 is the newest watch, whose sources the API serves under /media/19/; the player
        // starts on the first source and marks it chosen.
        Assert.Contains($"web page: {_baseUrl}/media/19/1 (shown)", player);
        Assert.Contains("Sources: 1.(x) Source 1  2.( ) Source 2  3.( ) Source 3", player);
        Assert.Contains($"web page: {_baseUrl}/media/19/2 (shown)", device.Run("source 2"));
        // A link to another host is not loaded; a note reports it instead.
        Assert.Contains("* the web page did not follow http://other.example/", device.Run("link http://other.example/"));
        // "rotate" turns full screen on and hides the source picker, and a second "rotate" turns
        // full screen off.
        var turned = device.Run("rotate");
        Assert.Contains("FULL SCREEN", turned);
        Assert.DoesNotContain("Sources:", turned);
        Assert.DoesNotContain("FULL SCREEN", device.Run("rotate"));
    }

    [Fact]
    public void Watch_OfflineAlertsAndOpensNoPlayer()
    {
        var device = Start(out _);
        // Going offline and then tapping a watch raises the no-connection alert. After OK the
        // dashboard stays, no web page opened, and history stays empty.
        Assert.Contains("ALERT Error: No internet connection.  [OK]", device.Run("offline") + device.Run("tap 1"));
        var after = device.Run("OK");
        Assert.Contains("Title: Dashboard", after);
        Assert.DoesNotContain("web page", after);
        Assert.Contains("You have not watched anything yet.", device.Run("tab 4"));
    }

    [Fact]
    public void History_ListsNewestFirstAndClearsOnlyWhenConfirmed()
    {
        var device = Start(out _);
        device.Run("tap 1");
        device.Run("back");
        device.Run("tap 2");
        device.Run("back");
        // History lists the watch opened last first.
        var history = Items(device.Run("tab 4"));
        Assert.Equal(2, history.Length);
        Assert.Contains("Lanterns in the Fog", history[0]);
        Assert.Contains("Velvet Interstate", history[1]);
        // Clearing asks first: Cancel keeps both entries, and Clear empties the list.
        Assert.Contains("ALERT : Clear your watch history?  [1] Clear  [2] Cancel", device.Run("toolbar 1"));
        Assert.Equal(2, Items(device.Run("Cancel")).Length);
        device.Run("toolbar 1");
        Assert.Contains("You have not watched anything yet.", device.Run("Clear"));
    }

    [Fact]
    public void Theme_SwitchesFromToolbarAndLastsAcrossRestarts()
    {
        var device = Start(out var screen);
        // Dark is the starting theme. The switch to light is saved in the data folder, so a fresh
        // device in the same test starts light.
        Assert.Contains("Theme: DarkTheme, background #FF000A12", screen);
        Assert.Contains("Theme: LightTheme, background #FFFAFAFA", device.Run("toolbar 1"));
        Start(out var restarted);
        Assert.Contains("Theme: LightTheme, background #FFFAFAFA", restarted);
    }
}

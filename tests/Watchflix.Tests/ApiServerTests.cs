using System.Net;
using System.Net.Sockets;
using Zalranix.Watchflix.Shared.Models.Dtos;
using Zalranix.Watchflix.Shared.ServiceClient.Configuration;
using Zalranix.Watchflix.Shared.ServiceClient.Services;

namespace Watchflix.Tests;

[Collection("Forms")]
public class ApiServerTests
{
    private readonly WatchflixClient _client = new();
    private readonly string _baseUrl;

    /// <summary>
    /// The address is set again for each test because xUnit builds a new instance per test, so the
    /// dead address from NothingAnswering_SuccessFalse does not carry into later tests of this
    /// class.
    /// </summary>
    public ApiServerTests(ApiServerFixture server) => Urls.BaseUrl = _baseUrl = server.BaseUrl;

    /// <summary>
    /// This fails the test on any unsuccessful result, so callers see only the data.
    /// </summary>
    private async Task<IList<WatchDto>> Watches(WatchFilterDto filter)
    {
        var result = await _client.GetWatchesAsync(filter);
        Assert.True(result.Success);
        return result.Data;
    }

    // Watches
    [Fact]
    public async Task Watches_FirstPage_NewestFirstWithAbsoluteUrls()
    {
        var page = await Watches(new WatchFilterDto());
        Assert.Equal(16, page.Count);
        Assert.Equal("Velvet Interstate", page[0].Title);
        // The page must already be sorted newest first, since it has to equal its own descending
        // order by CreatedDate.
        Assert.Equal(page.OrderByDescending(w => w.CreatedDate), page);
        Assert.All(page, w => Assert.Null(w.Categories));
        // Sources come back as absolute URLs on the server's own address, not as relative paths.
        Assert.StartsWith(_baseUrl + "/media/19/", page[0].Sources[0]);
    }

    [Fact]
    public async Task Watches_ByCategory() =>
        Assert.Equal(5, (await Watches(new WatchFilterDto { CategoryId = 4 })).Count);

    [Fact]
    public async Task Watches_Search_IgnoresCase() =>
        Assert.Equal([17, 9, 1], (await Watches(new WatchFilterDto { Search = "LANTERN" })).Select(w => w.Id));

    /// <summary>
    /// Asking past the last page gives an empty list with Success true, because Watches asserts
    /// success.
    /// </summary>
    [Fact]
    public async Task Watches_PastLastPage_Empty() =>
        Assert.Empty(await Watches(new WatchFilterDto(3)));

    [Fact]
    public async Task Watches_IgnoreCategoriesFalse_FillsCategories()
    {
        // By default Categories is left null, as the first test checks; with IgnoreCategories
        // false, each watch carries its category names.
        var page = await Watches(new WatchFilterDto(2, 3) { IgnoreCategories = false });
        Assert.Equal("Saltwater Kings", page[0].Title);
        Assert.Equal(["Action", "Drama"], page[0].Categories.Select(c => c.Name));
    }

    // Featured
    [Fact]
    public async Task Featured_All() =>
        Assert.Equal([17, 14, 5, 21, 9, 2], (await _client.GetFeaturedWatchesAsync(new FeaturedWatchFilterDto())).Data.Select(w => w.Id));

    [Fact]
    public async Task Featured_SearchAndPage()
    {
        Assert.Equal([17, 9], (await _client.GetFeaturedWatchesAsync(new FeaturedWatchFilterDto { Search = "lantern" })).Data.Select(w => w.Id));
        // There are exactly six featured watches, so page 2 at 6 per page is empty.
        Assert.Empty((await _client.GetFeaturedWatchesAsync(new FeaturedWatchFilterDto { Page = 2, PerPage = 6 })).Data);
    }

    // Categories
    [Fact]
    public async Task Categories_All_WithCounts() =>
        Assert.Equal([8, 7, 9, 5, 0], (await _client.GetCategoriesAsync(null!)).Data.Select(c => c.Count ?? -1));

    [Fact]
    public async Task Categories_Search() =>
        Assert.Equal("Documentary", Assert.Single((await _client.GetCategoriesAsync(new SearchFilterDto { Search = "doc" })).Data).Name);

    // Failure
    [Fact]
    public async Task NothingAnswering_SuccessFalse()
    {
        // This binds a free loopback port and closes it at once, so the address points where
        // nothing listens. The failed connection must come back as Success false rather than as an
        // exception.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Urls.BaseUrl = $"http://127.0.0.1:{port}";
        Assert.False((await _client.GetWatchesAsync(new WatchFilterDto())).Success);
    }
}

using Microsoft.AspNetCore.Builder;

namespace Watchflix.Tests;

/// <summary>Starts the stand-in API once, in-process, on a free loopback port.</summary>
public class ApiServerFixture : IAsyncLifetime
{
    private readonly WebApplication _app = WatchflixApi.Create(["--urls", "http://127.0.0.1:0"]);

    public string BaseUrl { get; private set; } = "";

    public async Task InitializeAsync()
    {
        await _app.StartAsync();
        // This is read only after starting, because the port 0 asked for becomes a real free port
        // only when the server binds.
        BaseUrl = _app.Urls.First();
    }

    public async Task DisposeAsync() => await _app.DisposeAsync();
}

[CollectionDefinition("Forms")]
public class FormsCollection : ICollectionFixture<ApiServerFixture> {}

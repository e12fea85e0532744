// Stand-in for the Watchflix streaming API server, which can't be had here: it serves the shared DTOs
// from watches.json, on the URL given with --urls, e.g. --urls http://127.0.0.1:5080.
using System.Net;
using Newtonsoft.Json;
using Zalranix.Watchflix.Shared.Models.Dtos;

WatchflixApi.Create(args).Run();

public static class WatchflixApi
{
    /// <summary>Builds the app without starting it, so tests can StartAsync it on a port of their own.</summary>
    public static WebApplication Create(string[] args)
    {
        var dir = Path.GetDirectoryName(typeof(WatchflixApi).Assembly.Location)!;
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ContentRootPath = dir,
            ApplicationName = typeof(WatchflixApi).Assembly.GetName().Name
        });
        var app = builder.Build();
        var data = JsonConvert.DeserializeObject<Data>(File.ReadAllText(Path.Combine(dir, "watches.json")))!;

        app.MapGet("/api/watches", (HttpRequest req, int? page, int? perPage, int? categoryId, string? search, bool? ignoreCategories) =>
            Json(Paged(data.Watches.Where(w => categoryId == null || w.CategoryIds.Contains(categoryId.Value)), search, page, perPage)
                .Select(w => ToDto(w, req, ignoreCategories == false ? data.Categories : null))));

        app.MapGet("/api/watches/featured", (HttpRequest req, int? page, int? perPage, string? search) =>
            Json(Paged(data.Watches.Where(w => w.Featured), search, page, perPage).Select(w => ToDto(w, req, null))));

        app.MapGet("/api/categories", (string? search) =>
            Json(data.Categories.Where(c => Contains(c.Name, search))
                .Select(c => new CategoryDto(c.Id, c.Name, data.Watches.Count(w => w.CategoryIds.Contains(c.Id))))));

        app.MapGet("/media/{id:int}/poster", (int id) =>
            data.Watches.FirstOrDefault(w => w.Id == id) is { } w
                ? Results.Text("<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"200\" height=\"300\"><rect width=\"200\" height=\"300\" fill=\"#223\"/>"
                    + $"<text x=\"10\" y=\"150\" fill=\"#fff\" font-size=\"14\">{WebUtility.HtmlEncode(w.Title)}</text></svg>", "image/svg+xml")
                : Results.NotFound());

        app.MapGet("/media/{id:int}/{n:int}", (int id, int n) =>
            data.Watches.FirstOrDefault(w => w.Id == id) is { } w && n >= 1 && n <= w.Sources.Count
                ? Results.Text($"<!DOCTYPE html><html><head><title>{WebUtility.HtmlEncode(w.Title)}</title></head>"
                    + $"<body><h1>{WebUtility.HtmlEncode(w.Title)}</h1><p>Source {n}</p></body></html>", "text/html")
                : Results.NotFound());

        return app;
    }

    private static IResult Json(object value) => Results.Text(JsonConvert.SerializeObject(value), "application/json");

    private static bool Contains(string text, string? search) =>
        string.IsNullOrEmpty(search) || text.Contains(search, StringComparison.OrdinalIgnoreCase);

    private static IEnumerable<Row> Paged(IEnumerable<Row> rows, string? search, int? page, int? perPage)
    {
        var size = perPage ?? 16;
        var skip = Math.Clamp(((long)(page ?? 1) - 1) * size, 0, int.MaxValue);
        return rows.Where(w => Contains(w.Title, search)).OrderByDescending(w => w.CreatedDate).Skip((int)skip).Take(size);
    }

    private static WatchDto ToDto(Row w, HttpRequest req, List<CategoryDto>? categories) => new()
    {
        Id = w.Id,
        Title = w.Title,
        CreatedDate = w.CreatedDate,
        ModifiedDate = w.ModifiedDate,
        Status = w.Status,
        ContentHtml = w.ContentHtml,
        Sources = w.Sources.Select(s => Absolute(s, req)).ToList(),
        FeaturedMediaUrl = Absolute(w.FeaturedMediaUrl, req),
        Categories = categories?.Where(c => w.CategoryIds.Contains(c.Id)).Select(c => new CategoryDto { Id = c.Id, Name = c.Name }).ToList()
    };

    // "/media/3/1" gets this request's scheme and host; "//{host}/media/11/1" stays scheme-relative.
    private static string Absolute(string path, HttpRequest req) =>
        path.StartsWith("//") ? path.Replace("{host}", req.Host.Value) : $"{req.Scheme}://{req.Host}{path}";

    private sealed class Data
    {
        public List<CategoryDto> Categories { get; set; } = [];
        public List<Row> Watches { get; set; } = [];
    }

    // A title as stored: the DTO's fields with relative URLs, plus the data file's own fields.
    private sealed class Row : WatchDto
    {
        public int[] CategoryIds { get; set; } = [];
        public bool Featured { get; set; }
    }
}

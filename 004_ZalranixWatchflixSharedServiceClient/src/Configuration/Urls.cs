namespace Zalranix.Watchflix.Shared.ServiceClient.Configuration
{
    /// <summary>
    /// Where the API is and how to authorise; read again on every request.
    /// </summary>
    public static class Urls
    {
        public static string BaseUrl { get; set; }

        public static string BearerToken { get; set; }
    }
}

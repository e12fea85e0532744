/*
 * Sends the app's API reads as HTTP GETs through one static HttpClient, reading Urls.BaseUrl and
 * Urls.BearerToken afresh on each call. The public methods only choose a route and hand their
 * filter to GetAsync. GetAsync builds the query with ToQuery, adds the bearer header, sends the
 * request and parses the JSON body into T. A non-success status or any exception on the way, such
 * as a null BaseUrl or unreadable JSON, gives a ServiceResult with Success false and Data at its
 * default.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Zalranix.Watchflix.Shared.Models.Dtos;
using Zalranix.Watchflix.Shared.ServiceClient.Abstraction;
using Zalranix.Watchflix.Shared.ServiceClient.Configuration;
using Zalranix.Watchflix.Shared.ServiceClient.Helpers;

namespace Zalranix.Watchflix.Shared.ServiceClient.Services
{
    /// <summary>
    /// HTTP client of the streaming API: each call is a GET on Urls.BaseUrl plus its route, with the
    /// filter's non-null properties as query parameters.
    /// </summary>
    public class WatchflixClient : IWatchflixClient
    {
        private static readonly HttpClient Http = new HttpClient();

        public Task<ServiceResult<IList<WatchDto>>> GetWatchesAsync(WatchFilterDto filter)
        {
            return GetAsync<IList<WatchDto>>("api/watches", filter);
        }

        public Task<ServiceResult<IList<WatchDto>>> GetFeaturedWatchesAsync(FeaturedWatchFilterDto filter)
        {
            return GetAsync<IList<WatchDto>>("api/watches/featured", filter);
        }

        public Task<ServiceResult<IList<CategoryDto>>> GetCategoriesAsync(SearchFilterDto filter)
        {
            return GetAsync<IList<CategoryDto>>("api/categories", filter);
        }

        private static async Task<ServiceResult<T>> GetAsync<T>(string route, object filter)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, Urls.BaseUrl.TrimEnd('/') + "/" + route + ToQuery(filter));
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", Urls.BearerToken);
                using (var response = await Http.SendAsync(request).ConfigureAwait(false))
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        return new ServiceResult<T>();
                    }
                    var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                    return new ServiceResult<T> { Success = true, Data = json.FromJson<T>() };
                }
            }
            catch (Exception)
            {
                return new ServiceResult<T>();
            }
        }

        private static string ToQuery(object filter)
        {
            if (filter == null) return string.Empty;
            var pairs = new List<string>();
            foreach (var property in filter.GetType().GetProperties())
            {
                var value = property.GetValue(filter);
                // A string is an IEnumerable of char, so it is kept whole; any other collection
                // gives one pair per element, so Ids [1, 2] becomes Ids=1&Ids=2.
                var values = value is string || !(value is IEnumerable list) ? new[] { value } : list.Cast<object>();
                // Null properties and null elements add no pair.
                foreach (var item in values.Where(v => v != null))
                {
                    // The invariant culture keeps numbers and dates free of local separators; only
                    // the value is escaped, and the property name is sent as declared.
                    pairs.Add(property.Name + "=" + Uri.EscapeDataString(Convert.ToString(item, System.Globalization.CultureInfo.InvariantCulture)));
                }
            }
            return pairs.Count == 0 ? string.Empty : "?" + string.Join("&", pairs);
        }
    }
}

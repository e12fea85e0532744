/*
 * Wraps Newtonsoft.Json as extension methods, building new settings on each call from two flags:
 * leave out nulls, and skip members that fail to read.
 */
using Newtonsoft.Json;

namespace Zalranix.Watchflix.Shared.ServiceClient.Helpers
{
    public static class JsonExtensions
    {
        public static string ToJson(this object value, bool ignoreNulls = false)
        {
            // Writing never ignores errors; with ignoreNulls, members whose value is null are left
            // out of the text.
            return JsonConvert.SerializeObject(value, Settings(ignoreNulls, false));
        }

        /// <summary>
        /// With ignoreErrors a member that cannot be read is skipped instead of failing the whole
        /// text.
        /// </summary>
        public static T FromJson<T>(this string json, bool ignoreNulls = false, bool ignoreErrors = false)
        {
            // With ignoreNulls, a null in the text leaves the member at its existing value instead
            // of setting it to null.
            return JsonConvert.DeserializeObject<T>(json, Settings(ignoreNulls, ignoreErrors));
        }

        private static JsonSerializerSettings Settings(bool ignoreNulls, bool ignoreErrors)
        {
            var settings = new JsonSerializerSettings
            {
                NullValueHandling = ignoreNulls ? NullValueHandling.Ignore : NullValueHandling.Include
            };
            if (ignoreErrors)
            {
                settings.Error = (sender, args) => args.ErrorContext.Handled = true;
            }
            return settings;
        }
    }
}

// Stand-in for Xamarin.Essentials' Preferences, which needs a phone: the values are kept in one
// JSON file under FileSystem.AppDataDirectory, read and written on each call, so they last
// across runs.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        public static string Get(string key, string defaultValue)
        {
            return Read().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void Set(string key, string value)
        {
            var values = Read();
            values[key] = value;
            Write(values);
        }

        public static void Remove(string key)
        {
            var values = Read();
            if (values.Remove(key))
                Write(values);
        }

        static Dictionary<string, string> Read()
        {
            lock (typeof(Preferences))
                return File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string>();
        }

        static void Write(Dictionary<string, string> values)
        {
            lock (typeof(Preferences))
            {
                Directory.CreateDirectory(FileSystem.AppDataDirectory);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values));
            }
        }
    }
}

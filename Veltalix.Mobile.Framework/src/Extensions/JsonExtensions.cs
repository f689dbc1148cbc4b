/*
 * Serializes objects to JSON and parses JSON strings back, using default Newtonsoft settings.
 */
using Newtonsoft.Json;
using System.IO;

namespace Veltalix.Mobile.Framework.Extensions
{
    public static class JsonExtensions
    {
        public static string SerializeJson<T>(this T obj) where T : class
        {
            return JsonConvert.SerializeObject(obj);
        }

        public static T DeserializeJson<T>(this string value) where T : class
        {
            // The StringReader is disposed through Use once deserialization finishes.
            return new StringReader(value).Use(sr => new JsonSerializer().Deserialize(sr, typeof(T))) as T;
        }
    }
}

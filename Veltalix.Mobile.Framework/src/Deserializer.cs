/*
 * Deserializes JSON from a stream into T with a default Newtonsoft serializer. Disposing the
 * readers also closes the caller's stream, so the stream cannot be reused afterward.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace Veltalix.Mobile.Framework
{
    public static class Deserializer
    {
        public static T DeserializeObject<T>(Stream stream)
        {
            if(stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            using (StreamReader sr = new StreamReader(stream))
            using (JsonTextReader reader = new JsonTextReader(sr))
            {
                JsonSerializer serializer = new JsonSerializer();

                return serializer.Deserialize<T>(reader);
            }
        }
    }
}

/*
 * Converts objects to and from JSON text with Newtonsoft.Json, for both strings and streams. A
 * blank string or an unreadable stream gives the type's default instead of an exception in the
 * stream overloads and the Type-based string overload: a zero-filled value type, or null for a
 * reference type. The generic string overload passes its text straight to JsonConvert. Writing
 * omits null properties and produces compact UTF-8 with no byte order mark.
 */
using System;
using System.IO;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Newtonsoft.Json;
// ReSharper disable UnassignedGetOnlyAutoProperty

namespace Veltalix.Mobile.TalviDor.Services
{
    public class CustomJsonSerializer : ICustomJsonSerializer
    {
        public object Deserialize(Type type, string value)
        {
            // Empty or whitespace-only text is treated as no value, so typeof(int) yields 0
            // through Activator.CreateInstance and a class yields null.
            if (string.IsNullOrWhiteSpace(value))
                return type.IsValueType ? Activator.CreateInstance(type) : null;

            // ReSharper disable once AssignNullToNotNullAttribute
            return JsonConvert.DeserializeObject(value, type);
        }

        public object Deserialize(Type type, Stream stream)
        {
            if (stream == null || !stream.CanRead)
                return type.IsValueType ? Activator.CreateInstance(type) : null;

            // Disposing the reader also closes the stream passed in, so a caller cannot reuse that
            // stream afterwards.
            using (var sr = new StreamReader(stream))
            using (var jsonTextReader = new JsonTextReader(sr))
            {
                var jsonSerializer = new JsonSerializer() {NullValueHandling = NullValueHandling.Ignore};
                return jsonSerializer.Deserialize(jsonTextReader, type);
            }
        }

        public T Deserialize<T>(Stream stream)
        {
            if (stream == null || !stream.CanRead)
                return default;

            using (var sr = new StreamReader(stream))
            using (var jsonTextReader = new JsonTextReader(sr))
            {
                var jsonSerializer = new JsonSerializer() {NullValueHandling = NullValueHandling.Ignore};
                return jsonSerializer.Deserialize<T>(jsonTextReader);
            }
        }

        public T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value,
                new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
        }

        public void Serialize(object value, Stream stream)
        {
            // leaveOpen is true so the caller's stream stays open after writing, and
            // UTF8Encoding(false) writes no byte order mark.
            using (var streamWriter = new StreamWriter(stream, new System.Text.UTF8Encoding(false), 1024, true))
            using (var jsonWriter = new JsonTextWriter(streamWriter))
            {
                var jsonSerializer = new JsonSerializer
                {
                    NullValueHandling = NullValueHandling.Ignore,
                    Formatting = Formatting.None
                };
                jsonSerializer.Serialize(jsonWriter, value);
                jsonWriter.Flush();
            }
        }

        public string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, Formatting = Formatting.None});
        }
    }
}

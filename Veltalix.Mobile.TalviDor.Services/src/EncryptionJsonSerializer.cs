/*
 * Converts objects to and from JSON with Newtonsoft.Json for EncryptService, which streams this
 * output through a CryptoStream. Writing works as in CustomJsonSerializer: null properties are
 * omitted, the output is compact UTF-8 with no byte order mark, and the target stream is left
 * open. The generic readers are stricter than that class, because an unreadable stream or a null
 * result throws instead of returning a default.
 */
using System;
using System.IO;
using Veltalix.Mobile.TalviDor.Services.Interfaces;
using Newtonsoft.Json;
// ReSharper disable UnassignedGetOnlyAutoProperty

namespace Veltalix.Mobile.TalviDor.Services
{
    public class EncryptionJsonSerializer : IEncryptionJsonSerializer
    {
        public object Deserialize(Type type, string value)
        {
            if (string.IsNullOrWhiteSpace(value))
                return type.IsValueType ? Activator.CreateInstance(type) : null;

            // ReSharper disable once AssignNullToNotNullAttribute
            return JsonConvert.DeserializeObject(value, type);
        }

        public object Deserialize(Type type, Stream stream)
        {
            // An unreadable stream gives the type's default here, unlike Deserialize<T> below,
            // which throws.
            if (!stream.CanRead)
                return type.IsValueType ? Activator.CreateInstance(type) : null;

            using (var sr = new StreamReader(stream))
            using (var jsonTextReader = new JsonTextReader(sr))
            {
                var jsonSerializer = new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore };
                return jsonSerializer.Deserialize(jsonTextReader, type);
            }
        }

        public T Deserialize<T>(Stream stream)
        {
            if (!stream.CanRead)
                throw new InvalidOperationException();

            // result is assigned inside the using blocks and returned after them, so the reader
            // and the given stream are already closed when the method returns.
            T result;
            using (var sr = new StreamReader(stream))
            using (var jsonTextReader = new JsonTextReader(sr))
            {
                var jsonSerializer = new JsonSerializer() { NullValueHandling = NullValueHandling.Ignore };
                var valueFromStream = jsonSerializer.Deserialize<T>(jsonTextReader);
                // A null JSON literal yields null for a reference type, which becomes an
                // InvalidDataException whose message is the word stream.
                if (valueFromStream == null)
                    throw new InvalidDataException(nameof(stream));

                result = valueFromStream;
            }

            return result;
        }

        public T Deserialize<T>(string value)
        {
            var deserializedValue = JsonConvert.DeserializeObject<T>(value,
                new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore });
            if (deserializedValue == null)
                throw new InvalidDataException(nameof(value));

            return deserializedValue;
        }

        public void Serialize(object value, Stream stream)
        {
            // leaveOpen true keeps the CryptoStream usable, so EncryptService can call
            // FlushFinalBlock after Serialize returns.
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
            return JsonConvert.SerializeObject(value, new JsonSerializerSettings() { NullValueHandling = NullValueHandling.Ignore, Formatting = Formatting.None });
        }
    }
}

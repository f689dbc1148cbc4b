// Replacement for Couchbase.Lite (and Couchbase.Lite.Mapping's two extension methods), called members only:
// a local document store. Each database is a folder, each document a JSON file of its properties, and a
// document's expiration is kept beside it; an expired document is purged when it is next read, as Couchbase
// purges expired documents.
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;

namespace Couchbase.Lite
{
    public partial class Database : IDisposable
    {
        private readonly string _folder;

        /// <summary>Where databases are created; Couchbase.Lite.Support.Droid.Activate points it at the app's files.</summary>
        public static string DefaultDirectory { get; set; } =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CouchbaseLite");

        public Database(string name)
        {
            Name = name;
            _folder = Path.Combine(DefaultDirectory, name + ".cblite2");
            Directory.CreateDirectory(_folder);
        }

        public string Name { get; }

        public Document GetDocument(string id)
        {
            var path = PathOf(id);
            if (!File.Exists(path))
            {
                return null;
            }
            var stored = JObject.Parse(File.ReadAllText(path));
            var expiration = stored["expiration"]?.ToObject<DateTimeOffset?>();
            if (expiration.HasValue && expiration.Value <= DateTimeOffset.UtcNow)
            {
                File.Delete(path);
                return null;
            }
            return new Document(id, (JObject)stored["properties"]);
        }

        public void Save(MutableDocument document)
        {
            var path = PathOf(document.Id);
            var expiration = File.Exists(path) ? JObject.Parse(File.ReadAllText(path))["expiration"] : null;
            Write(path, document.Properties, expiration);
        }

        public void Delete(Document document)
        {
            var path = PathOf(document.Id);
            if (!File.Exists(path))
            {
                throw new CouchbaseLiteException($"Document {document.Id} not found");
            }
            File.Delete(path);
        }

        /// <summary>Deletes the whole database.</summary>
        public void Delete()
        {
            if (Directory.Exists(_folder))
            {
                Directory.Delete(_folder, true);
            }
        }

        public void SetDocumentExpiration(string id, DateTimeOffset? expiration)
        {
            var path = PathOf(id);
            if (!File.Exists(path))
            {
                throw new CouchbaseLiteException($"Document {id} not found");
            }
            var stored = JObject.Parse(File.ReadAllText(path));
            Write(path, (JObject)stored["properties"], expiration.HasValue ? JToken.FromObject(expiration.Value) : null);
        }

        public DateTimeOffset? GetDocumentExpiration(string id)
        {
            var path = PathOf(id);
            if (!File.Exists(path))
            {
                throw new CouchbaseLiteException($"Document {id} not found");
            }
            return JObject.Parse(File.ReadAllText(path))["expiration"]?.ToObject<DateTimeOffset?>();
        }

        public void Dispose()
        {
        }

        /// <summary>Written aside and moved in place, as Couchbase saves a document at once: a reader meanwhile finds
        /// the old document or the new one, never half of one.</summary>
        private static void Write(string path, JObject properties, JToken expiration)
        {
            var aside = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            File.WriteAllText(aside, new JObject { ["properties"] = properties, ["expiration"] = expiration }.ToString());
            File.Move(aside, path, true);
        }

        private string PathOf(string id) => Path.Combine(_folder, Convert.ToHexString(Encoding.UTF8.GetBytes(id)) + ".json");
    }

    public class Document
    {
        internal Document(string id, JObject properties)
        {
            Id = id;
            Properties = properties ?? new JObject();
        }

        public string Id { get; }

        internal JObject Properties { get; }
    }

    public sealed class MutableDocument : Document, IDisposable
    {
        public MutableDocument(string id) : base(id, new JObject())
        {
        }

        internal MutableDocument(string id, JObject properties) : base(id, properties)
        {
        }

        public void Dispose()
        {
        }
    }

    public class CouchbaseLiteException : Exception
    {
        public CouchbaseLiteException(string message) : base(message)
        {
        }
    }

    /// <summary>Couchbase.Lite.Mapping: documents to and from plain objects, through their JSON properties.</summary>
    public static class MappingExtensions
    {
        public static T ToObject<T>(this Document document) => document.Properties.ToObject<T>();

        public static MutableDocument ToMutableDocument(this object value, string id)
            => new MutableDocument(id, JObject.FromObject(value));
    }
}

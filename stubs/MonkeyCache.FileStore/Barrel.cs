// Replacement for MonkeyCache.FileStore, called members only: a cache of JSON files with an expiry each, kept in a
// folder named after the application id under the user's local data folder (the app's files on a phone).
using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace MonkeyCache.FileStore
{
    public sealed class Barrel
    {
        private static string _applicationId = string.Empty;
        private static Barrel _current;
        private readonly string _folder;
        private readonly object _lock = new object();

        private Barrel(string folder)
        {
            _folder = folder;
            Directory.CreateDirectory(folder);
        }

        /// <summary>Names the folder; set it before the first use of Current.</summary>
        public static string ApplicationId
        {
            get => _applicationId;
            set
            {
                _applicationId = value;
                _current = null;
            }
        }

        /// <summary>
        /// An empty ApplicationId is accepted here and puts the MonkeyCacheFS folder straight under
        /// the local data folder, whereas the library throws when no application id has been set.
        /// </summary>
        public static Barrel Current => _current ??= new Barrel(
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ApplicationId, "MonkeyCacheFS"));

        public void Add<T>(string key, T data, TimeSpan expireIn)
        {
            var entry = new Entry { ExpirationDate = DateTime.UtcNow.Add(expireIn), Contents = JsonConvert.SerializeObject(data) };
            lock (_lock)
            {
                File.WriteAllText(PathOf(key), JsonConvert.SerializeObject(entry));
            }
        }

        public bool Exists(string key)
        {
            lock (_lock)
            {
                return File.Exists(PathOf(key));
            }
        }

        /// <summary>The stored value, expired or not; default when the key is absent.</summary>
        public T Get<T>(string key)
        {
            var entry = Read(key);
            return entry == null ? default : JsonConvert.DeserializeObject<T>(entry.Contents);
        }

        public bool IsExpired(string key)
        {
            var entry = Read(key);
            return entry == null || entry.ExpirationDate < DateTime.UtcNow;
        }

        public void Empty(params string[] key)
        {
            lock (_lock)
            {
                foreach (var each in key)
                {
                    File.Delete(PathOf(each));
                }
            }
        }

        public void EmptyExpired()
        {
            lock (_lock)
            {
                foreach (var file in Directory.GetFiles(_folder))
                {
                    var entry = JsonConvert.DeserializeObject<Entry>(File.ReadAllText(file));
                    if (entry.ExpirationDate < DateTime.UtcNow)
                    {
                        File.Delete(file);
                    }
                }
            }
        }

        private Entry Read(string key)
        {
            lock (_lock)
            {
                var path = PathOf(key);
                return File.Exists(path) ? JsonConvert.DeserializeObject<Entry>(File.ReadAllText(path)) : null;
            }
        }

        private string PathOf(string key) => Path.Combine(_folder, Convert.ToHexString(Encoding.UTF8.GetBytes(key)));

        private sealed class Entry
        {
            public DateTime ExpirationDate { get; set; }

            public string Contents { get; set; }
        }
    }
}

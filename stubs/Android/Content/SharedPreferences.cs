// Stand-in for the Android platform: shared preferences, kept as a JSON file per name in the app's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace Android.Content
{
    public interface ISharedPreferences
    {
        bool Contains(string key);
        bool GetBoolean(string key, bool defValue);
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        float GetFloat(string key, float defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        void Apply();
        bool Commit();
    }

    internal sealed class FileSharedPreferences : ISharedPreferences
    {
        private readonly string _path;
        private readonly Dictionary<string, JsonElement> _values;
        private readonly object _lock = new object();

        public FileSharedPreferences(string path)
        {
            _path = path;
            _values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path))
                : new Dictionary<string, JsonElement>();
        }

        public bool Contains(string key)
        {
            lock (_lock) { return _values.ContainsKey(key); }
        }

        /// <summary>
        /// A stored number reads back as any numeric type that can hold it (an int through GetFloat
        /// or GetLong). Android throws ClassCastException when a key was put with another type.
        /// </summary>
        private T Get<T>(string key, T defValue)
        {
            lock (_lock)
            {
                if (!_values.TryGetValue(key, out var value))
                {
                    return defValue;
                }
                // Android throws ClassCastException when a key holds another type.
                try { return value.Deserialize<T>(); }
                catch (JsonException) { throw new InvalidCastException($"Preference '{key}' is not a {typeof(T).Name}"); }
            }
        }

        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public string GetString(string key, string defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public float GetFloat(string key, float defValue) => Get(key, defValue);

        public ISharedPreferencesEditor Edit() => new Editor(this);

        private void Write(Dictionary<string, object> changes, bool clear)
        {
            lock (_lock)
            {
                if (clear)
                {
                    _values.Clear();
                }
                foreach (var change in changes)
                {
                    if (change.Value == null)
                    {
                        _values.Remove(change.Key);
                    }
                    else
                    {
                        _values[change.Key] = JsonSerializer.SerializeToElement(change.Value);
                    }
                }
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                File.WriteAllText(_path, JsonSerializer.Serialize(_values));
            }
        }

        private sealed class Editor : ISharedPreferencesEditor
        {
            private readonly FileSharedPreferences _owner;
            private readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
            private bool _clear;

            public Editor(FileSharedPreferences owner)
            {
                _owner = owner;
            }

            private ISharedPreferencesEditor Put(string key, object value)
            {
                _changes[key] = value;
                return this;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);

            public ISharedPreferencesEditor Clear()
            {
                _clear = true;
                return this;
            }

            /// <summary>
            /// This writes the file before returning, while Android's apply() updates memory at
            /// once and writes to disk in the background. The editor also keeps its changes and
            /// clear flag, so a second Apply repeats them, unlike Android's editor.
            /// </summary>
            public void Apply() => _owner.Write(_changes, _clear);

            /// <summary>
            /// This always returns true and lets an I/O error throw, while Android's commit()
            /// returns false when the write fails.
            /// </summary>
            public bool Commit()
            {
                Apply();
                return true;
            }
        }
    }
}

// Stand-in for the Android platform: the app's packed resources. Android reads them from the APK's resource table;
// here they are the app's generated Resource class (its nested Layout, Id, Color... classes of const ints, found by
// reflection) and the res/ XML files packed in the app assembly as "Resources/<folder>/<name>.xml".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Host
{
    public static class AppResources
    {
        private static readonly object _lock = new object();
        private static Assembly _app;
        private static Dictionary<int, (string Kind, string Name)> _byId;
        private static Dictionary<(string Kind, string Name), int> _byName;
        private static readonly Dictionary<string, XElement> _values = new Dictionary<string, XElement>();

        /// <summary>The resource's name ("connectButton", "ic_user_map"...), or null when the app has no such id.</summary>
        public static string ResourceName(int id) => Tables().ById.TryGetValue(id, out var entry) ? entry.Name : null;

        /// <summary>The resource's kind as res/ names its folder ("id", "layout", "drawable", "anim", "dimen"...).</summary>
        public static string ResourceKind(int id) => Tables().ById.TryGetValue(id, out var entry) ? entry.Kind : null;

        /// <summary>The id of a resource by kind ("drawable" or "Drawable", "anim" or "Animation"...) and name; 0 when absent.</summary>
        public static int ResourceId(string kind, string name)
            => name != null && Tables().ByName.TryGetValue((NormalizeKind(kind), name), out var id) ? id : 0;

        /// <summary>Resolves "@kind/name" or "@+id/name" to its id (0 when absent or not a reference).</summary>
        public static int Reference(string value)
        {
            if (value == null || !value.StartsWith("@", StringComparison.Ordinal))
            {
                return 0;
            }
            var slash = value.IndexOf('/');
            if (slash < 0)
            {
                return 0;
            }
            var kind = value.Substring(1, slash - 1).TrimStart('+');
            var colon = kind.IndexOf(':');
            if (colon >= 0)
            {
                kind = kind.Substring(colon + 1);
            }
            return ResourceId(kind, value.Substring(slash + 1));
        }

        /// <summary>The name of an attribute (a Resource.Attribute id, as Resource.Styleable arrays hold them).</summary>
        internal static string AttributeName(int attrId) => Tables().ById.TryGetValue(attrId, out var entry) && entry.Kind == "attr" ? entry.Name : null;

        /// <summary>A res/ XML file of the app ("layout/main", "values/colors"...), or null when the app has none.</summary>
        internal static XElement Xml(string path)
        {
            lock (_lock)
            {
                if (_values.TryGetValue(path, out var cached))
                {
                    return cached;
                }
                using var stream = Phone.App?.GetManifestResourceStream("Resources/" + path + ".xml");
                var root = stream == null ? null : XDocument.Load(stream).Root;
                _values[path] = root;
                return root;
            }
        }

        /// <summary>The values/*.xml element of the given tag ("color", "dimen"...) and name, from any values file.</summary>
        internal static XElement Value(string tag, string name)
        {
            foreach (var file in new[] { "colors", "dimens", "styles", "attrs", "strings", "values" })
            {
                var found = Xml("values/" + file)?.Descendants(tag).FirstOrDefault(e => (string)e.Attribute("name") == name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal static string NormalizeKind(string kind)
        {
            switch (kind)
            {
                case "Animation": return "anim";
                case "Dimension": return "dimen";
                case "Attribute": return "attr";
                default: return kind?.ToLowerInvariant();
            }
        }

        private static (Dictionary<int, (string Kind, string Name)> ById, Dictionary<(string Kind, string Name), int> ByName) Tables()
        {
            lock (_lock)
            {
                if (_byId != null && _app == Phone.App)
                {
                    return (_byId, _byName);
                }
                _app = Phone.App;
                _values.Clear();
                _byId = new Dictionary<int, (string, string)>();
                _byName = new Dictionary<(string, string), int>();
                var resource = _app?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
                foreach (var nested in resource?.GetNestedTypes() ?? Type.EmptyTypes)
                {
                    var kind = NormalizeKind(nested.Name);
                    foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (field.FieldType == typeof(int))
                        {
                            var id = (int)field.GetValue(null);
                            _byName[(kind, field.Name)] = id;
                            if (kind != "styleable")
                            {
                                _byId.TryAdd(id, (kind, field.Name));
                            }
                        }
                    }
                }
                return (_byId, _byName);
            }
        }
    }
}

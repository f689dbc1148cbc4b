// Stand-in for the Android platform: android.view.LayoutInflater. It builds views from the app's layout files
// (res/layout/<name>.xml packed in the app assembly): a tag with a dot names a class (matched case-insensitively in the
// app and the loaded assemblies, so "androidx.recyclerview.widget.RecyclerView" is AndroidX.RecyclerView.Widget.RecyclerView),
// a plain tag is an Android.Widget or Android.Views class; <merge> puts its children into the root, <include> inflates
// another layout. Each view is made with its (Context, IAttributeSet) constructor, which reads the element's attributes.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Text;
using Android.Util;
using Android.Views.InputMethods;
using Android.Widget;

namespace Android.Views
{
    public abstract class LayoutInflater : Java.Lang.Object
    {
        private static readonly ConcurrentDictionary<string, Type> _types = new ConcurrentDictionary<string, Type>();

        private protected LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        /// <summary>
        /// Each call makes a new inflater here, while Android hands back the context's own inflater
        /// service.
        /// </summary>
        public static LayoutInflater From(Context context)
            => new PhoneLayoutInflater(context ?? throw new ArgumentNullException(nameof(context), "context == null"));

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        /// <summary>Builds the layout's views; attached to <paramref name="root"/> (and root returned) when asked, else
        /// the layout's top view is returned with the layout parameters root would give it.</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var name = AppResources.ResourceKind(resource) == "layout" ? AppResources.ResourceName(resource) : null;
            var xml = name == null ? null : AppResources.Xml("layout/" + name);
            if (xml == null)
            {
                throw new Resources.NotFoundException(resource);
            }
            if (xml.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                {
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                }
                InflateChildren(xml, root, name);
                return root;
            }
            var view = CreateView(xml, name);
            var layoutParams = root == null ? null : LayoutParamsFor(root, xml);
            if (root != null && !attachToRoot)
            {
                view.LayoutParameters = layoutParams;
            }
            InflateChildren(xml, view, name);
            if (root != null && attachToRoot)
            {
                root.AddView(view, layoutParams);
                return root;
            }
            return view;
        }

        private void InflateChildren(XElement element, View parent, string layout)
        {
            foreach (var child in element.Elements())
            {
                switch (child.Name.LocalName)
                {
                    // The tag is skipped in this stub, while Android's inflater asks the enclosing
                    // view to take focus.
                    case "requestFocus":
                        continue;
                    case "include":
                        Include(child, AsGroup(parent, child, layout), layout);
                        continue;
                }
                var group = AsGroup(parent, child, layout);
                var view = CreateView(child, layout);
                var layoutParams = LayoutParamsFor(group, child);
                InflateChildren(child, view, layout);
                group.AddView(view, layoutParams);
            }
        }

        private void Include(XElement include, ViewGroup parent, string layout)
        {
            var id = AppResources.Reference((string)include.Attribute("layout"));
            var name = AppResources.ResourceKind(id) == "layout" ? AppResources.ResourceName(id) : null;
            var xml = (name == null ? null : AppResources.Xml("layout/" + name))
                ?? throw new InflateException($"Binary XML file of layout {layout}: You must specify a valid layout reference. The layout ID {(string)include.Attribute("layout")} is not valid.");
            if (xml.Name.LocalName == "merge")
            {
                InflateChildren(xml, parent, name);
                return;
            }
            var view = CreateView(xml, name);
            var attrs = new XmlAttributeSet(include);
            var hasSize = attrs.GetAttributeValue(null, "layout_width") != null && attrs.GetAttributeValue(null, "layout_height") != null;
            var layoutParams = LayoutParamsFor(parent, hasSize ? include : xml);
            InflateChildren(xml, view, name);
            var overrideId = AppResources.Reference(attrs.GetAttributeValue(null, "id"));
            if (overrideId != 0)
            {
                view.Id = overrideId;
            }
            var visibility = attrs.GetAttributeValue(null, "visibility");
            if (visibility != null)
            {
                view.Visibility = ParseVisibility(visibility);
            }
            parent.AddView(view, layoutParams);
        }

        private static ViewGroup AsGroup(View parent, XElement child, string layout)
            => parent as ViewGroup ?? throw new InflateException($"Binary XML file of layout {layout}: <{child.Name.LocalName}> is inside {parent.GetType().Name}, which is not a ViewGroup");

        private View CreateView(XElement element, string layout)
        {
            var tag = element.Name.LocalName == "view" ? (string)element.Attribute("class") ?? "View" : element.Name.LocalName;
            var type = _types.GetOrAdd(tag, FindType)
                ?? throw new InflateException($"Binary XML file of layout {layout}: Error inflating class {tag} (no such class)");
            var attrs = new XmlAttributeSet(element);
            try
            {
                // Android requires the (Context, AttributeSet) constructor and fails inflation
                // without it; this stub also accepts a (Context) constructor and then applies the
                // common view attributes itself.
                var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                if (withAttrs != null)
                {
                    return (View)withAttrs.Invoke(new object[] { Context, attrs });
                }
                var plain = type.GetConstructor(new[] { typeof(Context) })
                    ?? throw new InflateException($"Binary XML file of layout {layout}: Error inflating class {tag}: it has no (Context, IAttributeSet) constructor");
                var view = (View)plain.Invoke(new object[] { Context });
                ApplyViewAttributes(view, attrs);
                return view;
            }
            catch (TargetInvocationException ex)
            {
                throw new InflateException($"Binary XML file of layout {layout}: Error inflating class {tag}", ex.InnerException);
            }
        }

        private static Type FindType(string tag)
        {
            if (tag.Contains('.'))
            {
                return new[] { Phone.App }.Concat(AppDomain.CurrentDomain.GetAssemblies())
                    .Where(a => a != null && !a.IsDynamic)
                    .Select(a => a.GetType(tag, false, true) ?? SafeTypes(a).FirstOrDefault(t => string.Equals(t.FullName, tag, StringComparison.OrdinalIgnoreCase)))
                    .FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t));
            }
            var platform = typeof(View).Assembly;
            // Only these two namespaces are tried for a tag without a dot, while Android's phone
            // inflater also looks in android.webkit and android.app.
            return new[] { "Android.Widget.", "Android.Views." }
                .Select(ns => platform.GetType(ns + tag, false, false))
                .FirstOrDefault(t => t != null && typeof(View).IsAssignableFrom(t) && !t.IsAbstract);
        }

        private static Type[] SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                return ex.Types.Where(t => t != null).ToArray();
            }
        }

        private static ViewGroup.LayoutParams LayoutParamsFor(ViewGroup parent, XElement element)
        {
            var attrs = new XmlAttributeSet(element);
            var metrics = parent.Context?.Resources.DisplayMetrics ?? Resources.System.DisplayMetrics;
            int Size(string name)
            {
                var text = attrs.GetAttributeValue(null, name);
                switch (text)
                {
                    // A missing layout_width or layout_height gives wrap_content in this stub,
                    // unlike Android, which throws because the attribute must be supplied.
                    case null:
                    case "wrap_content":
                        return ViewGroup.LayoutParams.WrapContent;
                    case "match_parent":
                    case "fill_parent":
                        return ViewGroup.LayoutParams.MatchParent;
                    default:
                        return (int)Resources.ParseDimension(text, metrics);
                }
            }
            int Margin(params string[] names)
            {
                var text = names.Select(n => attrs.GetAttributeValue(null, n)).FirstOrDefault(v => v != null);
                return text == null ? 0 : (int)Resources.ParseDimension(text, metrics);
            }
            // Only width, height, margins and layout_weight are read here, while Android lets the
            // parent's generateLayoutParams read every layout_ attribute of the element.
            var layoutParams = parent.GenerateLayoutParams(Size("layout_width"), Size("layout_height"));
            if (layoutParams is ViewGroup.MarginLayoutParams margins)
            {
                margins.SetMargins(
                    Margin("layout_marginLeft", "layout_marginStart", "layout_marginHorizontal", "layout_margin"),
                    Margin("layout_marginTop", "layout_marginVertical", "layout_margin"),
                    Margin("layout_marginRight", "layout_marginEnd", "layout_marginHorizontal", "layout_margin"),
                    Margin("layout_marginBottom", "layout_marginVertical", "layout_margin"));
            }
            if (layoutParams is LinearLayout.LayoutParams linear && attrs.GetAttributeValue(null, "layout_weight") is string weight)
            {
                linear.Weight = float.Parse(weight, CultureInfo.InvariantCulture);
            }
            return layoutParams;
        }

        /// <summary>The attributes every view honours (read by View's constructor from the element).</summary>
        internal static void ApplyViewAttributes(View view, XmlAttributeSet attrs)
        {
            string Attr(string name) => attrs.GetAttributeValue(null, name);
            bool? Flag(string name) => Attr(name) is string text ? text == "true" : null;

            var id = AppResources.Reference(Attr("id"));
            if (id != 0)
            {
                view.Id = id;
            }
            if (Attr("visibility") is string visibility)
            {
                view.Visibility = ParseVisibility(visibility);
            }
            view.Enabled = Flag("enabled") ?? view.Enabled;
            view.Clickable = Flag("clickable") ?? view.Clickable;
            if (Flag("focusable") is bool focusable)
            {
                view.Focusable = focusable;
            }
            if (Flag("focusableInTouchMode") is bool focusableInTouchMode)
            {
                view.FocusableInTouchMode = focusableInTouchMode;
            }
            if (Attr("background") is string background)
            {
                view.Background = Drawable(background);
            }
            if (Attr("alpha") is string alpha)
            {
                view.Alpha = float.Parse(alpha, CultureInfo.InvariantCulture);
            }
            switch (view)
            {
                case TextView text:
                    if (Attr("imeOptions") is string ime)
                    {
                        text.ImeOptions = ParseImeAction(ime);
                    }
                    if (Attr("inputType") is string inputType)
                    {
                        text.InputType = ParseInputType(inputType);
                    }
                    if (Attr("maxLength") is string maxLength)
                    {
                        text.SetFilters(new IInputFilter[] { new InputFilterLengthFilter(int.Parse(maxLength, CultureInfo.InvariantCulture)) });
                    }
                    text.Hint = Attr("hint") ?? text.Hint;
                    if (Attr("text") is string value)
                    {
                        text.Text = value;
                    }
                    if (text is CompoundButton compound && Flag("checked") == true)
                    {
                        compound.Checked = true;
                    }
                    break;
                case ImageView image when Attr("src") is string src:
                    image.SetImageDrawable(Drawable(src));
                    break;
                case LinearLayout linear when Attr("orientation") is string orientation:
                    linear.Orientation = orientation == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
                    break;
            }
        }

        private static Drawable Drawable(string value)
        {
            if (value.StartsWith("#", StringComparison.Ordinal) || value.StartsWith("@color/", StringComparison.Ordinal) || value.StartsWith("@android:color/", StringComparison.Ordinal))
            {
                return new ColorDrawable(Resources.ParseColor(value));
            }
            var id = AppResources.Reference(value);
            return id == 0 ? null : new ResourceDrawable(id);
        }

        private static ViewStates ParseVisibility(string value)
            => value == "gone" ? ViewStates.Gone : value == "invisible" ? ViewStates.Invisible : ViewStates.Visible;

        private static ImeAction ParseImeAction(string value)
        {
            foreach (var part in value.Split('|'))
            {
                switch (part.Trim())
                {
                    case "actionNone": return ImeAction.None;
                    case "actionGo": return ImeAction.Go;
                    case "actionSearch": return ImeAction.Search;
                    case "actionSend": return ImeAction.Send;
                    case "actionNext": return ImeAction.Next;
                    case "actionDone": return ImeAction.Done;
                    case "actionPrevious": return ImeAction.Previous;
                }
            }
            return ImeAction.Unspecified;
        }

        private static InputTypes ParseInputType(string value)
        {
            var result = InputTypes.Null;
            foreach (var part in value.Split('|'))
            {
                switch (part.Trim())
                {
                    // Only these names are mapped in this stub; any other inputType name adds
                    // nothing to the result, unlike Android, which knows many more classes and
                    // variations.
                    case "text": result |= InputTypes.ClassText; break;
                    case "textPassword": result |= InputTypes.ClassText | InputTypes.TextVariationPassword; break;
                    case "textEmailAddress": result |= InputTypes.ClassText | InputTypes.TextVariationEmailAddress; break;
                    case "number": result |= InputTypes.ClassNumber; break;
                    case "phone": result |= InputTypes.ClassPhone; break;
                    case "date":
                    case "datetime": result |= InputTypes.ClassDatetime; break;
                }
            }
            return result;
        }

        private sealed class PhoneLayoutInflater : LayoutInflater
        {
            public PhoneLayoutInflater(Context context) : base(context)
            {
            }
        }
    }

    public class InflateException : Java.Lang.RuntimeException
    {
        public InflateException(string message) : base(message)
        {
        }

        public InflateException(string message, Exception cause) : base(message + (cause == null ? string.Empty : ": " + cause.Message), cause)
        {
        }
    }
}

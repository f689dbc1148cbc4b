// The device stand-in's screen: what the phone shows, as text. The top activity's views that have an id (by name,
// nested under the named views that hold them) with their text, images and state, lists with their items, the map
// with its markers, the dialogs on top; or the phone's other app on top of the app (browser, dialer, maps, settings).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Host;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;

namespace Veltalix.Device
{
    public sealed class Display
    {
        private readonly Browser _browser;
        private int _crashesShown;

        public Display(Browser browser)
        {
            _browser = browser;
        }

        public string Render()
        {
            var text = new StringBuilder();
            lock (Phone.Crashes)
            {
                foreach (var crash in Phone.Crashes.Skip(_crashesShown))
                {
                    text.AppendLine("!! the app crashed: " + crash);
                }
                _crashesShown = Phone.Crashes.Count;
            }
            var other = Phone.OtherApps.LastOrDefault();
            if (other != null)
            {
                text.Append(_browser.Describe(other));
                return text.ToString().TrimEnd();
            }
            Phone.Invoke(() =>
            {
                var activity = Phone.TopActivity;
                if (activity == null)
                {
                    text.AppendLine("== home screen == (the app is not running)");
                    return;
                }
                text.AppendLine($"== {activity.GetType().Name} ==");
                Views(activity.Window.DecorView, 0, text);
                foreach (var map in Screen.Maps.Where(m => Screen.MapView(m)?.IsShown == true))
                {
                    var markers = Screen.Markers(map);
                    text.AppendLine($"map: camera {map.CameraPosition}, {markers.Count} markers");
                    for (var i = 0; i < markers.Count; i++)
                    {
                        text.AppendLine($"  marker [{i}] {markers[i].Title} ({markers[i].Position})");
                    }
                }
                foreach (var dialog in Screen.Dialogs)
                {
                    text.AppendLine($"-- dialog: {Quote(Screen.DialogTitle(dialog))} {Quote(Screen.DialogMessage(dialog))} "
                        + string.Join(" ", Screen.DialogButtons(dialog).Select(b => "[" + b + "]")));
                    Views(Screen.DialogViews(dialog), 1, text);
                }
            });
            return text.ToString().TrimEnd();
        }

        private static void Views(View view, int depth, StringBuilder text)
        {
            if (view == null || view.Visibility != ViewStates.Visible)
            {
                return;
            }
            var name = view.Id == View.NoId ? null : AppResources.ResourceName(view.Id);
            var line = name == null ? null : Describe(view, name);
            if (line != null)
            {
                text.Append(' ', depth * 2).AppendLine(line);
                depth++;
            }
            if (view is RecyclerView list)
            {
                for (var i = 0; i < list.ChildCount; i++)
                {
                    text.Append(' ', depth * 2).AppendLine($"[{i}] " + Summary(list.GetChildAt(i)));
                }
                return;
            }
            if (view is ViewGroup group && !(view is Spinner))
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    Views(group.GetChildAt(i), depth, text);
                }
            }
        }

        private static string Describe(View view, string name)
        {
            var state = view.Enabled ? string.Empty : " (disabled)";
            switch (view)
            {
                case CompoundButton check:
                    return $"{name}: [{(check.Checked ? "x" : " ")}] {Quote(check.Text)}{state}";
                case EditText field:
                    return $"{name}: {Quote(field.Text)}" + (string.IsNullOrEmpty(field.Text) && !string.IsNullOrEmpty(field.Hint) ? $" (hint {Quote(field.Hint)})" : string.Empty) + state;
                case TextView label:
                    return $"{name}: {Quote(label.Text)}{state}";
                case ImageView image:
                    return image.Drawable == null ? $"{name}{state}" : $"{name}: {image.Drawable}{state}";
                case RecyclerView list:
                    return $"{name}: list of {list.ChildCount}";
                case Spinner spinner:
                    return $"{name}: drop-down [{string.Join(" | ", Screen.SpinnerItems(spinner))}], picked {spinner.SelectedItemPosition}";
                default:
                    return $"{name}{state}";
            }
        }

        /// <summary>An item of a list on one line: the texts and images of its named views.</summary>
        private static string Summary(View item)
        {
            var parts = new List<string>();
            foreach (var view in Screen.Descendants(item).Where(v => v.IsShown && v.Id != View.NoId))
            {
                var name = AppResources.ResourceName(view.Id);
                switch (view)
                {
                    case TextView label when !string.IsNullOrEmpty(label.Text):
                        parts.Add($"{name}={Quote(label.Text)}");
                        break;
                    case ImageView image when image.Drawable != null:
                        parts.Add($"{name}={image.Drawable}");
                        break;
                }
            }
            return string.Join("; ", parts);
        }

        private static string Quote(string text) => text == null ? "-" : "\"" + text.Replace("\n", "\\n") + "\"";
    }
}

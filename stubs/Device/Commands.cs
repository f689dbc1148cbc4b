// The device stand-in's touch: the user's actions, one a line, carried out on the phone (stubs/Android, Host/Screen.cs),
// each followed by the screen once the phone has settled.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Android.Content;
using Android.Host;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;

namespace Veltalix.Device
{
    public sealed class Commands
    {
        public const string Help = @"tap ID|TEXT       tap the view with that id, or the button or text shown (a dialog's too)
type ID TEXT      type into the text field
enter ID          press the keyboard's action key (Next, Done) in the field
item ID N         tap item N (from 0) of the list, or pick item N of the drop-down
scroll ID N       swipe the list to item N
pull ID           pull the list down to refresh it
marker N          tap marker N of the map
pan LAT,LNG       drag the map until its centre is there
back              the back key
open URL          open a link to the app from outside (another app)
location LAT,LNG  move the phone; location off / location on
wait [MS]         wait until the phone has settled (or for MS milliseconds first)
screen            show the screen again
quit              turn the phone off";

        private readonly DeviceConsole _console;
        private readonly Browser _browser;
        private readonly Display _display;

        public Commands(DeviceConsole console, Browser browser)
        {
            _console = console;
            _browser = browser;
            _display = new Display(browser);
        }

        public void Run()
        {
            Settle();
            while (true)
            {
                _console.WriteLine(_display.Render());
                _console.WriteLine(">");
                var line = _console.Ask("> ");
                if (line == null || line == "quit")
                {
                    return;
                }
                if (line.Length == 0)
                {
                    continue;
                }
                try
                {
                    var message = Execute(line);
                    if (message != null)
                    {
                        _console.WriteLine(message);
                    }
                }
                catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException || ex is InvalidCastException)
                {
                    _console.WriteLine("? " + Help.Replace("\n", "\n  "));
                }
                Settle();
            }
        }

        /// <summary>Waits until the phone has nothing to do, serving the pages its browser was asked for meanwhile.</summary>
        private void Settle()
        {
            do
            {
                Phone.WaitForIdle(TimeSpan.FromMilliseconds(300), TimeSpan.FromSeconds(30));
            }
            while (_browser.Serve());
        }

        private string Execute(string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var verb = parts[0];
            var argument = line.Length > verb.Length ? line.Substring(verb.Length).Trim() : string.Empty;
            switch (verb)
            {
                case "tap":
                    return Tap(argument);
                case "type":
                    // The text is all that follows the id and one space, its own spaces kept.
                    var text = argument.Length > parts[1].Length ? argument.Substring(parts[1].Length + 1) : string.Empty;
                    return Screen.Type(Find(parts[1]), text) ? null : $"! {parts[1]} takes no text";
                case "enter":
                    return Screen.PressImeAction(Find(parts[1])) ? null : $"! {parts[1]} has no text field";
                case "item":
                    return Item(Find(parts[1]), int.Parse(parts[2], CultureInfo.InvariantCulture));
                case "scroll":
                    Screen.ScrollTo((RecyclerView)Find(parts[1]), int.Parse(parts[2], CultureInfo.InvariantCulture));
                    return null;
                case "pull":
                    Screen.PullToRefresh((SwipeRefreshLayout)Find(parts[1]));
                    return null;
                case "marker":
                    var map = Screen.Maps.LastOrDefault(m => Screen.MapView(m)?.IsShown == true) ?? throw new ArgumentException("no map");
                    Screen.ClickMarker(map, Screen.Markers(map)[int.Parse(parts[1], CultureInfo.InvariantCulture)]);
                    return null;
                case "pan":
                    var panned = Screen.Maps.LastOrDefault(m => Screen.MapView(m)?.IsShown == true) ?? throw new ArgumentException("no map");
                    var centre = argument.Split(',');
                    Screen.MoveCamera(panned, double.Parse(centre[0], CultureInfo.InvariantCulture), double.Parse(centre[1], CultureInfo.InvariantCulture), panned.CameraPosition.Zoom);
                    return null;
                case "back":
                    Phone.Back();
                    return null;
                case "open":
                    Phone.OpenFromOutside(new Intent(Intent.ActionView, Android.Net.Uri.Parse(argument)));
                    return null;
                case "location":
                    return Location(argument);
                case "wait":
                    if (argument.Length > 0)
                    {
                        Thread.Sleep(int.Parse(argument, CultureInfo.InvariantCulture));
                    }
                    return null;
                case "screen":
                    return null;
                case "help":
                    return Help;
                default:
                    throw new ArgumentException(verb);
            }
        }

        private string Tap(string target)
        {
            var dialog = Screen.Dialogs.LastOrDefault();
            if (dialog != null && Screen.DialogButtons(dialog).Contains(target))
            {
                Screen.PressDialogButton(dialog, target);
                return null;
            }
            var view = FindOrNull(target) ?? Phone.Invoke(() => Shown().OfType<TextView>().FirstOrDefault(t => t.Text == target));
            if (view == null)
            {
                return $"! nothing on screen is {target}";
            }
            return Screen.Tap(view) ? null : $"! {target} can't be tapped now";
        }

        private static string Item(View view, int index)
        {
            switch (view)
            {
                case Spinner spinner:
                    Screen.SelectSpinnerItem(spinner, index);
                    return null;
                case RecyclerView list:
                    var item = Phone.Invoke(() => list.ChildCount > index ? list.GetChildAt(index) : null);
                    if (item == null)
                    {
                        return $"! the list has no item {index}";
                    }
                    return Screen.Tap(item) ? null : $"! item {index} can't be tapped now";
                default:
                    throw new ArgumentException("not a list");
            }
        }

        private static string Location(string argument)
        {
            if (argument == "off" || argument == "on")
            {
                Phone.LocationEnabled = argument == "on";
                return null;
            }
            var parts = argument.Split(',');
            Phone.Position = (double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
            return null;
        }

        /// <summary>The shown view with that id name: in the top dialog when one is showing, else in the top activity.</summary>
        private static View Find(string name) => FindOrNull(name) ?? throw new ArgumentException($"no view {name}");

        private static View FindOrNull(string name)
            => Phone.Invoke(() => Shown().FirstOrDefault(v => v.Id != View.NoId && AppResources.ResourceName(v.Id) == name));

        private static System.Collections.Generic.IEnumerable<View> Shown()
        {
            var dialog = Screen.Dialogs.LastOrDefault();
            var root = dialog != null ? Screen.DialogViews(dialog) : Screen.TopActivityViews;
            return root == null ? Enumerable.Empty<View>() : Screen.Descendants(root).Where(v => v.IsShown).ToList();
        }
    }
}

// Stand-in for the Android platform: the phone's screen and touch, for the device host. It tells what is on screen
// (the top activity's views, the dialogs, spinners' items, maps and their markers) and acts as the user's finger and
// keyboard: a tap goes down the view tree as a touch does (groups may intercept it, the touched view or its nearest
// ancestor that wants it takes it, a click follows), typing goes into a text field at its cursor, a pull refreshes a
// list, a swipe scrolls one. Every action runs on the main thread, as input does on Android.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;

namespace Android.Host
{
    public static class Screen
    {
        /// <summary>The root of the top activity's views (its window's decor view), or null.</summary>
        public static View TopActivityViews => Phone.TopActivity?.Window.DecorView;

        /// <summary>The dialogs on screen (the top activity's), oldest first; the last one is on top and takes the touches.</summary>
        public static IReadOnlyList<Dialog> Dialogs => Dialog.OnScreen;

        public static string DialogTitle(Dialog dialog) => dialog.Title;

        public static string DialogMessage(Dialog dialog) => (dialog as AlertDialog)?.Message;

        /// <summary>The texts of the dialog's buttons (negative, neutral, positive, as shown).</summary>
        public static IReadOnlyList<string> DialogButtons(Dialog dialog)
            => new[] { DialogButtonType.Negative, DialogButtonType.Neutral, DialogButtonType.Positive }
                .Select(type => dialog.Window.DecorView.FindViewById<Button>(AlertDialog.ButtonId(type))?.Text)
                .Where(text => text != null)
                .ToList();

        /// <summary>The root of the dialog's views (title, message, custom view, buttons).</summary>
        public static View DialogViews(Dialog dialog) => dialog.Window.DecorView;

        /// <summary>Presses the dialog's button of that text: its handler runs, then the dialog is dismissed. False when
        /// the dialog has no such button.</summary>
        public static bool PressDialogButton(Dialog dialog, string text)
            => Phone.Invoke(() =>
            {
                var button = Descendants(dialog.Window.DecorView).OfType<Button>().FirstOrDefault(b => b.Text == text && b.IsShown);
                return button != null && button.PerformClick();
            });

        /// <summary>The view and all the views under it, in layout order.</summary>
        public static IEnumerable<View> Descendants(View view)
        {
            yield return view;
            if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    foreach (var child in Descendants(group.GetChildAt(i)))
                    {
                        yield return child;
                    }
                }
            }
        }

        /// <summary>A tap of the finger on the view: every group on the way down may intercept it; the view (or the group
        /// that intercepted), else its nearest ancestor that wants it, takes it and clicks. False when the view is not on
        /// screen, is covered, or nothing took the touch.</summary>
        public static bool Tap(View view) => Phone.Invoke(() => TapOnMain(view));

        /// <summary>Typing on the keyboard into the text field (the view, or the first text field in it): it takes the
        /// focus, the cursor goes to the end of its text (a tap there) and the characters go in one by one at the cursor.
        /// False when there is no text field that can take focus.</summary>
        public static bool Type(View view, string text)
            => Phone.Invoke(() =>
            {
                var field = Descendants(view).OfType<EditText>().FirstOrDefault(e => e.IsShown && e.Enabled && e.FocusableInTouchMode);
                if (field == null || !Reachable(field))
                {
                    return false;
                }
                if (!field.IsFocused)
                {
                    field.RequestFocus();
                }
                Keyboard?.ShowSoftInput(field, ShowFlags.Implicit);
                field.SetSelection(field.Length());
                field.Type(text);
                return true;
            });

        /// <summary>The keyboard's action key (the field's IME action, Done by default) on the focused text field in the
        /// view: the EditorAction handlers run; if none took it, Next moves the focus on and Done closes the keyboard.</summary>
        public static bool PressImeAction(View view)
            => Phone.Invoke(() =>
            {
                var field = Descendants(view).OfType<EditText>().FirstOrDefault(e => e.IsFocused)
                    ?? Descendants(view).OfType<EditText>().FirstOrDefault(e => e.IsShown);
                if (field == null)
                {
                    return false;
                }
                var action = field.ImeOptions == ImeAction.Unspecified ? ImeAction.Done : field.ImeOptions;
                if (!field.OnEditorAction(action))
                {
                    if (action == ImeAction.Next)
                    {
                        Descendants(field.RootView).OfType<EditText>().SkipWhile(e => e != field).Skip(1)
                            .FirstOrDefault(e => e.IsShown && e.Enabled && e.FocusableInTouchMode)?.RequestFocus();
                    }
                    else
                    {
                        Keyboard?.HideSoftInputFromWindow(field.WindowToken, HideSoftInputFlags.None);
                    }
                }
                return true;
            });

        /// <summary>The view the keyboard is shown for, or null.</summary>
        public static View KeyboardShownFor => Keyboard?.KeyboardShownFor;

        /// <summary>The user pulls the list down: the layout shows its spinner and raises Refresh.</summary>
        public static void PullToRefresh(SwipeRefreshLayout layout) => Phone.Invoke(layout.Pull);

        /// <summary>The texts of the spinner's items, in order (the first TextView of each item's view).</summary>
        public static IReadOnlyList<string> SpinnerItems(Spinner spinner)
            => Phone.Invoke(() =>
            {
                var adapter = spinner.Adapter;
                var items = new List<string>();
                for (var i = 0; i < (adapter?.Count ?? 0); i++)
                {
                    var view = adapter.GetDropDownView(i, null, spinner);
                    items.Add(Descendants(view).OfType<TextView>().FirstOrDefault()?.Text ?? adapter.GetItem(i)?.ToString());
                }
                return (IReadOnlyList<string>)items;
            });

        /// <summary>The user picks an item of the spinner's list.</summary>
        public static void SelectSpinnerItem(Spinner spinner, int position) => Phone.Invoke(() => spinner.SetSelection(position));

        /// <summary>The user swipes the list until the item at the position is the first shown: the listeners hear
        /// dragging, the scroll, settling and idle.</summary>
        public static void ScrollTo(RecyclerView list, int position)
            => Phone.Invoke(() =>
            {
                var layout = list.GetLayoutManager();
                if (layout == null)
                {
                    return;
                }
                var before = layout.FirstVisible;
                list.SetScrollState(RecyclerView.ScrollStateDragging);
                layout.MoveTo(position, notify: false);
                var delta = (layout.FirstVisible - before) * 300;
                var horizontal = layout is LinearLayoutManager linear && linear.Orientation == LinearLayoutManager.Horizontal;
                list.DispatchScrolled(horizontal ? delta : 0, horizontal ? 0 : delta);
                list.SetScrollState(RecyclerView.ScrollStateSettling);
                list.SetScrollState(RecyclerView.ScrollStateIdle);
            });

        /// <summary>The maps whose view exists, oldest first.</summary>
        public static IReadOnlyList<GoogleMap> Maps => GoogleMap.All;

        public static IReadOnlyList<Marker> Markers(GoogleMap map) => Phone.Invoke(() => map.Markers);

        /// <summary>The map's view (null once it is gone).</summary>
        public static View MapView(GoogleMap map) => map.View;

        /// <summary>A tap on a marker of a map.</summary>
        public static void ClickMarker(GoogleMap map, Marker marker) => Phone.Invoke(() => map.ClickMarker(marker));

        /// <summary>A tap on the map away from its markers.</summary>
        public static void ClickMap(GoogleMap map, double latitude, double longitude) => Phone.Invoke(() => map.ClickMap(new LatLng(latitude, longitude)));

        /// <summary>The user pans or zooms the map: the camera moves and CameraChange is raised.</summary>
        public static void MoveCamera(GoogleMap map, double latitude, double longitude, float zoom)
            => Phone.Invoke(() => map.SetCamera(new CameraPosition(new LatLng(latitude, longitude), zoom, map.CameraPosition.Tilt, map.CameraPosition.Bearing)));

        private static InputMethodManager Keyboard => Phone.GetSystemService(Context.InputMethodService) as InputMethodManager;

        /// <summary>Whether a touch can reach the view: it is shown, no other app is over the app, and no dialog above its
        /// window covers it.</summary>
        private static bool Reachable(View view)
        {
            if (!view.IsShown || Phone.OtherApps.Count > 0)
            {
                return false;
            }
            var top = Dialog.OnScreen.LastOrDefault();
            return top == null || view.RootView == top.Window.DecorView;
        }

        private static bool TapOnMain(View view)
        {
            if (!Reachable(view))
            {
                return false;
            }
            var path = new List<View>();
            for (var v = view; v != null; v = v.Parent as View)
            {
                path.Insert(0, v);
            }
            var down = new MotionEvent(MotionEventActions.Down, 0, 0);
            var target = path.Count - 1;
            var intercepted = false;
            for (var i = 0; i < path.Count; i++)
            {
                if (path[i] is ViewGroup group && group.OnInterceptTouchEvent(down))
                {
                    target = i;
                    intercepted = true;
                    break;
                }
            }
            var handler = -1;
            for (var j = target; j >= 0; j--)
            {
                if (path[j].DispatchTouchEvent(down))
                {
                    handler = j;
                    break;
                }
            }
            if (handler < 0)
            {
                return intercepted;
            }
            var up = new MotionEvent(MotionEventActions.Up, 0, 0);
            for (var i = 0; i < handler; i++)
            {
                if (path[i] is ViewGroup group && group.OnInterceptTouchEvent(up))
                {
                    path[handler].DispatchTouchEvent(new MotionEvent(MotionEventActions.Cancel, 0, 0));
                    path[i].DispatchTouchEvent(up);
                    return true;
                }
            }
            path[handler].DispatchTouchEvent(up);
            return true;
        }
    }
}

// Stand-in for Google Maps (Play services): a map fragment whose map keeps its markers and camera. Moving the camera
// raises CameraChange; a tap on a marker raises MarkerClick (and, unless a handler consumed it, centres the camera on
// the marker); a tap elsewhere raises MapClick. Nothing is drawn. The live maps are listed for the device host.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback : IJavaObject
    {
        void OnMapReady(GoogleMap googleMap);
    }

    public sealed class GoogleMap : Java.Lang.Object
    {
        private static readonly List<GoogleMap> _maps = new List<GoogleMap>();
        private readonly List<Marker> _markers = new List<Marker>();
        private int _nextMarker;

        internal GoogleMap(View view)
        {
            View = view;
            lock (_maps) { _maps.Add(this); }
        }

        /// <summary>The maps whose view exists, oldest first.</summary>
        internal static IReadOnlyList<GoogleMap> All
        {
            get { lock (_maps) { return _maps.ToList(); } }
        }

        internal View View { get; }

        internal IReadOnlyList<Marker> Markers => _markers.ToList();

        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2f, 0f, 0f);

        public event EventHandler<CameraChangeEventArgs> CameraChange;

        public event EventHandler<MarkerClickEventArgs> MarkerClick;

        public event EventHandler<MapClickEventArgs> MapClick;

        public Marker AddMarker(MarkerOptions options)
        {
            var marker = new Marker(this, "m" + _nextMarker++, options);
            _markers.Add(marker);
            return marker;
        }

        public void MoveCamera(CameraUpdate update) => SetCamera(update.Position);

        /// <summary>The camera moves to the update's position (at once on this phone), then CameraChange and the
        /// callback's OnFinish follow on the main looper.</summary>
        public void AnimateCamera(CameraUpdate update, int durationMs, ICancelableCallback callback)
        {
            // durationMs is not used, and OnCancel is never called because no move is ever
            // interrupted here.
            CameraPosition = update.Position;
            Phone.Post(() =>
            {
                CameraChange?.Invoke(this, new CameraChangeEventArgs(CameraPosition));
                callback?.OnFinish();
            });
        }

        internal void SetCamera(CameraPosition position)
        {
            CameraPosition = position;
            CameraChange?.Invoke(this, new CameraChangeEventArgs(position));
        }

        internal void Remove(Marker marker) => _markers.Remove(marker);

        /// <summary>A tap on a marker: MarkerClick, and unless a handler consumed it the camera centres on the marker.</summary>
        internal void ClickMarker(Marker marker)
        {
            var handlers = MarkerClick;
            var args = new MarkerClickEventArgs(handlers != null, marker);
            handlers?.Invoke(this, args);
            if (!args.Handled)
            {
                // Only the camera moves here. Maps would also open the marker's info window when
                // no handler consumed the tap.
                SetCamera(new CameraPosition(marker.Position, CameraPosition.Zoom, CameraPosition.Tilt, CameraPosition.Bearing));
            }
        }

        internal void ClickMap(LatLng point) => MapClick?.Invoke(this, new MapClickEventArgs(point));

        internal void Destroy()
        {
            lock (_maps) { _maps.Remove(this); }
        }

        public interface ICancelableCallback : IJavaObject
        {
            void OnFinish();

            void OnCancel();
        }

        public class CameraChangeEventArgs : EventArgs
        {
            public CameraChangeEventArgs(CameraPosition position)
            {
                Position = position;
            }

            public CameraPosition Position { get; }
        }

        public class MarkerClickEventArgs : EventArgs
        {
            public MarkerClickEventArgs(bool handled, Marker marker)
            {
                Handled = handled;
                Marker = marker;
            }

            /// <summary>Whether the handler consumed the tap (then the map does not centre on the marker).</summary>
            public bool Handled { get; set; }

            public Marker Marker { get; }
        }

        public class MapClickEventArgs : EventArgs
        {
            public MapClickEventArgs(LatLng point)
            {
                Point = point;
            }

            public LatLng Point { get; }
        }
    }

    public sealed class CameraUpdate : Java.Lang.Object
    {
        internal CameraUpdate(CameraPosition position)
        {
            Position = position;
        }

        internal CameraPosition Position { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition) => new CameraUpdate(cameraPosition);
    }

    /// <summary>A fragment showing a map; its map is handed to the callbacks of GetMapAsync once its view exists.</summary>
    public class SupportMapFragment : AndroidX.Fragment.App.Fragment
    {
        private readonly List<IOnMapReadyCallback> _callbacks = new List<IOnMapReadyCallback>();
        private GoogleMap _map;

        public SupportMapFragment()
        {
        }

        public static SupportMapFragment NewInstance() => new SupportMapFragment();

        public void GetMapAsync(IOnMapReadyCallback callback)
        {
            _callbacks.Add(callback);
            if (_map != null)
            {
                DeliverMap();
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = new FrameLayout(inflater.Context);
            _map = new GoogleMap(view);
            DeliverMap();
            return view;
        }

        public override void OnDestroyView()
        {
            _map?.Destroy();
            _map = null;
            base.OnDestroyView();
        }

        private void DeliverMap()
        {
            var map = _map;
            var callbacks = _callbacks.ToList();
            _callbacks.Clear();
            Phone.Post(() => callbacks.ForEach(c => c.OnMapReady(map)));
        }
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// Both values are kept as given, while Maps' LatLng clamps latitude to -90..90 and wraps
        /// longitude into -180..180.
        /// </summary>
        public LatLng(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public override string ToString() => FormattableString.Invariant($"lat/lng: ({Latitude},{Longitude})");
    }

    public sealed class BitmapDescriptor : Java.Lang.Object
    {
        internal BitmapDescriptor(string description)
        {
            Description = description;
        }

        internal string Description { get; }

        public override string ToString() => Description;
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromResource(int resourceId)
            => new BitmapDescriptor("@drawable/" + (AppResources.ResourceName(resourceId) ?? resourceId.ToString()));

        public static BitmapDescriptor FromBitmap(Bitmap image)
            => new BitmapDescriptor($"bitmap {(image ?? throw new Java.Lang.NullPointerException("null reference")).Width}x{image.Height}");
    }

    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }

        public string Title { get; private set; }

        public BitmapDescriptor Icon { get; private set; }

        public MarkerOptions SetPosition(LatLng latlng)
        {
            Position = latlng;
            return this;
        }

        public MarkerOptions SetTitle(string title)
        {
            Title = title;
            return this;
        }

        public MarkerOptions SetIcon(BitmapDescriptor iconDescriptor)
        {
            Icon = iconDescriptor;
            return this;
        }

        /// <summary>
        /// u and v are ignored and no anchor is kept, while Maps' anchor() sets which point of the
        /// icon is placed at the marker's position.
        /// </summary>
        public MarkerOptions Anchor(float u, float v) => this;
    }

    public sealed class Marker : Java.Lang.Object
    {
        private readonly Android.Gms.Maps.GoogleMap _map;

        internal Marker(Android.Gms.Maps.GoogleMap map, string id, MarkerOptions options)
        {
            _map = map;
            Id = id;
            Position = options.Position ?? throw new Java.Lang.IllegalArgumentException("no position in marker options");
            Title = options.Title;
            Icon = options.Icon;
        }

        public string Id { get; }

        public LatLng Position { get; set; }

        public string Title { get; set; }

        public Java.Lang.Object Tag { get; set; }

        internal BitmapDescriptor Icon { get; }

        public void Remove() => _map.Remove(this);

        public override string ToString() => $"{Id} {Title} {Position}";
    }

    public sealed class CameraPosition : Java.Lang.Object
    {
        /// <summary>
        /// Nothing is checked or normalised here. Maps' CameraPosition rejects a null target and a
        /// tilt outside 0..90, and turns the bearing into 0..360.
        /// </summary>
        public CameraPosition(LatLng target, float zoom, float tilt, float bearing)
        {
            Target = target;
            Zoom = zoom;
            Tilt = tilt;
            Bearing = bearing;
        }

        public LatLng Target { get; }

        public float Zoom { get; }

        public float Tilt { get; }

        public float Bearing { get; }

        public static Builder InvokeBuilder() => new Builder();

        public sealed class Builder : Java.Lang.Object
        {
            /// <summary>
            /// The target starts at (0, 0), so Build without Target succeeds. Maps' builder has no
            /// default target, and building without one throws.
            /// </summary>
            private LatLng _target = new LatLng(0, 0);
            private float _zoom;
            private float _tilt;
            private float _bearing;

            public Builder Target(LatLng location)
            {
                _target = location;
                return this;
            }

            public Builder Zoom(float zoom)
            {
                _zoom = zoom;
                return this;
            }

            public Builder Tilt(float tilt)
            {
                _tilt = tilt;
                return this;
            }

            public Builder Bearing(float bearing)
            {
                _bearing = bearing;
                return this;
            }

            public CameraPosition Build() => new CameraPosition(_target, _zoom, _tilt, _bearing);
        }

        public override string ToString() => FormattableString.Invariant($"{Target} zoom {Zoom}");
    }
}

// Stand-in for the Android platform: the location service, reading the phone's position (Host/Phone.cs).
using System;
using Android.Host;

namespace Android.Locations
{
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";

        public bool IsLocationEnabled => Phone.LocationEnabled;

        /// <summary>The phone's last fix, or null when its location is off or it has none.</summary>
        public Location GetLastKnownLocation(string provider)
            => Phone.LocationEnabled && Phone.Position is (double latitude, double longitude)
                ? new Location(provider) { Latitude = latitude, Longitude = longitude, Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), Accuracy = 10 }
                : null;
    }

    public class Location : Java.Lang.Object
    {
        public Location(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; }

        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public long Time { get; set; }

        public float Accuracy { get; set; }
    }
}

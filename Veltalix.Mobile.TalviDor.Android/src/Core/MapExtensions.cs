using Android.Gms.Maps.Model;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace Veltalix.Mobile.Framework.Android.Core
{
    public static class MapExtensions
    {
        public static LatLng ToNative(this Xamarin.Essentials.Location location) => new LatLng(location.Latitude, location.Longitude);

        /// <summary>
        /// The camera's target, with the given accuracy in metres.
        /// </summary>
        public static Xamarin.Essentials.Location ToLocation(this CameraPosition position, int accuracy)
            => new Xamarin.Essentials.Location(position.Target.Latitude, position.Target.Longitude) { Accuracy = accuracy };

        /// <summary>
        /// Draws the view into a bitmap of its size, for a map marker's icon.
        /// </summary>
        public static BitmapDrawable GetBitmapFromLayout(this View view)
        {
            var bitmap = Bitmap.CreateBitmap(System.Math.Max(view.Width, 1), System.Math.Max(view.Height, 1), Bitmap.Config.Argb8888);
            view.Draw(new Canvas(bitmap));
            return new BitmapDrawable(view.Context.Resources, bitmap);
        }
    }
}

// Stand-in for Couchbase Lite's Android support (Couchbase.Lite.Support.Droid): activating it on a context makes the
// app's files folder the default place of Couchbase Lite's databases.
using Android.Content;

namespace Couchbase.Lite.Support
{
    public static class Droid
    {
        public static void Activate(Context context) => Couchbase.Lite.Database.DefaultDirectory = context.FilesDir.AbsolutePath;
    }
}

// Stand-in for the Android platform: the app's assets, read from the Assets/ files packed into the app's assembly.
using System.IO;
using Android.Host;

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        /// <summary>Opens an asset by its path under Assets/; a missing asset throws Java.IO.IOException, as on Android.</summary>
        public Stream Open(string fileName)
        {
            if (Phone.AssetOverlayDirectory != null)
            {
                var overlay = Path.Combine(Phone.AssetOverlayDirectory, fileName);
                if (File.Exists(overlay))
                {
                    return File.OpenRead(overlay);
                }
            }
            return Phone.App?.GetManifestResourceStream("Assets/" + fileName.Replace('\\', '/'))
                ?? throw new Java.IO.IOException(fileName);
        }
    }
}

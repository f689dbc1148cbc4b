// Stand-in for the Android platform: the package manager of a phone with one app installed.
using System;
using System.Collections.Generic;
using Android.Host;

namespace Android.Content.PM
{
    public class PackageManager : Java.Lang.Object
    {
        public const string FeatureNfcHostCardEmulation = "android.hardware.nfc.hce";

        /// <summary>
        /// The flags are ignored here; on Android they choose which extra details, such as
        /// activities, the PackageInfo carries.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags = 0)
            => packageName == Phone.PackageName
                ? new PackageInfo { PackageName = Phone.PackageName, VersionName = Phone.VersionName, LongVersionCode = Phone.VersionCode }
                : throw new NameNotFoundException(packageName);

        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => GetPackageInfo(packageName, (int)flags);

        public bool HasSystemFeature(string featureName) => Phone.Features.Contains(featureName);

        /// <summary>The services of the phone's other apps that answer the intent (only its browser's tab service here).</summary>
        public IList<ResolveInfo> QueryIntentServices(Intent intent, int flags = 0)
            => Phone.OtherAppServices.Contains(intent.Action) ? new List<ResolveInfo> { new ResolveInfo() } : new List<ResolveInfo>();

        public class NameNotFoundException : Java.Lang.Exception
        {
            public NameNotFoundException(string name) : base(name)
            {
            }
        }
    }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; set; }

        public string VersionName { get; set; }

        public long LongVersionCode { get; set; }
    }

    public class ResolveInfo : Java.Lang.Object
    {
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Activities = 1
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1
    }

    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
        SingleTask = 2,
        SingleInstance = 3
    }
}

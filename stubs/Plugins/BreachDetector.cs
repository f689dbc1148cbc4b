// Stand-in for Plugin.BreachDetector: the device says whether it is rooted. As on Android, a phone whose build is
// signed with test keys, or that carries an su binary, counts as rooted (the device sets Build.Tags).
using System.IO;
using Android.OS;

namespace Plugin.BreachDetector
{
    public static class CrossBreachDetector
    {
        public static IBreachDetector Current { get; } = new BreachDetectorImplementation();
    }

    public interface IBreachDetector
    {
        bool? IsRooted();
    }

    internal sealed class BreachDetectorImplementation : IBreachDetector
    {
        public bool? IsRooted() => (Build.Tags?.Contains("test-keys") ?? false) || File.Exists("/system/xbin/su");
    }
}

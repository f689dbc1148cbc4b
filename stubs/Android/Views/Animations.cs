// Stand-in for the Android platform: view animations loaded from the app's res/anim files. Nothing is animated on
// this phone: a started animation ends at once, leaving the view as the code sets it.
using Android.Content;
using Android.Content.Res;
using Android.Host;

namespace Android.Views.Animations
{
    public class Animation : Java.Lang.Object
    {
        internal Animation(string name)
        {
            Name = name;
        }

        /// <summary>The res/anim file's name.</summary>
        public string Name { get; }

        internal void Run()
        {
        }

        public override string ToString() => "@anim/" + Name;
    }

    public static class AnimationUtils
    {
        public static Animation LoadAnimation(Context context, int id)
            => AppResources.ResourceKind(id) == "anim" ? new Animation(AppResources.ResourceName(id)) : throw new Resources.NotFoundException(id);
    }
}

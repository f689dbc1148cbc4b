// Stand-in for the Android platform: what a Context gives of the app's resources and bound services.
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;

namespace Android.Content
{
    public abstract partial class Context
    {
        public virtual Resources Resources => Resources.System;

        /// <summary>The values of the styleable's attributes (Resource.Styleable arrays) on a layout element.</summary>
        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs) => new TypedArray(set, attrs);

        public Color GetColor(int id) => Resources.GetColor(id);

        public Drawable GetDrawable(int id) => Resources.GetDrawable(id);

        /// <summary>Unbinds a service bound by this app; the connection gets no further calls.</summary>
        public virtual void UnbindService(IServiceConnection conn) => ServiceBinding.Unbind(conn);
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, IBinder service);

        void OnServiceDisconnected(ComponentName name);
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls)
        {
            PackageName = pkg;
            ClassName = cls;
        }

        public string PackageName { get; }

        public string ClassName { get; }
    }

    /// <summary>The services the app has bound to on the phone's other apps (the browser's custom tabs service).</summary>
    internal static class ServiceBinding
    {
        private static readonly System.Collections.Generic.List<IServiceConnection> _bound = new System.Collections.Generic.List<IServiceConnection>();

        internal static void Bind(IServiceConnection conn)
        {
            lock (_bound) { _bound.Add(conn); }
        }

        internal static bool IsBound(IServiceConnection conn)
        {
            lock (_bound) { return _bound.Contains(conn); }
        }

        internal static void Unbind(IServiceConnection conn)
        {
            lock (_bound)
            {
                if (!_bound.Remove(conn))
                {
                    throw new Java.Lang.IllegalArgumentException("Service not registered: " + conn);
                }
            }
        }
    }
}

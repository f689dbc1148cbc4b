// Stand-in for the Android platform: the framework's own resource ids (android.R) that the app names.
namespace Android
{
    public sealed class Resource
    {
        public sealed class Attribute
        {
            public const int EditTextStyle = 16842862;
        }
    }
}

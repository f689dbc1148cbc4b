namespace Veltalix.Mobile.TalviDor.Android.Enums
{
    /// <summary>
    /// Light is a light status bar with dark icons; Normal keeps light icons.
    /// </summary>
    public enum StatusBarStyle
    {
        Normal,
        Light
    }
}

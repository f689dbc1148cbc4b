/*
 * Exposes the static Xamarin.Essentials AppInfo members through the IAppInfo interface. Callers
 * can get the app name, version, build and theme, and open the settings screen, from an injectable
 * instance.
 */
using System;
using Xamarin.Essentials;

namespace Veltalix.Mobile.TalviDor.Services.Platform
{
    public class AppInfoService : Xamarin.Essentials.Interfaces.IAppInfo
    {
        public string PackageName => AppInfo.PackageName;
        public string Name => AppInfo.Name;
        public string VersionString => AppInfo.VersionString;
        public Version Version => AppInfo.Version;
        public string BuildString => AppInfo.BuildString;
        public AppTheme RequestedTheme => AppInfo.RequestedTheme;

        public void ShowSettingsUI()
        {
            AppInfo.ShowSettingsUI();
        }
    }
}

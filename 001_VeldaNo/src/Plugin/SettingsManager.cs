using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace VeldaNo.Plugin
{
    /// <summary>
    /// Values kept on the device between runs (Plugin.Settings), unlike Application.Properties.
    /// </summary>
    public static class SettingsManager
    {
        static ISettings AppSettings => CrossSettings.Current;

        public static int MasterId
        {
            get => AppSettings.GetValueOrDefault(nameof(MasterId), 0);
            set => AppSettings.AddOrUpdateValue(nameof(MasterId), value);
        }

        public static bool UserVerifiedEmail
        {
            get => AppSettings.GetValueOrDefault(nameof(UserVerifiedEmail), false);
            set => AppSettings.AddOrUpdateValue(nameof(UserVerifiedEmail), value);
        }

        /// <summary>
        /// True until the first login has shown the walkthrough.
        /// </summary>
        public static bool FirstLogin
        {
            get => AppSettings.GetValueOrDefault(nameof(FirstLogin), true);
            set => AppSettings.AddOrUpdateValue(nameof(FirstLogin), value);
        }
    }
}

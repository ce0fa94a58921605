using VeldaNo.Branding;

namespace VeldaNo
{
    /// <summary>
    /// The current brand (App.Branding) for code that holds no IBranding of its own.
    /// </summary>
    public static class Brand
    {
        public static IColors Colors => App.Branding.Colors;
        public static IImages Images => App.Branding.Images;
        public static string _appName => App.Branding._appName;
    }
}

/*
 * Contract each brand implements: palette, image names, app name and one secret per platform.
 */
namespace VeldaNo.Branding
{
    public interface IBranding
    {
        IColors Colors { get; }
        IImages Images { get; }
        string _appName { get; }
        string _androidAppSecret { get; }
        string _iOSAppSecret { get; }
    }
}

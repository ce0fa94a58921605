namespace VeldaNo.Branding
{
    /// <summary>
    /// Brand settings for ZENRAVIA; each access to Colors or Images builds a new object.
    /// </summary>
    public class ZENRAVIABranding : IBranding
    {
        public IColors Colors => new ZENRAVIAColors();
        public IImages Images => new ZENRAVIAImages();
        string IBranding._appName => "ZENRAVIA-EZ Health Guide";
        /// <summary>
        /// Read through IBranding only, since the members are implemented explicitly.
        /// </summary>
        string IBranding._androidAppSecret => "<android-app-secret>";
        string IBranding._iOSAppSecret => "<ios-app-secret>";
    }
}

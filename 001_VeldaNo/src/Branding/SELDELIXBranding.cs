namespace VeldaNo.Branding
{
    /// <summary>
    /// Brand settings for SELDELIX; each access to Colors or Images builds a new object.
    /// </summary>
    public class SELDELIXBranding : IBranding
    {
        public IColors Colors => new SELDELIXColors();
        public IImages Images => new SELDELIXImages();
        string IBranding._appName => "SELDELIX-EZ Health Guide";
        /// <summary>
        /// Per-platform secrets are looked up through the interface only, because they are
        /// implemented explicitly.
        /// </summary>
        string IBranding._androidAppSecret => "<android-app-secret>";
        string IBranding._iOSAppSecret => "<ios-app-secret>";
    }
}

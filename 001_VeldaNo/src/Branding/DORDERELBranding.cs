namespace VeldaNo.Branding
{
    /// <summary>
    /// Brand settings for DORDEREL; each access to Colors or Images builds a new object.
    /// </summary>
    public class DORDERELBranding : IBranding
    {
        public IColors Colors => new DORDERELColors();
        public IImages Images => new DORDERELImages();
        string IBranding._appName => "DORDEREL-EZ Health Guide";
        /// <summary>
        /// Read through IBranding only, since the members are implemented explicitly.
        /// </summary>
        string IBranding._androidAppSecret => "<android-app-secret>";
        string IBranding._iOSAppSecret => "<ios-app-secret>";
    }
}

namespace VeldaNo.Branding
{
    class ZENRAVIABranding : IBranding
    {
        public string _iOSAppURL { get; set; } = "https://apps.example/ios/movement-awareness";
        public string _androidAppURL { get; set; } = "https://apps.example/android/movement-awareness";
        public string _uwpAppURL { get; set; } = "";
        /// <summary>
        /// The iOS and Android secrets are joined with ';' into the App Center start string in
        /// App.OnStart, so neither may contain ';'.
        /// </summary>
        public string _iOSAppSecret { get; set; } = "<ios-app-secret>";
        public string _androidAppSecret { get; set; } = "<android-app-secret>";
        public string _tabBarTextColor { get; set; } = "#65c1c1";
        public string _appID { get; set; } = "7";
        public string _appName { get; set; } = "Movement Awareness";
        public string _cosmicTangerineNotice { get; set; } = "";
        public string _contactNumber { get; set; } = "01000000000";
    }
}

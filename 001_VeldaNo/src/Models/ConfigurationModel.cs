namespace VeldaNo.Models
{
    /// <summary>
    /// Where the app finds its servers: the plan's three services and the outside services it
    /// calls over HTTP. Read from the embedded Config.dev.json into App._configDev.
    /// </summary>
    public class ConfigurationModel
    {
        public string BaseUrl { get; set; }
        public string SsoBaseUrl { get; set; }
        public string EzbBaseUrl { get; set; }
        public string GoogleMapsApiUrl { get; set; }
        public string CleverRxApiUrl { get; set; }
        public string AirshipOpenChannelRegistrationURL { get; set; }
        public string AirshipNamedUserChannelAssociationURL { get; set; }
    }
}

using Newtonsoft.Json;
using VeldaNo.Branding;

namespace VeldaNo.Models
{
    /// <summary>
    /// A tile of the DORDEREL page; FuntionType (sic) names what a tap opens.
    /// </summary>
    public class DORDERELModel
    {
        public string Title { get; set; }
        public string Logo { get; set; }
        public string FuntionType { get; set; }
        public string TypeDetails { get; set; }
        public string Link { get; set; }

        [JsonIgnore]
        public IBranding Brand => App.Branding;
    }
}

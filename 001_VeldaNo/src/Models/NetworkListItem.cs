/*
 * A network link as listed, with App.Branding exposed for binding and skipped by JSON.
 */
using Newtonsoft.Json;
using VeldaNo.Branding;

namespace VeldaNo.Models
{
    public class NetworkListItem
    {
        public string LinkTitle { get; set; }
        public string LinkUrl { get; set; }

        [JsonIgnore]
        public IBranding Brand => App.Branding;
    }
}

/*
 * Dashboard entry with a logo, a function type and its details; Brand reads App.Branding and is
 * left out of JSON.
 */
using Newtonsoft.Json;
using VeldaNo.Branding;

namespace VeldaNo.Models
{
    public class DashboardModel
    {
        public string Logo { get; set; }
        public string FunctionType { get; set; }
        public string TypeDetails { get; set; }

        [JsonIgnore]
        public IBranding Brand => App.Branding;
    }
}

/*
 * One completed activity with its date as text, plus the current brand for binding.
 */
using Newtonsoft.Json;
using VeldaNo.Branding;

namespace VeldaNo.Models
{
    public class CompletedActivities
    {
        public string Activity { get; set; }
        public string CompletedDate { get; set; }

        [JsonIgnore]
        public IBranding Brand => App.Branding;
    }
}

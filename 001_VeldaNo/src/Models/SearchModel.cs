/*
 * A searchable entry: logo, keyword, question and answer, plus App.Branding, which JSON skips.
 */
using Newtonsoft.Json;
using VeldaNo.Branding;

namespace VeldaNo.Models
{
    public class SearchModel
    {
        public string Logo { get; set; }
        public string Keyword { get; set; }
        public string Question { get; set; }
        public string Answer { get; set; }

        [JsonIgnore]
        public IBranding Brand => App.Branding;
    }
}

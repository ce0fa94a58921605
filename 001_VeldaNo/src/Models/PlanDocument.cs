/*
 * A plan document by file id and name, with App.Branding that JSON skips.
 */
using Newtonsoft.Json;
using VeldaNo.Branding;

namespace VeldaNo.Models
{
    public class PlanDocument
    {
        public string FileId { get; set; }
        public string PlanDocumentName { get; set; }

        [JsonIgnore]
        public IBranding Brand => App.Branding;
    }
}

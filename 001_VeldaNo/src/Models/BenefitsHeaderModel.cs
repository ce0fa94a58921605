using System.Collections.ObjectModel;
using Newtonsoft.Json;
using VeldaNo.Branding;

namespace VeldaNo.Models
{
    /// <summary>
    /// A covered member with the member's plans, as a group of the benefits list.
    /// </summary>
    public class BenefitsHeaderModel : ObservableRangeCollection<BenefitsPlanDetails>
    {
        public int MasterId { get; set; }
        public string FullName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string HomePhone { get; set; }
        public string CellPhone { get; set; }
        public string Email { get; set; }

        [JsonIgnore]
        public IBranding Brand => App.Branding;
    }
}

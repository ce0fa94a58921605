using System.Collections.ObjectModel;
using Newtonsoft.Json;
using VeldaNo.Branding;

namespace VeldaNo.Models
{
    /// <summary>
    /// The accumulators of one member, or of the family, as a group of the accumulators list.
    /// </summary>
    public class AccumulatorsModel : ObservableRangeCollection<AccumulatorItem>
    {
        public string FullName { get; set; }
        public bool IsFamily { get; set; }
        public bool IsAllEnrollee { get; set; }

        [JsonIgnore]
        public IBranding Brand => App.Branding;
    }
}

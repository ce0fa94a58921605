using System.Collections.ObjectModel;

namespace VeldaNo.Models
{
    /// <summary>
    /// The claims of one month as a group of the claims list.
    /// </summary>
    public class ClaimsHeader : ObservableRangeCollection<ClaimsModel>
    {
        public string Month { get; set; }
    }
}

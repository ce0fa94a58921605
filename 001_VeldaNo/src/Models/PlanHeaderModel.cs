using System.Collections.ObjectModel;

namespace VeldaNo.Models
{
    /// <summary>
    /// A current plan with its documents, as a group of the plan documents list.
    /// </summary>
    public class PlanHeaderModel : ObservableRangeCollection<PlanDocument>
    {
        public string PlanName { get; set; }
        public string PlanNumber { get; set; }
        public string Icon { get; set; }
    }
}

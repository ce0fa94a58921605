using System.Collections.Generic;

namespace VeldaNo.Models
{
    /// <summary>
    /// The claims reply: the claims grouped by month, newest month first.
    /// </summary>
    public class MasterClaimModel
    {
        public List<ClaimsMonthModel> Claims { get; set; }
    }

    /// <summary>
    /// The claims of one month; Month is the month's name in lower case, e.g. "march 2024".
    /// </summary>
    public class ClaimsMonthModel
    {
        public string Month { get; set; }
        public List<ClaimsModel> Claims { get; set; }
    }
}

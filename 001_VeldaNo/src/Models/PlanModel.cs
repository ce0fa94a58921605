using System;
using System.Collections.Generic;

namespace VeldaNo.Models
{
    /// <summary>
    /// A plan of the member document; a null TermDate (or MinValue) means the plan has no end.
    /// </summary>
    public class PlanModel
    {
        public string PlanName { get; set; }
        public string PlanNumber { get; set; }
        public string GroupNumber { get; set; }
        public string MemberNumber { get; set; }
        public DateTime? EffectiveDate { get; set; }
        public DateTime? TermDate { get; set; }
        public List<CoveredMemberModel> CoveredMember { get; set; }
        public List<AccumulatorModel> PlanAccumulators { get; set; }
        public List<PlanDocument> PlanDocuments { get; set; }
    }
}

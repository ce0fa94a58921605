namespace VeldaNo.Models
{
    /// <summary>
    /// One plan of a member on the benefits page; the dates are display text (TermDate "---" when open).
    /// </summary>
    public class BenefitsPlanDetails
    {
        public string PlanName { get; set; }
        public string EffectiveDate { get; set; }
        public string TermDate { get; set; }
        public int MemberId { get; set; }
    }
}

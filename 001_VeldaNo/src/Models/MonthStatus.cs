namespace VeldaNo.Models
{
    /// <summary>
    /// DORDERELMonthStatus: 1 paid, 2 unpaid, 3 warning (as DORDERELClaimStatus).
    /// </summary>
    public class MonthStatus
    {
        public string Month { get; set; }
        public int DORDERELMonthStatus { get; set; }
    }
}

using System;

namespace VeldaNo.Models
{
    /// <summary>
    /// A claim as the claims service sends it; Icon, TotalBilledVisibility and Patient are filled
    /// in by the app. Two claims are the same claim when their claim and worksheet numbers match,
    /// so a claim loaded again is not listed twice.
    /// </summary>
    public class ClaimsModel
    {
        public int ClaimNumber { get; set; }
        public int WorkSheet { get; set; }
        public string ClaimType { get; set; }
        public string ServiceType { get; set; }
        public string MemberNumber { get; set; }
        public string Provider { get; set; }
        public string Status { get; set; }
        public DateTime DateOfService { get; set; }
        public string DateOfServiceString { get; set; }
        public string ProcessDateString { get; set; }
        public string TotalBilled { get; set; }
        public string PaidByPlan { get; set; }
        public string OweAmount { get; set; }
        public string CoPay { get; set; }
        public string Deductible { get; set; }
        public string CoInsurance { get; set; }
        public string Ineligible { get; set; }
        public string Patient { get; set; }
        public string Icon { get; set; }
        public bool TotalBilledVisibility { get; set; }

        public override bool Equals(object obj)
        {
            return obj is ClaimsModel other && other.ClaimNumber == ClaimNumber && other.WorkSheet == WorkSheet;
        }

        public override int GetHashCode()
        {
            return ClaimNumber * 100 + WorkSheet;
        }
    }
}

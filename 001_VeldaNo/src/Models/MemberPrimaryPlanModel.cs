/*
 * Identifies a member's primary plan by group number, member number and dependent code.
 */
namespace VeldaNo.Models
{
    public class MemberPrimaryPlanModel
    {
        public string GroupNumber { get; set; }
        public string MemberNumber { get; set; }
        public string DependentCode { get; set; }
    }
}

using System.Collections.Generic;

namespace VeldaNo.Models
{
    /// <summary>
    /// The member document: the member, every plan with its covered members and accumulators, the
    /// products and services the member has, the settings and the biometrics.
    /// </summary>
    public class MasterMemberModel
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
        public string CustomerServicePhone { get; set; }
        public string NursePhone { get; set; }
        public bool HasCleverHealth { get; set; }
        public bool HasTelemedicine { get; set; }
        public bool HasProviderPortal { get; set; }
        public List<string> Products { get; set; }
        public List<PlanModel> Plan { get; set; }
        public List<MemberServicesModel> Services { get; set; }
        public UserSettingsModel Setting { get; set; }
        public BiometricDataModel BiometricData { get; set; }
    }
}

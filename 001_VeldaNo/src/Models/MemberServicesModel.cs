/*
 * One service a member has: its code, name and link.
 */
namespace VeldaNo.Models
{
    public class MemberServicesModel
    {
        public string ServiceCode { get; set; }
        public string ServiceName { get; set; }
        public string ServiceLink { get; set; }
    }
}

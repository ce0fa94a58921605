/*
 * Carries a master id, a participation URL and the device's details.
 */
namespace VeldaNo.Models
{
    public class DorderelActivityModel
    {
        public int MasterId { get; set; }
        public string ParticipationUrl { get; set; }
        public string DeviceDetails { get; set; }
    }
}

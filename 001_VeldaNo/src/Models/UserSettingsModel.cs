/*
 * A member's settings by master id: auto rank, claims sharing, location services and push
 * notifications, each on or off.
 */
namespace VeldaNo.Models
{
    public class UserSettingsModel
    {
        public int MasterId { get; set; }
        public bool AutoRank { get; set; }
        public bool AllowOthersToSeeClaims { get; set; }
        public bool AllowLocationServices { get; set; }
        public bool PushNotification { get; set; }
    }
}

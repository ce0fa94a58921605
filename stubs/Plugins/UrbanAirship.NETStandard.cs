// Stands in for the Airship SDK (UrbanAirship.NETStandard): the push settings the app gives it.
namespace UrbanAirship.NETStandard
{
    public class Airship
    {
        public static Airship Instance { get; } = new Airship();

        public bool UserNotificationsEnabled { get; set; }

        public string NamedUser { get; set; }
    }
}

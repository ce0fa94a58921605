/*
 * Builds the nested JSON body for an open-channel registration. The request wraps one channel,
 * which holds the address, an opt-in flag and the open platform's name. Property names are
 * lowercase with underscores, so they serialize unchanged as the JSON field names.
 */
namespace VeldaNo.Models
{
    /// <summary>
    /// The body that registers the member's address (master id) on an open channel.
    /// </summary>
    public class AirshipOpenChannelRegistrationRequest
    {
        public AirshipOpenChannelRegistrationRequest(string address, string channelName)
        {
            // type is always "open" and opt_in always true; only the address and platform name
            // vary.
            channel = new AirshipOpenChannel
            {
                type = "open",
                opt_in = true,
                address = address,
                open = new AirshipOpenPlatform { open_platform_name = channelName }
            };
        }

        public AirshipOpenChannel channel { get; set; }
    }

    public class AirshipOpenChannel
    {
        public string type { get; set; }
        public bool opt_in { get; set; }
        public string address { get; set; }
        public AirshipOpenPlatform open { get; set; }
    }

    public class AirshipOpenPlatform
    {
        public string open_platform_name { get; set; }
    }
}

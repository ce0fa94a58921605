/*
 * Registration reply; the lowercase name matches the JSON field directly.
 */
namespace VeldaNo.Models
{
    public class AirshipChannelRegistrationResponse
    {
        public string channel_id { get; set; }
    }
}

namespace VeldaNo.Models
{
    /// <summary>
    /// The body that ties an open channel to the named user (the member).
    /// </summary>
    public class AirshipNamedUserAssociationRequest
    {
        public AirshipNamedUserAssociationRequest(string namedUserId, string channelId)
        {
            named_user_id = namedUserId;
            channel_id = channelId;
            device_type = "open";
        }

        public string channel_id { get; set; }
        public string device_type { get; set; }
        public string named_user_id { get; set; }
    }
}

using System;

namespace VeldaNo.Models
{
    /// <summary>
    /// A message of the message center; MessageBody is HTML.
    /// </summary>
    public class MessageCenterModel
    {
        public string MessageId { get; set; }
        public bool IsRead { get; set; }
        public string MessageBody { get; set; }
        public string Beacon { get; set; }
        public string NotificationLevel { get; set; }
        public string NotificationType { get; set; }
        public string Subject { get; set; }
        public DateTime CreatedDate { get; set; }
    }
}

namespace VeldaNo.Models
{
    /// <summary>
    /// The body that marks a message read or deletes it.
    /// </summary>
    public class MessagesUpdateModel
    {
        public int MasterId { get; set; }
        public string MessageId { get; set; }
    }
}

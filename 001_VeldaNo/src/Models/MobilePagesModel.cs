namespace VeldaNo.Models
{
    /// <summary>
    /// The pages a group may use; the misspelt RxComparsison is the wire name.
    /// </summary>
    public class MobilePagesModel
    {
        public bool RxComparsison { get; set; }
        public bool Expenses { get; set; }
        public bool Telemed { get; set; }
        public bool RealTimeChoices { get; set; }
    }
}

namespace VeldaNo.Models
{
    /// <summary>
    /// The device in an error log; ServerName carries the member's master id.
    /// </summary>
    public class Host
    {
        public int ServerName { get; set; }
        public string MobileVersion { get; set; }
        public string Manufacturer { get; set; }
        public string OS { get; set; }
    }
}

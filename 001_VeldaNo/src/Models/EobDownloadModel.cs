namespace VeldaNo.Models
{
    /// <summary>
    /// The EOB of a claim: EobData is the document's URL.
    /// </summary>
    public class EobDownloadModel
    {
        public string EobData { get; set; }
        public string EobTitle { get; set; }
    }
}

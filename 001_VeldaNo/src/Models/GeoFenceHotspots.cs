namespace VeldaNo.Models
{
    /// <summary>
    /// A kind of place to fence around the member: a search keyword and the place types it is limited to.
    /// </summary>
    public class GeoFenceHotspots
    {
        public string Keyword { get; set; }
        public string Types { get; set; }
    }
}

/*
 * A network link: the title to show and its URL.
 */
namespace VeldaNo.Models
{
    public class NetworkLinksModel
    {
        public string LinkTitle { get; set; }
        public string LinkUrl { get; set; }
    }
}

/*
 * A coordinate pair: latitude in Lat and longitude in Lng.
 */
namespace VeldaNo.Models
{
    public class PlaceLocation
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
    }
}

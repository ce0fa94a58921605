/*
 * The geometry of a found place, holding only its coordinates.
 */
namespace VeldaNo.Models
{
    public class PlaceGeometry
    {
        public PlaceLocation Location { get; set; }
    }
}

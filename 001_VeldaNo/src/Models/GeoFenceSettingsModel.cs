/*
 * Geofence tuning: two fence radii in meters and a lingering time in seconds.
 */
namespace VeldaNo.Models
{
    public class GeoFenceSettingsModel
    {
        public int FenceInMeters { get; set; }
        public int LingeredTimeInSeconds { get; set; }
        public int HotspotFenceInMeters { get; set; }
    }
}

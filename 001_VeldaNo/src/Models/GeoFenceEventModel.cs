/*
 * One geofence event for a master id: when it happened, its type, and the place's name,
 * coordinates and place types.
 */
using System;
using System.Collections.Generic;

namespace VeldaNo.Models
{
    public class GeoFenceEventModel
    {
        public int MasterId { get; set; }
        public DateTime EventDate { get; set; }
        public string EventType { get; set; }
        public string LocationName { get; set; }
        public PlaceLocation Location { get; set; }
        public List<string> LocationTypes { get; set; }
    }
}

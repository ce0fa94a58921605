using System.Collections.Generic;

namespace VeldaNo.Models
{
    /// <summary>
    /// A place found by the places service.
    /// </summary>
    public class Result
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public List<string> Types { get; set; }
        public PlaceGeometry Geometry { get; set; }
    }
}

using System.Collections.Generic;

namespace VeldaNo.Models
{
    /// <summary>
    /// A nearby search reply of the places service.
    /// </summary>
    public class PlaceResults
    {
        public List<Result> Results { get; set; }
    }
}

using System.Collections.Generic;

namespace VeldaNo.Models
{
    /// <summary>
    /// The plan documents reply; IsScuess (sic) is the wire name.
    /// </summary>
    public class PlanDocumentResult
    {
        public bool IsScuess { get; set; }
        public List<PlanDocument> AvailablePlanDocuments { get; set; }
    }
}

/*
 * What SearchDrug deserializes: the matching drug names as plain strings.
 */
using System.Collections.Generic;

namespace VeldaNo.Models
{
    public class CleverRxDrugSearchResult
    {
        public List<string> results { get; set; }
    }
}

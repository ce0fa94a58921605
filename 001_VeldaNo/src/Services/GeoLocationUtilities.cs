/*
 * Narrows places search results to pharmacies and urgent or clinic care.
 */
using VeldaNo.Models;
using System.Collections.Generic;
using System.Linq;

namespace VeldaNo.Services
{
    public static class GeoLocationUtilities
    {
        public static List<Result> FilterGooglePlacesResults(List<Result> apiResults)
        {
            var retVal = new List<Result>();

            var exclusions = new string[] { "dentist",  "convenience_store" };

            var keywords = new string[] { "urgent", "immediate", "on demand", "clinic", "pharmacy", "emergency" };

            foreach (var item in apiResults)
            {
                // Names are lowercased, so "Main Clinic, PharmD" is dropped by ", pharm", while
                // "City Urgent Care" passes and is kept by "urgent".
                if (item.Name.ToLower().Contains(", pharm") || item.Name.ToLower().Contains(" rph") || item.Types.Any(z => exclusions.Contains(z)))
                    continue;
                if (keywords.Any(o => item.Name.ToLower().Contains(o)))
                    retVal.Add(item);
            }

            return retVal;
        }
    }
}

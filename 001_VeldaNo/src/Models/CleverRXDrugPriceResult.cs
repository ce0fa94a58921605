/*
 * What PriceDrug deserializes: the list of prices for the requested drug.
 */
using System.Collections.Generic;

namespace VeldaNo.Models
{
    public class CleverRXDrugPriceResult
    {
        public List<Price> prices { get; set; }
    }
}

/*
 * Maps the price comparison reply, whose Data holds the per-pharmacy prices, the generic names
 * equivalent to the drug, and the quantity, form and dosage those prices are for.
 */
using System.Collections.Generic;

namespace VeldaNo.Models
{
    /// <summary>
    /// The price comparison reply for one drug, brand or generic.
    /// </summary>
    public class GoodRxAPIModel
    {
        public GoodRxDataModel Data { get; set; }
    }

    public class GoodRxDataModel
    {
        /// <summary>
        /// One entry per pharmacy, each with a price and a coupon link.
        /// </summary>
        public List<PriceDetail> PriceDetail { get; set; }
        public EquivalentDrugsModel EquivalentDrugs { get; set; }
        public double Quantity { get; set; }
        public string Form { get; set; }
        public string Dosage { get; set; }
    }

    public class EquivalentDrugsModel
    {
        public GenericDrugsModel GenericDrugs { get; set; }
    }

    public class GenericDrugsModel
    {
        public List<string> GenericNames { get; set; }
    }
}

/*
 * The body CleverRxClient.PriceDrug posts; lowercase names become the JSON field names.
 */
namespace VeldaNo.Models
{
    public class CleverRXDrugPriceRequest
    {
        public string ndc { get; set; }
        public string zipcode { get; set; }
        public int quantity { get; set; }
        public bool forceBranded { get; set; }
    }
}

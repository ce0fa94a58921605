/*
 * One pharmacy's price for the drug and its coupon link.
 */
namespace VeldaNo.Models
{
    public class PriceDetail
    {
        public string Pharmacy { get; set; }
        public decimal Price { get; set; }
        public string CouponUrl { get; set; }
    }
}

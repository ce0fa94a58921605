using Newtonsoft.Json;
using VeldaNo.Branding;

namespace VeldaNo.Models
{
    /// <summary>
    /// A pharmacy row of the price comparison; Prices is display text such as "$12.50".
    /// </summary>
    public class GoodRxListModel
    {
        public string Pharmacy { get; set; }
        public string Prices { get; set; }
        public string CouponUrl { get; set; }
        public string CurrencySymbol { get; set; }

        public bool HasCoupon => !string.IsNullOrEmpty(CouponUrl);

        [JsonIgnore]
        public IBranding Brand => App.Branding;
    }
}

using Newtonsoft.Json;
using VeldaNo.Branding;

namespace VeldaNo.Models
{
    /// <summary>
    /// A pharmacy's price for a drug with the voucher to claim it.
    /// </summary>
    public class Price
    {
        public string pharmacy { get; set; }
        public string street1 { get; set; }
        public string cityStateZip { get; set; }
        public decimal price { get; set; }
        public PriceCoupon coupon { get; set; }

        [JsonIgnore]
        public IBranding Brand => App.Branding;
    }

    public class PriceCoupon
    {
        public string rxBin { get; set; }
        public string pcn { get; set; }
        public string pharmacistPhoneNumber { get; set; }
    }
}

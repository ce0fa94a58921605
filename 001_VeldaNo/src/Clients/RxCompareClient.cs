/*
 * Looks up price comparisons for a drug, cached for the 12-hour default under a key built from
 * drug name, brand flag and zip code.
 */
using VeldaNo.Cache;
using VeldaNo.Models;
using System.Threading.Tasks;

namespace VeldaNo.Clients
{
    public class RxCompareClient : BaseClient
    {
        #region Constructor

        public RxCompareClient(string url, string authToken)
        {
            _baseUrl = url;
            _authToken = "Bearer " + authToken;
        }

        #endregion Constructor

        #region Methods
        public async Task<GoodRxAPIModel> GetRxComparisonResults(string drugName, bool isBrand, string zipCode)
        {
            var key = $"{nameof(GetRxComparisonResults)}_{drugName}_{isBrand}_{zipCode}";
            var drugs = CacheDictionary<string, GoodRxAPIModel>.Get(key);

            if (drugs == null)
            {
                // Only drugName is escaped; isBrand renders as True or False, so aspirin, false,
                // 12345 gives drugName=aspirin&isBrand=False&zipCode=12345.
                var url = $"/api/GoodRX?" +
                          $"drugName={System.Uri.EscapeDataString(drugName)}&isBrand={isBrand}&zipCode={zipCode}";
                drugs = await GetDeserializedResponseAsync<GoodRxAPIModel>($"{_baseUrl}{url}", _authToken);

                CacheDictionary<string, GoodRxAPIModel>.Store(key, drugs);
            }

            return drugs;
        }

        #endregion Methods
    }
}

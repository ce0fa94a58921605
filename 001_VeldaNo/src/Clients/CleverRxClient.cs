using VeldaNo.Helpers;
using VeldaNo.Models;
using Newtonsoft.Json.Linq;

namespace VeldaNo.Clients
{
    /// <summary>
    /// Client for the CleverRx drug price service. AuthorizeClient must run first: it swaps the
    /// app's service account for a token that the other calls send.
    /// </summary>
    public class CleverRxClient : BaseClient
    {
        #region Constructor

        public CleverRxClient()
        {
            _baseUrl = APIHelper._cleverRxApiUrl;
        }

        #endregion Constructor

        #region Methods

        public void AuthorizeClient()
        {
            var credentials = new { username = "<cleverrx-username>", password = "<cleverrx-password>" };
            var reply = PostDeserializedResponse<object, JObject>(_baseUrl + "/authenticate", null, credentials);
            _authToken = "Bearer " + reply?["token"];
        }

        /// <summary>
        /// Drug names that match the typed text, best match first.
        /// </summary>
        public CleverRxDrugSearchResult SearchDrug(string name)
        {
            return GetDeserializedResponse<CleverRxDrugSearchResult>(_baseUrl + "/drugs/search?q=" + System.Uri.EscapeDataString(name), _authToken);
        }

        /// <summary>
        /// The generic and brand forms, strengths and quantities of one drug.
        /// </summary>
        public CleverRxDrugStructureResult SearchDrugStructure(string name)
        {
            return GetDeserializedResponse<CleverRxDrugStructureResult>(_baseUrl + "/drugs/structure?name=" + System.Uri.EscapeDataString(name), _authToken);
        }

        public CleverRXDrugPriceResult PriceDrug(CleverRXDrugPriceRequest request)
        {
            return PostDeserializedResponse<CleverRXDrugPriceRequest, CleverRXDrugPriceResult>(_baseUrl + "/drugs/price", _authToken, request);
        }

        #endregion Methods
    }
}

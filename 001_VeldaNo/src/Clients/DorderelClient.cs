/*
 * Fetches a member's monthly status by masterId and keeps it in the static cache for the 12-hour
 * default.
 */
using VeldaNo.Cache;
using VeldaNo.Helpers;
using VeldaNo.Models;

namespace VeldaNo.Clients
{
    public class DorderelClient : BaseClient
    {
        #region Constructor

        public DorderelClient(string url, string authToken)
        {
            _baseUrl = url;
            _authToken = "Bearer " + authToken;
        }

        #endregion Constructor

        #region Methods

        public DORDERELMonthStatus GetDorderelParticipation(int masterId)
        {
            // Runs on every call, cache hit or not, and its return value is not used.
            GetMemberDocument(masterId);
            var getUrl = _baseUrl + APIHelper._DORDEREL;
            // A key such as GetDorderelParticipation_42 keeps each master's entry separate.
            var cacheKey = $"{nameof(GetDorderelParticipation)}_{masterId}";
            var month = CacheDictionary<string, DORDERELMonthStatus>.Get(cacheKey);

            // A null response is stored as well, but Get then returns null, so the next call
            // fetches again.
            if (month == null)
            {
                month = GetDeserializedResponse<DORDERELMonthStatus>(string.Format(getUrl, masterId), _authToken);

                // create cache of this.
                CacheDictionary<string, DORDERELMonthStatus>.Store(cacheKey, month);
            }

            return month;
        }

        #endregion Methods
    }
}

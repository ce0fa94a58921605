using VeldaNo.Helpers;
using VeldaNo.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace VeldaNo.Clients
{
    /// <summary>
    /// Client for claims and the members whose claims the user may see. Not cached, so a filter
    /// change always asks the server.
    /// </summary>
    public class ClaimsClient : BaseClient
    {
        #region Constructor

        public ClaimsClient(string url, string authToken)
        {
            _baseUrl = url;
            _authToken = "Bearer " + authToken;
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Dates go as yyyy-MM-dd; an unset process date (DateTime.MinValue) or a null claim type
        /// or number is sent empty, which means "no filter".
        /// </summary>
        public async Task<MasterClaimModel> GetClaimsByFilters(int masterId, DateTime fromDate, DateTime toDate, DateTime processDateMin, DateTime processDateMax, string claimType, string claimNumber)
        {
            var url = string.Format(_baseUrl + APIHelper._claimsByFilters, masterId) +
                      $"?fromDate={Day(fromDate)}&toDate={Day(toDate)}&processDateMin={Day(processDateMin)}&processDateMax={Day(processDateMax)}" +
                      $"&claimType={Uri.EscapeDataString(claimType ?? "")}&claimNumber={Uri.EscapeDataString(claimNumber ?? "")}";

            return await GetDeserializedResponseAsync<MasterClaimModel>(url, _authToken);
        }

        public async Task<List<CoveredMemberModel>> GetAvailableMemberList(int masterId)
        {
            var url = string.Format(_baseUrl + APIHelper._claimsMembers, masterId);

            // The claims page reads the list without a null check, so a failed call gives no
            // members.
            return await GetDeserializedResponseAsync<List<CoveredMemberModel>>(url, _authToken) ?? new List<CoveredMemberModel>();
        }

        static string Day(DateTime date)
        {
            return date == DateTime.MinValue ? "" : date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        }

        #endregion Methods
    }
}

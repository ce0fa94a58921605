/*
 * Fetches one member's biometric readings and chronic diseases from the url passed in, sending the
 * token as a bearer Authorization header.
 */
using VeldaNo.Helpers;
using VeldaNo.Models;

namespace VeldaNo.Clients
{
    /// <summary>
    /// Client for the chronic disease management page.
    /// </summary>
    public class CdmClient : BaseClient
    {
        #region Constructor

        public CdmClient(string url, string authToken)
        {
            _baseUrl = url;
            _authToken = "Bearer " + authToken;
        }

        #endregion Constructor

        #region Methods

        public BiometricDataModel GetBiometricData(int masterId)
        {
            // {0} in the route is the master id; a failed request returns null rather than an
            // empty model.
            return GetDeserializedResponse<BiometricDataModel>(string.Format(_baseUrl + APIHelper._biometricData, masterId), _authToken);
        }

        #endregion Methods
    }
}

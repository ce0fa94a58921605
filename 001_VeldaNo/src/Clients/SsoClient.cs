/*
 * Wraps account endpoints for profile reads, email changes and password resets, with no caching;
 * each method builds a URL from the base address and sends it with the bearer token. Each returns
 * null or an empty string without any request when a required argument is null or empty. The sync
 * and async versions of the profile and email calls build identical URLs.
 */
using VeldaNo.Models;
using System;
using System.Threading.Tasks;

namespace VeldaNo.Clients
{
    public class SsoClient : BaseClient
    {
        #region Constructor

        public SsoClient(string url, string authToken)
        {
            _baseUrl = url;
            _authToken = "Bearer " + authToken;
        }

        #endregion Constructor

        #region Methods

        public string GetRedirectUrlFromSso(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return string.Empty;
            }

            // The url is used as given, not joined to the base address, and the response body
            // comes back as a string.
            return GetHttpResponseAsString(url, _authToken);
        }

        public ProfileModel GetProfileDataForUser(string userId)
        {
            // A null or empty userId returns null here, while the email methods return an empty
            // string.
            if (string.IsNullOrEmpty(userId)) return null;
            string getUrl = _baseUrl + "/api/2.0/account/Profile/" + userId;
            return GetDeserializedResponse<ProfileModel>(getUrl, _authToken);
        }

        public string UpdateEmailAddressForUser(string userId, string email)
        {
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(email)) return string.Empty;
            string getUrl = _baseUrl + "/api/2.0/account/ResetIsEmailVerifiedUpdatingEmail/" + email + "/" + userId;

            return GetDeserializedResponse<string>(getUrl, _authToken);
        }

        public async Task<ProfileModel> GetProfileDataForUserAsync(string userId)
        {
            if (string.IsNullOrEmpty(userId)) return null;
            string getUrl = _baseUrl + "/api/2.0/account/Profile/" + userId;

            return await GetDeserializedResponseAsync<ProfileModel>(getUrl, _authToken);
        }

        public async Task<string> UpdateEmailAddressForUserAsync(string userId, string email)
        {
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(email)) return string.Empty;
            string getUrl = _baseUrl + "/api/2.0/account/ResetIsEmailVerifiedUpdatingEmail/" + email + "/" + userId;

            return await GetDeserializedResponseAsync<string>(getUrl, _authToken);
        }

        public string SendResetPasswordLinkForUser(string email)
        {
            if (string.IsNullOrEmpty(email)) return string.Empty;
            string getUrl = _baseUrl + "/api/2.0/account/ResetPassword?emailOrUserName=" + Uri.EscapeDataString(email);

            return GetDeserializedResponse<string>(getUrl, _authToken);
        }

        /// <summary>
        /// Updates users email address as well as their paperless EOB consent
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="email"></param>
        /// <param name="paperlessEOBConsent"></param>
        /// <returns></returns>
        public string UpdateProfileForUserFromMobile(string userId, string email, bool paperlessEOBConsent)
        {
            if (string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(email)) return string.Empty;
            string getUrl = _baseUrl + "/api/2.0/account/UpdateProfileForUserFromMobile" + "/" + email + "/" + userId + "/" + paperlessEOBConsent.ToString();

            return GetDeserializedResponse<string>(getUrl, _authToken);
        }
        #endregion Methods
    }
}

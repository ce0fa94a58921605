/*
 * Reads and writes a member's settings, caching reads for the 12-hour default under
 * GetSettings_{masterId}. UpdateSettings posts, drops that entry and then calls GetSettings, so
 * the cache is refilled with the server's copy right after a write.
 */
using VeldaNo.Cache;
using VeldaNo.Helpers;
using VeldaNo.Models;
using System.Net.Http;

namespace VeldaNo.Clients
{
    public class SettingsClient : BaseClient
    {
        #region Constructor

        public SettingsClient(string url, string authToken)
        {
            _baseUrl = url;
            _authToken = "Bearer " + authToken;
        }

        #endregion Constructor

        #region Methods

        public UserSettingsModel GetSettings(int masterId)
        {
            var getUrl = _baseUrl + APIHelper._memberSettings;
            var cacheKey = $"{nameof(GetSettings)}_{masterId}";
            var settings = CacheDictionary<string, UserSettingsModel>.Get(cacheKey);

            if (settings == null)
            {
                // The id is appended as a path segment, e.g. {getUrl}/42.
                settings = GetDeserializedResponse<UserSettingsModel>($"{getUrl}/{masterId}", _authToken);

                // create cache of this.
                CacheDictionary<string, UserSettingsModel>.Store(cacheKey, settings);
            }

            return settings;
        }

        public void UpdateSettings(UserSettingsModel model)
        {
            // A null model or a MasterId of 0 is ignored, with no request and no cache change.
            if (model == null || model.MasterId == 0) return;
            var postUrl = _baseUrl + APIHelper._memberSettings;
            PostDeserializedResponse<UserSettingsModel, HttpResponseMessage>(postUrl, _authToken, model);

            // destroy cache cause this can update the count for the notifications.
            var cacheKey = $"{nameof(GetSettings)}_{model.MasterId}";
            // Removal has to come before the GetSettings call below, or that call would return the
            // old cached copy.
            CacheDictionary<string, UserSettingsModel>.Remove(cacheKey);

            // update cache.
            GetSettings(model.MasterId);
        }

        #endregion Methods
    }
}

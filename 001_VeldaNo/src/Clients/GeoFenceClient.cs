/*
 * Sends geofence events to the service and reads back a member's hotspots and the geofence
 * settings, all through one APIHelper path. Events are posted to that path, hotspots are read from
 * it with the master id appended, and settings are read from it as it stands. Both reads go
 * through CacheDictionary.
 */
using VeldaNo.Cache;
using VeldaNo.Helpers;
using VeldaNo.Models;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace VeldaNo.Clients
{
    public class GeoFenceClient : BaseClient
    {
        public GeoFenceClient(string url, string authToken)
        {
            _baseUrl = url;
            _authToken = $"Bearer {authToken}";
        }

        public void PostGeoFenceEvent(GeoFenceEventModel model)
        {
            //POST
            var url = _baseUrl + APIHelper._GeoFenceEvent;
            // The answer is read as an HttpResponseMessage and then discarded, so the caller
            // learns nothing of the outcome.
            PostDeserializedResponse<GeoFenceEventModel, System.Net.Http.HttpResponseMessage>(url, _authToken, model);
        }

        public List<GeoFenceHotspots> GetGeoFenceHotspots(int masterId)
        {
            var url = $"{_baseUrl}{APIHelper._GeoFenceEvent}/{masterId}";
            var key = $"GetGeoFenceHotspots_{masterId}";

            var result = CacheDictionary<string, List<GeoFenceHotspots>>.Get(key);
            if (result == null)
            {
                result = GetDeserializedResponse<List<GeoFenceHotspots>> (url, _authToken);
                // Stored without a lifetime, so expiry follows the two-argument Store overload.
                CacheDictionary<string, List<GeoFenceHotspots>>.Store(key, result);
            }
            return result;
        }

        public GeoFenceSettingsModel GetGeoFenceSettings()
        {
            var url = $"{_baseUrl}{APIHelper._GeoFenceEvent}";
            // The key has no member part, so one cached settings object serves every member.
            var key = "GetGeoFenceSettings";

            var result = CacheDictionary<string, GeoFenceSettingsModel>.Get(key);
            if (result == null)
            {
                result = GetDeserializedResponse<GeoFenceSettingsModel>(url, _authToken);
                CacheDictionary<string, GeoFenceSettingsModel>.Store(key, result);
            }

            return result;
        }
    }
}

using VeldaNo.Helpers;
using VeldaNo.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Geolocator;
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace VeldaNo.Services
{
    /// <summary>
    /// Google Places nearby search (geofence pins) and reverse geocoding (the zip code of where the
    /// user is). Awaits do not return to the caller's thread, since callers may block on them.
    /// </summary>
    public class GooglePlaceServices
    {
        public async Task<PlaceResults> GetLocationsForSearchAsync(string latitude, string longitude, string radius, string keyword, string types)
        {
            var url = $"{APIHelper._googleMapsApiUrl}/place/nearbysearch/json?location={latitude},{longitude}&radius={radius}" +
                      $"&keyword={Uri.EscapeDataString(keyword ?? "")}&type={Uri.EscapeDataString(types ?? "")}&key={APIHelper._googleApiKey}";

            return JsonConvert.DeserializeObject<PlaceResults>(await GetAsync(url).ConfigureAwait(false));
        }

        /// <summary>
        /// The postal code of the current position, or an empty string when none is found.
        /// </summary>
        public async Task<string> GetZipCodeAsync()
        {
            var position = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromSeconds(10)).ConfigureAwait(false);
            var url = $"{APIHelper._googleMapsApiUrl}/geocode/json?latlng={position.Latitude.ToString(CultureInfo.InvariantCulture)},{position.Longitude.ToString(CultureInfo.InvariantCulture)}&result_type=postal_code&key={APIHelper._googleApiKey}";

            var reply = JObject.Parse(await GetAsync(url).ConfigureAwait(false));
            var postalCodeComponent = reply["results"]?
                .SelectMany(r => r["address_components"])
                .FirstOrDefault(c => c["types"].Any(t => (string)t == "postal_code"));

            return (string)postalCodeComponent?["long_name"] ?? string.Empty;
        }

        static async Task<string> GetAsync(string url)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(url).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }
    }
}

// Stands in for the outside services the app calls over HTTP: Google Places and geocoding, CleverRx drug prices, Airship's open-channel API.
using System.Globalization;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

namespace VeldaNo.Server
{
    public static class Outside
    {
        public static void Map(WebApplication app, Store store)
        {
            // Places within the radius whose name or types hold the keyword, of the given type.
            app.MapGet("/google/maps/api/place/nearbysearch/json", (string location, double radius, string keyword, string type) =>
            {
                // Unlike Google's Nearby Search, which requires a key parameter and returns at
                // most twenty results per page with a next_page_token for more, this stub ignores
                // any key and returns every match in one reply, matching the keyword only against
                // the stored name and types.
                var (lat, lng) = Point(location);
                var results = store.List(store.Data, "places")
                    .Where(p => Distance(lat, lng, (double)p["Lat"], (double)p["Lng"]) <= radius)
                    .Where(p => string.IsNullOrEmpty(type) || p["Types"].AsArray().Any(t => (string)t == type))
                    .Where(p => string.IsNullOrEmpty(keyword) || ((string)p["Name"]).Contains(keyword, StringComparison.OrdinalIgnoreCase)
                        || p["Types"].AsArray().Any(t => ((string)t).Contains(keyword, StringComparison.OrdinalIgnoreCase)))
                    .Select(p => (JsonNode)new JsonObject
                    {
                        // Google's replies use lower-case names such as place_id, name, types and
                        // geometry.location.lat and lng, while this stub writes Key, Name, Types,
                        // Geometry, Location, Lat and Lng.
                        ["Key"] = (string)p["Key"],
                        ["Name"] = (string)p["Name"],
                        ["Types"] = p["Types"].DeepClone(),
                        ["Geometry"] = new JsonObject { ["Location"] = new JsonObject { ["Lat"] = (double)p["Lat"], ["Lng"] = (double)p["Lng"] } },
                    })
                    .ToArray();
                return StubServer.Json(new JsonObject { ["results"] = new JsonArray(results), ["status"] = results.Length > 0 ? "OK" : "ZERO_RESULTS" });
            });

            // The zip code whose centre lies nearest to the point.
            app.MapGet("/google/maps/api/geocode/json", (string latlng) =>
            {
                var (lat, lng) = Point(latlng);
                // Google's reverse geocoding needs a key and returns several results, each with
                // many address components; this stub ignores any key and returns one result
                // holding only the postal code of the nearest stored zip centre, however far away
                // it is.
                var zip = store.List(store.Data, "zipCodes").OrderBy(z => Distance(lat, lng, (double)z["Lat"], (double)z["Lng"])).First();
                var code = (string)zip["ZipCode"];
                return StubServer.Json(new JsonObject
                {
                    ["results"] = new JsonArray(new JsonObject
                    {
                        ["address_components"] = new JsonArray(new JsonObject
                        {
                            ["long_name"] = code, ["short_name"] = code, ["types"] = new JsonArray("postal_code"),
                        }),
                    }),
                    ["status"] = "OK",
                });
            });

            var cleverRx = store.Data["cleverRx"];
            var cleverRxTokens = new HashSet<string>();
            bool authorized(HttpRequest request) => cleverRxTokens.Contains(request.Headers.Authorization.ToString().Replace("Bearer ", ""));

            app.MapPost("/cleverrx/authenticate", async (HttpRequest request) =>
            {
                var body = await StubServer.Body(request);
                if ((string)body["username"] != (string)cleverRx["account"]["username"] || (string)body["password"] != (string)cleverRx["account"]["password"])
                {
                    return Results.Unauthorized();
                }
                var token = Guid.NewGuid().ToString("N");
                cleverRxTokens.Add(token);
                return Results.Json(new { token });
            });

            // Generic and brand names that start with the typed text.
            app.MapGet("/cleverrx/drugs/search", (HttpRequest request, string q) =>
            {
                if (!authorized(request))
                {
                    return Results.Unauthorized();
                }
                var names = cleverRx["drugs"].AsArray()
                    .SelectMany(d => new[] { (string)d["generic"]["name"], (string)d["brand"]["name"] })
                    .Where(n => n.StartsWith(q ?? "", StringComparison.OrdinalIgnoreCase));
                return Results.Json(new { results = names });
            });

            app.MapGet("/cleverrx/drugs/structure", (HttpRequest request, string name) =>
            {
                if (!authorized(request))
                {
                    return Results.Unauthorized();
                }
                var drug = cleverRx["drugs"].AsArray().FirstOrDefault(d =>
                    string.Equals((string)d["generic"]["name"], name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals((string)d["brand"]["name"], name, StringComparison.OrdinalIgnoreCase));
                return drug == null ? Results.NotFound() : StubServer.Json(drug);
            });

            // Each pharmacy's unit price of the NDC times the quantity.
            app.MapPost("/cleverrx/drugs/price", async (HttpRequest request) =>
            {
                if (!authorized(request))
                {
                    return Results.Unauthorized();
                }
                var body = await StubServer.Body(request);
                var unitPrices = cleverRx["unitPrices"][(string)body["ndc"] ?? ""]?.AsArray();
                var pharmacies = cleverRx["pharmacies"].AsArray();
                var prices = new JsonArray();
                for (int i = 0; unitPrices != null && i < pharmacies.Count && i < unitPrices.Count; i++)
                {
                    var price = pharmacies[i].DeepClone().AsObject();
                    price["price"] = Math.Round((decimal)unitPrices[i] * (int)body["quantity"], 2);
                    prices.Add(price);
                }
                return StubServer.Json(new JsonObject { ["prices"] = prices });
            });

            app.MapPost("/airship/api/channels/open", async (HttpRequest request) =>
            {
                // Airship's API accepts only authenticated requests, but this stub reads no
                // Authorization header, here or in the named_users/associate route below.
                var channel = (await StubServer.Body(request))?["channel"];
                if ((string)channel?["type"] != "open" || string.IsNullOrEmpty((string)channel["address"]))
                {
                    return Results.Json(new { ok = false, error = "Invalid open channel" }, statusCode: 400);
                }
                var channels = store.List(store.Data, "airshipChannels");
                var known = channels.FirstOrDefault(c => (string)c["address"] == (string)channel["address"]);
                if (known == null)
                {
                    known = new JsonObject { ["channel_id"] = Guid.NewGuid().ToString(), ["address"] = (string)channel["address"], ["named_user_id"] = null };
                    channels.Add(known);
                }
                return Results.Json(new { ok = true, channel_id = (string)known["channel_id"] });
            });

            app.MapPost("/airship/api/named_users/associate", async (HttpRequest request) =>
            {
                var body = await StubServer.Body(request);
                var channel = store.List(store.Data, "airshipChannels").FirstOrDefault(c => (string)c["channel_id"] == (string)body["channel_id"]);
                if (channel == null)
                {
                    return Results.Json(new { ok = false, error = "Channel not found" }, statusCode: 400);
                }
                channel["named_user_id"] = (string)body["named_user_id"];
                return Results.Json(new { ok = true });
            });
        }

        private static (double, double) Point(string text)
        {
            var parts = text.Split(',');
            return (double.Parse(parts[0], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Great-circle distance in metres.
        /// </summary>
        private static double Distance(double lat1, double lng1, double lat2, double lng2)
        {
            double rad(double d) => d * Math.PI / 180;
            var a = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2) + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lng2 - lng1) / 2), 2);
            return 6371000 * 2 * Math.Asin(Math.Sqrt(a));
        }
    }
}

// Stands in for the plan's member API (APIHelper._baseUrl): member document, plan, claims, messages, settings, expenses, DORDEREL, CDM, FAQ, geofence, GoodRx, error log.
using System.Globalization;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace VeldaNo.Server
{
    public static class Member
    {
        private const int FaqPageSize = 5;

        public static void Map(WebApplication app, RouteGroupBuilder secured, Store store)
        {
            // Without fullCoveredMembers the members whose coverage has ended are left out.
            secured.MapGet("/api/Member/{masterId:int}", (int masterId, bool? fullCoveredMembers) =>
            {
                var member = store.Member(masterId);
                if (member == null)
                {
                    return Results.NotFound();
                }
                var document = member["Document"].DeepClone().AsObject();
                document["Setting"] = Settings(store, masterId).DeepClone();
                if (fullCoveredMembers != true)
                {
                    foreach (var plan in document["Plan"].AsArray())
                    {
                        var covered = plan["CoveredMember"].AsArray();
                        foreach (var ended in covered.Where(c => !Store.IsActive(c["TermDate"])).ToList())
                        {
                            covered.Remove(ended);
                        }
                    }
                }
                return StubServer.Json(document);
            });

            secured.MapGet("/api/Member/PrimaryPlan/{masterId:int}", (int masterId) =>
            {
                var member = store.Family(masterId);
                var plan = member == null ? null : Store.Plans(member).FirstOrDefault(p => Store.IsActive(p["TermDate"])
                    && p["CoveredMember"].AsArray().Any(c => (int)c["MemberId"] == masterId));
                if (plan == null)
                {
                    return Results.NotFound();
                }
                var covered = plan["CoveredMember"].AsArray().First(c => (int)c["MemberId"] == masterId);
                return StubServer.Json(new JsonObject
                {
                    ["GroupNumber"] = (string)plan["GroupNumber"],
                    ["MemberNumber"] = (string)covered["IndividualMemberNumber"] ?? (string)plan["MemberNumber"],
                    ["DependentCode"] = (string)covered["DependentCode"],
                });
            });

            secured.MapGet("/api/MemberSettings/{masterId:int}", (int masterId) => StubServer.Json(Settings(store, masterId)));

            secured.MapPost("/api/MemberSettings", async (HttpRequest request) =>
            {
                var body = await StubServer.Body(request);
                var member = store.Member((int)body["MasterId"]);
                if (member == null)
                {
                    return Results.NotFound();
                }
                member["Settings"] = body;
                return Results.Ok();
            });

            secured.MapGet("/api/MessageCenter/{masterId:int}", (int masterId) =>
            {
                var member = store.Member(masterId);
                var messages = member == null ? new List<JsonNode>() : store.List(member, "Messages").OrderByDescending(m => DateTime.Parse((string)m["CreatedDate"])).ToList();
                return StubServer.Json(new JsonObject { ["Messages"] = new JsonArray(messages.Select(m => m.DeepClone()).ToArray()) });
            });

            secured.MapPost("/api/MessageCenter/Read", async (HttpRequest request) =>
            {
                var message = Message(store, await StubServer.Body(request));
                if (message == null)
                {
                    return Results.NotFound();
                }
                message["IsRead"] = true;
                return Results.Ok();
            });

            secured.MapPost("/api/MessageCenter/Delete", async (HttpRequest request) =>
            {
                var message = Message(store, await StubServer.Body(request));
                if (message == null)
                {
                    return Results.NotFound();
                }
                message.Parent.AsArray().Remove(message);
                return Results.Ok();
            });

            secured.MapGet("/api/Expenses/{masterId:int}", (int masterId) =>
            {
                var member = store.Member(masterId);
                return member == null ? Results.NotFound() : StubServer.Json(store.List(member, "Expenses"));
            });

            // An expense is known by its day and doctor: posting one again replaces it.
            secured.MapPost("/api/Expenses/AddOrUpdate", async (HttpRequest request) =>
            {
                var body = await StubServer.Body(request);
                var member = store.Member((int)body["MasterID"]);
                if (member == null)
                {
                    return Results.NotFound();
                }
                var expenses = store.List(member, "Expenses");
                var same = expenses.FirstOrDefault(e => SameDay(e["Date"], body["Date"]) && (string)e["Doctor"] == (string)body["Doctor"]);
                if (same != null)
                {
                    expenses.Remove(same);
                }
                expenses.Add(body);
                return Results.Ok();
            });

            secured.MapPost("/api/Expenses/Delete", async (HttpRequest request) =>
            {
                var body = await StubServer.Body(request);
                var member = store.Member((int)body["MasterID"]);
                var expenses = member == null ? null : store.List(member, "Expenses");
                var same = expenses?.FirstOrDefault(e => SameDay(e["Date"], body["Date"]) && (string)e["Doctor"] == (string)body["Doctor"]
                    && (double)e["Ammount"] == (double)body["Ammount"]);
                if (same == null)
                {
                    return Results.NotFound();
                }
                expenses.Remove(same);
                return Results.Ok();
            });

            // The claims of one covered member, newest first, grouped by month ("march 2024").
            secured.MapGet("/api/Claims/{masterId:int}", (int masterId, string fromDate, string toDate, string processDateMin, string processDateMax, string claimType, string claimNumber) =>
            {
                var family = store.Family(masterId);
                if (family == null)
                {
                    return Results.NotFound();
                }
                var claims = store.List(family, "Claims")
                    .Where(c => (int)c["MemberId"] == masterId)
                    .Where(c => Within(c["DateOfService"], fromDate, toDate) && Within(c["ProcessDate"], processDateMin, processDateMax))
                    .Where(c => string.IsNullOrEmpty(claimType) || string.Equals((string)c["ServiceType"], claimType, StringComparison.OrdinalIgnoreCase))
                    .Where(c => string.IsNullOrEmpty(claimNumber) || c["ClaimNumber"].ToString() == claimNumber)
                    .OrderByDescending(c => DateTime.Parse((string)c["DateOfService"]));
                var months = new JsonArray();
                foreach (var month in claims.GroupBy(c => DateTime.Parse((string)c["DateOfService"]).ToString("MMMM yyyy", CultureInfo.InvariantCulture).ToLowerInvariant()))
                {
                    var list = new JsonArray();
                    foreach (var claim in month)
                    {
                        var copy = claim.DeepClone().AsObject();
                        copy["DateOfServiceString"] = DateTime.Parse((string)claim["DateOfService"]).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                        copy["ProcessDateString"] = DateTime.Parse((string)claim["ProcessDate"]).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
                        list.Add(copy);
                    }
                    months.Add(new JsonObject { ["Month"] = month.Key, ["Claims"] = list });
                }
                return StubServer.Json(new JsonObject { ["Claims"] = months });
            });

            // The members of the family whose coverage has not ended, once each.
            secured.MapGet("/api/Claims/Members/{masterId:int}", (int masterId) =>
            {
                var family = store.Family(masterId);
                if (family == null)
                {
                    return Results.NotFound();
                }
                var members = Store.CoveredMembers(family)
                    .Where(c => Store.IsActive(c["TermDate"]))
                    .GroupBy(c => (int)c["MemberId"])
                    .Select(g => g.First().DeepClone())
                    .ToArray();
                return StubServer.Json(new JsonArray(members));
            });

            secured.MapGet("/api/CDM/{masterId:int}", (int masterId) =>
            {
                var member = store.Member(masterId);
                return member == null ? Results.NotFound() : StubServer.Json(member["Document"]["BiometricData"]);
            });

            secured.MapGet("/api/DORDEREL/{masterId:int}", (int masterId) =>
            {
                var dorderel = store.Member(masterId)?["Dorderel"];
                if (dorderel == null)
                {
                    return StubServer.Json(null);
                }
                // The participation year: the twelve months ending with this one, by name.
                var statuses = dorderel["MonthStatuses"].AsArray();
                var months = statuses.Select((s, i) => (JsonNode)new JsonObject
                {
                    ["Month"] = DateTime.Today.AddMonths(i - statuses.Count + 1).ToString("MMMM", CultureInfo.InvariantCulture),
                    ["DORDERELMonthStatus"] = (int)s,
                }).ToArray();
                return StubServer.Json(new JsonObject
                {
                    ["MonthEntity"] = new JsonArray(months),
                    ["CompletedActivityEntity"] = dorderel["CompletedActivityEntity"].DeepClone(),
                });
            });

            secured.MapPost("/DorderelActivity", async (HttpRequest request) =>
            {
                store.List(store.Data, "dorderelActivities").Add(await StubServer.Body(request));
                return Results.Json(true);
            });

            secured.MapGet("/api/FAQ", (int page, string keyword, string language) =>
            {
                var entries = store.List(store.Data, language == "es" ? "faqEs" : "faq")
                    .Where(f => string.IsNullOrEmpty(keyword)
                        || ((string)f["questions"]).Contains(keyword, StringComparison.OrdinalIgnoreCase)
                        || ((string)f["answers"]).Contains(keyword, StringComparison.OrdinalIgnoreCase))
                    .Skip((page - 1) * FaqPageSize).Take(FaqPageSize)
                    .Select(f => f.DeepClone()).ToArray();
                return StubServer.Json(new JsonObject { ["faqEntity"] = new JsonArray(entries) });
            });

            secured.MapGet("/api/GeoFence", () => StubServer.Json(store.Data["geoFence"]));

            secured.MapGet("/api/GeoFence/{masterId:int}", (int masterId) =>
            {
                var member = store.Member(masterId);
                return member == null ? Results.NotFound() : StubServer.Json(store.List(member, "Hotspots"));
            });

            secured.MapPost("/api/GeoFence", async (HttpRequest request) =>
            {
                store.List(store.Data, "geoFenceEvents").Add(await StubServer.Body(request));
                return Results.Ok();
            });

            // Prices of a drug, asked for by its generic or brand name; isBrand picks the brand's
            // prices. The zip code does not change the prices here.
            secured.MapGet("/api/GoodRX", (string drugName, bool isBrand, string zipCode) =>
            {
                var drug = store.List(store.Data, "drugPrices").FirstOrDefault(d =>
                    string.Equals((string)d["Name"], drugName?.Trim(), StringComparison.OrdinalIgnoreCase)
                    || string.Equals((string)d["Brand"], drugName?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (drug == null)
                {
                    return StubServer.Json(new JsonObject { ["Data"] = null });
                }
                return StubServer.Json(new JsonObject
                {
                    ["Data"] = new JsonObject
                    {
                        ["PriceDetail"] = drug[isBrand ? "Branded" : "Generic"].DeepClone(),
                        ["EquivalentDrugs"] = new JsonObject { ["GenericDrugs"] = new JsonObject { ["GenericNames"] = drug["GenericNames"].DeepClone() } },
                        ["Quantity"] = drug["Quantity"].DeepClone(),
                        ["Form"] = (string)drug["Form"],
                        ["Dosage"] = (string)drug["Dosage"],
                    },
                });
            });

            app.MapPost("/api/ErrorLog", async (HttpRequest request) =>
            {
                store.List(store.Data, "errorLogs").Add(await StubServer.Body(request));
                return Results.Ok();
            });
        }

        /// <summary>
        /// The member's stored settings, or the defaults of a member who never saved any.
        /// </summary>
        private static JsonObject Settings(Store store, int masterId)
        {
            return store.Member(masterId)?["Settings"]?.AsObject() ?? new JsonObject
            {
                ["MasterId"] = masterId, ["AutoRank"] = true, ["AllowOthersToSeeClaims"] = false,
                ["AllowLocationServices"] = false, ["PushNotification"] = false,
            };
        }

        private static JsonObject Message(Store store, JsonObject body)
        {
            var member = store.Member((int)body["MasterId"]);
            return member == null ? null : store.List(member, "Messages").FirstOrDefault(m => (string)m["MessageId"] == (string)body["MessageId"])?.AsObject();
        }

        private static bool SameDay(JsonNode a, JsonNode b)
        {
            return DateTime.Parse((string)a).Date == DateTime.Parse((string)b).Date;
        }

        /// <summary>
        /// True when the date lies within the bounds; an empty bound does not limit.
        /// </summary>
        private static bool Within(JsonNode date, string from, string to)
        {
            var day = DateTime.Parse((string)date).Date;
            return (string.IsNullOrEmpty(from) || day >= DateTime.Parse(from, CultureInfo.InvariantCulture))
                && (string.IsNullOrEmpty(to) || day <= DateTime.Parse(to, CultureInfo.InvariantCulture));
        }
    }
}

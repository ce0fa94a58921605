// Stands in for the data behind the plan's web services: members, users, what the services receive and what they send.
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.IdentityModel.Tokens;

namespace VeldaNo.Server
{
    /// <summary>
    /// A mail, fax or letter the services "sent".
    /// </summary>
    public record OutboxMessage(string Kind, string To, string Subject, string Body, DateTime Sent);

    /// <summary>
    /// The live data: data.json with its "today-N" strings turned into dates, plus everything
    /// posted since the start. Requests are handled one at a time, so no locking is needed here.
    /// </summary>
    public class Store
    {
        // How long an issued token is valid (a test may shorten it).
        public int TokenLifetimeSeconds { get; set; } = 3600;

        private readonly SymmetricSecurityKey _key = new SymmetricSecurityKey(RandomNumberGenerator.GetBytes(32));
        private static readonly Regex _relativeDate = new Regex(@"^today([+-]\d+)?$");

        public JsonObject Data { get; }
        public List<OutboxMessage> Outbox { get; } = new List<OutboxMessage>();

        public Store(string json)
        {
            Data = JsonNode.Parse(json).AsObject();
            ToDates(Data);
        }

        private static void ToDates(JsonNode node)
        {
            var children = node is JsonObject o ? o.Select(p => p.Value).ToList() : node is JsonArray a ? a.ToList() : new List<JsonNode>();
            foreach (var child in children)
            {
                if (child is JsonValue v && v.TryGetValue(out string s) && _relativeDate.IsMatch(s))
                {
                    var days = s.Length > 5 ? int.Parse(s.Substring(5)) : 0;
                    child.ReplaceWith(DateTime.Today.AddDays(days).ToString("yyyy-MM-ddTHH:mm:ss"));
                }
                else if (child != null)
                {
                    ToDates(child);
                }
            }
        }

        public JsonArray List(JsonObject owner, string name)
        {
            if (owner[name] is not JsonArray list)
            {
                owner[name] = list = new JsonArray();
            }
            return list;
        }

        public IEnumerable<JsonObject> Users => List(Data, "users").Select(u => u.AsObject());

        public IEnumerable<JsonObject> Members => List(Data, "members").Select(m => m.AsObject());

        public JsonObject User(string field, string value)
        {
            return Users.FirstOrDefault(u => string.Equals(u[field]?.ToString(), value, StringComparison.OrdinalIgnoreCase));
        }

        public JsonObject UserOfAccount(string accountId) => User("AccountID", accountId);

        public JsonObject Member(int masterId) => Members.FirstOrDefault(m => (int)m["MasterId"] == masterId);

        /// <summary>
        /// The subscriber's record whose plans cover the given member (the member's own record for a
        /// subscriber, the subscriber's for a dependent).
        /// </summary>
        public JsonObject Family(int memberId)
        {
            return Members.FirstOrDefault(m => CoveredMembers(m).Any(c => (int)c["MemberId"] == memberId));
        }

        public static IEnumerable<JsonObject> Plans(JsonObject member) => member["Document"]["Plan"].AsArray().Select(p => p.AsObject());

        public static IEnumerable<JsonObject> CoveredMembers(JsonObject member) => Plans(member).SelectMany(p => p["CoveredMember"].AsArray().Select(c => c.AsObject()));

        public static bool IsActive(JsonNode termDate) => termDate == null || DateTime.Parse((string)termDate) >= DateTime.Today;

        public void Send(string kind, string to, string subject, string body)
        {
            Outbox.Add(new OutboxMessage(kind, to, subject, body, DateTime.Now));
        }

        public string IssueToken(JsonObject user)
        {
            var claims = new[]
            {
                new Claim(JwtRegisteredClaimNames.Sub, user["MasterId"].ToString()),
                new Claim("AccountID", (string)user["AccountID"]),
                new Claim("IsEmailVerified", (bool)user["IsVerified"] ? "true" : "false"),
                new Claim("name", (string)user["UserName"]),
            };
            var token = new JwtSecurityToken("VeldaNo.Server", "api1", claims, DateTime.UtcNow, DateTime.UtcNow.AddSeconds(TokenLifetimeSeconds),
                new SigningCredentials(_key, SecurityAlgorithms.HmacSha256));
            return new JwtSecurityTokenHandler().WriteToken(token);
        }

        /// <summary>
        /// The master id of a valid, unexpired "Bearer" token, or null.
        /// </summary>
        public int? MasterIdOf(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Bearer "))
            {
                return null;
            }
            try
            {
                var parameters = new TokenValidationParameters
                {
                    ValidIssuer = "VeldaNo.Server",
                    ValidAudience = "api1",
                    IssuerSigningKey = _key,
                    ClockSkew = TimeSpan.Zero,
                };
                var handler = new JwtSecurityTokenHandler { MapInboundClaims = false };
                var principal = handler.ValidateToken(authorization.Substring(7), parameters, out _);
                return int.Parse(principal.FindFirst(JwtRegisteredClaimNames.Sub).Value);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

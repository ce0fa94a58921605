using VeldaNo.Cache;
using VeldaNo.Helpers;
using VeldaNo.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace VeldaNo.Clients
{
    /// <summary>
    /// Base of every client. Derived clients set _baseUrl and _authToken ("Bearer x") and pass
    /// the token to each call; a null token sends no Authorization header. A reply that is not a
    /// success gives null (default), which callers cache and treat as "nothing found".
    /// </summary>
    public class BaseClient
    {
        protected string _baseUrl;
        protected string _authToken;

        /// <summary>
        /// The member document always comes from the member API, whatever the client's own base
        /// url is. Cached for five minutes per member.
        /// </summary>
        public MasterMemberModel GetMemberDocument(int masterId)
        {
            var key = $"GetMemberDocument_{masterId}";
            var document = CacheDictionary<string, MasterMemberModel>.Get(key);
            if (document == null)
            {
                document = GetDeserializedResponse<MasterMemberModel>(string.Format(APIHelper._baseUrl + APIHelper._memberDocument, masterId), _authToken);
                CacheDictionary<string, MasterMemberModel>.Store(key, document, TimeSpan.FromMinutes(5));
            }
            return document;
        }

        /// <summary>
        /// The member document with every covered member, ended coverage included; not cached.
        /// </summary>
        public MasterMemberModel GetMemberDocumentWithFullCoveredMembers(int masterId)
        {
            return GetDeserializedResponse<MasterMemberModel>(string.Format(APIHelper._baseUrl + APIHelper._memberDocument, masterId) + "?fullCoveredMembers=true", _authToken);
        }

        protected T GetDeserializedResponse<T>(string url, string authToken)
        {
            return Deserialize<T>(GetHttpResponseAsString(url, authToken));
        }

        protected async Task<T> GetDeserializedResponseAsync<T>(string url, string authToken)
        {
            return Deserialize<T>(await SendAsync(HttpMethod.Get, url, authToken, null).ConfigureAwait(false));
        }

        /// <summary>
        /// Returns the raw body of a GET, or null when the reply is not a success.
        /// </summary>
        protected string GetHttpResponseAsString(string url, string authToken)
        {
            // Blocks the calling thread (often the UI thread); no continuation inside needs it.
            return SendAsync(HttpMethod.Get, url, authToken, null).ConfigureAwait(false).GetAwaiter().GetResult();
        }

        protected TOut PostDeserializedResponse<TIn, TOut>(string url, string authToken, TIn body)
        {
            return Deserialize<TOut>(SendAsync(HttpMethod.Post, url, authToken, body).ConfigureAwait(false).GetAwaiter().GetResult());
        }

        /// <summary>
        /// True when the server accepted the post; the reply body is not read.
        /// </summary>
        protected bool PostDeserializedConfirmationResponse<TIn, TOut>(string url, string authToken, TIn body)
        {
            return SendAsync(HttpMethod.Post, url, authToken, body).ConfigureAwait(false).GetAwaiter().GetResult() != null;
        }

        static T Deserialize<T>(string json)
        {
            return string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json);
        }

        static async Task<string> SendAsync(HttpMethod method, string url, string authToken, object body)
        {
            using (var client = new HttpClient())
            using (var request = new HttpRequestMessage(method, url))
            {
                request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(StringHelper._jsonContentType));
                if (authToken != null)
                {
                    request.Headers.TryAddWithoutValidation("Authorization", authToken);
                }
                if (body != null)
                {
                    request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, StringHelper._jsonContentType);
                }

                var response = await client.SendAsync(request).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
        }
    }
}

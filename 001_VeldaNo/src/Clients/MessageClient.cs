/*
 * Reads a member's message list and caches it for five minutes under GetMessages_{masterId}, a key
 * all four methods share. Marking read or deleting on the server first drops that entry, so the
 * next GetMessages call refetches. UpdateCachedMessageIsRead instead edits the cached copy in
 * place and stores it back, which restarts its five minutes.
 */
using VeldaNo.Cache;
using VeldaNo.Helpers;
using VeldaNo.Models;
using System;
using System.Linq;
using System.Net.Http;

namespace VeldaNo.Clients
{
    public class MessageClient : BaseClient
    {
        #region Constructor

        public MessageClient(string url, string authToken)
        {
            _baseUrl = url;
            _authToken = "Bearer " + authToken;
        }

        #endregion Constructor

        #region Methods

        public MasterMessageModel GetMessages(int masterId)
        {
            var getUrl = _baseUrl + APIHelper._messageCenter;
            var cacheKey = $"{nameof(GetMessages)}_{masterId}";
            var message = CacheDictionary<string, MasterMessageModel>.Get(cacheKey);

            // Entries here expire after five minutes rather than the 12-hour default, so a list
            // served from cache is at most five minutes old.
            if (message == null)
            {
                message = GetDeserializedResponse<MasterMessageModel>(string.Format(getUrl, masterId), _authToken);

                // create cache of this.
                CacheDictionary<string, MasterMessageModel>.Store(cacheKey, message, TimeSpan.FromMinutes(5));
            }
            
            return message;
        }

        public void UpdateIsRead(int masterId, MessagesUpdateModel model)
        {
            var getUrl = _baseUrl + APIHelper._postMessageCenter;

            // destroy cache cause this can update the count for the notifications.
            var cacheKey = $"{nameof(GetMessages)}_{masterId}";
            // The entry is removed before the post, so even if the post throws, the next read goes
            // to the server.
            CacheDictionary<string, MasterMessageModel>.Remove(cacheKey);

            PostDeserializedResponse<MessagesUpdateModel, HttpResponseMessage>(getUrl, _authToken, model);

        }

        public bool DeleteMessages(int masterId, MessagesUpdateModel model)
        {
            var getUrl = _baseUrl + APIHelper._postDeleteMessageCenter;

            // destroy cache cause this can update the count for the notifications.
            var cacheKey = $"{nameof(GetMessages)}_{masterId}";
            CacheDictionary<string, MasterMessageModel>.Remove(cacheKey);

            // Returns the post's confirmation result; the cache entry is gone whether or not the
            // post succeeds.
            return PostDeserializedConfirmationResponse<MessagesUpdateModel, HttpResponseMessage>(getUrl, _authToken, model);
        }

        public bool UpdateCachedMessageIsRead(int masterId, string messageId)
        {
            var getUrl = _baseUrl + APIHelper._messageCenter;
            var cacheKey = $"{nameof(GetMessages)}_{masterId}";
            var cachedMessages = CacheDictionary<string, MasterMessageModel>.Get(cacheKey);

            if(cachedMessages == null)
            {
                // On a miss the server list is fetched, then stored below with the message already
                // flagged.
                cachedMessages = GetDeserializedResponse<MasterMessageModel>(string.Format(getUrl, masterId), _authToken);
            }
            
            // Ids are compared as strings with ==, so the match is exact and case-sensitive; an
            // unknown id leaves every message unchanged, yet the list is still stored and true
            // returned.
            var readMessage = cachedMessages.Messages.FirstOrDefault(item => item.MessageId == messageId);
            if (readMessage != null) readMessage.IsRead = true;
            CacheDictionary<string, MasterMessageModel>.Store(cacheKey, cachedMessages, TimeSpan.FromMinutes(5));

            return true;
        }

        #endregion Methods
    }
}

using System.IO;
using VeldaNo.Models;
using Newtonsoft.Json;

namespace VeldaNo.Helpers
{
    /// <summary>
    /// Base URLs of the plan's services and the routes the clients call on them. The base URLs
    /// have no trailing slash and every route starts with one, so "base + route" and a route
    /// resolved against a base address give the same URL. The base URLs come from
    /// App._configDev, which is loaded from the embedded dev configuration when first needed.
    /// </summary>
    public static class APIHelper
    {
        public static string _baseUrl => Configuration.BaseUrl;
        public static string _ssoBaseUrl => Configuration.SsoBaseUrl;
        public static string _ezbBaseUrl => Configuration.EzbBaseUrl;
        public static string _googleMapsApiUrl => Configuration.GoogleMapsApiUrl;
        public static string _cleverRxApiUrl => Configuration.CleverRxApiUrl;
        public const string _googleApiKey = "YOUR_GOOGLE_API_KEY";

        // Sign-in service (_ssoBaseUrl).
        public const string _pageAccess = "/api/account/PageAccess";
        public const string _registerUser = "/api/account/Register";
        public const string _changePassword = "/api/account/ChangePassword";
        public const string _resetUsername = "/api/account/ForgotUsername";

        // Member API (_baseUrl). {0} is the master id.
        public const string _memberDocument = "/api/Member/{0}";
        public const string _getMemberPrimaryPlanInfo = "/api/Member/PrimaryPlan/{0}";
        public const string _memberSettings = "/api/MemberSettings";
        public const string _messageCenter = "/api/MessageCenter/{0}";
        public const string _postMessageCenter = "/api/MessageCenter/Read";
        public const string _postDeleteMessageCenter = "/api/MessageCenter/Delete";
        public const string _memberExpenses = "/api/Expenses/{0}";
        public const string _addOrUpdateExpense = "/api/Expenses/AddOrUpdate";
        public const string _deleteExpense = "/api/Expenses/Delete";
        public const string _claimsByFilters = "/api/Claims/{0}";
        public const string _claimsMembers = "/api/Claims/Members/{0}";
        public const string _biometricData = "/api/CDM/{0}";
        public const string _DORDEREL = "/api/DORDEREL/{0}";
        public const string _GeoFenceEvent = "/api/GeoFence";
        public const string _errorLogger = "/api/ErrorLog";
        // {0} is the page number, {1} the search text.
        public const string _FAQInitial = "/api/FAQ?page={0}";
        public const string _FAQKeyword = "/api/FAQ?page={0}&keyword={1}";
        public const string _FAQSpanishKeyword = "/api/FAQ?page={0}&keyword={1}&language=es";

        // Documents service (_ezbBaseUrl). {0} is a member number; the routes ending in "/" get
        // the member number (or file id) appended.
        public const string frontVirtualIdCardByMemberId = "/api/IdCard/Front/{0}";
        public const string backVirtualIdCardByMemberId = "/api/IdCard/Back/{0}";
        public const string _idCardRequestCopy = "/api/IdCard/RequestCopy/{0}";
        public const string _emailIdCard = "/api/IdCard/Email/";
        public const string _faxIdCard = "/api/IdCard/Fax/";
        public const string _downloadPdf = "/api/Eob/";
        public const string _downloadPlanDocs = "/api/PlanDocuments/";
        public const string _downloadPlanDocsFile = "/api/PlanDocuments/File/";
        public const string _getMemberNetworkLinks = "/api/NetworkLinks/";

        // Airship's open-channel API.
        public static string AirshipOpenChannelRegistrationURL => Configuration.AirshipOpenChannelRegistrationURL;
        public static string AirshipNamedUserChannelAssociationURL => Configuration.AirshipNamedUserChannelAssociationURL;
        public const string AirshipAPIToken = "YOUR_AIRSHIP_API_TOKEN";
        public const string AirshipXUAAppKey = "YOUR_AIRSHIP_APP_KEY";
        public const string AirshipOpenChannelName = "veldano";

        private static ConfigurationModel Configuration
        {
            get
            {
                if (App._configDev == null)
                {
                    using (var stream = typeof(App).Assembly.GetManifestResourceStream(StringHelper._configDevFilePath))
                    using (var reader = new StreamReader(stream))
                    {
                        App._configDev = JsonConvert.DeserializeObject<ConfigurationModel>(reader.ReadToEnd());
                    }
                }
                return App._configDev;
            }
        }
    }
}

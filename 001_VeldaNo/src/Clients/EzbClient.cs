/*
 * Fetches a member's ID card faces, EOB download location, plan documents and network links from
 * the service at the base url, keeping each answer in the shared CacheDictionary under a key built
 * from the method name and its arguments. Each getter follows one pattern: look up the key, treat
 * a null as a miss, call the service with the bearer token, then store what came back. GetPlans
 * and GetNetworkLinks first load the member document through GetMemberDocument and pick plans by
 * term date. GetPlans then asks the service once for each chosen plan, while GetNetworkLinks asks
 * at most once.
 */
namespace VeldaNo.Clients
{
    using Cache;
    using VeldaNo.Helpers;
    using VeldaNo.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Essentials;

    public class EzbClient : BaseClient
    {
        public EzbClient(string url, string authToken)
        {
            _baseUrl = url;
            // The token is kept with its Bearer scheme prefix, so each request below passes the
            // ready Authorization value.
            _authToken = $"Bearer {authToken}";
        }

        /// <summary>
        /// The url must be a format string whose {0} takes the member number. The cache key holds
        /// both the member number and the url, so each url keeps its own card for five minutes.
        /// </summary>
        public string GetIdCard(string memberNumber, string url)
        {
            string endpoint = _baseUrl + url;

            string key = $"GetIdCard_{memberNumber}_{url}";

            var response = CacheDictionary<string, string>.Get(key);
            if (response == null)
            {
                // Formatting happens after the base url is prepended, so the {0} in the caller's
                // url is filled with the member number.
                response = GetHttpResponseAsString(String.Format(endpoint, memberNumber), _authToken);
                CacheDictionary<string, string>.Store(key, response, TimeSpan.FromMinutes(5));
            }
            return response;
        }

        public string GetFrontFaceIdCard(string memberNumber)
        {
            // The APIHelper path must hold a {0} placeholder, which String.Format below fills with
            // the member number.
            string endpoint = _baseUrl + APIHelper.frontVirtualIdCardByMemberId;

            // The key holds only the member number, since the endpoint is fixed; the front and
            // back faces use different prefixes, so they never share an entry.
            string key = $"GetFrontFaceIdCard_{memberNumber}";

            var response = CacheDictionary<string, string>.Get(key);

            if (response == null)
            {
                response = GetHttpResponseAsString(String.Format(endpoint, memberNumber), _authToken);
                CacheDictionary<string, string>.Store(key, response, TimeSpan.FromMinutes(5));
            }
            return response;
        }

        public string GetBackFaceIdCard(string memberNumber)
        {
            string endpoint = _baseUrl + APIHelper.backVirtualIdCardByMemberId;

            string key = $"GetBackFaceIdCard_{memberNumber}";

            var response = CacheDictionary<string, string>.Get(key);

            if (response == null)
            {
                response = GetHttpResponseAsString(String.Format(endpoint, memberNumber), _authToken);
                CacheDictionary<string, string>.Store(key, response, TimeSpan.FromMinutes(5));
            }
            return response;
        }

        public async Task<string> GetEobEndPoint(string memberNumber, string claimNumber)
        {
            // Member and claim numbers are appended as plain path segments, giving base + download
            // path + member + "/" + claim, with no escaping.
            string url = _baseUrl + APIHelper._downloadPdf + memberNumber + "/" + claimNumber;
            string key = $"GetEobEndPoint_{memberNumber}_{claimNumber}";
            var endpoint = CacheDictionary<string, string>.Get(key);
            if (endpoint == null)
            {
                // The answer is deserialized as a plain string and stored without a lifetime, so
                // it stays for whatever span the two-argument Store overload gives.
                endpoint = await GetDeserializedResponseAsync<string>(url, _authToken);
                CacheDictionary<string, string>.Store(key, endpoint);
            }
            return endpoint;
        }

       
        public List<PlanHeaderModel> GetPlans(int masterId)
        {
            List<PlanHeaderModel> response = new List<PlanHeaderModel>();
            var url = _baseUrl + APIHelper._downloadPlanDocs;
            var key = $"GetPlanDocument_{masterId}";


            response = CacheDictionary<string, List<PlanHeaderModel>>.Get(key);
            if (response == null)
            {
                response = new List<PlanHeaderModel>();
                MasterMemberModel memberDocument = GetMemberDocument(masterId);
                // Keeps plans still in force. A null or DateTime.MinValue term date counts as
                // open-ended, and a dated plan stays while its term date is today or later, since
                // DateTime.Now.Date is midnight; a plan that ended yesterday is dropped.
                var plans = memberDocument.Plan.Where(p => (p.TermDate.GetValueOrDefault() == default(DateTime) || (p.TermDate != default(DateTime) && p.TermDate >= DateTime.Now.Date))).Distinct().ToList();

                foreach (PlanModel plan in plans)
                {
                    // The plan number goes into the query string, so it is URL-encoded; the member
                    // number is trimmed of padding before it becomes a path segment.
                    var planNumber = System.Web.HttpUtility.UrlEncode(plan.PlanNumber);
                    var planDocuments = GetDeserializedResponse<PlanDocumentResult>(url + plan.MemberNumber.Trim() + "/?PlanNumber=" + planNumber, _authToken);
                    var planHeader = new PlanHeaderModel()
                    {
                        PlanName = plan.PlanName,
                        PlanNumber = plan.PlanNumber,
                    };

                    // The header is added even when the document call returns null or reports
                    // failure, so every plan kept above shows up, possibly with no documents.
                    if (planDocuments != null)
                        if (planDocuments.IsScuess)
                        {
                            // The documents are also written onto the PlanModel taken from the
                            // member document, not only onto the header.
                            plan.PlanDocuments = planDocuments.AvailablePlanDocuments;

                            planHeader.AddRange(planDocuments.AvailablePlanDocuments);
                        }
                    response.Add(planHeader);
                }

                // The list is stored even when it is empty, so a member with no plans in force is
                // not looked up again for five minutes.
                CacheDictionary<string, List<PlanHeaderModel>>.Store(key, response, TimeSpan.FromMinutes(5));
            }
            return response;
        }


        public List<NetworkLinksModel> GetNetworkLinks(int masterId)
        {
            List<NetworkLinksModel> response = new List<NetworkLinksModel>();
            var key = $"GetNetworkLinks_{masterId}";

            response = CacheDictionary<string, List<NetworkLinksModel>>.Get(key);

            if (response == null)
            {
                response = new List<NetworkLinksModel>();
                MasterMemberModel memberDocument = GetMemberDocument(masterId);
                // Unlike GetPlans, a null term date is not caught here: a lifted comparison of
                // null with a DateTime is false in both tests. So only MinValue, or a term date of
                // today or later, counts as active, and the first such plan in document order
                // wins.
                var valid_plan = memberDocument.Plan.Where(p => (p.TermDate == default(DateTime) || (p.TermDate != default(DateTime) && p.TermDate >= DateTime.Now.Date))).FirstOrDefault();
                //From all the members plans pick out any plan that are still active
                
                if (valid_plan == null && memberDocument.Plan.Any())
                {
                    // With no active plan, this falls back to the plan that ended last;
                    // OrderByDescending puts null term dates after every real date.
                    valid_plan = memberDocument.Plan.OrderByDescending(x => x.TermDate).FirstOrDefault();
                }

                if (valid_plan != null)
                {
                    // Only the chosen plan's trimmed member number goes into the path, so links
                    // come from that one plan.
                    var url = _baseUrl + APIHelper._getMemberNetworkLinks + $"{valid_plan.MemberNumber.Trim()}";
                    var additionalLinks = GetDeserializedResponse<NetworkLinksResultsModel>(url, _authToken);
                    if (additionalLinks != null && additionalLinks.IsSuccess)
                    {
                        response = additionalLinks.NetworkLinks;
                    }
                }
                // An empty list is stored as well when there is no plan or the call fails, so the
                // lookup is not retried until the five minutes pass.
                CacheDictionary<string, List<NetworkLinksModel>>.Store(key, response, TimeSpan.FromMinutes(5));
            }
            return response;
        }
    }
}

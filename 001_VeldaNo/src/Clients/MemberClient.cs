/*
 * Turns the member document from GetMemberDocument into per-enrollee benefit and plan views, and
 * sums plan and enrollee accumulators from a document the caller passes in. It also wraps the
 * service calls for the primary plan, expenses, activity posts and mobile page access. The benefit
 * and plan views differ only in filtering: GetBenefits keeps active coverage in active plans and
 * drops enrollees left with none, while GetPlans lists every plan. Single-object reads are cached
 * per key, while the expense list and every post go straight to the service.
 */
using VeldaNo.Cache;
using VeldaNo.Helpers;
using VeldaNo.Models;
using Plugin.DeviceInfo;
using Rg.Plugins.Popup.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;

namespace VeldaNo.Clients
{
    public class MemberClient : BaseClient
    {
        public MemberClient(string url, string authToken)
        {
            _baseUrl = url;
            _authToken = $"Bearer {authToken}";
        }

        public List<BenefitsHeaderModel> GetBenefits(int masterId)
        {
            //Call call for member document
            MasterMemberModel memberDocument = GetMemberDocument(masterId);
            List<BenefitsHeaderModel> result = new List<BenefitsHeaderModel>();
            
            // Collects each member id that appears as covered in any plan, once, whatever the
            // plan's state.
            var uniqueMemberIds = memberDocument.Plan.SelectMany(x => x.CoveredMember.Select(y => y.MemberId)).Distinct().ToList();

            foreach (int memberId in uniqueMemberIds)
            {
                // A plan counts only when both the plan and this member's coverage row in it are
                // active per IsActive; a member under an ended plan, or whose own row has ended,
                // gets none of it.
                var plans = memberDocument.Plan.Where(x => x.CoveredMember.Any(y => y.MemberId == memberId && IsActive(y.TermDate)) && IsActive(x.TermDate)).ToList();

                // Enrollees left with no such plan get no header at all.
                if (plans == null || !plans.Any())
                    continue;


                // FullName comes from the member's first coverage row across all plans, active or
                // not. The address and contact fields come from the master document, so every
                // header carries the same ones, and MasterId here holds the member id.
                BenefitsHeaderModel header = new BenefitsHeaderModel()
                {
                    MasterId = memberId,
                    FullName = memberDocument.Plan.SelectMany(x => x.CoveredMember.Where(y => y.MemberId == memberId).Select(y => y.EnrolleeName)).FirstOrDefault(),
                    Address1 = memberDocument.Address1,
                    Address2 = memberDocument.Address2,
                    City = memberDocument.City,
                    State = memberDocument.State,
                    ZipCode = memberDocument.ZipCode,
                    HomePhone = memberDocument.HomePhone,
                    CellPhone = memberDocument.CellPhone,
                    Email = memberDocument.Email,
                };

                if (plans.Any())
                {
                    foreach (PlanModel p in plans)
                    {
                        BenefitsPlanDetails plan = new BenefitsPlanDetails()
                        {
                            PlanName = p.PlanName,
                            EffectiveDate = p.EffectiveDate.Value.ToString("MM/dd/yyyy"),
                            TermDate = p.TermDate != null && p.TermDate != DateTime.MinValue ? p.TermDate.Value.ToString("MM/dd/yyyy") : "---",
                            MemberId = memberId,
                        };

                        header.Add(plan);
                    }
                }
                result.Add(header);
            }

            return result;
        }

        /// <summary>
        /// Null and DateTime.MinValue mean no end date. Otherwise the date must lie strictly after
        /// today's midnight: a term date of today at 00:00 has ended, while today at 15:00 still
        /// counts. This is stricter than the &gt;= test in EzbClient.GetPlans.
        /// </summary>
        private bool IsActive(DateTime? termDate)
        {
            return termDate == null || (termDate != null && (termDate.Value == DateTime.MinValue || termDate.Value > DateTime.Today));
        }

        /// <summary>
        /// Builds the same header as GetBenefits but with no date filter, so each covered member
        /// gets a header listing every plan that covers them, ended ones included.
        /// </summary>
        public List<BenefitsHeaderModel> GetPlans(int masterId)
        {
            //Call call for member document
            MasterMemberModel memberDocument = GetMemberDocument(masterId);
            List<BenefitsHeaderModel> result = new List<BenefitsHeaderModel>();
            //Get A list of all the unqiue memberIds that are in the Plan Dict
            var uniqueMemberIds = memberDocument.Plan.SelectMany(x => x.CoveredMember.Select(y => y.MemberId)).Distinct().ToList();

            foreach (int memberId in uniqueMemberIds)
            {
                BenefitsHeaderModel header = new BenefitsHeaderModel()
                {
                    MasterId = memberId,
                    FullName = memberDocument.Plan.SelectMany(x => x.CoveredMember.Where(y=>y.MemberId == memberId).Select(y=>y.EnrolleeName)).FirstOrDefault(),
                    Address1 = memberDocument.Address1,
                    Address2 = memberDocument.Address2,
                    City = memberDocument.City,
                    State = memberDocument.State,
                    ZipCode = memberDocument.ZipCode,
                    HomePhone = memberDocument.HomePhone,
                    CellPhone = memberDocument.CellPhone,
                    Email = memberDocument.Email,
                };

                //Get a list of the enrollees plans
                var enrolleePlans = memberDocument.Plan.Where(x => x.CoveredMember.Any(y => y.MemberId == memberId));

                if (enrolleePlans.Any())
                {
                    foreach (PlanModel p in enrolleePlans)
                    {
                        BenefitsPlanDetails plan = new BenefitsPlanDetails()
                        {
                            PlanName = p.PlanName,
                            EffectiveDate = p.EffectiveDate.Value.ToString("MM/dd/yyyy"),
                            TermDate = p.TermDate != null && p.TermDate != DateTime.MinValue ? p.TermDate.Value.ToString("MM/dd/yyyy") : "---",
                            MemberId = memberId,
                        };

                        header.Add(plan);
                    }
                }
                result.Add(header);
            }

            return result;
        }

        public MemberPrimaryPlanModel GetMemberPrimaryValue(int masterId)
        {
            // The APIHelper path must hold a {0} for the master id.
            var url = _baseUrl + APIHelper._getMemberPrimaryPlanInfo;

            var key = $"GetMemberPrimaryValue_{masterId}";

            var response = CacheDictionary<string, MemberPrimaryPlanModel>.Get(key);
            if (response == null)
            {
                response = GetDeserializedResponse<MemberPrimaryPlanModel>(String.Format(url, masterId), _authToken);
                // Stored per master id without a lifetime, so expiry follows the two-argument
                // Store overload.
                CacheDictionary<string, MemberPrimaryPlanModel>.Store(key, response);
            }
            return response;
        }

        /// <summary>
        /// Builds one entry named Family with IsFamily set, holding every plan-level accumulator of
        /// every plan in the document, each tagged with its plan name. The list always has exactly
        /// one element; with no plans, that element has no items.
        /// </summary>
        public List<AccumulatorsModel> GetFamilyAccumulators(MasterMemberModel document)
        {
            List<AccumulatorsModel> result = new List<AccumulatorsModel>();
            AccumulatorsModel familyAccumulators = new AccumulatorsModel();
            familyAccumulators.FullName = "Family";
            familyAccumulators.IsFamily = true;
            foreach (PlanModel plan in document.Plan)
            {
                foreach(AccumulatorModel item in plan.PlanAccumulators)
                {
                    familyAccumulators.Add(new AccumulatorItem()
                    {
                        PlanName = plan.PlanName,
                        CurrentAmount = item.CurrentAmount,
                        Limit = item.Limit,
                        AccumulationType = item.AccumulationType,
                        AccumulatorName = item.Name
                    });
                }
            }

            result.Add(familyAccumulators);

            return result;
        }

        public List<AccumulatorsModel> GetEnrolleeAccumulators(MasterMemberModel document, int masterId)
        {
            List<AccumulatorsModel> result = new List<AccumulatorsModel>();
            // Only coverage rows with at least one accumulator count here, so members with none
            // get no entry.
            var coveredMembers = document.Plan.SelectMany(x => x.CoveredMember.Where(y => y.Accumulators.Any())).ToList();

            var uniqueCoveredMembers = coveredMembers.Select(x => x.MemberId).Distinct();

            foreach (var id in uniqueCoveredMembers)
            {
                AccumulatorsModel anAccumulator = new AccumulatorsModel();

                foreach (var plan in document.Plan)
                {
                    // For each distinct id, every plan is scanned and the accumulators of all this
                    // member's rows in it are added; unlike the family entry, these items carry no
                    // plan name.
                    var members = plan.CoveredMember.Where(y => y.MemberId == id);

                    if (members.Any() == false)
                        continue;

                    // FullName is reset on each plan that covers the member, so the enrollee name
                    // from the last such plan stands.
                    anAccumulator.FullName = members.FirstOrDefault()?.EnrolleeName;

                    foreach(CoveredMemberModel item in members)
                    {
                        foreach (var accumulator in item.Accumulators)
                        {
                            anAccumulator.Add(new AccumulatorItem()
                            {
                                CurrentAmount = accumulator.CurrentAmount,
                                Limit = accumulator.Limit,
                                AccumulationType = accumulator.AccumulationType,
                                AccumulatorName = accumulator.Name
                            });
                        }
                    }
                }
                result.Add(anAccumulator);
            }

            return result;
        }

        public void PostDorderelActivity(int masterId, string participationUrl)
        {
            var systemVersion = CrossDeviceInfo.Current.Version;
            var model = CrossDeviceInfo.Current.Model;
            var platform = CrossDeviceInfo.Current.Platform.ToString();
            // Device details are the version, model and platform, in that order, joined by single
            // spaces.
            var deviceDetails = $"{systemVersion} {model} {platform}";

            DorderelActivityModel postbody = new DorderelActivityModel()
            {
                MasterId = masterId,
                ParticipationUrl = participationUrl,
                DeviceDetails = deviceDetails,
            };

            // The path is written inline rather than taken from APIHelper, and the bool answer is
            // read and discarded.
            var url = _baseUrl + "/DorderelActivity";

            PostDeserializedResponse<DorderelActivityModel, bool>(url, _authToken, postbody);
        }

        public List<ExpenseModel> GetEnrolleeExpenses(int masterId)
        {
            var url = $"{_baseUrl}{APIHelper._memberExpenses}";

            // There is no cache lookup, so a read after AddOrUpdateExpense or DeleteExpense asks
            // the service again; the {0} in the path takes the master id.
            return GetDeserializedResponse<List<ExpenseModel>>(String.Format(url, masterId), _authToken);
        }

        public void AddOrUpdateExpense(ExpenseModel model)
        {
            //POST
            var url = _baseUrl + APIHelper._addOrUpdateExpense;
            PostDeserializedResponse<ExpenseModel, System.Net.Http.HttpResponseMessage>(url, _authToken, model);
        }

        public void DeleteExpense(ExpenseModel model)
        {
            //POST
            var url = _baseUrl + APIHelper._deleteExpense;
            // Deletion is a post of the whole model to the delete path, not an HTTP DELETE.
            PostDeserializedResponse<ExpenseModel, System.Net.Http.HttpResponseMessage>(url, _authToken, model);
        }

        public MobilePagesModel GetMobilePages(string groupNum)
        {
            // Built on APIHelper._ssoBaseUrl rather than this client's base url, with the group
            // number appended as given.
            var url = APIHelper._ssoBaseUrl + APIHelper._pageAccess + $"?groupNum={groupNum}";
            var key = $"GetMobilePages_{groupNum}";

            var response = CacheDictionary<string, MobilePagesModel>.Get(key);
            if (response == null)
            {
                // Passes null instead of this client's bearer token; the result is cached per
                // group number with the default lifetime.
                response = GetDeserializedResponse<MobilePagesModel>(url, null);
                CacheDictionary<string, MobilePagesModel>.Store(key, response);
            }
            return response;
        }
    }
}

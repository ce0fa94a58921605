/*
 * Builds the data for a member wellness page: a list of links, a twelve-month participation strip
 * and a list of completed activities. The constructor starts LoadData first. LoadData fetches the
 * member document, the primary plan value and the mobile page flags on a background task, builds
 * and publishes the links, then passes the participation data to the main thread for the month and
 * activity views. Meanwhile the constructor fetches the member document again to fill the member
 * ID and group number, then registers the page in the app's back-navigation list. Both paths read
 * the "MasterID" and "Access_Token" application properties, so these must be set before the page
 * is created.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using VeldaNo.Clients;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Resx;
using VeldaNo.Views.DetailViews;
using Xamarin.Forms;
using static VeldaNo.Helpers.StringHelper;

namespace VeldaNo.ViewModels.DetailViews
{
    public class DORDERELViewModel : BaseViewModel
    {
        /// <summary>
        /// Every UI side effect goes through this page: the busy bar, the month view, back presses
        /// and error display.
        /// </summary>
        DORDERELPage _viewInstance;
        /// <summary>
        /// Entry that the constructor puts in App.BackNavigationList; its TargetType is what later
        /// reopenings match on.
        /// </summary>
        readonly PageModel _navigationPageItem;
        ObservableCollection<DORDERELModel> _linkData;
        ObservableCollection<DORDERELMonthStatus> _monthData;
        private ObservableCollection<CompletedActivities> _completedActivitiesData;
        /// <summary>
        /// Backing fields for the DORDEREL-named properties below, despite their different prefix.
        /// </summary>
        private string _PHMPmemberNumber;
        private string _PHMPgroupNumber;
        private bool _PHMPhasVersion2;

        #region Bind Properties

        public ObservableCollection<DORDERELModel> LinksData
        {
            get { return _linkData; }
            set
            {
                _linkData = value;
                // LoadData sets this from a thread-pool thread, so the change notification for
                // LinksData is raised off the main thread.
                OnPropertyChanged("LinksData");
            }
        }

        public ObservableCollection<DORDERELMonthStatus> MonthData
        {
            get { return _monthData; }
            set
            {
                _monthData = value;
                OnPropertyChanged("MonthData");
            }
        }

        /// <summary>
        /// Replaced as a whole only when the participation data has at least one activity;
        /// otherwise it keeps its earlier value, which starts as null.
        /// </summary>
        public ObservableCollection<CompletedActivities> CompletedActivitiesData
        {
            get { return _completedActivitiesData; }
            set
            {
                _completedActivitiesData = value;
                OnPropertyChanged("CompletedActivitiesData");
            }
        }

        public string DORDERELMemberID
        {
            get { return _PHMPmemberNumber; }
            set
            {
                _PHMPmemberNumber = value;
                OnPropertyChanged("DORDERELMemberID");
            }
        }
        public string DORDERELGroupNumber
        {
            get { return _PHMPgroupNumber; }
            set
            {
                _PHMPgroupNumber = value;
                OnPropertyChanged("DORDERELGroupNumber");
            }
        }
        public bool DORDERELHasVersion2
        {
            get { return _PHMPhasVersion2; }
            set
            {
                _PHMPhasVersion2 = value;
                OnPropertyChanged("DORDERELHasVersion2");
            }
        }

        #endregion

        /// <summary>
        /// DORDEREL View model constructor
        /// </summary>
        public DORDERELViewModel(DORDERELPage page)
        {
            // Must be set before LoadData, which sets BusyBarVisibility on the page synchronously
            // before its first await.
            _viewInstance = page;
            // LoadData is async void and is not awaited, so the constructor goes on once Task.Run
            // has started. Failures inside it are reported only through the page.
            LoadData();
            SetTemplateDefaults();
            // Indexing Properties throws if "MasterID" was never stored. This code runs outside
            // LoadData's try blocks, so any exception from here on escapes the constructor.
            var masterId = Convert.ToInt32(Xamarin.Forms.Application.Current.Properties["MasterID"]);
            var memberClient = new MemberClient(APIHelper._baseUrl, Xamarin.Forms.Application.Current.Properties["Access_Token"].ToString());
            // A synchronous call on the constructing thread, separate from the document that
            // LoadData fetches in the background.
            var masterMemberModel = memberClient.GetMemberDocument(masterId);
            // Plan is iterated directly, so a null plan list throws here.
            SetDORDERELDisplay(masterMemberModel.Plan);

            memberClient.GetMemberPrimaryValue(masterId);
            _navigationPageItem = new PageModel()
            {
                Title = StringHelper._dorderelPageTitle,
                TargetType = typeof(DORDERELPage)
            };

            // Keeps exactly one DORDERELPage entry in the back stack, always at the end. Reopening the
            // page moves it to the top instead of adding a duplicate.
            if (App.BackNavigationList.Any(m => m.TargetType == typeof(DORDERELPage)))
            {
                App.BackNavigationList.RemoveAll(m => m.TargetType == typeof(DORDERELPage));
                App.BackNavigationList.Add(_navigationPageItem);
            }
            else
            {
                App.BackNavigationList.Add(_navigationPageItem);
            }
        }

        /// <summary>
        /// Shows the hamburger and back buttons and sends back taps to the page's own BackPressed
        /// handling.
        /// </summary>
        private void SetTemplateDefaults()
        {
            HamburgerVisibility = true;
            BackButtonVisibility = true;
            BackButtonCommand = new Command(() => { _viewInstance.BackPressed(); });
        }

        /// <summary>
        /// Only a plan named exactly "DORDEREL" counts, and the match is case-sensitive. If several
        /// plans match, the last one wins. If none match, the ID and group number keep their
        /// previous values, which start as null.
        /// </summary>
        private void SetDORDERELDisplay(List<PlanModel> Plans)
        {
            foreach (var item in Plans)
            {
                if(item.PlanName=="DORDEREL")
                {
                    // Both numbers are turned into text for binding.
                    DORDERELMemberID = item.MemberNumber.ToString();
                    DORDERELGroupNumber = item.GroupNumber.ToString();
                }
            }
        }

        /// <summary>
        /// The busy bar is hidden inside the task after the links are built, and again after the
        /// task ends. The second call clears it even when the outer catch ran.
        /// </summary>
        public async void LoadData()
        {
            _viewInstance.BusyBarVisibility = true;

            ObservableCollection<DORDERELMonthStatus> monthInfo = new ObservableCollection<DORDERELMonthStatus>();

            await Task.Run(async () =>
            {
                try
                {
                    // Fresh clients are created for each load from the base URL and the stored
                    // access token.
                    var client = new DorderelClient(APIHelper._baseUrl, Xamarin.Forms.Application.Current.Properties["Access_Token"].ToString());
                    var masterId = Convert.ToInt32(Xamarin.Forms.Application.Current.Properties["MasterID"]);
                    var document = client.GetMemberDocument(masterId);
                    var memberClient =
                        new MemberClient(APIHelper._baseUrl, Xamarin.Forms.Application.Current.Properties["Access_Token"].ToString());
                    // May be null, which the ?. below handles.
                    var memberPrimaryValue = memberClient.GetMemberPrimaryValue(masterId);
                    // Without a primary plan, the first plan's group is used, as on the dashboard.
                    var mobilePages = memberClient.GetMobilePages(memberPrimaryValue?.GroupNumber ?? document.Plan.FirstOrDefault()?.GroupNumber);

                    // Three fixed entries always come first. The coach entry has no Link, unlike
                    // the two screening entries.
                    ObservableCollection<DORDERELModel> dorderelLinks = new ObservableCollection<DORDERELModel>()
                    {
                        new DORDERELModel()
                        {
                            Title = _contactACoachPageTitle,
                            Logo = Brand.Images.Doctor,
                            FuntionType = _contactACoachPageTitle,
                            TypeDetails = _contactACoachTypeDetails
                        },
                        new DORDERELModel()
                        {
                            Title = _dnaScreening,
                            Logo = Brand.Images.DNA,
                            FuntionType = _dnaScreening,
                            TypeDetails = _dnaScreeningTypeDetails,
                            Link = _dnaScreeningLink
                        },
                        new DORDERELModel()
                        {
                            Title = _biometricScreening,
                            Logo = Brand.Images.TestTube,
                            FuntionType = _biometricScreening,
                            TypeDetails = _biometricScreeningTypeDetails,
                            Link = _biometricScreeningLink
                        }
                    };

                    // The same Telemed flag also decides, in AddRealTimeLinks, whether services
                    // named "realtimetelemed…" are skipped. A null mobilePages throws here and is
                    // caught by the outer catch.
                    if (mobilePages.Telemed)
                    {
                        dorderelLinks.Add(new DORDERELModel()
                        {
                            Title = _realTimeTelemed,
                            Logo = Brand.Images.RealTimeTelemed,
                            FuntionType = _realTimeTelemed,
                            TypeDetails = _realTimeTelemedTypeDetails
                        });
                    }
                    // The final order is: the three fixed entries, the optional telemed entry, the
                    // real-time service entries, the content links in fixed order, and the
                    // immunization entry last.
                    dorderelLinks = AddRealTimeLinks(document, dorderelLinks, mobilePages);
                    // This is the only fixed entry whose FuntionType is a separate constant rather
                    // than its title.
                    dorderelLinks.Add(new DORDERELModel()
                    {
                        Title = _researchHealth,
                        Logo = Brand.Images.Newspaper,
                        FuntionType = _researchHealthFunctionType,
                        TypeDetails = _researchHealthTypeDetails,
                        Link = _researchHealthLink
                    });
                    // The survey details come from localized resources, while the other details
                    // come from StringHelper.
                    dorderelLinks.Add(new DORDERELModel()
                    {
                        Title = _wellnessSurvey,
                        Logo = Brand.Images.WelnessSurvey,
                        FuntionType = _wellnessSurvey,
                        TypeDetails = AppResources.AssessmentDetail,
                        Link = _wellnessSurveyLink
                    });
                    dorderelLinks.Add(new DORDERELModel()
                    {
                        Title = _lessons,
                        Logo = Brand.Images.Lessons,
                        FuntionType = _lessons,
                        TypeDetails = string.Empty,
                        Link = _lessonsLink
                    });
                    dorderelLinks.Add(new DORDERELModel()
                    {
                        Title = _bodyMap,
                        Logo = Brand.Images.BodyMap,
                        FuntionType = _bodyMap,
                        TypeDetails = string.Empty,
                        Link = _bodyMapLink
                    });
                    dorderelLinks.Add(new DORDERELModel()
                    {
                        Title = _drugInteratcionTracker,
                        Logo = Brand.Images.DrugInteractions,
                        FuntionType = _drugInteratcionTracker,
                        TypeDetails = string.Empty,
                        Link = _drugInteratcionTrackerLink
                    });
                    dorderelLinks.Add(new DORDERELModel()
                    {
                        Title = _healthNews,
                        Logo = Brand.Images.HealthNews,
                        FuntionType = _healthNews,
                        TypeDetails = string.Empty,
                        Link = _healthNewsLink
                    });
                    dorderelLinks.Add(new DORDERELModel()
                    {
                        Title = _healthTopics,
                        Logo = Brand.Images.Topics,
                        FuntionType = _healthTopics,
                        TypeDetails = string.Empty,
                        Link = _healthTopicsLink
                    });
                    dorderelLinks.Add(new DORDERELModel()
                    {
                        Title = _logsAndTrackers,
                        Logo = Brand.Images.LogsAndTracking,
                        FuntionType = _logsAndTrackers,
                        TypeDetails = string.Empty,
                        Link = _logsAndTrackersLink
                    });
                    dorderelLinks.Add(new DORDERELModel()
                    {
                        Title = _symptomChecker,
                        Logo= Brand.Images.RealTime,
                        FuntionType= _symptomChecker,
                        TypeDetails=string.Empty,
                        Link= _symptomCheckerLink

                    }
                    );

                    // Exact, case-sensitive product codes. If Products is null, Any throws, the
                    // outer catch runs and LinksData is never set.
                    if (document.Products.Any(x => x == "LM19" || x == "LM21"))
                        dorderelLinks.Add(new DORDERELModel()
                        {
                            Title = _immunizaation,
                            Logo = Brand.Images.Immunization,
                            FuntionType = _immunizaation,
                            TypeDetails = string.Empty,
                            Link = _immunizationLink
                        });

                    // Published only after every entry is built, so the bound view receives the
                    // complete list in one change.
                    LinksData = dorderelLinks;
                    // Fetched after the links are published. If this throws, the links stay
                    // visible but the months and activities are not updated.
                    var dorderel = client.GetDorderelParticipation(masterId);

                    // BeginInvokeOnMainThread only queues this block, so the busy bar below can be
                    // hidden before it runs. Its errors are caught by its own catch, because the
                    // outer catch does not cover code that runs later.
                    Device.BeginInvokeOnMainThread(() =>
                    {

                        try
                        {
                            // With null participation, the month view is never updated and the
                            // activities stay as they were.
                            if (dorderel != null)
                            {

                                // Twelve localized month names with no status, used as-is when the
                                // server returns no months.
                                List<MonthStatus> dorderelMonthStatus = new List<MonthStatus>()
                                    {
                                        new MonthStatus() {Month = AppResources.Jan},
                                        new MonthStatus() {Month = AppResources.Feb},
                                        new MonthStatus() {Month = AppResources.Mar},
                                        new MonthStatus() {Month = AppResources.Apr},
                                        new MonthStatus() {Month = AppResources.May},
                                        new MonthStatus() {Month = AppResources.Jun},
                                        new MonthStatus() {Month = AppResources.Jul},
                                        new MonthStatus() {Month = AppResources.Aug},
                                        new MonthStatus() {Month = AppResources.Sep},
                                        new MonthStatus() {Month = AppResources.Oct},
                                        new MonthStatus() {Month = AppResources.Nov},
                                        new MonthStatus() {Month = AppResources.Dec}
                                    };              
                                List<MonthStatus> months = dorderel.MonthEntity;
                                List<CompletedActivities> completedActivities = dorderel.CompletedActivityEntity;
                                // When the server returns months, the defaults are dropped and the
                                // server's order is used.
                                if (months?.Count > 0)
                                {
                                    dorderelMonthStatus.Clear();
                                    foreach (var item in months)
                                    {
                                        // Keeps the first three characters: "September" becomes
                                        // "Sep". A name shorter than three characters throws
                                        // ArgumentOutOfRangeException, and a null name throws
                                        // NullReferenceException; the inner catch handles both.
                                        dorderelMonthStatus.Add(new MonthStatus() {Month = (item.Month).Substring(0, 3), DORDERELMonthStatus = item.DORDERELMonthStatus });
                                    }
                                }
                                // The months go straight to the page rather than through
                                // MonthData.
                                _viewInstance.ActivityMonthsView(dorderelMonthStatus);
                                if (completedActivities?.Count > 0)
                                {
                                    // Built locally and published only when complete, so a failed
                                    // parse leaves the earlier activities shown instead of a
                                    // partial list.
                                    ObservableCollection<CompletedActivities> activitiesList = new ObservableCollection<CompletedActivities>();
                                    foreach (var item in completedActivities)
                                    {
                                        // Parses with the current culture. A date it cannot read
                                        // throws FormatException, which lands in the inner catch.
                                        // The result is then rewritten in the app's date format.
                                        DateTime date = DateTime.Parse(item.CompletedDate);
                                        activitiesList.Add(new CompletedActivities() { Activity = item.Activity, CompletedDate = date.ToString(StringHelper._dateFormat) });
                                    }
                                    CompletedActivitiesData = activitiesList;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Errors are shown only while online, so offline failures pass
                            // silently.
                            if (_viewInstance.IsConnectedToInternet())
                            {
                                _viewInstance.ExceptionDisplay(ex, $"Error occured while validating data from claims api.");
                            }
                        } 

                    });

                    _viewInstance.BusyBarVisibility = false;
                }
                catch (Exception ex)
                {
                    // Covers the fetches, the link building and publishing the links. Code queued
                    // to the main thread is not covered.
                    if (_viewInstance.IsConnectedToInternet())
                    {
                        _viewInstance.ExceptionDisplay(ex, $"Error occured while validating data from claims api.");
                    }
                }
            });

            // Runs once the task has finished, whether or not it failed.
            _viewInstance.BusyBarVisibility = false;
        }

        /// <summary>
        /// Appends to the given collection in place and returns that same collection.
        /// </summary>
        private ObservableCollection<DORDERELModel> AddRealTimeLinks(MasterMemberModel document,
            ObservableCollection<DORDERELModel> links, MobilePagesModel mobilePages)
        {
            // A null document or an empty Services list leaves the links unchanged. A null
            // Services list throws on Any.
            if (document == null || !document.Services.Any()) return links;


            foreach (var item in document.Services)
            {
                // The name filters apply only when the matching page flag is off. Codes starting
                // with "rtt", or equal to "mdlive", are always dropped.
                if (item.ServiceName.ToLower().StartsWith("realtimetelemed") && !mobilePages.Telemed) continue;
                if (item.ServiceName.ToLower().StartsWith("realtimechoices") && !mobilePages.RealTimeChoices) continue;
                if (item.ServiceCode.ToLower().StartsWith("rtt") || item.ServiceCode.ToLower() == "mdlive") continue;
                // Only codes starting with "rtc" produce an entry. Example: name "RealTimeChoices
                // Care", code "RTC01", RealTimeChoices on: added with FuntionType "rtc01". The
                // same service with the flag off is skipped at the name check.
                if (item.ServiceCode.ToLower().StartsWith("rtc"))
                {
                    // The entry takes the service name as its title, the lower-cased code as its
                    // function type and the service link as its Link. It reuses the doctor logo
                    // and the biometric screening text.
                    links.Add(new DORDERELModel()
                    {
                        Title = item.ServiceName,
                        TypeDetails = AppResources.BiometricScreeningText,
                        FuntionType = item.ServiceCode.ToLower(),
                        Link = item.ServiceLink,
                        Logo = Brand.Images.Doctor
                    });
                }
            }
            return links;
        }
    }
}

/*
 * Builds the member dashboard. On construction it makes the dashboard the back-navigation root and
 * registers the member for push notifications under their MasterID. It then loads the member
 * document, primary plan and messages synchronously and turns them into has* flags. Those flags,
 * together with the group's mobile-pages block, decide which DashboardModel cards are appended to
 * Links, in a fixed order. GetGroupInfo then refetches member, message and settings data on a
 * background task and posts back to the main thread to fill Application.Current.Properties, the
 * header fields and the welcome text. "MasterID" and "Access_Token" must already be in
 * Application.Current.Properties, because both are read through the dictionary indexer.
 */
namespace VeldaNo.ViewModels.DetailViews
{
    using VeldaNo.Clients;
    using VeldaNo.Helpers;
    using VeldaNo.Models;
    using VeldaNo.Resx;
    using VeldaNo.Services;
    using VeldaNo.Views.Authentication;
    using VeldaNo.Views.DetailViews;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading.Tasks;
    using UrbanAirship.NETStandard;
    using Xamarin.Forms;

    /// <summary>
    /// Every property setter raises PropertyChanged with the property's own name, even when the new
    /// value equals the old one.
    /// </summary>
    public class DashboardViewModel : BaseViewModel
    {
        /// <summary>
        /// The entry this page adds to App.BackNavigationList so that back navigation from the
        /// drawer or the device returns to the dashboard.
        /// </summary>
        private readonly PageModel _navigationPageItem;
        private ObservableCollection<DashboardModel> _links;
        private string _memberNumber;
        private string _groupNumber;
        private string _fullName;
        private bool _allowOthersToSeeClaims;
        private string _welcomeText;
        /// <summary>
        /// These three fields are public, so code that writes them directly skips
        /// OnPropertyChanged; only the matching properties notify the view.
        /// </summary>
        public int _dependentCode;
        public string _unReadMessageCount;
        public string _messageBody;
        private bool _hasKeyCare;
        private bool _hasDORDEREL;
        private bool _hasExpenses;
        private bool _hasMarqueeHealth;
        private bool _hasVentegra;
        private bool _hasHealthBridge;
        private bool _hasProviderPortal;
        private bool _hasAccumulators;
        private bool _hasTelemed;
        private bool _hasBodyMessage;
        private bool _hasMessages;
        private bool _hasCleverHealth;
        /// <summary>
        /// Cards shown on the dashboard. Assigning a new collection raises PropertyChanged, and
        /// each later Add raises the collection's own change event.
        /// </summary>
        public ObservableCollection<DashboardModel> Links
        {
            get { return _links; }
            set
            {
                _links = value;
                OnPropertyChanged("Links");
            }
        }
        //member settings
        public string MemberID
        {
            get { return _memberNumber; }
            set
            {
                _memberNumber = value;
                OnPropertyChanged("MemberID");
            }
        }
        public string GroupNumber
        {
            get { return _groupNumber; }
            set
            {
                _groupNumber = value;
                OnPropertyChanged("GroupNumber");
            }
        }
        public string FullName
        {
            get { return _fullName; }
            set
            {
                _fullName = value;
                OnPropertyChanged("FullName");
            }
        }

        public bool AllowOthersToSeeClaims
        {
            get { return _allowOthersToSeeClaims; }
            set
            {
                _allowOthersToSeeClaims = value;
                OnPropertyChanged("AllowOthersToSeeClaims");
            }
        }

        public string WelcomeText
        {
            get { return _welcomeText; }
            set
            {
                _welcomeText = value;
                OnPropertyChanged("WelcomeText");
            }
        }

        public int DependentCode
        {
            get { return _dependentCode; }
            set
            {
                _dependentCode = value;
                OnPropertyChanged("DependentCode");
            }
        }
        /// <summary>
        /// Holds the unread count as decimal text, such as "3", or an empty string when there is no
        /// message document or it has no messages.
        /// </summary>
        public string UnReadMessageCount
        {
            get { return _unReadMessageCount; }
            set
            {
                _unReadMessageCount = value;
                OnPropertyChanged("UnReadMessageCount");
            }
        }
        public string MessageBody
        {
            get { return _messageBody; }
            set
            {
                _messageBody = value;
                OnPropertyChanged("MessageBody");
            }
        }
        /// <summary>
        /// The has* flags are only ever set to true by the Set* methods below and are never reset,
        /// so a flag set by one check cannot be cleared by another.
        /// </summary>
        public bool hasKeyCare
        {
            get { return _hasKeyCare; }
            set
            {
                _hasKeyCare = value;
                OnPropertyChanged("hasKeyCare");
            }
        }

        public bool hasDORDEREL
        {
            get { return _hasDORDEREL; }
            set
            {
                _hasDORDEREL = value;
                OnPropertyChanged("hasDORDEREL");
            }
        }

        public bool hasExpenses
        {
            get { return _hasExpenses; }
            set
            {
                _hasExpenses = value;
                OnPropertyChanged("hasExpenses");
            }
        }

        public bool hasMarqueeHealth
        {
            get { return _hasMarqueeHealth; }
            set
            {
                _hasMarqueeHealth = value;
                OnPropertyChanged("hasMarqueeHealth");
            }
        }
        public bool hasVentegra
        {
            get { return _hasVentegra; }
            set
            {
                _hasVentegra = value;
                OnPropertyChanged("hasVentegra");
            }
        }
        public bool hasHealthBridge
        {
            get { return _hasHealthBridge; }
            set
            {
                _hasHealthBridge = value;
                OnPropertyChanged("hasHealthBridge");
            }
        }
        public bool hasProviderPortal
        {
            get { return _hasProviderPortal; }
            set
            {
                _hasProviderPortal = value;
                OnPropertyChanged("hasProviderPortal");
            }
        }

        public bool hasAccumulators
        {
            get { return _hasAccumulators; }
            set
            {
                _hasAccumulators = value;
                OnPropertyChanged("hasAccumulators");
            }
        }
        public bool hasTelemed
        {
            get { return _hasTelemed; }
            set
            {
                _hasTelemed = value;
                OnPropertyChanged("hasTelemed");
            }
        }
        public bool hasBodyMessage
        {
            get { return _hasBodyMessage; }
            set
            {
                _hasBodyMessage = value;
                OnPropertyChanged("hasBodyMessage");
            }
        }
        public bool hasMessages
        {
            get { return _hasMessages; }
            set
            {
                _hasMessages = value;
                OnPropertyChanged("hasMessages");
            }
        }
        public bool hasCleverHealth
        {
            get { return _hasCleverHealth; }
            set
            {
                _hasCleverHealth = value;
                OnPropertyChanged("hasCleverHealth");
            }
        }
        public DashboardViewModel()
        {
            
            // Clearing first makes the dashboard the only entry in the back stack, so back
            // navigation never leads past it.
            App.BackNavigationList.Clear();
            // we are putting dashboard to this navigation list so that we can navigate to this page upon back button either from drawer or device.

            _navigationPageItem = new PageModel { Title = StringHelper._dashboardTitle, TargetType = typeof(DashboardPage) };
            // Removing any existing dashboard entry before adding keeps at most one DashboardPage
            // entry in the list.
            if (App.BackNavigationList.Any(m => m.TargetType == typeof(DashboardPage)))
            {
                App.BackNavigationList.RemoveAll(m => m.TargetType == typeof(DashboardPage));
                App.BackNavigationList.Add(_navigationPageItem);
            }
            else
            {
                App.BackNavigationList.Add(_navigationPageItem);
            }

            // MasterID is converted to an int here and sent to every client call below. For the
            // push registration it is turned back into a string, so 1234 becomes "1234".
            var masterId = Convert.ToInt32(Application.Current.Properties["MasterID"]);
            // Any exception from the push-notification setup is swallowed, so a registration
            // failure does not stop the dashboard from loading.
            try
            {
                UrbanAirship.NETStandard.Airship.Instance.UserNotificationsEnabled = true;
                UrbanAirship.NETStandard.Airship.Instance.NamedUser = masterId.ToString();
            }
            catch (Exception)
            {
            }
            // Both clients use the same base URL and access token. The calls below are synchronous
            // and run on the thread that constructs the view model.
            var memberClient = new MemberClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
            var messageClient = new MessageClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
            
            var memberDocument = memberClient.GetMemberDocument(masterId);
            // This may return null. The group lookup for remoteBlock and GetGroupInfo both fall
            // back to the first plan in that case.
            var memberPlanValue = memberClient.GetMemberPrimaryValue(masterId);
            // No document, or a MasterId of 0, means the server returned no member for this id. The
            // alert is shown and the app switches to the login page once it closes; the dashboard is
            // not set up.
            if (memberDocument == null || memberDocument.MasterId == 0)
            {
                Application.Current.MainPage.DisplayAlert(Brand._appName, StringHelper._NoMemberData, StringHelper._ok).ContinueWith(i => Device.BeginInvokeOnMainThread(() => { Application.Current.MainPage = new LoginPage(); }));
                return;
            }
            // Messages are fetched only after the member check passes. A null result is allowed
            // and is handled in SetMessagesFlags.
            MasterMessageModel messageDocument = messageClient.GetMessages(masterId);
            //Set Flags For Dashboard    
            SetHasKeyCare(memberDocument);
            // SetHasDORDEREL must run before the cards are added, because it also turns on
            // hasTelemed and hasExpenses. SetHasTelemed only ever sets true, so it cannot undo
            // that.
            SetHasDORDEREL(memberDocument);
            // Accumulators are switched on for every member who gets past the no-member check.
            SetHasAccumulators();
            SetHasTelemed(memberDocument);
            SetHasMarqueeHealth(memberDocument);
            SetHasVentegra(memberDocument);
            SetHasHealthBridge(memberDocument);
            SetHasProviderPortal(memberDocument);
            SetMessagesFlags(messageDocument);
            SetHasCleverHealth(memberDocument);
            //we are doing remote screen block to fetch value from mobilepages.json
            // Without a primary plan, the first plan's group is used, as GetGroupInfo does.
            var remoteBlock = memberClient.GetMobilePages(memberPlanValue?.GroupNumber ?? memberDocument.Plan.FirstOrDefault()?.GroupNumber);

            //Add Cards To Dashboard
            Links = new ObservableCollection<DashboardModel>();

            // Cards are appended in display order. The sequence is DORDEREL, Clever Health or
            // telemed, Rx comparison, claims, accumulators, expenses, KeyCare, Marquee Health,
            // Ventegra, HealthBridge, networks.
            AddDORDERELLink(hasDORDEREL);
            // The argument order is the property flag, then the remote Telemed switch, then the
            // Clever Health flag. Clever Health wins when both flags are set.
            AddTelemedLink(hasTelemed, remoteBlock.Telemed, hasCleverHealth);

            // The Rx comparison card depends only on the remote block, not on any member flag.
            AddRxComparisonLink(remoteBlock.RxComparsison);
            // The claims card has no condition and is always present.
            AddClaimsLink();

            AddAccumulatorsLink(hasAccumulators);
            AddExpensesLink(hasExpenses, remoteBlock.Expenses);
            AddKeyCareLink(hasKeyCare);
            AddMarqueeHealthLink(hasMarqueeHealth);
            AddVentegraLink(hasVentegra);
            AddHealthBridgeLink(hasHealthBridge);
            AddNetworksLink();
            // The dashboard is the navigation root, so it shows the drawer button instead of a
            // back button.
            SetTemplateDefaults();
            // GetGroupInfo returns at once. The header fields, welcome text and stored properties
            // are filled later on the main thread.
            GetGroupInfo();


        }
        /// <summary>
        /// The assessment card is never added for DORDEREL members, even when addLink is true.
        /// </summary>
        private void AddAssessmentLink(bool addLink)
        {
            if (addLink && !hasDORDEREL)
                Links.Add(new DashboardModel { Logo = Brand.Images.WelnessSurvey, FunctionType = AppResources.Assessment, TypeDetails = AppResources.AssessmentDetail });
        }
        private void AddClaimsLink()
        {
            // Added unconditionally, so every dashboard that gets past the member check shows the
            // claims card.
            Links.Add(new DashboardModel { Logo = Brand.Images.GoodFile, FunctionType = AppResources.CheckMyClaims, TypeDetails = AppResources.CheckMyClaimsText });
        }
        private void AddRxComparisonLink(bool remoteBlock)
        {
            // The card appears only when the remote block passed in is true.
            if (remoteBlock)
            {
                Links.Add(new DashboardModel { Logo = Brand.Images.RxPill, FunctionType = StringHelper._RxComparisionToolPageTitle, TypeDetails = AppResources.RXComparisonText });
            }
        }
        private void AddMyBenefitsLink(bool remoteBlock)
        {
            // Unlike the other Add methods, this one adds its card when the flag is false.
            if (!remoteBlock)
            {
                Links.Add(new DashboardModel { Logo = Brand.Images.PersonSillouette, FunctionType = AppResources.MyBenefits, TypeDetails = AppResources.MyBenefitsText });
            }
        }
        /// <summary>
        /// we are sending logs to the error logger.
        /// </summary>
        /// <param name="message"></param>
        public async void log(string message)
        {

            // Only Message is filled in. Client, Host and Exception are sent as null.
            ErrorLogModel log = new ErrorLogModel();
            log.Client = null;
            log.Host = null;
            log.Message = message;
            log.Exception = null;
            // The service is created with null as its second argument, whereas the clients above
            // receive the access token in that position. The entry is posted as JSON to the
            // error-logger endpoint.
            var service = new APIService(APIHelper._baseUrl, null);
           service.Post<ErrorLogModel>(log,APIHelper._errorLogger,StringHelper._jsonContentType);
            
            
        }
        /// <summary>
        /// Suppose there are five messages, two of them unread, and one unread message is marked
        /// "Important". Then the count is "2", hasMessages is true, and hasBodyMessage is true from
        /// the newest such message's body.
        /// </summary>
        private void SetMessagesFlags(MasterMessageModel messageDocument)
        {
            // The count is an empty string when there is no document or no messages. A count of
            // "0" also leaves hasMessages false.
            var unreadMessageCount = messageDocument != null && messageDocument.Messages.Any() ? messageDocument.Messages.Where(x => x.IsRead == false).Count().ToString() : string.Empty;
            // NotificationLevel is lower-cased before comparison, so "Important" and "IMPORTANT"
            // both match. Among matches the newest by CreatedDate is taken.
            var importantMessage = messageDocument != null && messageDocument.Messages.Any() ? messageDocument.Messages.Where(x => x.IsRead == false && x.NotificationLevel.ToLower() == "important").OrderByDescending(y => y.CreatedDate).FirstOrDefault()?.MessageBody : string.Empty;
            hasMessages = !string.IsNullOrEmpty(unreadMessageCount) && unreadMessageCount != "0";
            hasBodyMessage = !string.IsNullOrEmpty(importantMessage);
        }
        private void SetHasTelemed(MasterMemberModel document)
        {
            // This only ever sets true, so a telemed flag already set for a DORDEREL plan is kept.
            if (document.HasTelemedicine)
            {
                hasTelemed = true;
            }
        }

        private void SetHasMarqueeHealth(MasterMemberModel document)
        {
            // The product code must match exactly and with the same case. Each of the three
            // product checks works this way.
            if (document.Products.Any(x => x == "MARQ"))
            {
                hasMarqueeHealth = true;
            }
        }
        private void SetHasVentegra(MasterMemberModel document)
        {
            if (document.Products.Any(x => x == "KBAVENTRX"))
            {
                hasVentegra = true;
            }
        }
        private void SetHasHealthBridge(MasterMemberModel document)
        {
            if (document.Products.Any(x => x == "KBAHBRIDGE"))
            {
                hasHealthBridge = true;
            }
        }
        private void SetHasProviderPortal(MasterMemberModel document)
        {
            if (document.HasProviderPortal)
            {
                hasProviderPortal = true;
            }
        }
        private void SetHasAccumulators()
        {
            hasAccumulators = true;
        }
        /// <summary>
        /// A DORDEREL plan also turns on Telemed and Expenses. That is why this runs before those cards
        /// are added.
        /// </summary>
        private void SetHasDORDEREL(MasterMemberModel document)
        {
            var plan = document.Plan;
            // Every plan is scanned, and a single DORDEREL plan is enough to set all three flags.
            foreach (var item in plan)
            {
                if (item.PlanName == "DORDEREL")
                {
                    hasDORDEREL = true;
                    hasTelemed = true;
                    hasExpenses = true;
                }
            }
        }
        private void SetHasKeyCare(MasterMemberModel document)
        {
            // KeyCare is on when the member's biometric data lists at least one chronic disease.
            var chronicDiseases = document.BiometricData.ChronicDiseases;
            if (chronicDiseases.Any())
            {
                hasKeyCare = true;
            }
        }
        private void SetHasCleverHealth(MasterMemberModel document)
        {
            // Clever Health is on if the document flag is set or if any product code exactly
            // matches one of these four codes.
            var cleverHealthBenefits = new string[]{ "KSMCLEVER", "KBACLEVER", "KBACLEVERBH", "KBAECICLEV10" };
            if (document.HasCleverHealth || document.Products.Where(x => cleverHealthBenefits.Contains(x)).Any())
            {
                // The backing field is written here, not the hasCleverHealth property.
                _hasCleverHealth = true;
            }
        }
        /// <summary>
        /// The parameters shadow the properties of the same names. With Clever Health, only its
        /// card is added. Without it, the telemed card needs both hasTelemed and a true remote
        /// Telemed switch.
        /// </summary>
        private void AddTelemedLink(bool hasTelemed, bool remoteBlock, bool hasCleverHealth)
        {
            if (hasCleverHealth)
            {
                Links.Add(new DashboardModel { Logo = Brand.Images.RealTimeTelemed, FunctionType = StringHelper._cleverHealth, TypeDetails = AppResources.CleverHealth });
            }
            else if (hasTelemed)
            {
                if (remoteBlock)
                {
                    Links.Add(new DashboardModel { Logo = Brand.Images.RealTimeTelemed, FunctionType = StringHelper._realtimeTelemed, TypeDetails = AppResources.TalkWithDoctor });

                }
            }
        }
        private void AddAccumulatorsLink(bool hasAccumulators)
        {
            // True for every member, because SetHasAccumulators sets the flag unconditionally.
            if (hasAccumulators)
            {
                Links.Add(new DashboardModel { Logo = Brand.Images.Accumulators, FunctionType = StringHelper._accumulatorsPageTitle, TypeDetails = AppResources.AccumulatorsText });
            }
        }
        private void AddNetworksLink()
        {
            // The Networks card is hidden for every DORDEREL-branded build.
            if (App.Branding.GetType() != typeof(VeldaNo.Branding.DORDERELBranding))
            {
                // The branding check compares exact runtime types, so a subclass of
                // DORDERELBranding would still show this card.
                Links.Add(new DashboardModel { Logo = Brand.Images.NetworksIcon, FunctionType = StringHelper._networkLinksTitle, TypeDetails = AppResources.NetworksLinksDescription });
            }
        }
        private void AddDORDERELLink(bool hasDORDEREL)
        {
            // Only members with a plan named "DORDEREL" get this card, which is added first and so
            // appears at the top.
            if (hasDORDEREL)
            {
                Links.Add(new DashboardModel { Logo = Brand.Images.Doctor, FunctionType = AppResources.GoToDORDEREL, TypeDetails = AppResources.GoToDORDERELText });
            }
        }
        private void AddExpensesLink(bool hasExpenses, bool remoteBlock)
        {
            // Both conditions are needed: the member must have expenses and the group's remote
            // block must enable the page.
            if (hasExpenses)
            {
                if (remoteBlock)
                {
                    Links.Add(new DashboardModel { Logo = Brand.Images.MedicalExpense, FunctionType = StringHelper._expensesPageTitle, TypeDetails = AppResources.MedicalExpensesText });
                }
            }
        }
        private void AddKeyCareLink(bool hasKeyCare)
        {
            // Set from the chronic-disease check in SetHasKeyCare.
            if (hasKeyCare)
            {
                Links.Add(new DashboardModel { Logo = Brand.Images.HealthAndWellness, FunctionType = StringHelper._healthAndWellnessPageTitle, TypeDetails = AppResources.ChronicDiseaseManagementText });
            }
        }
        private void AddMarqueeHealthLink(bool hasMarqueeHealth)
        {
            if (hasMarqueeHealth)
            {
                Links.Add(new DashboardModel { Logo = Brand.Images.MarqueeHealth, FunctionType = StringHelper._marqueeHealth, TypeDetails = AppResources.MarqueeHealth });
            }
        }
        private void AddVentegraLink(bool hasVentegra)
        {
            if (hasVentegra)
            {
                Links.Add(new DashboardModel { Logo = Brand.Images.RxPill, FunctionType = StringHelper._ventegra, TypeDetails = AppResources.Ventegra });
            }
        }
        private void AddHealthBridgeLink(bool hasHealthBridge)
        {
            if (hasHealthBridge)
            {
                Links.Add(new DashboardModel { Logo = Brand.Images.Medical, FunctionType = StringHelper._healthBridge, TypeDetails = AppResources.HealthBridge });
            }
        }
        private void AddProviderPortalLink(bool hasProviderPortal)
        {
            // One flag adds two cards, both using the telemed logo.
            if (hasProviderPortal)
            {
                Links.Add(new DashboardModel { Logo = Brand.Images.RealTimeTelemed, FunctionType = StringHelper._providerPortalLeeHealth, TypeDetails = AppResources.ProviderPortalLeeHealthDescription });
                Links.Add(new DashboardModel { Logo = Brand.Images.RealTimeTelemed, FunctionType = StringHelper._providerPortalAetna, TypeDetails = AppResources.ProviderPortalAetnaDescription });
            }
        }
        private void GetGroupInfo()
        {
            // The fetches run on a thread-pool task that is not awaited, so the constructor never
            // waits for them. UI state and Application.Current.Properties are only touched inside
            // BeginInvokeOnMainThread below.
            Task.Run(async () => {

                // The ID and token are read again from Application.Current.Properties rather than
                // reused from the constructor, so each client is built here with fresh values.
                var masterId = Convert.ToInt32(Application.Current.Properties["MasterID"]);
                var memberClient = new MemberClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
                var messageClient = new MessageClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
                var settingsClient = new SettingsClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
                



                var memberDocument = memberClient.GetMemberDocument(masterId);
                var messageDocument = messageClient.GetMessages(masterId);
                // Settings may be null, and ApplySettings skips its work in that case.
                var settings = settingsClient.GetSettings(masterId);


                Device.BeginInvokeOnMainThread(() => {
                    // Settings are applied even when the member document is null.
                    ApplySettings(settings);
                    if (memberDocument != null)
                    {
                        // This fetch runs inside the main-thread callback.
                        var memberPlan=memberClient.GetMemberPrimaryValue(masterId);
                        if (memberPlan == null)
                        {
                            // When there is no primary plan, the first plan is used instead. The
                            // dependent code comes from the covered member whose MemberId equals
                            // masterId, and stays empty when the plan no longer lists that member.
                            var planModel = memberDocument.Plan.FirstOrDefault();
                            memberPlan = new MemberPrimaryPlanModel()
                            {
                                GroupNumber = planModel.GroupNumber,
                                MemberNumber = planModel.MemberNumber,
                                DependentCode =
                                    planModel.CoveredMember.Where(x => x.MemberId == masterId).FirstOrDefault()
                                        ?.DependentCode,

                            };
                        }
                        
                        // These keys store the header values for other pages that read
                        // Application.Current.Properties.
                        Application.Current.Properties["FullName"] = memberDocument.FullName;
                        Application.Current.Properties["GroupNumber"] = memberPlan.GroupNumber;
                        Application.Current.Properties["MemberID"] = memberPlan.MemberNumber;
                        Application.Current.Properties["DependentCode"] = memberPlan.DependentCode;
                        Application.Current.Properties["IsAllowPrivacyEnabled"] = memberDocument.Setting.AllowOthersToSeeClaims;
                        // Every plan's member number is joined with commas. Plans numbered "A1"
                        // and "B2" give "A1,B2".
                        Application.Current.Properties["AllMemberNumbers"] = string.Join(",", memberDocument.Plan.Select(x => x.MemberNumber).ToArray());
                        // An empty or whitespace-only phone number is stored as "----". The nurse
                        // number is handled the same way.
                        Application.Current.Properties["CustomerServiceNumber"] = string.IsNullOrWhiteSpace(memberDocument.CustomerServicePhone) ? "----" : memberDocument.CustomerServicePhone;
                        Application.Current.Properties["NurseNumber"] = string.IsNullOrWhiteSpace(memberDocument.NursePhone) ? "----" : memberDocument.NursePhone;
                        MemberID = memberPlan.MemberNumber;
                        FullName = memberDocument.FullName;
                        GroupNumber = memberPlan.GroupNumber;
                        // This is the same count that SetMessagesFlags computes from the
                        // constructor's message fetch.
                        UnReadMessageCount = messageDocument != null && messageDocument.Messages.Any() ? messageDocument.Messages.Where(x => x.IsRead == false).Count().ToString() : string.Empty;
                        // The message body is reset first, so it stays empty unless an unread
                        // important message is found.
                        MessageBody = string.Empty;

                        if (messageDocument != null && messageDocument.Messages.Any())
                        {
                            // The newest unread message whose level is "important" in any case is
                            // picked, and its body is used.
                            var msg = messageDocument.Messages.Where(x => x.IsRead == false && x.NotificationLevel.ToLower() == "important").OrderByDescending(y => y.CreatedDate).FirstOrDefault()?.MessageBody;
                            // The check is made on the raw body. A body that holds only tags
                            // therefore still produces the prefix followed by an empty text.
                            if (!string.IsNullOrEmpty(msg))
                                MessageBody = $"Important Message: {System.Text.RegularExpressions.Regex.Replace(msg, "<[^>]+>|&nbsp;", "").Trim()}";
                        }
                    }
                    // The message is sent after the header fields are set, whether or not a member
                    // document came back. The sender is this view model and the key is "load
                    // data".
                    MessagingCenter.Send(this, "load data");
                    // True shows "Welcome"; false or a missing key shows "Welcome back", as in
                    // ApplySettings.
                    WelcomeText = Application.Current.Properties.ContainsKey("isWalkthroughScreen") && (bool)Application.Current.Properties["isWalkthroughScreen"] ? "Welcome" : "Welcome back";
                });

                

            });
        }
        /// <summary>
        /// Only values that differ are assigned, so each setter runs only on a real change. Nothing
        /// is applied when settings is null or the walkthrough flag is true.
        /// </summary>
        private void ApplySettings(UserSettingsModel settings)
        {
            // The stored value is cast to bool, so "isWalkthroughScreen" must hold a bool whenever
            // the key is present.
            bool isIntroductionShown = Application.Current.Properties.ContainsKey("isWalkthroughScreen") && (bool)Application.Current.Properties["isWalkthroughScreen"];
            if (settings != null && !isIntroductionShown)
            {
                if (LocationEnabled != settings.AllowLocationServices)
                    LocationEnabled = settings.AllowLocationServices;
                if (NotificationsEnabled != settings.PushNotification)
                    NotificationsEnabled = settings.PushNotification;
                if (ShareClaimsEnabled != settings.AllowOthersToSeeClaims)
                    ShareClaimsEnabled = settings.AllowOthersToSeeClaims;
            }
        }
       
        private void SetTemplateDefaults()
        {
            // The dashboard is the navigation root, so the drawer button is shown and the back
            // button hidden.
            this.HamburgerVisibility = true;
            BackButtonVisibility = false;
        }
    }
}

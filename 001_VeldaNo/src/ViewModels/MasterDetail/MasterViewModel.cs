/*
 * Builds the side menu for the signed-in member. The constructor reads the master ID and access
 * token from app properties, then synchronously fetches the member document, the primary plan and
 * the remote page switches. It derives feature flags from the document and appends menu entries in
 * a fixed order. Each Add method checks its flag or switch, then appends a MasterModel that either
 * names an in-app page type or carries an external Redirect, always tagged with the app name and
 * an event name. The setter methods here only ever set flags to true, so a flag is true if any of
 * its conditions matched.
 */
using VeldaNo.Resx;
using Xamarin.Forms;
using System;
using System.Linq;
using System.Collections.ObjectModel;
using VeldaNo.Models;
using VeldaNo.Services;
using VeldaNo.Enums;
using VeldaNo.Views.DetailViews;
using VeldaNo.Helpers;
using VeldaNo.Views.MasterDetail;
using VeldaNo.Clients;

namespace VeldaNo.ViewModels.MasterDetail
{
    public class MasterViewModel : BaseViewModel
    {
        private readonly MasterPage _viewInstance;
        /// <summary>
        /// Feature flags derived from the member document in the constructor; each public property
        /// raises PropertyChanged for binding.
        /// </summary>
        private ObservableCollection<MasterModel> _menuItems;
        private bool _hasKeyCare;
        private bool _hasDORDEREL;
        private bool _hasExpenses;
        private bool _hasAccumulators;
        private bool _hasTelemed;
        private bool _hasMarqueeHealth;
        private bool _hasCleverHealth;

        public ObservableCollection<MasterModel> MenuItems
        {
            get { return _menuItems; }
            set
            {
                _menuItems = value;
                OnPropertyChanged(nameof(MenuItems));
            }
        }
        public bool hasKeyCare
        {
            get { return _hasKeyCare; }
            set
            {
                _hasKeyCare = value;
                OnPropertyChanged(nameof(hasKeyCare));
            }
        }
        public bool hasDORDEREL
        {
            get { return _hasDORDEREL; }
            set
            {
                _hasDORDEREL = value;
                OnPropertyChanged(nameof(hasDORDEREL));
            }
        }
        public bool hasExpenses
        {
            get { return _hasExpenses; }
            set
            {
                _hasExpenses = value;
                OnPropertyChanged(nameof(hasExpenses));
            }
        }
        public bool hasAccumulators
        {
            get { return _hasAccumulators; }
            set
            {
                _hasAccumulators = value;
                OnPropertyChanged(nameof(hasAccumulators));
            }
        }
        public bool hasTelemed
        {
            get { return _hasTelemed; }
            set
            {
                _hasTelemed = value;
                OnPropertyChanged(nameof(hasTelemed));
            }
        }
        public bool hasMarqueeHealth
        {
            get { return _hasMarqueeHealth; }
            set
            {
                _hasMarqueeHealth = value;
                OnPropertyChanged(nameof(hasMarqueeHealth));
            }
        }
        public bool hasCleverHealth
        {
            get { return _hasCleverHealth; }
            set
            {
                _hasCleverHealth = value;
                OnPropertyChanged(nameof(hasCleverHealth));
            }
        }

        /// <summary>
        /// There is no try/catch here, so a missing property key or a failing API call propagates
        /// out of the constructor.
        /// </summary>
        public MasterViewModel(MasterPage masterPage)
        {
            _viewInstance = masterPage;

            int masterId = Convert.ToInt32(Application.Current.Properties["MasterID"]);

            var memberClient = new MemberClient(Helpers.APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());

            var document = memberClient.GetMemberDocument(masterId);
            // The primary plan may be null; the GetMobilePages call below falls back with the
            // null-conditional operator.
            var primaryPlanModel = memberClient.GetMemberPrimaryValue(masterId);
            this.SetHasKeyCare(document);
            this.SetHasDORDEREL(document);
            // Expenses depends on hasDORDEREL, so SetHasDORDEREL has to run first; reordering these two
            // leaves hasExpenses false.
            this.SetHasAccumulators();
            this.SetHasExpenses();
            // SetHasDORDEREL may already have set hasTelemed to true; this call can only add to it,
            // never clear it.
            this.SetHasTelemed(document);
            this.SetHasMarqueeHealth(document);
            // The Clever Health flag must be set before SetRealTimeLinks, which uses it to add the
            // Clever Health link and suppress telemed.
            this.SetHasCleverHealth(document);
            MenuItems = new ObservableCollection<MasterModel>();
            // Without a primary plan, the first plan's group is used, as on the dashboard.
            var mobilePages = memberClient.GetMobilePages(primaryPlanModel?.GroupNumber ?? document.Plan.FirstOrDefault()?.GroupNumber);

            // The order of these calls is the order of the side menu, with DORDEREL first and networks
            // last.
            this.AddDORDERELMenuItem();
            this.SetRealTimeLinks(document, mobilePages, hasCleverHealth);
            this.AddIdCardLink();
            // RxComparsison, Expenses, Telemed and RealTimeChoices are remote switches from
            // GetMobilePages; false hides the matching entry regardless of member data.
            this.AddRxComparisonLink(mobilePages.RxComparsison);
            this.AddClaimsLink();
            this.AddMyBenefitsLink();
            this.AddAccumulatorsMenuItem();
            this.AddExpensesMenuItem(mobilePages.Expenses);
            this.AddKeyCareMenuItem();
            this.AddMarqueeHealthMenuItem(this.hasMarqueeHealth);
            this.AddNetworksLink();
        }


        /// <summary>
        /// The product code must equal "MARQ" exactly, including case.
        /// </summary>
        private void SetHasMarqueeHealth(MasterMemberModel document)
        {
            if (document.Products.Any(x => x == "MARQ"))
            {
                this.hasMarqueeHealth = true;
            }
        }

        /// <summary>
        /// True if the document flag is set or any product equals one of the four listed codes
        /// exactly.
        /// </summary>
        private void SetHasCleverHealth(MasterMemberModel document)
        {
            string[] cleverHealthBenefits = { "KSMCLEVER", "KBACLEVER", "KBACLEVERBH", "KBAECICLEV10" };
            if (document.HasCleverHealth || document.Products.Where(x => cleverHealthBenefits.Contains(x)).Any())
            {
                this._hasCleverHealth = true;
            }
        }

        private void AddMarqueeHealthMenuItem(bool addLink)
        {
            if (addLink)
            {
                this.MenuItems.Add(new MasterModel { HeaderTargetType = null, Information = AppResources.MarqueeHealth, LinkType = MenuLinkType.External, Redirect = StringHelper._marqueeHealthLink, BrandName = Brand._appName, FirebaseID = "MarqueeHealthOpen" });
            }
        }

        private void AddAssessmentLink(bool addLink)
        {
            // The assessment link is never shown to DORDEREL members, even when addLink is true.
            if (addLink && !this.hasDORDEREL)
                this.MenuItems.Add(new MasterModel { HeaderTargetType = null, Information = AppResources.Assessment, LinkType = MenuLinkType.External, Redirect = StringHelper._assessmentLink, BrandName = Brand._appName, FirebaseID = "AssessmentOpen" });
        }


        /// <summary>
        /// When the remote switch is on, the link template is filled with ten values, brand colours
        /// with "#" removed (for example "#1A2B3C" becomes "1A2B3C") and the logo twice, in the
        /// positions the template expects.
        /// </summary>
        private void AddRxComparisonLink(bool remoteBlock)
        {
            if (remoteBlock)
            {
                string cleverRxStringLink = StringHelper._cleverRxDetailedLink;
                // The logo follows the exact brand name; any brand other than the two named here
                // gets the ZENRAVIA logo.
                string logo = Brand._appName == "DORDEREL-EZ Health Guide" ? StringHelper._DORDERELLogoForCleverRx : Brand._appName == "SELDELIX-EZ Health Guide" ? StringHelper._SELDELIXLogoForCleverRx : StringHelper._ZENRAVIALogoForCleverRx;
                cleverRxStringLink = string.Format(cleverRxStringLink, Brand.Colors._backgroundColor.Replace("#", ""), Brand.Colors._secondaryColor.Replace("#", ""), Brand.Colors._backgroundColor.Replace("#", ""), Brand.Colors._backgroundColor.Replace("#", ""), Brand.Colors._label1Color.Replace("#", ""), Brand.Colors._label1Color.Replace("#", ""), Brand.Colors._secondaryColor.Replace("#", ""), Brand.Colors._secondaryColor.Replace("#", ""), logo, logo);
                this.MenuItems.Add(new MasterModel { HeaderTargetType = null, Information = AppResources.RXComparison, LinkType = MenuLinkType.External, Redirect = cleverRxStringLink, BrandName = Brand._appName, FirebaseID = "RxComparisionOpen" });
            }
        }

        /// <summary>
        /// Claims, My Benefits and the ID cards entry are added for every member, with no flag or
        /// switch.
        /// </summary>
        private void AddClaimsLink()
        {
            MenuItems.Add(new MasterModel { HeaderTargetType = typeof(ClaimsPage), Information = StringHelper._claimsPageTitle, LinkType = MenuLinkType.InApplication, BrandName = Brand._appName, FirebaseID = "ClaimsPageOpen" });
        }

        private void AddMyBenefitsLink()
        {
            MenuItems.Add(new MasterModel { HeaderTargetType = typeof(Views.QuickAccess.MyBenefitsMembersPage), Information = StringHelper._myBenefitsPageTitle, LinkType = MenuLinkType.InApplication, BrandName = Brand._appName, FirebaseID = "BenefitsPageOpen" });
        }

        private void AddIdCardLink()
        {
            this.MenuItems.Add(new MasterModel { HeaderTargetType = typeof(VirtualIDCardsPage), Information = StringHelper._virtualIDCardPageTitle, LinkType = MenuLinkType.InApplication, BrandName = Brand._appName, FirebaseID = "VirtualIDCardsPageOpen" });
        }

        /// <summary>
        /// Like the KeyCare, DORDEREL, Expenses and Accumulators entries, this entry sets no
        /// LinkType, so it keeps MasterModel's default.
        /// </summary>
        private void AddNetworksLink()
        {
            // Networks is hidden only for DORDEREL branding; the check compares exact types, so a
            // subclass of DORDERELBranding would still show the link.
            if (App.Branding.GetType() != typeof(VeldaNo.Branding.DORDERELBranding))
            {
                this.MenuItems.Add(new MasterModel { HeaderTargetType = typeof(NetworksPage), Information = StringHelper._networkLinksTitle, BrandName = Brand._appName, FirebaseID = "NetworksPageOpen" });
            }
        }

        private void SetHasTelemed(MasterMemberModel document)
        {
            if (document.HasTelemedicine)
            {
                this.hasTelemed = true;
            }
        }

        /// <summary>
        /// Unconditional, so the accumulators entry is always added.
        /// </summary>
        private void SetHasAccumulators()
        {
            this.hasAccumulators = true;
        }

        private void SetHasExpenses()
        {
            if (this.hasDORDEREL)
            {
                this.hasExpenses = true;
            }
        }

        /// <summary>
        /// Every plan is checked, so a DORDEREL plan anywhere in the list enables the flags.
        /// </summary>
        private void SetHasDORDEREL(MasterMemberModel document)
        {
            var plans = document.Plan;
            foreach (var plan in plans)
            {
                // Only a plan named exactly "DORDEREL" counts, and any such plan also turns on
                // telemedicine.
                if (plan.PlanName == "DORDEREL")
                {
                    this.hasDORDEREL = true;
                    this.hasTelemed = true;
                }
            }
        }

        /// <summary>
        /// Any chronic disease entry in the biometric data enables the health and wellness entry.
        /// </summary>
        private void SetHasKeyCare(MasterMemberModel document)
        {
            var chronicDiseases = document.BiometricData.ChronicDiseases;
            if (chronicDiseases.Any())
            {
                this.hasKeyCare = true;
            }
        }

        /// <summary>
        /// Clever Health goes first and replaces telemed entirely. Service codes are lower-cased,
        /// so "RTT", "RTC" and "MDLIVE" match in any case.
        /// </summary>
        private void SetRealTimeLinks(MasterMemberModel document, MobilePagesModel mobilePages, bool hasCleverHealth)
        {
            if (hasCleverHealth)
            {
                this.MenuItems.Add(new MasterModel { HeaderTargetType = null, Information = AppResources.CleverHealth, LinkType = MenuLinkType.External, Redirect = StringHelper._cleverHealthLink, BrandName = Brand._appName, FirebaseID = "CleverHealthOpen" });
            }
            if (document.Services.Any())
            {
                bool telemedAdded = false;
                foreach (var service in document.Services)
                {
                    // Because && binds tighter than ||, this reads: Clever Health off, and either
                    // (no telemed added yet and code starts with "rtt") or code is "mdlive", and
                    // the Telemed switch on. For services rtt1, rtt2, mdlive: rtt1 adds
                    // RealTimeTelemed; rtt2 fails and also misses the "rtc" branch; mdlive
                    // matches, but AddMenuItemsIfNotExists finds the entry and adds nothing.
                    if (!hasCleverHealth && (!telemedAdded && service.ServiceCode.ToLower().StartsWith("rtt") || service.ServiceCode.ToLower() == "mdlive") && mobilePages.Telemed)
                    {
                        // The telemed entry carries no Redirect, since isServiceLink is false.
                        this.AddMenuItemsIfNotExists(service, "RealTimeTelemed", false);
                        telemedAdded = true;
                    }
                    else if (service.ServiceCode.ToLower().StartsWith("rtc"))
                    {
                        if (mobilePages.RealTimeChoices)
                            this.AddMenuItemsIfNotExists(service, "RealTimeChoices", true);
                    }
                }
            }
        }

        private void AddKeyCareMenuItem()
        {
            if (this.hasKeyCare)
            {
                this.MenuItems.Add(new MasterModel { HeaderTargetType = typeof(HealthAndWellnessPage), Information = StringHelper._healthAndWellnessPageTitle, BrandName = Brand._appName, FirebaseID = "HealthAndWellnessPageOpen" });
            }
        }

        private void AddDORDERELMenuItem()
        {
            if (this.hasDORDEREL)
            {
                this.MenuItems.Add(new MasterModel { HeaderTargetType = typeof(DORDERELPage), Information = "DORDEREL", BrandName = Brand._appName, FirebaseID = "DORDERELPageOpen" });
            }
        }

        private void AddExpensesMenuItem(bool remoteBlock)
        {
            // Needs both the member flag (set only for DORDEREL plans) and the remote switch.
            if (this.hasExpenses && remoteBlock)
            {
                this.MenuItems.Add(new MasterModel { HeaderTargetType = typeof(ExpensesPage), Information = StringHelper._expensesPageTitle, BrandName = Brand._appName, FirebaseID = "ExpensesPageOpen" });
            }
        }

        private void AddAccumulatorsMenuItem()
        {
            if (this.hasAccumulators)
            {
                this.MenuItems.Add(new MasterModel { HeaderTargetType = typeof(AccumulatorsPage), Information = StringHelper._accumulatorsPageTitle, BrandName = Brand._appName, FirebaseID = "AccumulatorsPageOpen" });
            }
        }

        /// <summary>
        /// De-duplicates by Information text, so a second service of the same kind adds nothing and
        /// only the first service's link is kept.
        /// </summary>
        private void AddMenuItemsIfNotExists(MemberServicesModel memberServicesModel, string information, bool isServiceLink)
        {
            var exists = MenuItems.Where(x => x.Information == information).Any();
            if (!exists)
            {
                // Known names map to an "…Open" event name; any other name gets an empty
                // FirebaseID.
                string netCoreEventName = "";
                switch (information)
                {
                    case "RealTimeTelemed":
                        netCoreEventName = "RealTimeTelemedOpen";
                        break;
                    case "RealTimeChoices":
                        netCoreEventName = "RealTimeChoicesOpen";
                        break;
                    case "RealTimeWellness":
                        netCoreEventName = "RealTimeWellnessOpen";
                        break;
                    default:
                        break;
                }

                if (isServiceLink)
                    this.MenuItems.Add(new MasterModel { HeaderTargetType = null, Information = information, LinkType = MenuLinkType.External, Redirect = memberServicesModel.ServiceLink, BrandName = Brand._appName, FirebaseID = netCoreEventName });
                else
                    this.MenuItems.Add(new MasterModel { HeaderTargetType = null, Information = information, LinkType = MenuLinkType.External, BrandName = Brand._appName, FirebaseID = netCoreEventName });
            }

        }
    }
}

/*
 * Builds the dashboard screen: it shows a loading indicator until the view model reports its data
 * is loaded, then sends each menu choice to a matching detail page, browser link or external app.
 * A flag and a delayed reset keep one tap from being handled twice. The constructor also starts a
 * two-step push-channel setup: it registers an open channel for the user's MasterID and, if that
 * succeeds, links the returned channel id to the same MasterID as a named user.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using VeldaNo.Interfaces;
using VeldaNo.Models;
using VeldaNo.Resx;
using VeldaNo.Views.MasterDetail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using static VeldaNo.Brand;
using static VeldaNo.Helpers.StringHelper;
using static VeldaNo.Helpers.APIHelper;
using Device = Xamarin.Forms.Device;

namespace VeldaNo.Views.DetailViews {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : BaseContentPage {
        /// <summary>
        /// Resolved once in the constructor and used by the selection handler to log which menu
        /// entry was opened.
        /// </summary>
        private IEventTracker eventTracker;
        /// <summary>
        /// Guards the selection handler: it is true from the moment a choice is handled until Reset
        /// clears it about 800 ms later.
        /// </summary>
        private bool itemSelected = false;
        
        
        /// <summary>
        /// Any exception during setup is shown to the user and the busy bar is hidden again, so the
        /// page stays open even if part of its setup failed.
        /// </summary>
        public DashboardPage() {
            try {
                InitializeComponent();

                eventTracker = DependencyService.Get<IEventTracker>();

                // Records this page type as the app's current page.
                App._currentPage = typeof(DashboardPage);

                //Busy bar indicator
                this.BusyBarVisibility = true;

                // The spinner stays visible until LoadFinished runs on the view model's "load
                // data" message.
                ai.IsRunning = true;
                aiLayout.IsVisible = true;
                PageTitle = _dashboardTitle;

                NavigationPage.SetHasNavigationBar(this, false);

                // Subscribing before the view model is created below means a "load data" message
                // sent as soon as loading completes is received.
                MessagingCenter.Subscribe<VeldaNo.ViewModels.DetailViews.DashboardViewModel>(this, "load data", (s) => {
                    LoadFinished();
                });

                // Android gets a two-color gradient; other platforms get a flat background in the
                // gradient's start color.
                if (Device.RuntimePlatform == "Android") {
                    stackGradient.StartColor = Color.FromHex(Colors._gradientStartColor);
                    stackGradient.EndColor = Color.FromHex(Colors._gradientEndColor);
                } else {
                    stackGradient.BackgroundColor = Color.FromHex(Colors._gradientStartColor);
                }

                BindingContext = new VeldaNo.ViewModels.DetailViews.DashboardViewModel();
                // Closes the side menu so the dashboard is shown uncovered.
                MasterDetPage.MDPage.IsPresented = false;

                // Work around a processing bug in CollectionView <-- making it do OnItemSelected is why.
                dashboardMenu.SelectionChanged += DashboardMenu_SelectionChanged;

                this.BusyBarVisibility = false;

                // Started without awaiting, so the constructor finishes while the registration
                // requests are still running.
                ConfigureOpenChannel();
            } catch (Exception error) {
                ExceptionDisplay(error, "Error occurred while initializing Dashboard page.");
                this.BusyBarVisibility = false;
            }
        }

        /// <summary>
        /// Hides the loading indicator and unsubscribes, so only the first "load data" message is
        /// handled by this page.
        /// </summary>
        public void LoadFinished() {
            ai.IsRunning = false;
            aiLayout.IsVisible = false;
            MessagingCenter.Unsubscribe<VeldaNo.ViewModels.DetailViews.DashboardViewModel>(this, "load data");
        }

        //Send user to virtual id page
        public void BtnIDCard_Clicked(object sender, EventArgs e) {
            try {
                MasterDetPage.MDPage.Detail = new VirtualIDCardsPage();
            } catch (Exception error) {
                ExceptionDisplay(error, "Error occurred while navigating to virtual idcard page.");
            }
        }
        /// <summary>
        /// Tapping the user name opens the same members benefits page as the benefits menu entry.
        /// </summary>
        private void UserName_Tapped(object sender, EventArgs e) {
            try {
                MasterDetPage.MDPage.Detail = new QuickAccess.MyBenefitsMembersPage();
            } catch (Exception error) {
                ExceptionDisplay(error, "Error occurred while navigating to benefits page.");
            }
        }

        private void BtnMessages_Clicked(object sender, EventArgs e) {
            try {
                MasterDetPage.MDPage.Detail = new MessageCenterPage();
            } catch (Exception error) {
                ExceptionDisplay(error, "Error occurred while navigating to virtual idcard page.");
            }
        }

        /// <summary>
        /// Only hides the message panel on this page instance; a newly built dashboard shows it
        /// again.
        /// </summary>
        private void BtnHideMessage_Clicked(object sender, EventArgs e) {
            gridMessage.IsVisible = false;
        }

        /// <summary>
        /// Maps the chosen item's FunctionType to its destination by comparing it with each title
        /// or key in turn; an item that matches none opens nothing, but the selection is still
        /// cleared and the guard reset.
        /// </summary>
        private void DashboardMenu_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            try {       
                // Ignore re-selection of item
                if (!itemSelected) {
                    itemSelected = true;
                    DashboardModel dashboardChoice = (DashboardModel)e.CurrentSelection[0];

                    if (dashboardChoice.FunctionType == _checkMyClaims) {
                        eventTracker.SendEvent("ClaimsPageOpen", "Brand", _appName);
                        MasterDetPage.MDPage.Detail = new ClaimsPage();
                    } else if (dashboardChoice.FunctionType == _myBenefitsPageTitle) {
                        eventTracker.SendEvent("BenefitsPageOpen", "Brand", _appName);
                        MasterDetPage.MDPage.Detail = new QuickAccess.MyBenefitsMembersPage();
                    } else if (dashboardChoice.FunctionType == _RxComparisionToolPageTitle) {
                        eventTracker.SendEvent("RxComparisionPageOpen", "Brand", _appName);
                        string link = _cleverRxDetailedLink;
                        // Picks the logo by app name: the first brand name gets its own logo, the
                        // second gets its own, and any other name falls back to the third logo.
                        string logoStr = (_appName == "DORDEREL-EZ Health Guide") 
                            ? _DORDERELLogoForCleverRx 
                            : (_appName == "SELDELIX-EZ Health Guide")
                                ? _SELDELIXLogoForCleverRx
                                : _ZENRAVIALogoForCleverRx;

                        // The format string takes ten values in a fixed order; each color has its
                        // "#" removed, so "#1A2B3C" is passed as "1A2B3C", and the logo fills the
                        // last two slots.
                        link = String.Format(link, 
                                            Colors._backgroundColor.Replace("#", ""),
                                            Colors._secondaryColor.Replace("#", ""),
                                            Colors._backgroundColor.Replace("#", ""),
                                            Colors._backgroundColor.Replace("#", ""),
                                            Colors._label1Color.Replace("#", ""),
                                            Colors._label1Color.Replace("#", ""),
                                            Colors._secondaryColor.Replace("#", ""),
                                            Colors._secondaryColor.Replace("#", ""),
                                            logoStr,
                                            logoStr);
                        
                        // iOS opens the link in the external browser; other platforms use the
                        // default launch mode.
                        if (Device.RuntimePlatform == "iOS")
                            Browser.OpenAsync(link, BrowserLaunchMode.External);
                        else
                            Browser.OpenAsync(link);
                    } else if (dashboardChoice.FunctionType == _healthAndWellnessPageTitle) {
                        eventTracker.SendEvent("HealthAndWellnessPageOpen", "Brand", _appName);
                        MasterDetPage.MDPage.Detail = new HealthAndWellnessPage();
                    } else if (dashboardChoice.FunctionType == _accumulatorsPageTitle) {
                        eventTracker.SendEvent("AccumulatorsPageOpen", "Brand", _appName);
                        MasterDetPage.MDPage.Detail = new AccumulatorsPage();
                    } else if (dashboardChoice.FunctionType == _networkLinksTitle) {
                        eventTracker.SendEvent("NetworksPageOpen", "Brand", _appName);
                        MasterDetPage.MDPage.Detail = new NetworksPage();
                    } else if (dashboardChoice.FunctionType == _realtimeTelemed) {
                        eventTracker.SendEvent("RealtimeTelemedOpen", "Brand", _appName);
                        string packageName;
                        if (Device.RuntimePlatform == "Android") {
                            packageName = _MDLivePackageNameAndroid;
                        } else {
                            packageName = _MDLivePackageNameIOS + _colon + _forwardDoubleSlash;
                        }
                        DependencyService.Get<IExternalApplication>().OpenExternalApplication(packageName);
                    } else if (dashboardChoice.FunctionType == _cleverHealth) {
                        eventTracker.SendEvent("CleverHealthOpen", "Brand", _appName);
                        // This link and the assessment, marquee and vendor links below append the
                        // stored access token as the auth query value; if "Access_Token" is not in
                        // Properties, the indexer throws and the catch block below handles it.
                        Browser.OpenAsync(String.Format("{0}?auth={1}", _cleverHealthLink, Application.Current.Properties["Access_Token"]));
                    } else if (dashboardChoice.FunctionType == _dorderel) {
                        eventTracker.SendEvent("DORDERELPageOpen", "Brand", _appName);
                        MasterDetPage.MDPage.Detail = new DORDERELPage();
                    } else if (dashboardChoice.FunctionType == _expensesPageTitle) {
                        eventTracker.SendEvent("ExpensesPageOpen", "Brand", _appName);
                        MasterDetPage.MDPage.Detail = new ExpensesPage();
                    } else if (dashboardChoice.FunctionType == AppResources.Assessment) {
                        eventTracker.SendEvent("AssessmentOpen", "Brand", _appName);
                        Launcher.TryOpenAsync(new Uri(string.Format("{0}?auth={1}", _assessmentLink, Application.Current.Properties["Access_Token"])));
                    } else if (dashboardChoice.FunctionType == _marqueeHealth) {
                        eventTracker.SendEvent("MarqueeHealthOpen", "Brand", _appName);
                        Browser.OpenAsync(String.Format("{0}?auth={1}", _marqueeHealthLink, Application.Current.Properties["Access_Token"]));
                    } else if (dashboardChoice.FunctionType == _ventegra) {
                        eventTracker.SendEvent("VentegraOpen", "Brand", _appName);
                        Browser.OpenAsync(String.Format("{0}?auth={1}", _ventegraLink, Application.Current.Properties["Access_Token"]));
                    } else if (dashboardChoice.FunctionType == _healthBridge) {
                        eventTracker.SendEvent("HealthBridgeOpen", "Brand", _appName);
                        // A null link is replaced with an empty string before opening.
                        Browser.OpenAsync(_healthBridgeLink ?? "");
                    }

                    // Work around a processing bug in CollectionView
                    dashboardMenu.SelectedItem = null;

                    Reset();
                }
            } catch (Exception error) {
                // On failure the selection is still cleared and the guard reset, so the menu keeps
                // working after an error.
                ExceptionDisplay(error, "Error occurred while navigating from Dashboard to specified page user selected.");
                dashboardMenu.SelectedItem = null;
                Reset();
            }
        }

        /// <summary>
        /// Waits 800 ms before allowing another selection, so any tap inside that window after a
        /// choice is ignored.
        /// </summary>
        private async void Reset() {
            await Task.Delay(800);
            await Task.Run(() => itemSelected = false);
        }

        /// <summary>
        /// Runs the two Airship calls in order; a response JSON containing an "error" key ends the
        /// setup at that step, and the channel is only associated when registration succeeded.
        /// </summary>
        private async Task ConfigureOpenChannel() {
            var response = await RegisterOpenChannel();

            // The same response text is parsed twice: into the typed response for channel_id, and
            // into a JObject to test for an "error" key.
            var result = JsonConvert.DeserializeObject<AirshipChannelRegistrationResponse>(response.Result);

            JObject jsonResponse = JsonConvert.DeserializeObject<JObject>(response.Result);

            if (jsonResponse.ContainsKey("error")) {
                return;
            }

            // The id returned by registration is the input the association request needs, so the
            // two calls cannot be reordered.
            var channelId = result.channel_id;

            response = await AssociateChannelToNamedUser(channelId);

            jsonResponse = JsonConvert.DeserializeObject<JObject>(response.Result);
            if (jsonResponse.ContainsKey("error")) {
                return;
            }
        }

        /// <summary>
        /// Posts a named-user association for MasterID and the given channel id with the version-3
        /// Accept header, app key and bearer token. It returns the body-read task rather than the
        /// string, so the caller reads its Result to get the JSON text.
        /// </summary>
        private static async Task<Task<string>> AssociateChannelToNamedUser(string channelId) {

            // Throws if "MasterID" is missing from Properties, before any request is sent.
            var namedUserId = Application.Current.Properties["MasterID"].ToString();
            var url = AirshipNamedUserChannelAssociationURL;
            string token = AirshipAPIToken;
            string XUAAppKey = AirshipXUAAppKey;

            var associationBody = new AirshipNamedUserAssociationRequest(namedUserId, channelId);
            string jsonContent = JsonConvert.SerializeObject(associationBody);

            var messageBytes = Encoding.UTF8.GetBytes(jsonContent);
            var content = new ByteArrayContent(messageBytes);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Accept", "application/vnd.urbanairship+json; version=3");
            client.DefaultRequestHeaders.Add("X-UA-Appkey", XUAAppKey);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            var syncResult = await client.PostAsync(url, content);
            return syncResult.Content.ReadAsStringAsync();
        }
        /// <summary>
        /// Registers an open channel whose address is the user's MasterID under the configured
        /// channel name, using the same headers as the association call, and returns the body-read
        /// task for the caller to read.
        /// </summary>
        private static async Task<Task<string>> RegisterOpenChannel() {
            var masterId = Application.Current.Properties["MasterID"].ToString();
            var url = AirshipOpenChannelRegistrationURL;
            string channelName = AirshipOpenChannelName;
            string token = AirshipAPIToken;
            string XUAAppKey = AirshipXUAAppKey;

            var body = new AirshipOpenChannelRegistrationRequest(masterId, channelName);
            string jsonContent = JsonConvert.SerializeObject(body);

            var messageBytes = Encoding.UTF8.GetBytes(jsonContent);
            var content = new ByteArrayContent(messageBytes);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Accept", "application/vnd.urbanairship+json; version=3");
            client.DefaultRequestHeaders.Add("X-UA-Appkey", XUAAppKey);
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            var syncResult = await client.PostAsync(url, content);
            return syncResult.Content.ReadAsStringAsync();
        }
    }
}

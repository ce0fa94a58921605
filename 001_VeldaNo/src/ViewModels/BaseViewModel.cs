/*
 * Base class for the app's view models. It raises PropertyChanged for bindings, lazily caches the
 * app branding, and exposes bottom-bar commands that swap the master-detail page's Detail. It also
 * backs the settings switches. LocationEnabled and NotificationsEnabled read and write static
 * service state, so every instance sees the same values, while ShareClaimsEnabled is held per
 * instance. UpdateSettings reads the stored master id and access token, fetches the server
 * settings, and posts an update only when a switch differs.
 */
using VeldaNo.Branding;
using VeldaNo.Clients;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Services;
using VeldaNo.Views.DetailViews;
using VeldaNo.Views.MasterDetail;
using VeldaNo.Views.QuickAccess;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace VeldaNo.ViewModels {
    public class BaseViewModel : INotifyPropertyChanged {
        [method: System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1030")] //ignore the "raiseChanged"
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// CallerMemberName supplies the calling member's name when no argument is given; the
        /// setters below pass nameof explicitly.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Plain auto-property with no change notification, so bindings do not see later
        /// assignments.
        /// </summary>
        public bool BusyBarVisibility { get; set; } = false;

        //district V 4.0 brand
        //returns branding
        IBranding _brand;
        /// <summary>
        /// Takes App.Branding on first access and caches it; while the cached value is null, each
        /// access reads App.Branding again.
        /// </summary>
        public IBranding Brand => _brand ?? (_brand = App.Branding);
        //end district V 4.0 brand

        //district menu bar colors
        public bool HamburgerVisibility { get; set; }
        public bool BackButtonVisibility { get; set; }
        public Command BackButtonCommand { get; set; }
        /// <summary>
        /// Each execution builds a fresh page and assigns it to the static MDPage's Detail; the
        /// command parameter is ignored.
        /// </summary>
        public Command BenefitsCommand { get; set; } = new Command(t => MasterDetPage.MDPage.Detail = new MyBenefitsMembersPage());
        public Command HomeCommand { get; set; } = new Command(t => MasterDetPage.MDPage.Detail = new DashboardPage());
        public Command SearchCommand { get; set; } = new Command(t => MasterDetPage.MDPage.Detail = new SearchPage());
        public Color TabMyBenefitsBackgroundColor { get; set; }

        public Color TabHomeBackgroundColor { get; set; }

        public Color TabSearchBackgroundColor { get; set; }
        /// <summary>
        /// Colour strings are read through Brand on every get and raise no notification.
        /// </summary>
        public String BottomBarBackgroundColor => Brand.Colors._secondaryAccentColor;
        public String ActivityIndicatorColor => Brand.Colors._primaryColor;

        public String TitleTextColor => Brand.Colors._secondaryOpacity_80;
        //end district menu bar colors

        //district V 4.09 settings
        //settings labels and switch
        public bool LocationEnabled {
            get {
                return GeoFenceService.LocationEnabled;
            }
            set {
                GeoFenceService.LocationEnabled = value;
                OnPropertyChanged(nameof(LocationEnabled));
            }
        }
        public bool NotificationsEnabled {
            get {
                return NotificationService.NotificationEnabled;
            }
            set {
                NotificationService.NotificationEnabled = value;
                OnPropertyChanged(nameof(NotificationsEnabled));
            }
        }
        private bool _shareClaimsEnabled = false;
        public bool ShareClaimsEnabled {
            get {
                return _shareClaimsEnabled;
            }
            set {
                _shareClaimsEnabled = value;
                OnPropertyChanged(nameof(ShareClaimsEnabled));
            }
        }
        
        public void UpdateSettings() {
            // Indexing Properties throws if MasterID or Access_Token was never stored;
            // Convert.ToInt32 turns a stored null into 0.
            int masterId = Convert.ToInt32(Application.Current.Properties["MasterID"]);
            SettingsClient settingsClient = new SettingsClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
            //api call
            UserSettingsModel settings = settingsClient.GetSettings(masterId);

            // Posts only when at least one switch differs from the server copy, e.g. server
            // AllowLocationServices true while LocationEnabled is false.
            if (settings.AllowLocationServices != LocationEnabled || settings.AllowOthersToSeeClaims != ShareClaimsEnabled ||
                            settings.PushNotification != NotificationsEnabled) {

                // AutoRank is always sent as true, whatever the fetched settings held.
                UserSettingsModel updateSetting = new UserSettingsModel() {
                    MasterId = masterId,
                    AutoRank = true,
                    AllowOthersToSeeClaims = ShareClaimsEnabled,
                    AllowLocationServices = LocationEnabled,
                    PushNotification = NotificationsEnabled,
                };
                //api call
                settingsClient.UpdateSettings(updateSetting);
            }
        }

        //end district V 4.09 settings
    }
}

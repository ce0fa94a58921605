/*
 * Prepares the settings page. It registers the page once, at the end of App.BackNavigationList,
 * fetches the member's saved settings on the calling thread, and copies them into the location,
 * notification and claim-sharing toggles. It then listens for two messages from SettingsPage:
 * "update settings" calls UpdateSettings, and "terminate subscriptions" removes both listeners.
 * The back button does not navigate by itself; it sends a "back button" message from this view
 * model for a subscriber to act on.
 */
using System;
using System.Linq;
using VeldaNo.Clients;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Services;
using VeldaNo.Views;
using VeldaNo.Views.QuickAccess;
using Plugin.Geolocator;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.QuickAccess
{
    public class SettingsViewModel : BaseViewModel
    {
        private readonly PageModel _navigationPageItem;

        public SettingsViewModel()
        {
            Unsubscribe();
            _navigationPageItem = new PageModel()
            {
                Title = StringHelper._settingsPageTitle,
                TargetType = typeof(SettingsPage)
            };
            // An existing entry for the settings page is replaced, so it appears only once, as the
            // newest item.
            if (App.BackNavigationList.Any(m => m.TargetType == typeof(SettingsPage)))
            {
                App.BackNavigationList.RemoveAll(m => m.TargetType == typeof(SettingsPage));
                App.BackNavigationList.Add(_navigationPageItem);
            }
            else
            {
                App.BackNavigationList.Add(_navigationPageItem);
            }

            // MasterID and Access_Token must already be in Application.Current.Properties.
            // Construction also waits for the GetSettings response.
            var masterID = Convert.ToInt32(Application.Current.Properties["MasterID"]);

            SettingsClient sc = new SettingsClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
            var settings = sc.GetSettings(masterID);

            // Each toggle is assigned only when the fetched value differs, so setters do not run
            // for unchanged values.
            if (LocationEnabled != settings.AllowLocationServices) LocationEnabled = settings.AllowLocationServices;
            if (NotificationsEnabled != settings.PushNotification) NotificationsEnabled = settings.PushNotification;
            if (ShareClaimsEnabled != settings.AllowOthersToSeeClaims) ShareClaimsEnabled = settings.AllowOthersToSeeClaims;

            SetTemplateDefaults();

            // Subscriptions are keyed to this instance, and the "terminate subscriptions" message
            // below removes them.
            MessagingCenter.Subscribe<SettingsPage>(this, "update settings", (sender) =>
            {
                this.UpdateSettings();
            });

            MessagingCenter.Subscribe<SettingsPage>(this, "terminate subscriptions", (sender) =>
            {
                this.Unsubscribe();
            });
        }

        /// <summary>
        /// Removes both message subscriptions for this instance. It is called at the start of
        /// construction and again when "terminate subscriptions" arrives.
        /// </summary>
        void Unsubscribe()
        {
            MessagingCenter.Unsubscribe<SettingsPage>(this, "update settings");
            MessagingCenter.Unsubscribe<SettingsPage>(this, "terminate subscriptions");
        }

        private void SetTemplateDefaults()
        {
            HamburgerVisibility = true;
            BackButtonVisibility = true;
            BackButtonCommand = new Command(() =>
            {
                // The message is sent with this view model as the sender, so subscribers must
                // listen for SettingsViewModel rather than SettingsPage.
                MessagingCenter.Send<SettingsViewModel>(this, "back button");
            });
        }
    }
}

/*
 * Code-behind for the settings screen. Its buttons open modal pages for email and password
 * management, remove stored biometric login data, or log the user out. Leaving the page or logging
 * out broadcasts "update settings" and "terminate subscriptions" through MessagingCenter for any
 * subscribers to act on. A "back button" message from SettingsViewModel is routed into
 * BackPressed, which drops that subscription. The itemSelected flag, cleared in OnAppearing,
 * allows only one modal push per visit to the page.
 */
using VeldaNo.Helpers;
using VeldaNo.Interfaces;
using VeldaNo.ViewModels.QuickAccess;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.QuickAccess
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : BaseContentPage
    {
        static global::Plugin.Settings.Abstractions.ISettings AppSettings => global::Plugin.Settings.CrossSettings.Current;
        
        /// <summary>
        /// Guards against double taps: once a modal is pushed, further button clicks do nothing
        /// until OnAppearing clears the flag on return.
        /// </summary>
        bool itemSelected = false;        
        /// <summary>
        /// Set by logout so that OnDisappearing does not send the settings messages a second time
        /// after BtnLogOut_Clicked has already sent them.
        /// </summary>
        bool isLoggingOut;
        IEventTracker eventTracker;
        public SettingsPage()
        {
            isLoggingOut = false;
            try
            {
                InitializeComponent();
                eventTracker = DependencyService.Get<IEventTracker>();
                this.PageTitle = StringHelper._settingsPageTitle;
                App._currentPage = typeof(SettingsPage);
                // Closes the master-detail side menu so this page is shown uncovered.
                VeldaNo.Views.MasterDetail.MasterDetPage.MDPage.IsPresented = false;
                // This subscription lives until BackPressed removes it.
                MessagingCenter.Subscribe<SettingsViewModel>(this, "back button", (s) =>
                {
                    BackPressed();
                });
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in settings page initialization");
            }
        }
        private void BtnManageEmail_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!itemSelected)
                {
                    // The flag is set before the push, which is not awaited, so a second tap
                    // during the transition is ignored.
                    itemSelected = true;
                    Navigation.PushModalAsync(new Authentication.ManageEmail());
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occurred while navigating to manage profile page");
            }
        }

        private void BtnChangePassword_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!itemSelected)
                {
                    itemSelected = true;
                    Navigation.PushModalAsync(new Authentication.ForgotLogin());
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while navigating to change password page");
            }
        }
        protected override async void OnAppearing()
        {
            eventTracker.SendEvent("SettingsPageOpen", "Brand", Brand._appName);
            itemSelected = false;
            // Reveals the biometric controls when a username is in secure storage; nothing here
            // hides them when it is absent.
            if (!string.IsNullOrEmpty(await SecureStorage.GetAsync("Username")))
            {
                bioBtn.IsVisible = true;
                bioSeparator.IsVisible = true;
            }
           
        }

        protected override void OnDisappearing()
        {
            if (!isLoggingOut)
            {
                ApplySettingUpdate();
            }
        }

        private void BtnLogOut_Clicked(object sender, EventArgs e)
        {
            isLoggingOut = true;
            try
            {
                ApplySettingUpdate();
                // Clears the stored identifiers and replaces the root page, so the whole
                // navigation stack is discarded.
                Application.Current.Properties["MasterID"] = string.Empty;
                Application.Current.Properties["Access_Token"] = string.Empty;
                Application.Current.MainPage = new Authentication.LoginPage();
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while logging user out from account.");
            }
        }

        void ApplySettingUpdate()
        {
            BusyBarVisibility = true;
            MessagingCenter.Send(this, "update settings");
            MessagingCenter.Send(this, "terminate subscriptions");
            BusyBarVisibility = false;
        }
        public override void BackPressed()
        {
            // Unsubscribing first keeps later "back button" messages from reaching this page once
            // it has gone.
            MessagingCenter.Unsubscribe<SettingsViewModel>(this, "back button");
            this.OnBackButtonPressed();
        }

        private async void BtnBiometricData_Clicked(object sender, EventArgs e)
        {
            // DisplayAlert returns true for the accept button, which here is "No", so false means
            // the user chose "Yes" to remove the data.
            var keepData = await this.DisplayAlert("Biometric login data", "Are you sure you want to remove biometric login data?", "No", "Yes");

            if (!keepData)
            {
                bioSeparator.IsVisible = false;
                bioBtn.IsVisible = false;
                // With Username removed, the next OnAppearing no longer reveals the biometric
                // button.
                SecureStorage.Remove("Username");
                SecureStorage.Remove("Password");
                await this.DisplayAlert("Biometric login data", "Biometric login data removed", "OK");
            }
        }
    }
}

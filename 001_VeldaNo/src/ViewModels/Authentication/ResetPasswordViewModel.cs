/*
 * Binds a username for the password reset screen and, when ResetPasswordPage sends "send reset",
 * asks SsoClient to send a reset link for that name. It then unsubscribes and publishes "email
 * sent", so each view model sends at most once. The back button returns to a new LoginPage.
 */
using VeldaNo.Clients;
using VeldaNo.Helpers;
using VeldaNo.Views;
using VeldaNo.Views.Authentication;
using System;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.Authentication
{
    public class ResetPasswordViewModel : BaseViewModel
    {
        private string _username;

         public string Username
         {
            get { return _username; }
            set { _username = value; OnPropertyChanged(nameof(Username)); OnPropertyChanged(nameof(IsSendButtonVisible)); }
        }

        /// <summary>
        /// The send button shows only once a non-empty username is entered, which is why the
        /// Username setter also raises this property's change.
        /// </summary>
        public bool IsSendButtonVisible
        { get => !String.IsNullOrEmpty(_username); }

        public ResetPasswordViewModel()
        {
            MessagingCenter.Subscribe<ResetPasswordPage>(this, "send reset", (sender) => {
                SendResetPasswordLink();
            });

            SetTemplateDefaults();
        }

        private void SendResetPasswordLink()
        {
            SsoClient client = new SsoClient(APIHelper._ssoBaseUrl, String.Empty);
            client.SendResetPasswordLinkForUser(Username);

            MessagingCenter.Unsubscribe<ResetPasswordPage>(this, "send reset");
            MessagingCenter.Send<ResetPasswordViewModel>(this, "email sent");
        }

        private void SetTemplateDefaults()
        {
            HamburgerVisibility = false;
            BackButtonVisibility = true;
            BackButtonCommand = new Command(() =>
            {
                Application.Current.MainPage = new LoginPage();
            });
        }
    }
}

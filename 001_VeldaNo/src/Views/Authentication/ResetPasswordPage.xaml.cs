using System;
using VeldaNo.Helpers;
using VeldaNo.ViewModels.Authentication;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.Authentication
{
    /// <summary>
    /// Reset password page
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : BaseContentPage
    {
        /// <summary>
        /// Constructor for ResetPasswordPage
        /// </summary>
        public ResetPasswordPage()
        {
            try
            {
                // Must run first: the named controls used by DisableButtons and EnableButtons are
                // null until the XAML is loaded.
                InitializeComponent();
                // Records this page as current before anything else can fail, so shared code
                // reading App._currentPage sees it.
                App._currentPage = typeof(ResetPasswordPage);
                NavigationPage.SetHasNavigationBar(this, false);

                // When email sent
                MessagingCenter.Subscribe<ResetPasswordViewModel>(this, "email sent", async (sender) =>
                {
                    // The subscription is bound to this page instance, so each newly built page
                    // subscribes again; the handler unsubscribes before leaving so a later "email
                    // sent" is not handled by this page.
                    await AlertUserAndRedirectToLoginPage();
                }
                );
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while initializing reset password page.");
            }
        }

        /// <summary>
        /// On pressing hardware back button
        /// </summary>
        /// <returns>On back navigation</returns>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Replacing MainPage instead of popping discards the whole navigation stack, so
                // sign-in becomes the only page left.
                Application.Current.MainPage = new LoginPage();
                // Returning true tells the platform the back press is handled, so the app does not
                // close or pop on its own.
                return true;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occurred while navigating back from reset password page.");
            }

            // Reached only when building the login page threw; false leaves the back press to the
            // platform's default handling.
            return false;
        }

        /// <summary>
        /// Handles when send button is clicked
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">Event</param>
        public void BtnSendReset_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Validates request
                MessagingCenter.Send(this, "send reset");
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while validating request of resetting password.");
            }
        }

        /// <summary>
        /// Disable buttons
        /// </summary>
        public void DisableButtons()
        {
            try
            {
                btnSend.IsEnabled = false;
                // The indicator is the only sign of progress while the send button and entry are
                // locked.
                forgotpasswordActivityIndicator.IsRunning = true;
                entryUsername.IsEnabled = false;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in disabling buttons.");
            }
        }

        /// <summary>
        /// Enable buttons
        /// </summary>
        public void EnableButtons()
        {
            try
            {
                btnSend.IsEnabled = true;
                forgotpasswordActivityIndicator.IsRunning = false;
                entryUsername.IsEnabled = true;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in enabling buttons.");
            }
        }

        /// <summary>
        /// Alert user about successfully email reset and redirect to login page
        /// </summary>
        /// <returns>Redirects to login page with generic message</returns>
        /// <exception cref="Exception">Throws exception if any</exception>
        public async System.Threading.Tasks.Task AlertUserAndRedirectToLoginPage()
        {
            // Message
            await DisplayAlert(Brand._appName, StringHelper._resetPasswordMessage, StringHelper._ok);

            // Unsubscribe to message center
            MessagingCenter.Unsubscribe<ResetPasswordViewModel>(this, "email sent");

            // Navigate back to login page
            Application.Current.MainPage = new LoginPage();
        }
    }
}

/*
 * Takes an email address, checks it against a pattern and posts it as JSON to a reset-username
 * endpoint. On success it returns the app to the login page. The constructor creates the view
 * model, whose Email value backs the entry, and hooks the entry's text-change handler.
 * BtnSend_Clicked validates the address and starts the send. The send routine, DisableButtons and
 * EnableButtons switch the button, entry and activity indicator between a busy state and an idle
 * state around the request.
 */
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Services;
using VeldaNo.ViewModels.Authentication;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotUserNamePage : BaseContentPage
    {
        private ForgotUserNameViewModel _viewModelInstance;
        public ForgotUserNamePage()
        {
            try
            {
                InitializeComponent();
                App._currentPage = typeof(ForgotUserNamePage);
                PageTitle = StringHelper._forgotUserNamePageTitle;
                NavigationPage.SetHasNavigationBar(this, false);
                // The view model is given this page so it can reach the page's members.
                _viewModelInstance = new ForgotUserNameViewModel(this);
                entryEmail.TextChanged += EntryEmail_TextChanged;
                BindingContext = _viewModelInstance;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while intialising the forgot username page");
            }
        }

        /// <summary>
        /// Hides the empty-email warning once the view model's Email has text. It caps input at 50
        /// characters by putting back the previous text, so pasting 51 characters leaves the field
        /// as it was.
        /// </summary>
        private void EntryEmail_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(_viewModelInstance.Email))
                {
                    lblEmptyEmailValidation.IsVisible = false;
                    if (e.NewTextValue.Length > 50)
                    {
                        _viewModelInstance.Email = e.OldTextValue;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in validating email.");
            }
        }

        /// <summary>
        /// Returning true consumes the back press. The main page is replaced with a new LoginPage
        /// instead of popping the navigation stack.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                Application.Current.MainPage = new LoginPage();
                return true;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while navigating back from forgot username page.");
                return false;
            }
        }

        public void DisableButtons()
        {
            try
            {
                btnSend.IsEnabled = false;
                forgotUsernameActivityIndicator.IsRunning = true;
                entryEmail.IsEnabled = false;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in disabling buttons.");
            }
        }

        public void EnableButtons()
        {
            try
            {
                btnSend.IsEnabled = true;
                forgotUsernameActivityIndicator.IsRunning = false;
                entryEmail.IsEnabled = true;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in enabling buttons.");
            }
        }

        /// <summary>
        /// With an empty entry, the warning is shown only if the view model's Email is also empty.
        /// With text present, the address is matched case-insensitively against the pattern. A
        /// match starts the send, and a mismatch shows an alert and leaves the controls enabled.
        /// </summary>
        public void BtnSend_Clicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(entryEmail.Text))
            {
                if (string.IsNullOrEmpty(_viewModelInstance.Email))
                {
                    lblEmptyEmailValidation.IsVisible = true;
                    EnableButtons();
                }
                else if (!lblEmptyEmailValidation.IsVisible)
                {
                    EnableButtons();
                }
            }
            else
            {
                EnableButtons();
                bool isEmailValid = Regex.IsMatch(_viewModelInstance.Email, StringHelper._emailRegex,
                                   RegexOptions.IgnoreCase);
                if (isEmailValid)
                {
                    SendResetUsernameLinkAsync(_viewModelInstance.Email);
                    // The send method is async void, so the call returns at its first pending
                    // await. The controls are therefore locked after the request has started, not
                    // before.
                    DisableButtons();
                }
                else
                {
                    DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._validEmailMessage, StringHelper._ok);
                }
            }
        }
        /// <summary>
        /// As async void, this method cannot be awaited by its caller, and any exception it raises
        /// must be handled here.
        /// </summary>
        public async void SendResetUsernameLinkAsync(string email)
        {
            try
            {
                // Api Implementation
                var service = new APIService(APIHelper._ssoBaseUrl, null);

                //pass the request object
                var forgotUserName = new ForgotUsernameModel()
                {
                    Email = email
                };
                //Json Serializing the request object
                var request = JsonConvert.SerializeObject(forgotUserName);
                //pass json string and API endpoint url to web service to get reset user name
                var response = await service.Post<string, string>(request, APIHelper._resetUsername, StringHelper._jsonContentType);
                // A null reply is reported as an invalid email, and the controls are unlocked for
                // another try.
                if (response != null)
                {
                    forgotUsernameActivityIndicator.IsRunning = false;
                    await DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._resetUsernameMessage, StringHelper._ok);

                    // This runs only after the user dismisses the alert, so the message is seen
                    // before the login page appears.
                    Application.Current.MainPage = new LoginPage();
                }
                else
                {
                    EnableButtons();
                    await DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._invalidEmail, StringHelper._ok);
                }
            }
            catch (Exception ex)
            {
                // The controls are re-enabled whatever the failure. A message is shown only when
                // the device reports an internet connection, so an offline failure ends silently
                // on this page.
                EnableButtons();
                if (IsConnectedToInternet())
                {
                    ExceptionHelper.GetExceptionMessage(ex, "Error occured in sending request for reset username link");
                    forgotUsernameActivityIndicator.IsRunning = false;
                    await DisplayAlert(_viewModelInstance.Brand._appName, "Enter valid email", StringHelper._ok);
                    EnableButtons();
                }
            }
        }
    }
}

/*
 * Drives the login screen: the constructor binds a LoginViewModel and hooks both entries'
 * TextChanged handlers, and OnAppearing shows the biometric button when the device supports it,
 * starting a biometric login at once if a username is already in secure storage. Manual and
 * biometric login both build an AuthenticationModel and pass it to the view model's
 * ValidateUserDetails; the biometric path reads the credentials from secure storage.
 * DisableButtons and EnableButtons bracket each action, and the visibility of the two empty-field
 * labels is the state that decides whether a manual login goes ahead.
 */
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Resx;
using VeldaNo.ViewModels.Authentication;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Plugin.Settings;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : BaseContentPage
    {
        #region Constructor & Private Properties

        //view model instance
        LoginViewModel _viewModelInstance;

        /*
            * Initialize Login Page
            * Binding List Data & Current Page
            * Event Handlers
            * Navigation Bar
            */
        public LoginPage()
        {
            try
            {
                //initialize view components
                InitializeComponent();

                // Records this page's type in a static on App so other code can tell which page is
                // current.
                App._currentPage = typeof(LoginPage);

                //create new view model instance
                _viewModelInstance = new LoginViewModel(this);

                //empty out the title
                PageTitle = string.Empty;

                //link viewmodel to current view
                BindingContext = _viewModelInstance;

                // These handlers hide the empty-field labels once text is typed and cap each field
                // at 100 characters.
                entryUsername.TextChanged += EntryUsername_TextChanged;
                entryPassword.TextChanged += EntryPassword_TextChanged;

                NavigationPage.SetHasNavigationBar(this, false);
            }
            catch (Exception ex)
            {
                // Any failure while building the page is shown through the base page's
                // ExceptionDisplay rather than thrown to the caller.
                ExceptionDisplay(ex, "Error occured while initializing login page.");
            }
        }

        #endregion

        #region Private Methods & Event handler

        //Actions performed during appearing, faceID detection and detemining orientation
        protected override async void OnAppearing()
        {
            //set default values
            bool isAvailable = await CrossFingerprint.Current.IsAvailableAsync(true);
            // The authentication type is only used to pick the button image, so it is read even
            // when biometrics turn out to be unavailable.
            AuthenticationType type = await CrossFingerprint.Current.GetAuthenticationTypeAsync();

            if (isAvailable)
            {
                btnFingerprint.IsVisible = true;

                // Compares the enum's name as text; any type other than Face keeps the button's
                // default image.
                if (type.ToString() == "Face")
                {
                    btnFingerprint.Image = "faceid.png";
                }

                //check for any details in the fields
                if (!string.IsNullOrEmpty(await SecureStorage.GetAsync("Username")))
                {
                    // Runs without awaiting; BiometricLogin checks for the stored username again
                    // before prompting.
                    BiometricLogin();
                }
            }
            else
            {
                btnFingerprint.IsVisible = false;
            }

            //Scroll the frame if screen is too small, ex iphone 8 with custom keypad
            if (Application.Current.MainPage.Height > 1300)
            {
                // A page taller than 1300 units scrolls horizontally; anything 1300 or below
                // scrolls vertically.
                scroll.Orientation = ScrollOrientation.Horizontal;
            }
            else
            {
                scroll.Orientation = ScrollOrientation.Vertical;
            }
        }

        private void EntryPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Reads the view model's value, not the event's new text, so a field cleared to
                // empty skips both the label and the length check.
                if (!string.IsNullOrEmpty(_viewModelInstance.Password))
                {
                    lblEmptyPasswordValidation.IsVisible = false;

                    // Setting the property back to the old text stops input past 100 characters,
                    // for example a 101-character paste is undone and the previous value stays.
                    if (e.NewTextValue.Length > 100)
                    {
                        // Assigning the property makes this handler run again with the old text as
                        // the new value, which is within the limit, so it does not loop.
                        _viewModelInstance.Password = e.OldTextValue;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in validating password field.");
            }
        }

        private void EntryUsername_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(_viewModelInstance.Username))
                {
                    lblEmptyUsernameValidation.IsVisible = false;

                    // Same 100-character cap as the password field, applied by restoring the
                    // previous value.
                    if (e.NewTextValue.Length > 100)
                    {
                        _viewModelInstance.Username = e.OldTextValue;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in validating username field.");
            }
        }

        private void BtnLogin_Clicked(object sender, EventArgs e)
        {
            try
            {
                //disable buttons to prevent navigation
                DisableButtons();

                //check password is empty
                if (string.IsNullOrEmpty(_viewModelInstance.Password))
                {
                    // Buttons are re-enabled here so the user can correct the field; the label
                    // stays visible until the entry's TextChanged handler hides it.
                    lblEmptyPasswordValidation.IsVisible = true;
                    EnableButtons();
                }

                //check username is empty
                if (string.IsNullOrEmpty(_viewModelInstance.Username))
                {
                    lblEmptyUsernameValidation.IsVisible = true;
                    EnableButtons();
                }

                //if there are no empty validation then do following
                if (!lblEmptyUsernameValidation.IsVisible && !lblEmptyPasswordValidation.IsVisible)
                {
                    AuthenticationModel details = new AuthenticationModel()
                    {
                        UserName = _viewModelInstance.Username,
                        Password = _viewModelInstance.Password
                    };

                    // Buttons stay disabled after this call; whatever re-enables them is left to
                    // the view model.
                    _viewModelInstance.ValidateUserDetails(details);
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in validating login page fields.");
            }
        }

        private async void BiometricLogin()
        {
            try
            {
                //check data availability
                if (!string.IsNullOrEmpty(await SecureStorage.GetAsync("Username")))
                {
                    //disable buttons to prevent navigation
                    DisableButtons();

                    // Builds the request by reflection from the first public constructor returned,
                    // choosing the argument list by that constructor's parameter count; if there
                    // are no constructors, request stays null.
                    global::Plugin.Fingerprint.Abstractions.AuthenticationRequestConfiguration request = null;
                    var t = typeof(global::Plugin.Fingerprint.Abstractions.AuthenticationRequestConfiguration);
                    var constructors = t.GetConstructors();
                    if (constructors != null && constructors.Length > 0)
                    {
                        if (constructors[0].GetParameters().Length == 1)
                        {
                            //construct the request with user prompt only
                            request = (AuthenticationRequestConfiguration)constructors[0].Invoke(new object[] { "Provide authentication" });
                        }
                        else
                        {
                            // Any constructor that does not take exactly one parameter is given
                            // the prompt and an empty string as its two arguments.
                            request = (AuthenticationRequestConfiguration)constructors[0].Invoke(new object[] { "Provide authentication", "" });
                        }
                    }

                    //run cross fingerprint plugin for authentication
                    var auth = await CrossFingerprint.Current.AuthenticateAsync(request);

                    //if authentication passed then do following
                    if (auth.Authenticated)
                    {
                        // Username and password are read from secure storage, so this login uses
                        // whatever credentials were last saved on the device.
                        var details = new AuthenticationModel
                        {
                            UserName = await SecureStorage.GetAsync("Username"),
                            Password = await SecureStorage.GetAsync("Password")
                        };


                        // A failure thrown by ValidateUserDetails is treated as stale stored
                        // credentials: the user is told to log in again and the buttons are
                        // unlocked.
                        try
                        {
                            _viewModelInstance.ValidateUserDetails(details);
                        }
                        catch
                        {
                            await DisplayAlert("Error", "Previous login data incorect. Please re-login using new data.", "OK");
                            EnableButtons();
                        }
                    }
                    else
                    {
                       // A failed or cancelled biometric check just unlocks the screen so the user
                       // can log in manually.
                       EnableButtons();
                    }
                }
                else
                {
                    // Reached when no username is stored; both stored keys are then removed so
                    // stored credentials start from nothing.
                    await DisplayAlert("Login data error", "No login data detected. Your name/password may have been changed, or never been used on this device before. Please login manually.", "OK");
                    SecureStorage.Remove("Username");
                    SecureStorage.Remove("Password");

                    EnableButtons();
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in validating biometric data.");
            }
        }

        private async void BtnFingerprint_Clicked(object sender, EventArgs e)
        {
            // Starts the same flow used automatically in OnAppearing, without awaiting it.
            BiometricLogin();
        }

        //method to disable buttons
        public void DisableButtons()
        {
            try
            {
                btnFingerprint.IsEnabled = false;
                btnForgotPassword.IsEnabled = false;
                btnLogin.IsEnabled = false;
                btnSignUp.IsEnabled = false;
                btnForgotUserName.IsEnabled = false;
                // Starting the activity indicator together with disabling every button and entry
                // shows the user that work is in progress.
                loginActivityIndicator.IsRunning = true;
                entryUsername.IsEnabled = false;
                entryPassword.IsEnabled = false;
            }
            catch
            {
                // If disabling a control throws, the view model's busy bar is hidden before the
                // exception is rethrown to the caller's handler.
                _viewModelInstance.BusyBarVisibility = false;
                throw;
            }
        }

        //method to enable buttons
        public void EnableButtons()
        {
            try
            {
                btnFingerprint.IsEnabled = true;
                btnForgotPassword.IsEnabled = true;
                btnLogin.IsEnabled = true;
                btnSignUp.IsEnabled = true;
                btnForgotUserName.IsEnabled = true;
                // Stopping the indicator here pairs with DisableButtons, so each path that ends an
                // action calls this to return the screen to its idle state.
                loginActivityIndicator.IsRunning = false;
                entryUsername.IsEnabled = true;
                entryPassword.IsEnabled = true;
            }
            catch
            {
                // Rethrows unchanged, leaving the caller's catch block to report the error.
                throw;
            }
        }

        #endregion

        #region Control Events

        //on clicking forgot password button, do following...
        private void BtnForgotPassword_Clicked(object sender, EventArgs e)
        {
            try
            {
                DisableButtons();
                // Buttons are locked before the modal push so a second tap cannot open another
                // page; they are unlocked only if the push throws here.
                Navigation.PushModalAsync(new ResetPasswordPage());
            }
            catch (Exception ex)
            {
                EnableButtons();
                ExceptionDisplay(ex, "Error occured while navigating to reset password page.");
            }
        }

        //on clicking sign up button, do following...
        private void BtnSignUp_Clicked(object sender, EventArgs e)
        {
            try
            {
                DisableButtons();
                // Same lock-then-push pattern as the reset password button, opening the
                // registration page.
                Navigation.PushModalAsync(new RegistrationPage());
            }
            catch (Exception ex)
            {
                EnableButtons();
                ExceptionDisplay(ex, "Error occured while navigating to registration page.");
            }
        }

        private void BtnForgotUserName_Clicked(object sender, EventArgs e)
        {
            try
            {
                DisableButtons();
                // Opens the forgot-username page modally; the error message text is shared with
                // the reset password handler.
                Navigation.PushModalAsync(new ForgotUserNamePage());
            }
            catch (Exception ex)
            {
                EnableButtons();
                ExceptionDisplay(ex, "Error occured while navigating to reset password page.");
            }
        }

        #endregion
    }
}

/*
 * Runs a change-password form with three fields: the current password, a new password and its
 * confirmation. Typing in a field hides that field's empty-field label and caps its length, and
 * eye buttons toggle a reveal label for each field. Submitting disables the controls, then checks
 * for empty fields, tests the new password against StringHelper._passwordRegex and compares it
 * with the confirmation. When every check passes, SetNewPasswordAsync posts the change, and its
 * finally block turns the controls back on. On success the password in secure storage is replaced
 * and the app starts over at the login page.
 */
using System;
using System.Text.RegularExpressions;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Services;
using VeldaNo.ViewModels.Authentication;
using VeldaNo.Views.DetailViews;
using VeldaNo.Views.MasterDetail;
using VeldaNo.Views.QuickAccess;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    /// <summary>
    /// Forgot login.
    /// </summary>
    public partial class ForgotLogin : BaseContentPage
    {
        /// <summary>
        /// The view model instance.
        /// </summary>
        ForgotLoginViewModel _viewModelInstance;

        /// <summary>
        /// Initializes a new instance of the <see cref="T:VeldaNo.Views.Authentication.ForgotLogin"/> class.
        /// </summary>
        public ForgotLogin()
        {
            try
            {
                InitializeComponent();
                // Records this page as the app's current page before anything else can fail, so
                // the record is set even if later setup throws.
                App._currentPage = typeof(ForgotLogin);

                this.PageTitle = StringHelper._changePasswordPageTitle;

                NavigationPage.SetHasNavigationBar(this, false);
                _viewModelInstance = new ForgotLoginViewModel(this);
                // Only Android gets the two-colour gradient. On other platforms the stack is
                // filled with the start colour alone.
                if (Device.RuntimePlatform == Device.Android)
                {
                    stackGradient.StartColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                    stackGradient.EndColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientEndColor);
                }
                else
                {
                    stackGradient.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                }
                // Handlers are attached only after the binding context is set, so they read
                // view-model values that are already wired to the entries.
                BindingContext = _viewModelInstance;
                entryCurrentPassword.TextChanged += EntryCurrentPassword_TextChanged;
                entryPassword.TextChanged += EntryPassword_TextChanged;
                entryConfirmPassword.TextChanged += EntryConfirmPassword_TextChanged;

            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while initialized forgot login page.");
            }
        }

        /// <summary>
        /// Entries the confirm password text changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void EntryConfirmPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The guard checks the view-model value, not e.NewTextValue. Clearing the field
                // therefore neither hides the label nor trims anything.
                if (!string.IsNullOrEmpty(_viewModelInstance.ConfirmPassword))
                {
                    lblEmptyConfirmPassowrdValidation.IsVisible = false;
                    // Caps the field at 25 characters by putting back the previous text. For
                    // example, typing a 26th character gives a NewTextValue of length 26, which
                    // restores the 25-character OldTextValue. A paste that jumps past 25 is undone
                    // in the same way.
                    if (e.NewTextValue.Length > 25)
                    {
                        _viewModelInstance.ConfirmPassword = e.OldTextValue;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while validating the username.");
            }
        }

        /// <summary>
        /// Entries the password text changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void EntryPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Same rule as the confirmation field: the label is hidden and the 25-character
                // cap applies only while the view-model value is non-empty.
                if (!string.IsNullOrEmpty(_viewModelInstance.Password))
                {
                    lblEmptyPassowrdValidation.IsVisible = false;
                    if (e.NewTextValue.Length > 25)
                    {
                        _viewModelInstance.Password = e.OldTextValue;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "error occurred in password changed event");
            }
        }

        /// <summary>
        /// Entries the current password text changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void EntryCurrentPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Same rule again for the current password, using its own label and view-model
                // property.
                if (!string.IsNullOrEmpty(_viewModelInstance.CurrentPassword))
                {
                    lblEmptyCurrentPassowordValidation.IsVisible = false;
                    if (e.NewTextValue.Length > 25)
                    {
                        _viewModelInstance.CurrentPassword = e.OldTextValue;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "error occurred in password changed event");
            }
        }

        /// <summary>
        /// Disables the buttons.
        /// </summary>
        public void DisableButtons()
        {
            // Locks the submit button and all three entries so that no second submit or edit can
            // happen while a check or request is running.
            try
            {
                btnSubmit.IsEnabled = false;
                entryConfirmPassword.IsEnabled = false;
                entryPassword.IsEnabled = false;
                entryCurrentPassword.IsEnabled = false;
            }
            catch (Exception ex)
            {
                // If disabling fails, the busy bar is hidden before the error is shown.
                _viewModelInstance.BusyBarVisibility = false;
                ExceptionDisplay(ex, "Error in disabling buttons.");
            }
        }

        /// <summary>
        /// Enables the buttons.
        /// </summary>
        public void EnableButtons()
        {
            // Called from every validation-failure path and from SetNewPasswordAsync's finally
            // block, so the form becomes usable again after each attempt.
            try
            {
                btnSubmit.IsEnabled = true;
                entryConfirmPassword.IsEnabled = true;
                entryPassword.IsEnabled = true;
                entryCurrentPassword.IsEnabled = true;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error in enabling buttons.");
            }
        }

        /// <summary>
        /// Benefitses the command.
        /// </summary>
        public void BenefitsCommand()
        {
            try
            {
                // The page is shown modally, so it is popped first. The pop is not awaited, so the
                // Detail swap on the master-detail page starts at once.
                Navigation.PopModalAsync();
                MasterDetPage.MDPage.Detail = new MyBenefitsMembersPage();
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while navigating to benefits page.");
            }
        }

        /// <summary>
        /// Homes the command.
        /// </summary>
        public void HomeCommand()
        {
            try
            {
                // Same pattern as BenefitsCommand, with the dashboard as the target.
                Navigation.PopModalAsync();
                MasterDetPage.MDPage.Detail = new DashboardPage();
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while navigating to home page.");
            }
        }

        /// <summary>
        /// Searches the command.
        /// </summary>
        public void SearchCommand()
        {
            try
            {
                // Same pattern as BenefitsCommand, with the search page as the target.
                Navigation.PopModalAsync();
                MasterDetPage.MDPage.Detail = new SearchPage();
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while navigating to search page.");
            }
        }

        /// <summary>
        /// Handles the Clicked event of the BtnSubmit control.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void BtnSubmit_Clicked(object sender, EventArgs e)
        {
            try
            {

                // The emptiness test reads the entries' Text, while the checks that follow read
                // the view-model values.
                if (!string.IsNullOrEmpty(entryCurrentPassword.Text) && !string.IsNullOrEmpty(entryPassword.Text) && !string.IsNullOrEmpty(entryConfirmPassword.Text))
                {
                    // Controls are disabled before validating. Each failure branch below
                    // re-enables them, and the success path leaves them disabled until the request
                    // finishes.
                    DisableButtons();
                    // regular expression for password validation.
                    Regex rStrongPassword = new Regex(StringHelper._passwordRegex);
                    var isValidPassword = rStrongPassword.IsMatch(_viewModelInstance.Password);
                    var isMatchedPassword = (_viewModelInstance.ConfirmPassword == _viewModelInstance.Password);

                    // The regex failure is reported first. A password that fails the regex never
                    // reaches the match check, so only one alert appears per submit.
                    if (!isValidPassword)
                    {
                        DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._passwordValidationMessage, StringHelper._ok);
                        EnableButtons();
                    }
                    else if (!isMatchedPassword)
                    {
                        DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._validPasswordUnmatchedPasswordMessage, StringHelper._ok);
                        EnableButtons();
                    }

                    // The request goes out only when both checks pass. It is not awaited, so this
                    // handler returns before the service answers, with the form still disabled.
                    if (isValidPassword && isMatchedPassword)
                    {
                        SetNewPasswordAsync();
                    }
                }
                else
                {
                    // Each empty view-model field shows its own label. Several labels can appear
                    // in one pass, and EnableButtons may run more than once, which is harmless.
                    DisableButtons();

                    if (string.IsNullOrEmpty(_viewModelInstance.CurrentPassword))
                    {
                        lblEmptyCurrentPassowordValidation.IsVisible = true;
                        EnableButtons();
                    }
                    if (string.IsNullOrEmpty(_viewModelInstance.Password))
                    {
                        lblEmptyPassowrdValidation.IsVisible = true;
                        EnableButtons();
                    }
                    if (string.IsNullOrEmpty(_viewModelInstance.ConfirmPassword))
                    {
                        lblEmptyConfirmPassowrdValidation.IsVisible = true;
                        EnableButtons();
                    }

                    // This also re-enables the form when neither the new nor the confirm label is
                    // showing. For example, when only the current password was empty, or when no
                    // view-model value was empty even though an entry's text was.
                    if (!lblEmptyPassowrdValidation.IsVisible && !lblEmptyConfirmPassowrdValidation.IsVisible)
                    {
                        EnableButtons();
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occurred in validating the user details.");
            }
        }

        /// <summary>
        /// On the back pressed.
        /// </summary>
        public override void BackPressed()
        {
            // Back closes the modal without touching the form state.
            Navigation.PopModalAsync();
        }

        /// <summary>
        /// Sets the new password async.
        /// </summary>
        public async void SetNewPasswordAsync()
        {
            try
            {
                // Reading a missing "Access_Token" or a null value throws here. The catch below
                // handles it, and the finally block still re-enables the form.
                var service = new APIService(APIHelper._ssoBaseUrl, Application.Current.Properties["Access_Token"].ToString());
                // The user id comes from application properties, not from the form. Both the
                // confirmation and the new password are sent as separate fields.
                var changePassword = JsonConvert.SerializeObject(new ChangePasswordModel
                {
                    UserId = Convert.ToString(Application.Current.Properties["AccountID"]),
                    CurrentPassword = _viewModelInstance.CurrentPassword,
                    ConfirmPassword = _viewModelInstance.ConfirmPassword,
                    NewPassword = _viewModelInstance.Password
                });
                // string to read the response result.
                var result = await service.Post<string, string>(changePassword, APIHelper._changePassword, StringHelper._jsonContentType);
                // Success requires the response to equal StringHelper._PasswordSuccess exactly.
                // Any other text, including null, falls through to the invalid-user alert.
                if (result != null && result == StringHelper._PasswordSuccess)
                {
                    // The alert is awaited, so secure storage is updated and the login page
                    // replaces the root only after the user dismisses it.
                    await DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._changedPasswordMessage, StringHelper._ok);
                    // The stored password is what a fingerprint sign-in sends, so it follows the change.
                    await Xamarin.Essentials.SecureStorage.SetAsync("Password", _viewModelInstance.Password);
                    // Replacing MainPage drops the modal and the master-detail stack in one step,
                    // so the user has to sign in again with the new password.
                    Application.Current.MainPage = new LoginPage();
                }
                else
                {
                    await DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._invalidUserIDMessage, StringHelper._ok);
                }

            }
            catch (Exception ex)
            {
                // Errors are shown only while the device is online. When offline, the failure
                // shows no message here, and the finally block still re-enables the form.
                if (IsConnectedToInternet())
                {
                    ExceptionDisplay(ex, "Error occurred while sending request to change password.");
                }
            }
            finally
            {
                // Runs on success, failure and exception alike. It is the only place that
                // re-enables the form after a request goes out.
                EnableButtons();
            }
        }

        /// <summary>
        /// Handles the Clicked event of the BtnShowConfirmPasswordIcon control.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void BtnShowConfirmPasswordIcon_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Nothing happens while the field is empty. The icon then keeps whatever state it
                // had.
                if (!string.IsNullOrEmpty(_viewModelInstance.ConfirmPassword))
                {
                    // The icon is chosen from the label's state before the flip: a visible label
                    // gets EyeSmall and is then hidden, while a hidden label gets EyeSlash and is
                    // then shown.
                    if (lblShowConfirmPassword.IsVisible)
                    {
                        btnShowConfirmPasswordIcon.Image = _viewModelInstance.Brand.Images.EyeSmall;
                    }
                    else
                    {
                        btnShowConfirmPasswordIcon.Image = _viewModelInstance.Brand.Images.EyeSlash;
                    }
                    lblShowConfirmPassword.IsVisible = !lblShowConfirmPassword.IsVisible;
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in changing the visiblity icon.");
            }
        }

        /// <summary>
        /// Handles the Clicked event of the BtnShowPasswordIcon control.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void BtnShowPasswordIcon_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Same toggle rule as the confirmation field, applied to the new password's label
                // and icon.
                if (!string.IsNullOrEmpty(_viewModelInstance.Password))
                {
                    if (lblShowPassword.IsVisible)
                    {
                        btnShowPasswordIcon.Image = _viewModelInstance.Brand.Images.EyeSmall;
                    }
                    else
                    {
                        btnShowPasswordIcon.Image = _viewModelInstance.Brand.Images.EyeSlash;
                    }
                    lblShowPassword.IsVisible = !lblShowPassword.IsVisible;
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occurred in changing the visiblity icon.");
            }
        }

        /// <summary>
        /// Handles the Clicked event of the BtnShowCurrentPasswordIcon control.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void BtnShowCurrentPasswordIcon_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Same toggle rule, applied to the current password's label and icon.
                if (!string.IsNullOrEmpty(_viewModelInstance.CurrentPassword))
                {
                    if (lblShowCurrentPassword.IsVisible)
                    {
                        btnShowCurrentPasswordIcon.Image = _viewModelInstance.Brand.Images.EyeSmall;
                    }
                    else
                    {
                        btnShowCurrentPasswordIcon.Image = _viewModelInstance.Brand.Images.EyeSlash;
                    }
                    lblShowCurrentPassword.IsVisible = !lblShowCurrentPassword.IsVisible;
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occurred in changing the visiblity icon.");
            }
        }
    }
}

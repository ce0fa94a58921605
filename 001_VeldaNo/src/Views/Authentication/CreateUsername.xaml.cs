/*
 * Runs a registration page that collects a username, password, confirmation and email, checks them
 * on the device and posts a registration request. The constructor builds and binds the view model,
 * applies the brand colours and hooks a TextChanged handler to each field. Those handlers hide the
 * empty-field labels and cap input length. BtnRegister_Clicked first flags empty fields, then
 * checks the email, the password and the agreement checkbox, and copies the entries into
 * UserRegistration before calling CreateNewUserAsync. DisableButtons and EnableButtons lock and
 * unlock the form around alerts and the network call. CreateNewUserAsync posts the model as JSON
 * and either switches to the login page or shows a message and unlocks the form.
 */
using VeldaNo.CustomControls;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Services;
using VeldaNo.Views.Authentication;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.Authentication
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateUsername : BaseContentPage
    {
        /// <summary>
        /// Created in the constructor with this page passed in, then set as BindingContext. Its
        /// Username, Password, ConfirmPassword and Email properties are what the handlers read and
        /// reset, and its Brand supplies the colours, the images and the alert title.
        /// </summary>
        ViewModels.Authentication.CreateUsernameViewModel _viewModelInstance;
        /// <summary>
        /// Model passed in by the caller. BtnRegister_Clicked fills in its organisation id and
        /// credentials before CreateNewUserAsync serialises it.
        /// </summary>
        public RegisterModel UserRegistration { get; set; }
        public CreateUsername(RegisterModel model)
        {
            try
            {
                InitializeComponent();
                App._currentPage = typeof(CreateUsername);
                PageTitle = StringHelper._registrationPageTitle;
                _viewModelInstance = new ViewModels.Authentication.CreateUsernameViewModel(this);
                // On Android both gradient endpoints are set; other platforms get only a flat
                // background in the start colour.
                if (Device.RuntimePlatform == Device.Android)
                {
                    stackGradient.StartColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                    stackGradient.EndColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientEndColor);
                }
                else
                {
                    stackGradient.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                }
                BindingContext = _viewModelInstance;
                UserRegistration = model;
                // Handlers are attached only after the view model and UserRegistration are
                // assigned, because each handler reads the view model.
                entryUsername.TextChanged += EntryUsername_TextChanged;
                entryPassword.TextChanged += EntryPassword_TextChanged;
                entryConfirmPassword.TextChanged += EntryConfirmPassword_TextChanged;
                entryEmail.TextChanged += EntryEmail_TextChanged;
                NavigationPage.SetHasNavigationBar(this, false);
            }
            catch (Exception ex)
            {
                // A failure during construction is reported through ExceptionDisplay instead of
                // propagating, so the page object is still created even if it is only partly
                // initialised.
                ExceptionDisplay(ex, "Error occured while initializing create username page.");
            }
        }

        private void EntryEmail_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // This reads the view-model Email, not e.NewTextValue, so the empty-field label is
                // hidden only once that property holds text.
                if (!string.IsNullOrEmpty(_viewModelInstance.Email))
                {
                    lblEmptyEmailValidation.IsVisible = false;
                    // Caps the email at 50 characters by writing the previous text back: typing a
                    // 51st character restores the 50-character OldTextValue.
                    if (e.NewTextValue.Length > 50)
                    {
                        _viewModelInstance.Email = e.OldTextValue;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in validating email field.");
            }
        }
        private void EntryConfirmPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(_viewModelInstance.ConfirmPassword))
                {
                    lblEmptyConfirmPasswordValidation.IsVisible = false;
                    // Same revert as in the email handler, with a 25-character limit.
                    if (e.NewTextValue.Length > 25)
                    {
                        _viewModelInstance.ConfirmPassword = e.OldTextValue;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in validating confirm password field.");
            }
        }
        private void EntryPassword_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(_viewModelInstance.Password))
                {
                    lblEmptyPasswordValidation.IsVisible = false;
                    // Typing a 26th character restores the 25-character previous password.
                    if (e.NewTextValue.Length > 25)
                    {
                        _viewModelInstance.Password = e.OldTextValue;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in validating password feild.");
            }
        }
        private void EntryUsername_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(_viewModelInstance.Username))
                {
                    lblEmptyUsernameValidation.IsVisible = false;
                    // Username uses the same 25-character cap.
                    if (e.NewTextValue.Length > 25)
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
        /// <summary>
        /// Locks the register button and the four entries and starts the spinner. EnableButtons is
        /// its exact inverse, and the register flow pairs the two around alerts and the request.
        /// </summary>
        public void DisableButtons()
        {
            try
            {
                btnRegister.IsEnabled = false;
                entryConfirmPassword.IsEnabled = false;
                entryUsername.IsEnabled = false;
                entryEmail.IsEnabled = false;
                entryPassword.IsEnabled = false;
                RegisterActivityIndicator.IsRunning = true;
            }
            catch
            {
                // Rethrows unchanged, so failures reach the caller's own handler.
                throw;
            }
        }
        public void EnableButtons()
        {
            try
            {
                btnRegister.IsEnabled = true;
                entryConfirmPassword.IsEnabled = true;
                entryUsername.IsEnabled = true;
                entryEmail.IsEnabled = true;
                entryPassword.IsEnabled = true;
                RegisterActivityIndicator.IsRunning = false;
            }
            catch
            {
                throw;
            }
        }
        private async void BtnRegister_Clicked(object sender, EventArgs e)
        {
            try
            {
                // True when any of the four entries is null or empty. Only when all four hold text
                // does the else branch run validation.
                if(!(!string.IsNullOrEmpty(entryUsername.Text) && !string.IsNullOrEmpty(entryPassword.Text) && !string.IsNullOrEmpty(entryConfirmPassword.Text) && !string.IsNullOrEmpty(entryEmail.Text)))
                {
                    // The form is disabled first, then each empty field shows its label and
                    // re-enables the form, so any empty field leaves the controls usable again.
                    DisableButtons();
                    if (string.IsNullOrEmpty(_viewModelInstance.Password))
                    {
                        lblEmptyPasswordValidation.IsVisible = true;
                        EnableButtons();
                    }
                    if (string.IsNullOrEmpty(_viewModelInstance.Username))
                    {
                        lblEmptyUsernameValidation.IsVisible = true;
                        EnableButtons();
                    }
                    if (string.IsNullOrEmpty(_viewModelInstance.ConfirmPassword))
                    {
                        lblEmptyConfirmPasswordValidation.IsVisible = true;
                        EnableButtons();
                    }
                    if (string.IsNullOrEmpty(_viewModelInstance.Email))
                    {
                        lblEmptyEmailValidation.IsVisible = true;
                        EnableButtons();
                    }
                    if (!lblEmptyUsernameValidation.IsVisible && !lblEmptyPasswordValidation.IsVisible && !lblEmptyEmailValidation.IsVisible && lblEmptyConfirmPasswordValidation.IsVisible)
                    {
                        EnableButtons();
                    }
                }
                else
                {
                    // The form is unlocked before validation, so the agreement alert below leaves
                    // the controls usable.
                    EnableButtons();
                    // Email is matched case-insensitively and the password pattern with default
                    // options. The confirmation must equal the password exactly, compared
                    // ordinally and case-sensitively.
                    bool isEmailValid = Regex.IsMatch(_viewModelInstance.Email, StringHelper._emailRegex, RegexOptions.IgnoreCase);
                    Regex passValidation = new Regex(StringHelper._passwordRegex);
                    bool isPasswordValid = passValidation.IsMatch(_viewModelInstance.Password);
                    bool didPasswordsMatch = _viewModelInstance.ConfirmPassword == _viewModelInstance.Password;
                    // Registration goes ahead only when all three checks pass and the checkbox
                    // image equals the checked icon string set by Agree_Clicked.
                    if (isEmailValid & isPasswordValid & didPasswordsMatch && (string)agree.Image == StringHelper._iconCheckedCheckbox)
                    {
                        // Copies the entry texts, not the view-model values, into the model,
                        // together with a fixed organisation id.
                        UserRegistration.OrganizationId = 5;
                        UserRegistration.Email = entryEmail.Text;
                        UserRegistration.Password = entryPassword.Text;
                        UserRegistration.UserName = entryUsername.Text;
                        // CreateNewUserAsync is async void and not awaited: it runs until its
                        // first await and then returns here. DisableButtons then locks the form
                        // while the request is pending, and CreateNewUserAsync unlocks it on every
                        // outcome except success.
                        CreateNewUserAsync(UserRegistration);
                        DisableButtons();
                    }
                    else if (isEmailValid & isPasswordValid & didPasswordsMatch && (string)agree.Image == StringHelper._iconUncheckedCheckbox)
                    {
                        // The checkbox is the only failing condition here, and the form is still
                        // enabled from the earlier EnableButtons call.
                        await DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._agreementStatement, StringHelper._ok);
                    }
                    else
                    {
                        // The form stays locked while an alert is awaited, and each branch below
                        // re-enables it after the user dismisses the alert. Example: a valid email
                        // and password with a mismatched confirmation shows the not-matched
                        // message.
                        DisableButtons();
                        if (isEmailValid)
                        {
                            if (isPasswordValid)
                            {
                                if (!didPasswordsMatch)
                                {
                                    await DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._passwordNotMatched, StringHelper._ok);
                                    EnableButtons();
                                }
                            }
                            else
                            {
                                await DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._passwordValidationMessage, StringHelper._ok);
                                EnableButtons();
                            }
                        }
                        else
                        {
                            // With an invalid email, the message depends on the password checks.
                            // For example, a valid password with a mismatched confirmation gives
                            // the combined email and password message.
                            if (isPasswordValid)
                            {
                                if (didPasswordsMatch)
                                {
                                    // The password is valid and confirmed, so only the email is at
                                    // fault.
                                    await DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._validEmailMessage, StringHelper._ok);
                                    EnableButtons();
                                }
                                else
                                {
                                    await DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._invalidEmailPasswordMessage, StringHelper._ok);
                                    EnableButtons();
                                }
                            }
                            else
                            {
                                await DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._invalidEmailPasswordValidation, StringHelper._ok);
                                EnableButtons();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in validating fields in create username page.");
            }
        }
        /// <summary>
        /// Acts only when a password has been entered. The icon is chosen from the label's state
        /// before the toggle: hiding the label sets EyeSmall, and showing it sets EyeSlash.
        /// </summary>
        private void BtnPasswordVisibility_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(_viewModelInstance.Password))
                {
                    if (lblShowPassword.IsVisible)
                    {
                        btnPasswordVisibility.Image = _viewModelInstance.Brand.Images.EyeSmall;
                    }
                    else
                    {
                        btnPasswordVisibility.Image = _viewModelInstance.Brand.Images.EyeSlash;
                    }
                    lblShowPassword.IsVisible = !lblShowPassword.IsVisible;
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in validating password visibility icon.");
            }
        }
        /// <summary>
        /// Same toggle for the confirmation field, keyed on ConfirmPassword and
        /// lblShowConfirmPassword.
        /// </summary>
        private void BtnConfirmPasswordVisibility_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(_viewModelInstance.ConfirmPassword))
                {
                    if (lblShowConfirmPassword.IsVisible)
                    {
                        btnConfirmPasswordVisibility.Image = _viewModelInstance.Brand.Images.EyeSmall;
                    }
                    else
                    {
                        btnConfirmPasswordVisibility.Image = _viewModelInstance.Brand.Images.EyeSlash;
                    }
                    lblShowConfirmPassword.IsVisible = !lblShowConfirmPassword.IsVisible;
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in validating confirm password visibility icon.");
            }
        }
        /// <summary>
        /// The checkbox state is the button's image string itself, which BtnRegister_Clicked
        /// compares against the StringHelper icons. Any image other than the unchecked icon
        /// switches to unchecked.
        /// </summary>
        private void Agree_Clicked(object sender, EventArgs e)
        {
            try
            {
                if ((string)agree.Image == StringHelper._iconUncheckedCheckbox)
                {
                    agree.Image = StringHelper._iconCheckedCheckbox;
                }
                else
                {
                    agree.Image = StringHelper._iconUncheckedCheckbox;
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in validating visibility of agree icon.");
            }
        }
        /// <summary>
        /// Posts the registration and reacts to the raw string reply. Callers do not await it, so
        /// all outcome handling, including unlocking the form, happens here.
        /// </summary>
        public async void CreateNewUserAsync(RegisterModel userModel)
        {
            try
            {
                // Built on each call against the SSO base URL with null as its second argument.
                // The model is serialised with Newtonsoft.Json and sent as the request body.
                APIService service = new APIService(APIHelper._ssoBaseUrl, null);
                var registerUser = JsonConvert.SerializeObject(userModel);

                var result = await service.Post<string, string>(
                    data: registerUser,
                    route: APIHelper._registerUser,
                    contentType: StringHelper._jsonContentType);

                // Success is a reply that, lowercased and trimmed, equals StringHelper._true. The
                // page then replaces MainPage with a new LoginPage instead of re-enabling the
                // form.
                if (result != null && result.ToLower().Trim() == StringHelper._true)
                {
                    await DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._userRegistrationSuccssfulMessage, StringHelper._ok);
                    Application.Current.MainPage = new LoginPage();
                }
                else if (new List<string>() { StringHelper._registrationMessage, StringHelper._userAlreadyRegisteredMessage, StringHelper._usernameExistsRegistrationMessage }.Contains(result))
                {
                    // Known server messages are matched exactly, without lowercasing or trimming,
                    // and shown to the user word for word.
                    await DisplayAlert(_viewModelInstance.Brand._appName, result, StringHelper._ok);
                    EnableButtons();
                }
                else if (result != null && result.ToLower().Trim() == "masterid = 0")
                {
                    // Reached when the reply, lowercased and trimmed, is the literal text
                    // "masterid = 0"; for example, " MasterId = 0 " lands here.
                    await DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._NoMemberData, StringHelper._ok);
                    EnableButtons();
                }
                else
                {
                    // Any other reply falls through to the generic invalid user id message.
                    await DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._invalidUserIDMessage, StringHelper._ok);
                    EnableButtons();
                }

            }
            catch (Exception ex)
            {
                // The error alert and logging happen only when a connection is reported. When
                // offline, the form is simply re-enabled with no message.
                if (IsConnectedToInternet())
                {
                    await DisplayAlert(_viewModelInstance.Brand._appName, StringHelper._responseErrorMessage, StringHelper._ok);
                    VeldaNo.Helpers.ExceptionHelper.GetExceptionMessage(ex, "Error occured while sending request to create a new user.");
                }
                // Runs on every exception path, so a failed request leaves the form usable again.
                EnableButtons();
            }
        }
    }
}

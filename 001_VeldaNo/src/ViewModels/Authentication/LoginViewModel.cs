/*
 * Logs a user in by posting their credentials as a form to the SSO token endpoint and reading the
 * returned JWT for its subject and selected claims. Values taken from the token are written to
 * Application.Current.Properties and SettingsManager, and the credentials are kept in
 * SecureStorage. After registering the device with its App Center install id, it replaces
 * Application.Current.MainPage with a welcome, main or email-confirmation page. The LoginPage
 * given to the constructor is called back on the failure paths to re-enable its buttons and show
 * errors.
 */
using VeldaNo.Clients;
using VeldaNo.Helpers;
using VeldaNo.Interfaces;
using VeldaNo.Models;
using VeldaNo.Plugin;
using VeldaNo.Services;
using VeldaNo.Views;
using VeldaNo.Views.Authentication;
using VeldaNo.Views.DetailViews;
using VeldaNo.Views.MasterDetail;
using VeldaNo.Views.WalkThrough;
using Microsoft.AppCenter;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.Authentication
{
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Kept so the failure paths can re-enable the page's buttons, check connectivity and show
        /// exception details.
        /// </summary>
        LoginPage _viewInstance;
        private string _username;
        private string _password;
        /// <summary>
        /// Resolved from DependencyService only once validation starts, and used to report a
        /// successful login.
        /// </summary>
        IEventTracker eventTracker;
        public string Username
        {
            get { return _username; }
            set { _username = value; OnPropertyChanged(nameof(Username)); }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; OnPropertyChanged(nameof(Password)); }
        }

     
        public LoginViewModel(LoginPage loginPage)
        {
            _viewInstance = loginPage;
        }
   
        /// <summary>
        /// Validates user's credentials on SSO and redirect to selected page
        /// </summary>
        /// <param name="authentication">Class containing value of the AuthenticationModel</param>
        public async void ValidateUserDetails(AuthenticationModel authentication)
        {
            try
            {
                // A null model does nothing at all, so EnableButtons is not called on this path.
                if (authentication != null)
                {
                    eventTracker = DependencyService.Get<IEventTracker>();
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    HttpClient client = new HttpClient();
                    // The form pairs a fixed delegation grant, scope, client and organization id
                    // with the user's name and password.
                    dict.Add("grant_type", "delegation");
                    dict.Add("scope", "api1");
                    dict.Add("client_id", "api1.client");
                    dict.Add("client_secret", "secret");
                    dict.Add("Username", authentication.UserName);
                    dict.Add("Password", authentication.Password);
                    dict.Add("OrganizationId", "5");

                    // FormUrlEncodedContent sends the dictionary as key=value pairs in the body of
                    // a POST to the token endpoint under the SSO base url.
                    var req = new HttpRequestMessage(HttpMethod.Post, APIHelper._ssoBaseUrl + "/connect/token") { Content = new FormUrlEncodedContent(dict) };
                    var response = await client.SendAsync(req);

                    // Any non-2xx status is treated as invalid credentials in the else branch.
                    if (response.IsSuccessStatusCode)
                    {
                        string res = await response.Content.ReadAsStringAsync();

                        TokenModel tokenReply = JsonConvert.DeserializeObject<TokenModel>(res);
                        var handler = new JwtSecurityTokenHandler();

                        // ReadToken decodes the access token string so its subject and claims can
                        // be read; the as-cast gives null if the token is not a JwtSecurityToken.
                        JwtSecurityToken jwt = handler.ReadToken(tokenReply.access_token.ToString()) as JwtSecurityToken;
                        // The subject holds the numeric member id that becomes MasterID below.
                        string masterID = jwt.Subject;
                        var claims = jwt.Claims;

                        if (claims != null)
                        {
                            foreach (Claim claim in claims)
                            {
                                // Contains matches any claim type that includes the text, so a
                                // namespaced type ending in AccountID also matches.
                                if (claim.Type.Contains("AccountID"))
                                {
                                    Application.Current.Properties["AccountID"] = claim.Value;
                                }
                                if (claim.Type.Contains("IsEmailVerified"))
                                {
                                    // Boolean.Parse accepts "True" or "false" in any case and
                                    // throws on other text, which lands in the catch block.
                                    SettingsManager.UserVerifiedEmail = Boolean.Parse(claim.Value);
                                }
                            }
                        }

                        if (masterID != null || masterID != string.Empty)
                        {
                            // Convert.ToInt32 turns "42" into 42, returns 0 for null and throws on
                            // non-numeric text.
                            authentication.MasterID = Convert.ToInt32(masterID);

                            // A zero id means there is no member data, so the stored credentials
                            // are removed and the user stays on the login page.
                            if (authentication.MasterID != 0)
                            {
                                SettingsManager.MasterId = authentication.MasterID;
                                Application.Current.Properties["MasterID"] = authentication.MasterID;
                            }
                            else  //if MasterID is zero
                            {
                                SecureStorage.Remove("Username");
                                SecureStorage.Remove("Password");
                                //show error and go back to login page
                                await Application.Current.MainPage.DisplayAlert("Login Error",
                                                                                 StringHelper._NoMemberData,
                                                                                 StringHelper._ok,
                                                                                 StringHelper._cancel);

                                _viewInstance.EnableButtons();
                                return;
                            }
                        }

                        //Save bearer token, login time and expiry

                        Application.Current.Properties["Access_Token"] = tokenReply.access_token;
                        // Login time is stored as local DateTime text beside expires_in, the token
                        // lifetime from the reply.
                        Application.Current.Properties["Login_Time"] = DateTime.Now.ToString();
                        Application.Current.Properties["ExpiryInMinutes"] = tokenReply.expires_in;

                        //store username and password securely
                        await SecureStorage.SetAsync("Username", authentication.UserName);
                        // These are the same keys the zero-MasterID branch removes.
                        await SecureStorage.SetAsync("Password", authentication.Password);

          


                        //Register Device to SSO
                        Guid? installId = await AppCenter.GetInstallIdAsync();
                        // A null install id becomes an empty string, since ToString on an empty
                        // nullable returns "".
                        DeviceService.RegisterDevice(installId.ToString());

                        // The first successful login turns FirstLogin off and sends the user to
                        // the welcome page instead of the main page.
                        if (SettingsManager.FirstLogin)
                        {
                            SettingsManager.FirstLogin = false;
                            Application.Current.Properties["isLoginFirstTime"] = false;
                            Application.Current.Properties["isWalkthroughScreen"] = true;
                            Application.Current.MainPage = new WelcomePage();
                        }
                        else
                        {
                            Application.Current.Properties["isWalkthroughScreen"] = false;

                            // Only users whose token marks their email as verified get the
                            // UserLoggedIn event and the main page; the others go to ConfirmEmail.
                            if (SettingsManager.UserVerifiedEmail == true)
                            {
                                eventTracker.SendEvent("UserLoggedIn", "Brand", Brand._appName);
                                Application.Current.MainPage = new MasterDetPage();
                            }
                            else
                                Application.Current.MainPage = new ConfirmEmail();
                        }
                    }
                    else
                    {
                        // Reached when the token endpoint rejects the request, for example with a
                        // 400 for wrong credentials.
                        await Application.Current.MainPage.DisplayAlert(StringHelper._invalidCredentialsTitle,
                                                                        StringHelper._invalidCredentials,
                                                                        StringHelper._ok,
                                                                        StringHelper._cancel);

                        _viewInstance.EnableButtons();

                    }
                }
            }
            catch (Exception ex)
            {
                // Buttons are re-enabled whatever failed, but an error is shown only when the page
                // reports an internet connection, so offline failures stay silent.
                _viewInstance.EnableButtons();
                if (_viewInstance.IsConnectedToInternet())
                {
                    _viewInstance.EnableButtons();
                    _viewInstance.ExceptionDisplay(ex, "Error occured while validating data from SSO.");
                }                
            }
        }  
    }
}

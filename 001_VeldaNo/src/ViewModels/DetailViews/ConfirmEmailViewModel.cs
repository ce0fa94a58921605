/*
 * Handles the e-mail confirmation page: on construction it loads the user's address into Email and
 * subscribes to the page's messages. "update email" sends Email to the profile service and "load
 * data" checks whether the address is verified; results and errors go back to the page as
 * MessagingCenter messages sent by this model. Each service call builds a new SsoClient from the
 * AccountID and Access_Token entries in Application.Current.Properties, so both must be present.
 * Failures reach the user as a "Display Error" message carrying a title, text and button label.
 */
using VeldaNo.Clients;
using VeldaNo.Models;
using VeldaNo.Views.DetailViews;
using System;
using System.Threading.Tasks;
using VeldaNo.Helpers;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.DetailViews
{
    public class ConfirmEmailViewModel : BaseViewModel
    {

        private string _email;
        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        /// <summary>
        /// SetData is not awaited, so it reports its own failures; the catch here only sees
        /// Subscribe's.
        /// </summary>
        public ConfirmEmailViewModel()
        {
            try

            {
                // Returns at its first await, so Subscribe runs while the profile is still loading
                // and Email may stay null for a while.
                SetData();

                Subscribe();

            }
            catch
            {
                MessagingCenter.Send(this, "Display Error", new[] { "Error", "Something went wrong.", "Ok" });
            }

        }

        /// <summary>
        /// Reads AccountID and Access_Token from Application.Current.Properties; a missing key or
        /// a failed request is shown as an error.
        /// </summary>
        public async Task SetData()
        {
            try
            {
                string userId = Convert.ToString(Application.Current.Properties["AccountID"]);
                SsoClient client = new SsoClient(APIHelper._ssoBaseUrl, Application.Current.Properties["Access_Token"].ToString());
                ProfileModel profile = await client.GetProfileDataForUserAsync(userId);

                Email = profile?.EmailAddress;
            }
            catch
            {
                MessagingCenter.Send(this, "Display Error", new[] { "Error", "Something went wrong.", "Ok" });
            }
        }


        /// <summary>
        /// Has no try of its own: a missing property key or a throwing client call leaves the
        /// exception to the "update email" handler, which shows the generic error.
        /// </summary>
        public async Task UpdateEmail()
        {
            string userId = Convert.ToString(Application.Current.Properties["AccountID"]);
            SsoClient client = new SsoClient(APIHelper._ssoBaseUrl, Application.Current.Properties["Access_Token"].ToString());
            string response = await client.UpdateEmailAddressForUserAsync(userId, Email);

            // An empty address or a refused request gives no reply, and nothing was sent.
            if (string.IsNullOrEmpty(response))
                MessagingCenter.Send(this, "Display Error", new[] { "Error", "Something went wrong.", "Ok" });
            else
                MessagingCenter.Send(this, "email sent");

        }

        public void Subscribe()
        {

            // Clearing first keeps a repeated call from stacking second handlers on the same
            // messages.
            TerminateSubs();

            MessagingCenter.Subscribe<ConfirmEmail>(this, "update email", async (sender) =>
            {
                try
                {
                    await UpdateEmail();
                }
                catch
                {
                    MessagingCenter.Send(this, "Display Error", new[] { "Error", "Something went wrong.", "Ok" });
                }
            });

            MessagingCenter.Subscribe<ConfirmEmail>(this, "load data", async (sender) =>
            {
                try
                {
                    await CheckIfConfirmed();
                }
                catch
                {
                    MessagingCenter.Send(this, "Display Error", new[] { "Error", "Something went wrong.", "Ok" });
                }
            });

            MessagingCenter.Subscribe<ConfirmEmail>(this, "terminate subscriptions", (sender) =>
            {

                // This also removes the handler that is running, so no message reaches the model
                // until Subscribe is called again.
                TerminateSubs();

            });


        }

        public void TerminateSubs()
        {
            MessagingCenter.Unsubscribe<ConfirmEmail>(this, "update email");
            MessagingCenter.Unsubscribe<ConfirmEmail>(this, "load data");
            MessagingCenter.Unsubscribe<ConfirmEmail>(this, "terminate subscriptions");
        }


        /// <summary>
        /// Marks the e-mail as verified in settings and tells the page, or asks the user to verify;
        /// a null profile counts as not verified.
        /// </summary>
        public async Task CheckIfConfirmed()
        {
            // Like UpdateEmail, it has no catch; the "load data" handler reports its failures.
            string userId = Convert.ToString(Application.Current.Properties["AccountID"]);
            SsoClient client = new SsoClient(APIHelper._ssoBaseUrl, Application.Current.Properties["Access_Token"].ToString());
            ProfileModel profile = await client.GetProfileDataForUserAsync(userId);

            if (profile != null && profile.IsVerified)
            {
                // Only a verified profile sets the flag; a not-verified answer leaves any earlier
                // value as it was.
                Plugin.SettingsManager.UserVerifiedEmail = true;

                MessagingCenter.Send(this, "user verified");
            }
            else
                MessagingCenter.Send(this, "Display Error", new[] { "Confirm Email", "Please verify your email", "Ok" });

        }
    }
}

/*
 * Loads the signed-in user's email and paperless EOB choice from the SSO client into bindable
 * properties, then saves them back when the ManageEmail view sends "update profile". Navigation
 * and lifecycle go through MessagingCenter: the commands send back, benefits and home messages,
 * and the view sends "terminate subscriptions" to drop both subscriptions. After saving, it sends
 * "update profile complete" with a flag that says whether a verification email is due.
 */
using VeldaNo.Clients;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Views.Authentication;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.Authentication
{
	public class ManageEmailViewModel : BaseViewModel
	{
		// Private Members
		private string _email { get; set; }
		private bool _isPaperlessEOBSelected { get; set; }
		/// <summary>
		/// Holds the email and verified state as first loaded, so the code can decide after saving
		/// whether a verification email is needed.
		/// </summary>
		private string _initialEmail { get; set; }
		private bool _isVerified { get; set; }

		// Public Members
		public string EmailAddress
		{
			get
			{
				return _email;
			}
			set
			{
				_email = value;
				OnPropertyChanged("EmailAddress");
			}
		}

		public bool IsPaperlessEOBSelected
		{
			get
			{
				return _isPaperlessEOBSelected;
			}
			set
			{
				_isPaperlessEOBSelected = value;
				OnPropertyChanged("IsPaperlessEOBSelected");
			}
		}

		public ManageEmailViewModel()
		{
			string accountId = Convert.ToString(Application.Current.Properties["AccountID"]);
			string token = Application.Current.Properties["Access_Token"].ToString();
			SsoClient client = new SsoClient(APIHelper._ssoBaseUrl, token);
			ProfileModel model = client.GetProfileDataForUser(accountId);
			_initialEmail = model.EmailAddress;
			_isVerified = model.IsVerified;
			EmailAddress = model.EmailAddress;
			IsPaperlessEOBSelected = model.IsPaperlessEOBSelected;

			// Set template view defaults
			BackButtonVisibility = true;
			this.BackButtonCommand = new Command(() => MessagingCenter.Send(this, "back button"));
			// Subscribe to MessagingCenter events
			MessagingCenter.Subscribe<ManageEmail>(this, "update profile", async (ManageEmail sender) =>
			{
				await UpdateProfile();
			});
			MessagingCenter.Subscribe<ManageEmail>(this, "terminate subscriptions", (ManageEmail sender) =>
			{
				Unsubscribe();
			});
			BenefitsCommand = new Command(() => MessagingCenter.Send(this, "benefits button"));
			HomeCommand = new Command(() => MessagingCenter.Send(this, "home button"));
		}

		private async Task UpdateProfile()
		{
			await Task.Run(() =>
			{
				string accountId = Convert.ToString(Application.Current.Properties["AccountID"]);
				string token = Application.Current.Properties["Access_Token"].ToString();
				SsoClient client = new SsoClient(APIHelper._ssoBaseUrl, token);
				string response = client.UpdateProfileForUserFromMobile(accountId, this.EmailAddress, this.IsPaperlessEOBSelected);
				bool success;
				// TryParse leaves success false for any response other than "true" in any letter
				// case, including null or an error text.
				bool.TryParse(response, out success);
				// For example, a verified user who keeps the loaded address gets false. Changing
				// the address, or still being unverified, gives true, but only when the save
				// succeeded.
				bool sendVerificationEmail = success && (!this.EmailAddress.Equals(_initialEmail) || !_isVerified);
				// Unsubscribe from message; view is now terminated
				MessagingCenter.Unsubscribe<ManageEmail>(this, "update profile");
				// This send runs on the Task.Run thread-pool thread, not on the UI thread.
				MessagingCenter.Send(this, "update profile complete", sendVerificationEmail);
			});
		}

		private void Unsubscribe()
		{
			MessagingCenter.Unsubscribe<ManageEmail>(this, "update profile");
			MessagingCenter.Unsubscribe<ManageEmail>(this, "terminate subscriptions");
		}
	}
}

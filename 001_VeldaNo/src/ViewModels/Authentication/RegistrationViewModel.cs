/*
 * Holds the registration form fields as bindable properties that raise change notifications. The
 * date of birth is preset, and the back button returns to a new login page.
 */
using VeldaNo.Views.Authentication;
using System;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.Authentication
{
	public class RegistrationViewModel : BaseViewModel
	{
		RegistrationPage _viewInstance;

		string _groupNumber;
		string _securityNumber;
		DateTime _dateOfBirth;
		string _lastName;

		public string GroupNumber
		{
			get
			{
				return _groupNumber;
			}
			set
			{
				_groupNumber = value;
				OnPropertyChanged("GroupNumber");
			}
		}

		public string SecurityNumber
		{
			get
			{
				return _securityNumber;
			}
			set
			{
				_securityNumber = value;
				OnPropertyChanged("SecurityNumber");
			}
		}

		public DateTime DateOfBirth
		{
			get
			{
				return _dateOfBirth;
			}
			set
			{
				_dateOfBirth = value;
				OnPropertyChanged("DateOfBirth");
			}
		}

		public string LastName
		{
			get
			{
				return _lastName;
			}
			set
			{
				_lastName = value;
				OnPropertyChanged("LastName");
			}
		}

		public RegistrationViewModel(RegistrationPage registrationPage)
		{
			_viewInstance = registrationPage;
			// Starts the date of birth at a fixed date rather than DateTime's default of year 1.
			DateOfBirth = new DateTime(1990, 1, 1);
			SetTemplateDefaults();
		}

		private void SetTemplateDefaults()
		{
			HamburgerVisibility = false;
			BackButtonVisibility = true;
			// Back replaces the whole MainPage with a fresh LoginPage, so the registration page
			// and any values entered on it are discarded.
			BackButtonCommand = new Command(() => Application.Current.MainPage = new LoginPage());
		}
	}
}

/*
 * Backs the create-username page: holds the username, password, confirmation and email the page
 * binds to, raising a change notice by name on each set, and sets up the shared header so only the
 * back button shows.
 */
using VeldaNo.Views.Authentication;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.Authentication
{
    public class CreateUsernameViewModel : BaseViewModel
    {
        /// <summary>
        /// The page this model serves, kept so the back command can reach its Navigation.
        /// </summary>
        CreateUsername _viewInstance;

        string _username;
        string _password;
        string _confirmPassword;
        string _email;

        /// <summary>
        /// Each setter stores the value as given, without trimming or checking it, and notifies
        /// binding.
        /// </summary>
        public string Username
        {
            get
            {
                return _username;
            }
            set
            {
                _username = value;
                OnPropertyChanged("Username");
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                OnPropertyChanged("Password");
            }
        }

        public string ConfirmPassword
        {
            get
            {
                return _confirmPassword;
            }
            set
            {
                _confirmPassword = value;
                OnPropertyChanged("ConfirmPassword");
            }
        }

        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                _email = value;
                OnPropertyChanged("Email");
            }
        }

        /// <summary>
        /// The page is stored before the header is set up so every command has a page to act on.
        /// </summary>
        public CreateUsernameViewModel(CreateUsername createUsernamePage)
        {
            _viewInstance = createUsernamePage;
            SetTemplateDefaults();
        }

        private void SetTemplateDefaults()
        {
            // Hides the menu button and shows back; both flags come from BaseViewModel.
            HamburgerVisibility = false;
            BackButtonVisibility = true;
            // The page is pushed modally over the registration page, so back returns to it.
            BackButtonCommand = new Command(() => _viewInstance.Navigation.PopModalAsync());
        }
    }
}

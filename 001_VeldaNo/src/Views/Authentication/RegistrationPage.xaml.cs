using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Resx;
using VeldaNo.ViewModels.Authentication;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.Authentication
{
    /// <summary>
    /// page to get the registration details
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegistrationPage : BaseContentPage
    {
        private RegistrationViewModel _viewModelInstance;

        /// <summary>
        /// constructor
        /// </summary>
        public RegistrationPage()
        {
            try
            {
                InitializeComponent();

                App._currentPage = typeof(RegistrationPage);
                PageTitle = StringHelper._registrationPageTitle;
                _viewModelInstance = new RegistrationViewModel(this);
                // Only Android gets the two-colour gradient; other platforms use the start colour
                // as a flat background.
                if (Device.RuntimePlatform == "Android")
                {
                    stackGradient.StartColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                    stackGradient.EndColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientEndColor);
                }
                else
                    stackGradient.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                // The context is set after the gradient colours are read from the same view model,
                // and before the handlers are attached below.
                BindingContext = _viewModelInstance;
                NavigationPage.SetHasNavigationBar(this, false);
                entryGroupNumber.TextChanged += EntryGroupNumber_TextChanged;
                entrySecurityNumber.TextChanged += EntrySecurityNumber_TextChanged;
                entryLastName.TextChanged += EntryLastName_TextChanged;
            }
            catch (Exception e)
            {
                //show error occured
                ExceptionDisplay(e, "Error occured while initializing registration page.");
            }
        }

        /// <summary>
        /// method is to restrict text input to only 25 characters of dependent's last name
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EntryLastName_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // The entry is bound two-way to LastName, so by this point the view model already
                // holds the new text; an empty field skips the check and leaves the error label as
                // it is.
                if (!string.IsNullOrEmpty(_viewModelInstance.LastName))
                {
                    lblEmptyLastNameValidation.IsVisible = false;
                    if (e.NewTextValue.Length > 25)
                    {
                        // Writing the old value back through the binding undoes the keystroke,
                        // which raises TextChanged again with text within the limit. A paste that
                        // jumps from 10 to 40 characters is undone whole, back to the 10, rather
                        // than cut to 25.
                        _viewModelInstance.LastName = e.OldTextValue;
                    }
                }
            }
            catch (Exception ex)
            {
                //show error occured
                ExceptionDisplay(ex, "Error occured in validating lastname.");
            }
        }

        /// <summary>
        /// method is to restrict text input to only 9 characters of dependent's social security number
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EntrySecurityNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(_viewModelInstance.SecurityNumber))
                {
                    lblEmptySocialSecurityNumberValidation.IsVisible = false;
                    // The cap is 9 characters; with the numeric keyboard a 10th digit brings the
                    // field back to the previous 9.
                    if (e.NewTextValue.Length > 9)
                    {
                        _viewModelInstance.SecurityNumber = e.OldTextValue;
                    }
                }
            }
            catch (Exception ex)
            {
                //show error occured
                ExceptionDisplay(ex, "Error occured in validating SSN.");
            }
        }

        /// <summary>
        /// method is to restrict text input to only 25 characters of dependent's group number
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EntryGroupNumber_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(_viewModelInstance.GroupNumber))
                {
                    lblEmptyGroupNumberCarrierNumberValidation.IsVisible = false;
                    if (e.NewTextValue.Length > 25)
                    {
                        // Same rollback as the other fields: the 26th character is dropped by
                        // restoring the previous text through the binding.
                        _viewModelInstance.GroupNumber = e.OldTextValue;
                    }
                }
            }
            catch (Exception ex)
            {
                //show error occured
                ExceptionDisplay(ex, "Error occured in validating GroupNumber.");
            }
        }

        /// <summary>
        /// button signup clicked method for validating empty inputs
        /// </summary>
        /// <param name="sender"></param> 
        /// <param name="e"></param>
        private async void BtnSignUp_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Controls stay disabled while the push below is awaited, so a second tap cannot
                // open the next page twice. Every path that does not navigate has to call
                // EnableButtons, or the form stays locked.
                DisableButtons();
                if (string.IsNullOrEmpty(_viewModelInstance.GroupNumber))
                {
                    lblEmptyGroupNumberCarrierNumberValidation.IsVisible = true;
                    EnableButtons();//to re-enable the buttons
                }

                if (string.IsNullOrEmpty(_viewModelInstance.SecurityNumber))
                {
                    lblEmptySocialSecurityNumberValidation.IsVisible = true;
                    EnableButtons();//to re-enable the buttons
                }

                if (string.IsNullOrEmpty(_viewModelInstance.LastName))
                {
                    lblEmptyLastNameValidation.IsVisible = true;
                    EnableButtons();//to re-enable the buttons
                }

                // All three checks run before this one, so every empty field shows its label in
                // the same tap. The labels are only hidden again by typing into that field, so
                // their visibility doubles as the validation result.
                if (!lblEmptyGroupNumberCarrierNumberValidation.IsVisible && !lblEmptySocialSecurityNumberValidation.IsVisible
                    && !lblEmptyLastNameValidation.IsVisible)
                {
                    RegisterModel model = new RegisterModel();
                    model.GroupNumber = entryGroupNumber.Text;
                    model.LastName = entryLastName.Text;
                    // The date picker shows MM/dd/yyyy, but the model is given the dashed form,
                    // for example 03-07-1985.
                    model.DateOfBirth = entryDate.Date.ToString("MM-dd-yyyy");
                    model.MemberIdSSN = entrySecurityNumber.Text;
                    // The model is filled from the entries' Text, which the two-way bindings keep
                    // equal to the view model values checked above.
                    await Navigation.PushModalAsync(new CreateUsername(model));
                    // Reached only after the modal page has been pushed, so the form is usable
                    // again when that page is closed.
                    EnableButtons();//to re-enable the buttons
                }
            }
            catch (Exception ex)
            {
                //show error occured
                ExceptionDisplay(ex, "Error occured in validating the fields in registration page.");
            }
        }

        /// <summary>
        ///this method is used to disable all buttons and entry controls at the time of any async method execution
        /// </summary>
        public void DisableButtons()
        {
            try
            {
                btnSignUp.IsEnabled = false;
                entryGroupNumber.IsEnabled = false;
                entryLastName.IsEnabled = false;
                entrySecurityNumber.IsEnabled = false;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        ///this method is used to enable the disabled buttons that are disabled from the above method
        /// </summary>
        public void EnableButtons()
        {
            try
            {
                btnSignUp.IsEnabled = true;
                entryGroupNumber.IsEnabled = true;
                entryLastName.IsEnabled = true;
                entrySecurityNumber.IsEnabled = true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        ///method is used to override hardware back button
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            try
            {
                // Replacing MainPage drops this page and its navigation stack instead of popping
                // it; returning true stops the platform's default back handling.
                Application.Current.MainPage = new LoginPage();//to navigate to login page on back button pressed
                return true;
            }
            catch(Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while navigating to login page.");
            }
            // Reached only when the navigation above throws; false leaves the back press to the
            // platform.
            return false;
        }

        /// <summary>
        /// this method is used to hide and show the password with visibility icon
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnShowPasswordIcon_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The toggle only works when there is a number to reveal, so the icon and label
                // never change for an empty field.
                if (!string.IsNullOrEmpty(_viewModelInstance.SecurityNumber))
                {
                    // The icon is picked from the state before the flip: revealing shows EyeSlash,
                    // hiding brings back EyeSmall.
                    if (lblShowSecurityNumber.IsVisible)
                        btnShowPasswordIcon.Image = _viewModelInstance.Brand.Images.EyeSmall;
                    else
                        btnShowPasswordIcon.Image = _viewModelInstance.Brand.Images.EyeSlash;
                    lblShowSecurityNumber.IsVisible = !lblShowSecurityNumber.IsVisible;
                }
            }
            catch (Exception ex)
            {
                //show error occured
                ExceptionDisplay(ex, "Error occured in viewing visibility icon.");
            }
        }
    }
}

/*
 * Xamarin.Forms code-behind for the medical expenses page, which works with ExpensesViewModel only
 * through MessagingCenter messages ("load data", "sort expenses", "add expense", "delete expense",
 * "terminate subscriptions", and "back button" coming back). An inline form (addExpense) collects
 * doctor, amount, date and an optional image, validates them and sends a new ExpenseModel. Images
 * come from the gallery or camera through IPhotoPickerService, and the chosen path is held in the
 * invisibleStorage label until submit. Xamarin.Essentials permissions are checked before each
 * picker opens. The flags imageClicked and itemSelected block repeated taps and are cleared again
 * after an 800 ms delay.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using VeldaNo.Resx;
using VeldaNo.Interfaces;
using VeldaNo.Models;
using VeldaNo.ViewModels.DetailViews;
using VeldaNo.Helpers;
using VeldaNo.Views.MasterDetail;
using Xamarin.Essentials;
using System.Threading.Tasks;

namespace VeldaNo.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpensesPage : BaseContentPage
    {
        #region Init

        /// <summary>
        /// Entry describing this page (title and type) that the constructor appends to
        /// App.BackNavigationList.
        /// </summary>
        public PageModel _navigationPageItem;
        public int _selectedIndex;

        #endregion Init
        #region Properties

        ExpensesViewModel _viewModelInstance;
        /// <summary>
        /// Set while a list selection is being handled so a second SelectionChanged is ignored. It
        /// is cleared by ResetSelection or by OnAppearing.
        /// </summary>
        bool itemSelected = false;
        /// <summary>
        /// Set while the gallery picker is open so further taps on the image button do nothing.
        /// </summary>
        bool imageClicked = false;

        #endregion Properties


        public ExpensesPage()
        {
            // Any failure during setup is reported through ExceptionDisplay instead of escaping
            // the constructor.
            try
            {

                InitializeComponent();
                _navigationPageItem = new PageModel();
                _navigationPageItem.Title = StringHelper._expensesPageTitle;
                _navigationPageItem.TargetType = typeof(ExpensesPage);
                // BackPressed later inspects index 1 of this shared list, so this entry is what it
                // may find there.
                App.BackNavigationList.Add(_navigationPageItem);
                App._currentPage = typeof(ExpensesPage);

                // Allow custom headers
                this.PageTitle = StringHelper._expensesPageTitle;
                NavigationPage.SetHasNavigationBar(this, false);
                // Closes the master menu so the page is fully visible on arrival.
                MasterDetPage.MDPage.IsPresented = false;
                // Asks subscribers to load the expenses. The same message is sent again when
                // gallery permission is newly granted.
                MessagingCenter.Send(this, "load data", 0);

                // The order matters: the picker's SelectedIndex is sent as the sort key, so 0 is
                // date, 1 is doctor and 2 is amount.
                List<string> actionsType = new List<string>();
                actionsType.Add(AppResources.SortByDate);
                actionsType.Add(AppResources.SortByDoctor);
                actionsType.Add(AppResources.SortByAmount);

                // Numeric keyboard plus CurrencyBehavior constrain what the user can type before
                // submitExpense parses it.
                ammountEntry.Keyboard = Keyboard.Numeric;
                ammountEntry.Behaviors.Add(new CurrencyBehavior());
                sortType.ItemsSource = actionsType;
            
            }
            catch (Exception e)
            {
                ExceptionDisplay(e, "Error occured while initializing the Medical expenses page.");
            }
        }

        #region Events


       /// <summary>
       /// Sends the picker's current index. It is also called with null arguments after an add or
       /// delete to re-sort with the same key, and the index is -1 if the user never chose one.
       /// </summary>
       private void sortType_SelectedIndexChanged(object sender, EventArgs e) => MessagingCenter.Send(this, "sort expenses", sortType.SelectedIndex);

        /// <summary>
        /// Starts the camera permission check (and request if needed) without waiting for it or
        /// reading its result, then shows the form.
        /// </summary>
        private void btnAddExpense_Clicked(object sender, EventArgs e)
        {
            CheckPermissions("Camera");
            imageClicked = false;
            addExpense.IsVisible = true;
        }


        /// <summary>
        /// Validates the doctor and amount fields, toggles their error labels, and only builds and
        /// sends an expense when both pass.
        /// </summary>
        private void submitExpense_Clicked(object sender, EventArgs e)
        {
            imageClicked = false;
            bool doctorValid = false;
            bool amountValid = false;

            doctorValid = !string.IsNullOrWhiteSpace(doctorEntry.Text);
            doctorEmpty.IsVisible = string.IsNullOrWhiteSpace(doctorEntry.Text);

            double parsedInputAmmount = 0;
            // An empty amount is rejected here. Whitespace-only text goes on to TryParse and fails
            // there.
            if (string.IsNullOrEmpty(ammountEntry.Text))
            {
                ammountWrong.IsVisible = true;
            }
            else
            {
                // Commas become decimal points and the invariant culture is used, so "12,5" parses
                // to 12.5 on any device. "1E3" is lowered to "1e3" and NumberStyles.Float accepts
                // it as 1000, while "1,234.5" becomes "1.234.5" and fails.
                amountValid = double.TryParse(ammountEntry.Text.ToLowerInvariant().Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out parsedInputAmmount);
                ammountWrong.IsVisible = !amountValid;
            }

            if (doctorValid && amountValid)
            {
                ExpenseModel expenseForSending = new ExpenseModel();
                // The "MasterID" key must already be in Application.Current.Properties, since the
                // dictionary indexer throws for a missing key.
                expenseForSending.MasterID = Convert.ToInt32(Application.Current.Properties["MasterID"]);
                // Stored to two decimals, for example 12.3456 becomes 12.35.
                expenseForSending.Ammount = Math.Round(parsedInputAmmount, 2);
                expenseForSending.Doctor = doctorEntry.Text;
                expenseForSending.Date = dateEntry.Date;

                // A non-blank path left by one of the pickers marks the expense as having an
                // image.
                if (!string.IsNullOrWhiteSpace(invisibleStorage.Text))
                {
                    expenseForSending.HasImage = true;
                    expenseForSending.ImagePath = invisibleStorage.Text;
                }
                else
                {
                    expenseForSending.HasImage = false;
                }                
                
                // The order is needed: the add is sent and re-sorted first, and hideEntry runs
                // last because it clears the fields read above.
                MessagingCenter.Send(this, "add expense", expenseForSending);
                sortType_SelectedIndexChanged(null,null);
                hideEntry();
            }
        }

        /// <summary>
        /// Resets both tap guards and starts a gallery permission check without awaiting it. It
        /// also subscribes to the view model's "back button" message, which OnDisappearing removes
        /// again.
        /// </summary>
        protected override void OnAppearing()
        {
            itemSelected = false;
            imageClicked = false;
            CheckPermissions("Gallery");

            MessagingCenter.Subscribe<ExpensesViewModel>(this, "back button", (sender) =>
            {
                this.BackPressed();
            });


            // The camera button is shown only on Android. On other platforms its visibility is
            // left as it is.
            if (Device.RuntimePlatform == "iOS")
            {
                photoImageButton.IsVisible = false;
            }
            else if (Device.RuntimePlatform == "Android")
            {
                photoImageButton.IsVisible = true;
            }
        }
  
        private void back_Clicked(object sender, EventArgs e)
        {
            hideEntry();
        }

        protected override void OnDisappearing()
        {
            // Pairs with the Subscribe in OnAppearing, so each appearance holds one subscription.
            MessagingCenter.Unsubscribe<ExpensesViewModel>(this, "back button");
            base.OnDisappearing();
        }

        /// <summary>
        /// An open form is closed first, without leaving the page. Otherwise index 1 of
        /// App.BackNavigationList is made non-null before navigating back: an existing entry is
        /// kept, a null one is replaced with an entry for this page, and a list of one or zero
        /// items gets one appended (for example, count 1 becomes 2).
        /// </summary>
        public override void BackPressed()
        {
            if (addExpense.IsVisible)
            {
                hideEntry();
            }
            else
            {
                if (App.BackNavigationList.Count > 1)
                {
                    if (App.BackNavigationList[1] != null)
                    {
                        MessagingCenter.Send(this, "terminate subscriptions");
                        base.OnBackButtonPressed();
                    }
                    else
                    {
                        PageModel navigationPageItem = new PageModel();
                        navigationPageItem.Title = StringHelper._expensesPageTitle;
                        navigationPageItem.TargetType = typeof(ExpensesPage);
                        App.BackNavigationList[1] = (navigationPageItem);
                        MessagingCenter.Send(this, "terminate subscriptions");
                        base.OnBackButtonPressed();

                    }
                }
                else
                {
                    PageModel navigationPageItem = new PageModel();
                    navigationPageItem.Title = StringHelper._expensesPageTitle;
                    navigationPageItem.TargetType = typeof(ExpensesPage);
                    App.BackNavigationList.Add(navigationPageItem);
                    MessagingCenter.Send(this, "terminate subscriptions");
                    base.OnBackButtonPressed();
                }
            }
        }

        /// <summary>
        /// Returns the form to its defaults (empty text, today's date, no image, no error labels)
        /// and hides it.
        /// </summary>
        private void hideEntry()
        {
            doctorEntry.Text = string.Empty;
            dateEntry.Date = DateTime.Today;
            ammountEntry.Text = string.Empty;
            doctorEmpty.IsVisible = false;
            ammountWrong.IsVisible = false;
            addExpense.IsVisible = false;
            attachedImage.Source = "";
            invisibleStorage.Text = "";
            deleteImage.IsVisible = false;
            imageClicked = false;
            
        }
        /// <summary>
        /// Reset is started without waiting, so imageClicked is cleared 800 ms after each tap
        /// whatever the picker does. A tap within that window while the flag is set does nothing.
        /// </summary>
        private async void imageButton_Clicked(object sender, EventArgs e)
        {
            Reset();
            if (!imageClicked)
            {
                imageClicked = true;
                // Any earlier attachment is dropped before the picker opens, so a cancelled pick
                // leaves no image.
                invisibleStorage.Text = string.Empty;
                attachedImage.Source = "";
                deleteImage.IsVisible = false;

                try
                {
                    bool permission = await CheckPermissions("Gallery");
                    if (permission)
                    {
                        // A null path leaves the attachment empty. A non-null one is shown, stored
                        // for submit and makes the delete button visible.
                        var imagePath = await DependencyService.Get<IPhotoPickerService>(DependencyFetchTarget.GlobalInstance).GetImagePathAsync();
                        imageClicked = false;

                        if (imagePath != null)
                        {
                            attachedImage.Source = DependencyService.Get<IPhotoPickerService>(DependencyFetchTarget.GlobalInstance).GetImageSource(imagePath);
                            invisibleStorage.Text = imagePath;
                            deleteImage.IsVisible = true;
                        }
                    }
                    else
                    {
                        // The alert is not awaited, so the flag is cleared while it is still
                        // showing.
                        DisplayAlert("Error", "Cannot access the gallery!", "OK");
                        imageClicked = false;
                    }
                }
                catch
                {
                    DisplayAlert("Error", "Cannot access the gallery!", "OK");
                    imageClicked = false;

                }

            }
        }

        /// <summary>
        /// Guards against re-entry, including the SelectionChanged raised when SelectedItem is set
        /// back to null. With itemSelected already true, that event skips the cast of
        /// CurrentSelection[0], which would otherwise index an empty selection.
        /// </summary>
        private void itemList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (!itemSelected)
                {
                    itemSelected = true;
                    ExpenseModel selected = (ExpenseModel)(e.CurrentSelection)[0];
                    // The detail page opens only if the photo service's GetImageReal returns true
                    // for this expense's ImagePath and a selection is still set.
                    bool found = DependencyService.Get<IPhotoPickerService>(DependencyFetchTarget.GlobalInstance).GetImageReal(selected.ImagePath);
                    if (itemList.SelectedItem != null && found)
                    {
                        itemList.SelectedItem = null;
                        // On this path itemSelected stays true until OnAppearing clears it when
                        // the page shows again after the modal page closes.
                        Navigation.PushModalAsync(new ExpensesDetailPage(selected));
                    }
                    else
                    {
                        // When nothing opens, the guard is released after 800 ms so another item
                        // can be picked.
                        ResetSelection();
                    }
                }
                itemList.SelectedItem = null;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while retreiving data related to specific expense.");
            }
        }

        /// <summary>
        /// Drops the attached image so submit will send HasImage as false.
        /// </summary>
        private void deleteImage_Clicked(object sender, EventArgs e)
        {
            invisibleStorage.Text = string.Empty;
            attachedImage.Source = "";
            deleteImage.IsVisible = false;
        }

        /// <summary>
        /// After the user confirms, the ExpenseModel bound to the button's CommandParameter is sent
        /// for deletion. The re-sort runs whether or not the user confirmed.
        /// </summary>
        private async void itemlist_delete_item(object sender, EventArgs e)
        {
            bool answer = await DisplayAlert(Resx.AppResources.Warning, Resx.AppResources.AreYouSureDelete, Resx.AppResources.Yes, Resx.AppResources.No);
            if (answer)
            {
                var selectedItem = (ExpenseModel)((Button)sender).CommandParameter;
                MessagingCenter.Send(this, "delete expense", selectedItem);
            }
            sortType_SelectedIndexChanged(null,null);
        }

        /// <summary>
        /// Works like the gallery handler but uses the camera path, has no tap guard of its own,
        /// and attaches the image only when the returned ImageSource is not empty.
        /// </summary>
        private async void photoImageButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                invisibleStorage.Text = string.Empty;
                attachedImage.Source = "";
                deleteImage.IsVisible = false;

                bool permission = await CheckPermissions("Camera");
                if (permission)
                {
                    var imagePath = await DependencyService.Get<IPhotoPickerService>(DependencyFetchTarget.GlobalInstance).GetPhotoPathAsync();
                    if (imagePath != null)
                    {
                        Xamarin.Forms.ImageSource imgsrc = DependencyService.Get<IPhotoPickerService>(DependencyFetchTarget.GlobalInstance).GetImageSource(imagePath);
                        if (!imgsrc.IsEmpty)
                        {
                            attachedImage.Source = imgsrc;
                            invisibleStorage.Text = imagePath;
                            deleteImage.IsVisible = true;
                        }
                    }

                    imageClicked = false;
                }
                else
                {
                    DisplayAlert("Error", "Cannot access the camera!", "OK");
                    imageClicked = false;
                }
            }
            catch
            {
                DisplayAlert("Error", "Cannot access the camera!", "OK");
                imageClicked = false;
            }

            
        }

        #endregion Events

        /// <summary>
        /// Gallery maps to StorageRead and Camera to Camera, and any other type returns false. If
        /// that permission was already granted, StorageWrite is also checked and requested if
        /// needed, and the result depends on it. If the first permission had to be requested, the
        /// request's answer alone is returned, and for Gallery a grant also sends "load data".
        /// </summary>
        public async Task<bool> CheckPermissions(string type)
        {
            if (type == "Gallery")
            {
                var status = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                if (status != PermissionStatus.Granted)
                {
                    status = await Permissions.RequestAsync<Permissions.StorageRead>();
                    if (status == PermissionStatus.Granted)
                    {
                        MessagingCenter.Send(this, "load data", 0);
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (status == PermissionStatus.Granted)
                    {
                        status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
                        if (status != PermissionStatus.Granted)
                        {
                            status = await Permissions.RequestAsync<Permissions.StorageWrite>();
                            if (status == PermissionStatus.Granted)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else if (type == "Camera")
            {
                var status = await Permissions.CheckStatusAsync<Permissions.Camera>();
                if (status != PermissionStatus.Granted)
                {
                    status = await Permissions.RequestAsync<Permissions.Camera>();
                    if (status == PermissionStatus.Granted)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (status == PermissionStatus.Granted)
                    {
                        status = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
                        if (status != PermissionStatus.Granted)
                        {
                            status = await Permissions.RequestAsync<Permissions.StorageWrite>();
                            if (status == PermissionStatus.Granted)
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return true;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// Fire-and-forget: callers continue at once, and the flag is cleared on a thread-pool
        /// thread after the 800 ms delay.
        /// </summary>
        private async void Reset()
        {
            await Task.Delay(800);
            await Task.Run(() => imageClicked = false);
        }

        /// <summary>
        /// Same delayed clearing as Reset, applied to the list-selection guard.
        /// </summary>
        private async void ResetSelection()
        {
            await Task.Delay(800);
            await Task.Run(() => itemSelected = false);
        }
    }
}

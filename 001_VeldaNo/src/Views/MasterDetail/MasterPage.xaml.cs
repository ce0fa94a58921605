/*
 * Builds the side menu of a master-detail layout and routes its taps. The constructor binds a
 * MasterViewModel built with this page and subscribes to menu taps. A tapped item either replaces
 * the shared MasterDetPage.MDPage Detail with a new page of its target type, or leaves the app by
 * launching an external application or opening its redirect URL. Button handlers swap Detail to
 * fixed pages, and every handler passes exceptions to ExceptionHelper rather than letting them
 * propagate.
 */
using VeldaNo.Enums;
using VeldaNo.Helpers;
using VeldaNo.Interfaces;
using VeldaNo.Models;
using VeldaNo.ViewModels.MasterDetail;
using VeldaNo.Views.DetailViews;
using VeldaNo.Views.QuickAccess;
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace VeldaNo.Views.MasterDetail
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : ContentPage
    {
        #region Fields       
        /// <summary>
        /// Built with this page as its argument and used as BindingContext, so the XAML bindings
        /// resolve against this instance.
        /// </summary>
        private MasterViewModel _viewModelInstance;
        private IEventTracker eventTracker;
        #endregion

        #region Constructors
        public MasterPage()
        {
            try
            {
                InitializeComponent();
                // Resolved once here and used by the tap handler for both in-app and external
                // links.
                eventTracker = DependencyService.Get<IEventTracker>();
                NavigationPage.SetHasNavigationBar(this, false);
                _viewModelInstance = new MasterViewModel(this);
                BindingContext = _viewModelInstance;
                // Subscribed in code rather than XAML; if anything earlier in the constructor
                // throws, this line is skipped and menu taps do nothing.
                menuList.ItemTapped += MenuList_ItemTapped;
            }

            catch(Exception ex)
            {
                ExceptionHelper.GetExceptionMessage(ex, "Error Occured in MasterPage Constructor");
            }
        }
        #endregion

        #region Properties
        public ObservableCollection<MasterModel> MenuItems { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Event occurs on menu item tapped to navigate to selected page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MenuList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // Items whose LinkType is neither InApplication nor External do nothing beyond the
                // selection reset below.
                if(((MasterModel)e.Item).LinkType == MenuLinkType.InApplication)
                {
                    Type pageType = ((MasterModel)e.Item).HeaderTargetType;
                    if(pageType != null)
                    {
                        eventTracker.SendEvent(((MasterModel)e.Item).FirebaseID, "Brand", ((MasterModel)e.Item).BrandName);

                        // CreateInstance needs a public parameterless constructor on the target
                        // type, and the cast throws if the type is not a Page; both failures land
                        // in the outer catch.
                        MasterDetPage.MDPage.Detail = (Page)Activator.CreateInstance(pageType);
                    }
                }
                else if(((MasterModel)e.Item).LinkType == MenuLinkType.External)
                {
                    eventTracker.SendEvent(((MasterModel)e.Item).FirebaseID, "Brand", ((MasterModel)e.Item).BrandName);

                    // An empty Redirect means opening the external application instead. Android
                    // receives the bare package name, while iOS receives the name with the colon
                    // and double slash appended, as a URL scheme.
                    if(string.IsNullOrEmpty(((MasterModel)e.Item).Redirect))
                    {
                        string appUri;
                        if(Device.RuntimePlatform == Device.Android)
                        {
                            appUri = StringHelper._MDLivePackageNameAndroid;
                        }
                        else
                        {
                            appUri = StringHelper._MDLivePackageNameIOS + StringHelper._colon + StringHelper._forwardDoubleSlash;
                        }

                        DependencyService.Get<IExternalApplication>().OpenExternalApplication(appUri);
                    }
                    else
                    {
                        var menuItem = (MasterModel)e.Item;

                        try
                        {
                            // The auth value is joined with "?" or "&" depending on whether a
                            // query already exists: "base/page" becomes "base/page?auth=T" and
                            // "base/page?x=1" becomes "base/page?x=1&auth=T". A missing
                            // Access_Token key throws here, and the inner catch lets the selection
                            // reset still run.
                            Device.OpenUri(new Uri(menuItem.Redirect + (menuItem.Redirect.Contains("?") ? "&" : "?") + "auth=" + Application.Current.Properties["Access_Token"].ToString()));
                        }
                        catch(Exception ex)
                        {
                            ExceptionHelper.GetExceptionMessage(ex, ex.Message);
                        }
                    }
                }
                // reset the selection
                menuList.SelectedItem = null;

            }
            catch(Exception ex)
            {
                ExceptionHelper.GetExceptionMessage(ex, "Error occured while navigating to detail page.");
            }
        }

        /// <summary>
        /// To navigate to the setting page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnSettingClicked(object sender, EventArgs e)
        {
            try
            {
                // A new page is created on every click, so no state carries over from an earlier
                // visit.
                MasterDetPage.MDPage.Detail = new SettingsPage();
            }
            catch(Exception ex)
            {
                ExceptionHelper.GetExceptionMessage(ex, "Error occured while navigating to settings page.");
            }
        }

        /// <summary>
        /// To navigate to the customerservice page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OnSupportButtonClicked(object sender, EventArgs e)
        {
            try
            {
                // Like the settings handler, this replaces Detail with a fresh instance.
                MasterDetPage.MDPage.Detail = new CustomerServicePage();
            }
            catch(Exception ex)
            {
                ExceptionHelper.GetExceptionMessage(ex, "Error occured while navigating to customerservice page");
            }

        }

        /// <summary>
        /// To navigate to dashboard page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BtnHome_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Also creates a fresh instance, so returning home rebuilds the dashboard each
                // time.
                MasterDetPage.MDPage.Detail = new DashboardPage();
            }
            catch(Exception ex)
            {
                ExceptionHelper.GetExceptionMessage(ex, "Error occured while navigating to home page");
            }
        }
        #endregion
    }
}

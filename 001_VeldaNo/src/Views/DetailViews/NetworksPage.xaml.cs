/*
 * Sets up the network links page and opens a chosen link in the system browser. The constructor
 * binds a view model built with this page, closes the side menu, and records the page in the
 * app-wide back navigation list. The selection handler reports each opened link through the event
 * tracker fetched at construction, then passes the item's URL to the browser.
 */
using VeldaNo.Helpers;
using VeldaNo.Interfaces;
using VeldaNo.Resx;
using VeldaNo.ViewModels.DetailViews;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace VeldaNo.Views.DetailViews
{
    public partial class NetworksPage
    {
        private NetworksViewModel _viewModelInstance;
        public Models.PageModel _navigationPageItem;
        private IEventTracker eventTracker;
        public NetworksPage()
        {
            try
            {
                InitializeComponent();
                App._currentPage = typeof(NetworksPage);
                PageTitle = StringHelper._networkLinksTitle;
                NavigationPage.SetHasNavigationBar(this, false);

                _viewModelInstance = new NetworksViewModel(this);
                BindingContext = _viewModelInstance;
                MasterDetail.MasterDetPage.MDPage.IsPresented = false;

                _navigationPageItem = new Models.PageModel()
                {
                    Title = StringHelper._networkLinksTitle,
                    TargetType = typeof(NetworksPage)
                };

                // Any earlier entry for this page is removed before the new one is added, so
                // coming back here moves the page to the end instead of listing it twice. For
                // example, Home, Networks, Settings becomes Home, Settings, Networks.
                if (App.BackNavigationList.Any(m => m.TargetType == typeof(NetworksPage)))
                {
                    App.BackNavigationList.RemoveAll(m => m.TargetType == typeof(NetworksPage));
                    App.BackNavigationList.Add(_navigationPageItem);
                }
                else
                {
                    App.BackNavigationList.Add(_navigationPageItem);
                }
                eventTracker = DependencyService.Get<IEventTracker>();
            }
            catch (Exception ex)
            {
                // A failure during setup is shown through ExceptionDisplay instead of being thrown
                // out of the constructor.
                ExceptionDisplay(ex, "Exception occured while initializing NetworksPage");
            }
        }

        public async void OnCollectionViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var selectedItem = e.CurrentSelection.FirstOrDefault() as Models.NetworkListItem;
                // The selection is cleared so the same link can be opened again; clearing raises
                // this event once more with nothing selected.
                if (selectedItem == null)
                    return;
                ((CollectionView)sender).SelectedItem = null;
                eventTracker.SendEvent("NetworkLinkOpen", "Brand", Brand._appName);

                // The event is sent before the browser opens, so it is recorded even if opening
                // the link then fails.
                await Browser.OpenAsync(selectedItem.LinkUrl);
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while loading network link.");
            }
        }
    }
}

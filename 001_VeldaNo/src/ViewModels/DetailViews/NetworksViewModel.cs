/*
 * Loads the network links for the MasterID stored in application properties on a worker thread,
 * and publishes them to the page through two bound properties. The constructor wires the back
 * button to the page's BackPressed and starts the load at once without waiting for it. The client
 * call runs off the UI thread. Every property change and busy-bar reset after it is sent back with
 * BeginInvokeOnMainThread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using VeldaNo.Clients;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Views.DetailViews;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.DetailViews
{
    /// <summary>
    /// View model for the network links page; it loads the links of the member's current plan.
    /// </summary>
    public class NetworksViewModel : BaseViewModel
    {
        private NetworksPage _viewInstance;
        private IEnumerable<NetworkListItem> _networkLinksList;
        private bool _isResultTextVisible;

        /// <summary>
        /// Replaced as a whole, never changed in place, so the setter's change notification is what
        /// makes the list rebind.
        /// </summary>
        public IEnumerable<NetworkListItem> NetworkLinksList
        {
            get => _networkLinksList;
            set
            {
                _networkLinksList = value;
                OnPropertyChanged("NetworkLinksList");
            }
        }

        /// <summary>
        /// True only when the client returned no links; it drives the empty-result text.
        /// </summary>
        public bool IsResultTextVisible
        {
            get => _isResultTextVisible;
            set
            {
                _isResultTextVisible = value;
                OnPropertyChanged("IsResultTextVisible");
            }
        }

        public NetworksViewModel(NetworksPage networksPage)
        {
            _viewInstance = networksPage;
            SetTemplateDefaults();
            LoadData();
        }

        private void LoadData()
        {
            // Set on the calling thread before the worker starts. It is cleared on the UI thread
            // on both the success and the failure path.
            _viewInstance.BusyBarVisibility = true;
            Task.Run(() =>
            {
                try
                {
                    // Reads Access_Token and MasterID from the application properties. A missing
                    // key makes the indexer throw, and the catch then hides the busy bar.
                    EzbClient client = new EzbClient(APIHelper._ezbBaseUrl, Application.Current.Properties["Access_Token"].ToString());
                    var links = client.GetNetworkLinks(Convert.ToInt32(Application.Current.Properties["MasterID"]));
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Copies only LinkTitle and LinkUrl into new list items. ToList fixes the
                        // projection so it is not run again each time the list reads it.
                        NetworkLinksList = links.Select(x => new NetworkListItem { LinkTitle = x.LinkTitle, LinkUrl = x.LinkUrl }).ToList();
                        IsResultTextVisible = !links.Any();
                        _viewInstance.BusyBarVisibility = false;
                    });
                }
                catch (Exception ex)
                {
                    Device.BeginInvokeOnMainThread(() => _viewInstance.BusyBarVisibility = false);
                    // Errors are shown only while the device is online; an offline failure just
                    // clears the busy bar.
                    if (_viewInstance.IsConnectedToInternet())
                    {
                        _viewInstance.ExceptionDisplay(ex, "Error occured while loading network links.");
                    }
                }
            });
        }

        private void SetTemplateDefaults()
        {
            HamburgerVisibility = true;
            BackButtonVisibility = true;
            BackButtonCommand = new Command(() => _viewInstance.BackPressed());
        }
    }
}

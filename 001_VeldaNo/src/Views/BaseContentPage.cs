/*
 * Base class for pages inside the master-detail shell. It provides a notifying title, lazily
 * cached branding and a busy-bar flag stored through a bindable property declared on App. Hardware
 * back presses are handled by rebuilding the previous detail page from App.BackNavigationList. It
 * also offers a connectivity check with a warning alert and an error path. On that path,
 * ExceptionDisplay either returns the user to login when the token has expired or sends crash
 * data, shows a generic alert and posts an error log. The log is built from client and host
 * details cached in static fields shared by every page.
 */
using VeldaNo.Branding;
using VeldaNo.Helpers;
using VeldaNo.Interfaces;
using VeldaNo.Models;
using VeldaNo.Resx;
using VeldaNo.Services;
using VeldaNo.Views.Authentication;
using VeldaNo.Views.DetailViews;
using VeldaNo.Views.MasterDetail;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace VeldaNo.Views
{
    public abstract class BaseContentPage : ContentPage
    {
        /// <summary>
        /// Static, so whichever page first reaches ExceptionDisplay fills these and every later
        /// page reuses them.
        /// </summary>
        public static Client _client;
        public static Host _host;

        private string _pageTitle;
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }

        private IBranding _brand;
        public IBranding Brand
        {
            get
            {
                // Read from App.Branding on first access and kept; if that is still null, the next
                // read tries again.
                if (_brand == null)
                {
                    _brand = App.Branding;
                }
                return _brand;
            }
        }

        /// <summary>
        /// Stored on this page through a bindable property declared on App, so bindings on the page
        /// can observe changes.
        /// </summary>
        public bool BusyBarVisibility
        {
            get => (bool)GetValue(App.IsBusyBarVisibilityProperty);
            set => SetValue(App.IsBusyBarVisibilityProperty, value);
        }

        /// <summary>
        /// Lets code outside the platform's back handling run the same back logic; the handled flag
        /// is discarded.
        /// </summary>
        public virtual void BackPressed()
        {
            OnBackButtonPressed();
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {
                // A page shown modally over the shell is closed by the platform instead.
                if (App.BackNavigationList.Count > 1 && Application.Current.MainPage == MasterDetPage.MDPage && Navigation.ModalStack.Count == 0)
                {
                    // The last entry is the page being left. App._currentPage is not used: the page
                    // opened below, or a modal page opened and closed since, sets it too.
                    Type leftPage = App.BackNavigationList[App.BackNavigationList.Count - 1].TargetType;
                    // Rebuilds the previous entry with its parameterless constructor. Example:
                    // list [Dashboard, A, B] shows a new A, then B entries are removed, leaving
                    // [Dashboard, A]. A type without such a constructor throws and lands in the
                    // catch below.
                    MasterDetPage.MDPage.Detail = (Page)Activator.CreateInstance(App.BackNavigationList[App.BackNavigationList.Count - 2].TargetType);
                    // When DashboardPage is the page left, its entries stay in the list.
                    if (leftPage != typeof(DashboardPage))  //Handling of Dashboard navigation from leave page.
                    {
                        // RemoveAll drops every entry of that type, not just the last, so earlier
                        // visits to the same page type go too.
                        App.BackNavigationList.RemoveAll(m => m.TargetType == leftPage);
                    }
                    // True tells the platform the back press was consumed.
                    return true;
                }
                else
                {
                    return base.OnBackButtonPressed();
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occurred while navigating back from page.");
            }
            // Reached only after an exception; ExceptionDisplay is not awaited, so its work may
            // still be running when false is returned.
            return false;
        }

        public bool IsConnectedToInternet()
        {
            if (CrossConnectivity.Current.IsConnected)
            {
                return true;
            }
            else
            {
                // The alert is queued onto the main thread, so this can be called from any thread
                // and returns false without waiting for the user.
                Device.BeginInvokeOnMainThread(()=>
                DisplayAlert(AppResources.Warning, StringHelper._noInternetConnection, StringHelper._ok));
                return false;
            }
        }

        public async Task ExceptionDisplay(Exception exceptionObject, string message)
        {
            // With an expired token the user is sent to login and nothing is reported or logged.
            if (APIService.CheckTokenExpiry())
            {
                Application.Current.MainPage = new LoginPage();
            }
            else
            {
                DependencyService.Get<ICrashlyticsService>().SendCrashData(exceptionObject.ToString());

                Device.BeginInvokeOnMainThread(async () =>
                {
                    await DisplayAlert(Brand._appName, StringHelper._somethingWentWrong, StringHelper._ok);
                });

                ErrorLogModel errorLog = new ErrorLogModel();

                if (_client == null)
                {
                    _client = new Client();
                    // The new Client above is immediately replaced; if no IClientVersion is
                    // registered, this stays null and is retried on the next error.
                    _client = DependencyService.Get<IClientVersion>()?.GetVersionDetail();
                }
                if (_host == null)
                {
                    _host = new Host
                    {
                        ServerName = Application.Current.Properties.ContainsKey("MasterID") ? Convert.ToInt32(Application.Current.Properties["MasterID"]) : 0,
                        MobileVersion = global::Plugin.DeviceInfo.CrossDeviceInfo.Current.Version,
                        Manufacturer = global::Plugin.DeviceInfo.CrossDeviceInfo.Current.Model,
                        OS = global::Plugin.DeviceInfo.CrossDeviceInfo.Current.Platform.ToString()
                    };
                }

                errorLog.Client = _client;
                errorLog.Host = _host;
                errorLog.Message = message;
                errorLog.Exception = exceptionObject;

                APIService service = new APIService(APIHelper._baseUrl, null);
                // The result of Post is neither awaited nor checked here.
                service.Post(errorLog, APIHelper._errorLogger, StringHelper._jsonContentType);
            }
        }
    }
}

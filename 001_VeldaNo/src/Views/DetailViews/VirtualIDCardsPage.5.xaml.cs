#pragma warning disable XDT001 // XamlDesignTimeMemberDoesNotExistOnDataContext
using VeldaNo.Helpers;
using VeldaNo.ViewModels;
using VeldaNo.Views.MasterDetail;
using System;
using System.Net;
using System.Net.Http;
using Xam.Plugin.WebView.Abstractions;
using Xam.Plugin.WebView.Abstractions.Delegates;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static VeldaNo.Helpers.StaticLogger;

namespace VeldaNo.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VirtualIDCardsPage : BaseContentPage
    {
        /// <summary>
        /// Builds the card URL once so the web view has a source before the first appearance.
        /// OnAppearing rebuilds it and registers fresh headers.
        /// </summary>
        public VirtualIDCardsPage()
        {
            InitializeComponent();

            IsETriggered = false;
            IsAutoTriggered = false;
            IsNbCalled = false;

            // Both IDs are encrypted before going into the query string, so only the encrypted
            // forms reach the server.
            string personIdEnc = StringEncryption.EncryptString(StringHelper.PersonId);
            string insurerIdEnc = StringEncryption.EncryptString(StringHelper.InsurerId);

            //Set Temp Auth token
            AuthExtractor.SetToken();

            MobileCardUrl = StringHelper._baseAddress + "/virtualCard?pid=" + personIdEnc + "&iurerId=" + insurerIdEnc + "&layout=false";
            string url = MobileCardUrl;

            BtnIndex = 0;
            webView.Source = url;
            App._currentPage = typeof(VirtualIDCardsPage);
            Xamarin.Forms.NavigationPage.SetHasNavigationBar(this, false);
            MasterDetPage.MDPage.IsPresented = false;
            BindingContext = new VirtualIdCardsViewModel(this);
            PageTitle = "Virtual ID Cards";
            HomeAdjustment = -60;

            LookAndFeelSettings.OnPageAppearingStd(this, webView);
        }

        protected override void OnAppearing()
        {
            try
            {
                BusyBarVisibility = false;

                // Rebuilt on every appearance, so a PersonId or InsurerId change since
                // construction is picked up.
                string personIdEnc = StringEncryption.EncryptString(StringHelper.PersonId);
                string insurerIdEnc = StringEncryption.EncryptString(StringHelper.InsurerId);
                MobileCardUrl = StringHelper._baseAddress + "/virtualCard?pid=" + personIdEnc + "&iurerId=" + insurerIdEnc + "&layout=false";
                string url = MobileCardUrl;

                //Clear ChacheD WebView
                WebView.Cookies.Clear();
                IsETriggered = false;
                // Headers are registered before Source is set so that the load triggered by the
                // assignment carries the current token. A missing "Access_Token" property throws
                // here and is handled by the catch below.
                webView.RegisterHeader("Authorization", "Bearer " + Application.Current.Properties["Access_Token"].ToString());
                webView.RegisterHeader("Cache-Control", "no-cache, no-store");
                webView.Source = url;

                //Restarts Auth TimeLapse
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    LogUtility.LogToConsole("Called From Virtual ID card page");
                    // Runs on the main thread because it reads webView.Source.
                    StaticLogger.RestartTokenTicker(webView.Source.ToString(), "Virtual ID page");
                });
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while Loading Virtual Id Cards Page");
            }
        }
    }
}

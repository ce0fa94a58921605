/*
 * Starts the app on the login page and sends it back there if it resumes three minutes or more
 * after going to the background. OnSleep stores a deadline in the application properties, and
 * OnResume compares it with the current time.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using VeldaNo.Branding;
using VeldaNo.Models;
using VeldaNo.Views.MasterDetail;
using Newtonsoft.Json;
using Plugin.Settings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo
{
    public partial class App : Application
    {

        public static Assembly _currentAppAssembly;
        public static ConfigurationModel _configDev = null;
        public static Type _currentPage = null;

        public static List<PageModel> BackNavigationList { get; set; }

        public App()
        {
            InitializeComponent();

            // Static list, so every new App instance resets it.
            BackNavigationList = new List<PageModel>();
            MainPage = new Views.Authentication.LoginPage();
        }

        public static readonly BindableProperty IsBusyBarVisibilityProperty =
            BindableProperty.Create("BusyBarVisibility", typeof(Boolean), typeof(StackLayout), false);

        public static IBranding Branding
        {
            get
            {
                // Each read builds a new branding object.
                return new ZENRAVIABranding();
            }
        }

        protected override void OnStart()
        {
            // Builds the App Center key string as "platform=key;" pairs and enables Analytics.
            Microsoft.AppCenter.AppCenter.Start("ios=" + Branding._iOSAppSecret + ";" +
                  "android=" + Branding._androidAppSecret + ";" +
                  "uwp=<uwp-app-secret>",
                  typeof(Microsoft.AppCenter.Analytics.Analytics));
        }

        protected override void OnSleep()
        {
            // Stores a deadline rather than the sleep time: sleeping at 10:00:00 stores 10:03:00.
            Application.Current.Properties["BackgroundedTime"] = DateTime.Now.AddSeconds(180);
        }

        protected override void OnResume()
        {
            // A resume at 10:03:00 or later meets the deadline and returns to login.
            if (Application.Current.Properties["BackgroundedTime"] != null
                && Convert.ToDateTime(Application.Current.Properties["BackgroundedTime"]) <= DateTime.Now)
            {
                Application.Current.MainPage = new Views.Authentication.LoginPage();
            }
        }

        public void Hamburger_Clicked(object sender, EventArgs e)
        {
            Views.MasterDetail.MasterDetPage.MDPage.IsPresented = true;
        }

        private void KeyBenefitIcon_Clicked(object sender, EventArgs e)
        {
            // Replaces the whole main page.
            Xamarin.Forms.Application.Current.MainPage = new Views.MasterDetail.MasterDetPage();
        }
    }
}

/*
 * Hosts the whole Forms app as its single portrait launcher activity. OnCreate sets the static
 * Instance, initializes plugins and Forms, registers itself as the IService singleton, loads App,
 * then starts App Center, Firebase and Airship. PhotoPickerService starts pickers through Instance
 * and stores a TaskCompletionSource in PickImageTaskCompletionSource; OnActivityResult completes
 * it, with a file path resolved by GetFilePath for gallery picks. The activity also forwards
 * permission results and back presses to plugins and answers notification checks for shared code.
 */
using System;
using System.Reflection;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Plugin.CurrentActivity;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Plugin.Permissions;
using Xamarin.Forms.Platform.Android;
using VeldaNo.Branding;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using VeldaNo.Interfaces;
using Java.IO;
using Environment = Android.OS.Environment;
using Uri = Android.Net.Uri;
using Android.Provider;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using VeldaNo.Plugin;
using System.Text;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Firebase;
using Firebase.Crashlytics;
using Firebase.Analytics;
using Xamarin.Forms.PlatformConfiguration;
using Application = Android.App.Application;
using Android.Net;
using Android.Util;
using AndroidX.Core.App;

namespace VeldaNo.Droid
{
    [Activity(Icon = "@drawable/icon", Theme = "@style/MainTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class MainActivity : FormsAppCompatActivity, IService
    {
        #region "Variables to be used in this class"

        /// <summary>
        /// Request codes that PhotoPickerService passes to StartActivityForResult; OnActivityResult
        /// uses them to tell a gallery pick from a camera capture.
        /// </summary>
        public static readonly int PickImageId = 1000;
        public static readonly int TakePhotoId = 2000;

        /// <summary>
        /// Copied from App.Branding in OnCreate; App Center reads its Android secret from it.
        /// </summary>
        public static IBranding Branding { get; private set; }

        /// <summary>
        /// Set first thing in OnCreate so PhotoPickerService can reach the running activity; it
        /// holds the most recently created instance.
        /// </summary>
        internal static MainActivity Instance { get; private set; }

        /// <summary>
        /// Shared by both picker flows: each new request replaces it, so only the latest pending
        /// task can be completed by OnActivityResult.
        /// </summary>
        public TaskCompletionSource<string> PickImageTaskCompletionSource { set; get; }

        #endregion

        #region "Common Methods used in landing page."

        protected override void OnCreate(Bundle bundle)
        {
            Instance = this;

            App._currentAppAssembly = typeof(App).GetTypeInfo().Assembly;

            // Layouts FormsAppCompatActivity uses for tabs and the toolbar; they are set before
            // base.OnCreate inflates the activity.
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            // For Fingerprint.
            CrossFingerprint.SetCurrentActivityResolver(() => CrossCurrentActivity.Current.Activity);
            Branding = App.Branding;

            #region "Local Notification initialization"

            // The icon id is static and is set before the implementation is created, so it is in
            // place before any notification is shown through LocalNotifications.Current.
            LocalNotificationsImplementation.NotificationIconId = Resource.Drawable.ic_notification;
            // ScheduledAlarmHandler shows fired alarms through this instance.
            LocalNotifications.Current = new LocalNotificationsImplementation();
            #endregion


            // Essentials and the current-activity plugin receive the activity and saved state
            // before base.OnCreate runs.
            Xamarin.Essentials.Platform.Init(this, bundle);

            CrossCurrentActivity.Current.Init(this, bundle);

            StrictMode.VmPolicy.Builder builder = new StrictMode.VmPolicy.Builder();

            StrictMode.SetVmPolicy(builder.Build());

            base.OnCreate(bundle);
            Rg.Plugins.Popup.Popup.Init(this, bundle);

            // Set directly as well as through Init, so the fingerprint resolver above and later
            // plugin users see this activity.
            CrossCurrentActivity.Current.Activity = this;

            // The WebView renderer is initialized before Forms.Init, and Forms.Init runs before
            // LoadApplication creates any page.
            Xam.Plugin.WebView.Droid.FormsWebViewRenderer.Initialize();
            Xamarin.Forms.Forms.Init(this, bundle);

            // Registered as a singleton so shared code resolving IService gets this activity and
            // its notification methods.
            DependencyService.RegisterSingleton<IService>(this);

            LoadApplication(new App());

            // Starts App Center Analytics and Crashes with the secret from the current branding.
            AppCenter.Start(
                Branding._androidAppSecret,
                typeof(Analytics),
                typeof(Crashes));

            // App-specific external directory. The value is null when external storage is
            // unavailable; its path is stored, as Properties can only save plain values.
            Xamarin.Forms.Application.Current.Properties["imagePath"] = GetExternalFilesDir("DirectoryDownloads")?.AbsolutePath;

            Context context = Android.App.Application.Context;

            //Integrating google firebase crashlytics
            string apiKey = "YOUR_FIREBASE_API_KEY";
            string appId = "";
            // The app id follows the exact runtime type of App.Branding: GetType() equality means
            // a subclass of SELDELIXBranding or DORDERELBranding falls through to the default id.
            if (App.Branding.GetType() == typeof(SELDELIXBranding))
            {
                appId = "YOUR_FIREBASE_APP_ID_BRAND_A";
            }
            else if (App.Branding.GetType() == typeof(DORDERELBranding))
            {
                appId = "YOUR_FIREBASE_APP_ID_BRAND_B";
            }
            else
            {
                appId = "YOUR_FIREBASE_APP_ID_DEFAULT";
            }
            // Builds the project settings for the default FirebaseApp from values in code.
            FirebaseOptions options = new FirebaseOptions.Builder()
                                                    .SetApiKey(apiKey)
                                                    .SetApplicationId(appId)
                                                    .SetProjectId("YOUR_FIREBASE_PROJECT_ID")
                                                    .SetStorageBucket("YOUR_FIREBASE_PROJECT_ID.appspot.com")
                                                    .SetGcmSenderId("YOUR_GCM_SENDER_ID")
                                                    .Build();
            // Any exception from InitializeApp, for example when a default app already exists
            // because OnCreate runs again, is swallowed so startup continues to the Crashlytics
            // and Analytics calls.
            try
            {
                FirebaseApp.InitializeApp(context, options);
            }
            catch (System.Exception ex)
            {

            }
            // Collection is switched on in code on each launch, after the FirebaseApp exists.
            FirebaseCrashlytics.Instance.SetCrashlyticsCollectionEnabled(true);

            // Get the FirebaseAnalytics instance
            FirebaseAnalytics firebaseAnalytics = FirebaseAnalytics.GetInstance(this);

            // Enable the collection of analytics data
            firebaseAnalytics.SetAnalyticsCollectionEnabled(true);

            // Log an event with FirebaseAnalytics
            firebaseAnalytics.LogEvent(FirebaseAnalytics.Event.AppOpen, null);

            // Airship takes off last, with the application context, after the UI and the other
            // SDKs are set up.
            UrbanAirship.Autopilot.AutomaticTakeOff(this.ApplicationContext);


        }

        /// <summary>
        /// Permission results go to the Permissions plugin first, so it can finish its pending
        /// permission requests, and then to the base class.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        /// <summary>
        /// Completes the picker task by request code. A gallery pick gives the resolved path of the
        /// chosen image, or null when cancelled or without data; a camera capture gives a path
        /// built from the current time, or null when cancelled. Any other request code leaves the
        /// task untouched.
        /// </summary>
        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent intent)
        {
            base.OnActivityResult(requestCode, resultCode, intent);

            if (requestCode == PickImageId)
            {
                if ((resultCode == Result.Ok) && (intent != null))
                {


                    Android.Net.Uri uri = intent.Data;
                    using (var stream = ContentResolver.OpenInputStream(intent.Data))
                    {
                        // GetFilePath can itself return null or an empty string, so callers may
                        // receive either for a picked image.
                        PickImageTaskCompletionSource.SetResult(GetFilePath(uri));
                    }
                }
                else
                {
                    PickImageTaskCompletionSource.SetResult(null);
                }
            }

            if (requestCode == TakePhotoId)
            {
                if (resultCode == Result.Ok)
                {
                    var filename = "MedicalExpense-" + DateTime.Now.ToString("yyyy-dd-M--HH-mm") + ".jpg";
                    System.GC.Collect();
                    // Only whether this value is null matters to GetPhotoPathAsync, which returns
                    // the path it built before starting the camera.
                    PickImageTaskCompletionSource.SetResult(Environment.ExternalStorageDirectory + "/Pictures/MedicalExpenses/" + filename);
                }
                else
                {
                    PickImageTaskCompletionSource.SetResult(null);
                }
            }
        }
        /// <summary>
        /// Maps a picked image URI to a file path through the MediaStore _data column. For example,
        /// a document id of "image:42" queries _id 42. A content URI outside the media store gives
        /// null.
        /// </summary>
        private string GetFilePath(Android.Net.Uri uri)
        {
            // Stays empty unless the non-content branch finds a row; the content branch returns
            // its own value.
            string filePath = "";

            // For content URIs, the text after the last colon of the document id (or of the _id of
            // a media store row) is used as the image _id.
            if (uri.ToString().StartsWith("content"))
            {
                string imageId = "";
                // The picked URI is first queried for its own id: document_id when the provider
                // has it, otherwise _id; a null cursor leaves idColumn at -1.
                using (var c = ApplicationContext.ContentResolver.Query(uri, null, null, null, null))
                {
                    var idColumn = c?.GetColumnIndex("document_id") ?? -1;
                    if (idColumn < 0)
                    {
                        idColumn = c?.GetColumnIndex("_id") ?? -1;
                    }
                    // Without an id or a row there is no image to look up.
                    if (idColumn < 0 || !c.MoveToFirst())
                    {
                        return null;
                    }
                    var docId = c.GetString(idColumn);
                    // An _id with no colon, such as "42", gives LastIndexOf -1, so Substring(0)
                    // keeps the whole value.
                    imageId = docId.Substring(docId.LastIndexOf(":") + 1);
                }

                string path = null;
                string selection = "_id =? ";
                // The id is then looked up as an _id row in the external images table to read its
                // _data column.
                using (var cursor = ApplicationContext.ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri, null, selection, new string[] { imageId }, null))
                {
                    if (cursor == null) return path;
                    // GetColumnIndexOrThrow throws when the table has no _data column instead of
                    // returning -1.
                    var columnIndex = cursor.GetColumnIndexOrThrow(MediaStore.Images.Media.InterfaceConsts.Data);
                    // No row matches a file outside the media store; the result stays null.
                    if (cursor.MoveToFirst())
                    {
                        path = cursor.GetString(columnIndex);
                    }
                }
                return path;
            }
            else
            {
                // Non-content URIs are read as document URIs; for example a document id of
                // "image:17" is split to "17", and any id without the image prefix is used whole.
                var docId = DocumentsContract.GetDocumentId(uri);
                string id = "";
                if (docId.StartsWith("image"))
                {
                    id = docId.Split(':')[1];
                }
                else
                {
                    id = docId;
                }
                string[] projection = { MediaStore.Images.Media.InterfaceConsts.Data };

                string selector = "_id=?";

                using (var cursor = ApplicationContext.ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri, projection, selector, new string[] { id }, null))
                {
                    int columnIndex = cursor.GetColumnIndex(projection[0]);
                    if (cursor.MoveToFirst())
                    {
                        filePath = cursor.GetString(columnIndex);
                    }
                }
            }

            // In this branch no matching row gives an empty string, not null.
            return filePath;
        }
        /// <summary>
        /// Back presses go to the Popup plugin first; the base back action is passed to it as a
        /// callback.
        /// </summary>
        public override void OnBackPressed()
        {
            Rg.Plugins.Popup.Popup.SendBackPressed(() => base.OnBackPressed());
        }
        #endregion

        #region ICheckNotification
        /// <summary>
        /// Reports whether the user allows notifications for this app, using the application
        /// context from the current-activity plugin.
        /// </summary>
        public bool AreNotificationsEnabled()
        {
            return
                    NotificationManagerCompat.From(CrossCurrentActivity.Current.AppContext).AreNotificationsEnabled();
        }

        public void OpenDeviceSettings()
        {
            // Opens this app's system details screen, built from its package name. NewTask is
            // required because the intent is started from the application context, not from an
            // activity.
            Intent settingsIntent = new Intent("android.settings.APPLICATION_DETAILS_SETTINGS", Android.Net.Uri.Parse("package:" + CrossCurrentActivity.Current.AppContext.PackageName));
            settingsIntent.AddFlags(ActivityFlags.NewTask | ActivityFlags.BroughtToFront | ActivityFlags.NewDocument);
            CrossCurrentActivity.Current.AppContext.StartActivity(settingsIntent);
        }
        #endregion

        public bool IsServiceEnabled(Enums.ServiceType serviceName, Delegate _delegate = null)
        {
            throw new NotImplementedException();
        }

        public bool EnableService(Enums.ServiceType location, Delegate del = null)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Pins the font scale to 1 and sets ScaledDensity equal to Density, so sp sizes ignore the
        /// user's font size setting; for example Density 2.75 gives ScaledDensity 1 × 2.75 = 2.75.
        /// </summary>
        private void initFontScale()
        {
            Android.Content.Res.Configuration configuration = Resources.Configuration;
            configuration.FontScale = 1f;
            DisplayMetrics metrics = new DisplayMetrics();
            WindowManager.DefaultDisplay.GetMetrics(metrics);
            metrics.ScaledDensity = configuration.FontScale * metrics.Density;
            BaseContext.Resources.UpdateConfiguration(configuration, metrics);
        }
    }
}

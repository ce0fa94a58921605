/*
 * Opens another installed app by its package name, or the store page from
 * StringHelper._MDLivePlaystoreUri when no launch intent exists, and reports the outcome as a
 * bool.
 */
using System;
using Android.App;
using Android.Content;
using VeldaNo.Helpers;
using VeldaNo.Interfaces;
using Xamarin.Forms;
using Application = Android.App.Application;

[assembly: Xamarin.Forms.Dependency(typeof(VeldaNo.Droid.ExternalApplicationService))]

namespace VeldaNo.Droid
{
    class ExternalApplicationService : Activity, IExternalApplication
    {
        public bool OpenExternalApplication(String uri)
        {
            var status = false;

            try
            {
                // GetLaunchIntentForPackage takes a package name, so the uri argument is used as
                // one; it returns null when that package is not installed or has no launcher
                // activity.
                var intent = Application.Context.PackageManager.GetLaunchIntentForPackage(uri);
                if (intent != null)
                {
                    intent.AddFlags(ActivityFlags.NewTask);
                    Forms.Context.StartActivity(intent);
                }
                else
                    Device.OpenUri(new Uri(StringHelper._MDLivePlaystoreUri));

                // Flips false to true, so the method returns true once either branch finishes
                // without throwing.
                status = !status;
            }
            catch (ActivityNotFoundException exception)
            {
                status = false;
            }

            return status;
        }
    }
}

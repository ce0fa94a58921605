/*
 * Lets shared code, through DependencyService, append text to the Crashlytics log; SendCrashData
 * records no crash itself.
 */
using Firebase.Crashlytics;
using VeldaNo.Interfaces;

[assembly: Xamarin.Forms.Dependency(typeof(VeldaNo.Droid.CrashlyticsService))]

namespace VeldaNo.Droid
{
    public class CrashlyticsService : ICrashlyticsService
    {
        public void SendCrashData(string data)
        {
            FirebaseCrashlytics.Instance.Log(data);
        }
    }
}

/*
 * Sends analytics events to Firebase for shared code, which resolves this class through
 * DependencyService. Both shorter SendEvent overloads funnel into the dictionary overload: no
 * parameters becomes null, and one name and value become a one-entry dictionary.
 */
using System;
using System.Collections.Generic;
using Firebase.Analytics;
using VeldaNo.Interfaces;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(VeldaNo.Droid.EventTrackerDroid))]

namespace VeldaNo.Droid
{
    public class EventTrackerDroid : IEventTracker
    {
        public void SendEvent(string eventId)
        {
            SendEvent(eventId, null);
        }

        public void SendEvent(string eventId, string paramName, string value)
        {
            SendEvent(eventId, new Dictionary<string, string> { { paramName, value } });
        }

        public void SendEvent(string eventId, IDictionary<string, string> parameters)
        {
            // A FirebaseAnalytics instance is fetched on every call from the application context
            // that the current-activity plugin holds.
            FirebaseAnalytics firebaseAnalytics = FirebaseAnalytics.GetInstance(CrossCurrentActivity.Current.AppContext);

            if (parameters == null)
            {
                firebaseAnalytics.LogEvent(eventId, null);
            }
            else
            {
                // Each pair becomes a string entry in the bundle; for example the pair
                // "screen","home" is logged as parameter screen with value home.
                var bundle = new Android.OS.Bundle();
                foreach (var parameter in parameters)
                {
                    bundle.PutString(parameter.Key, parameter.Value);
                }
                firebaseAnalytics.LogEvent(eventId, bundle);
            }
        }
    }
}

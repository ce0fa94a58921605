// Stands in for the Firebase SDK for Android (app, analytics, crashlytics): events and log lines show on the device's screen.
using System;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace Firebase
{
    public class FirebaseOptions
    {
        internal string ApplicationId { get; private set; }

        public class Builder
        {
            private readonly FirebaseOptions _options = new FirebaseOptions();

            /// <summary>
            /// Only the application id is kept; the other setters drop their values, which the real
            /// builder stores in the options.
            /// </summary>
            public Builder SetApiKey(string apiKey)
            {
                return this;
            }

            public Builder SetApplicationId(string applicationId)
            {
                _options.ApplicationId = applicationId;
                return this;
            }

            public Builder SetProjectId(string projectId)
            {
                return this;
            }

            public Builder SetStorageBucket(string storageBucket)
            {
                return this;
            }

            public Builder SetGcmSenderId(string gcmSenderId)
            {
                return this;
            }

            public FirebaseOptions Build()
            {
                return _options;
            }
        }
    }

    public class FirebaseApp
    {
        private static FirebaseApp _default;

        public static FirebaseApp InitializeApp(Context context, FirebaseOptions options)
        {
            if (_default != null)
            {
                throw new InvalidOperationException("FirebaseApp name [DEFAULT] already exists!");
            }
            _default = new FirebaseApp();
            return _default;
        }

        internal static void Reset()
        {
            _default = null;
        }
    }
}

namespace Firebase.Analytics
{
    public class FirebaseAnalytics
    {
        private static bool _enabled = true;

        public static FirebaseAnalytics GetInstance(Context context)
        {
            return new FirebaseAnalytics();
        }

        public void SetAnalyticsCollectionEnabled(bool enabled)
        {
            _enabled = enabled;
        }

        public void LogEvent(string name, Bundle parameters)
        {
            if (_enabled)
            {
                AndroidDevice.Log("analytics " + name + (parameters != null ? " " + parameters : ""));
            }
        }

        public static class Event
        {
            public const string AppOpen = "app_open";
        }
    }
}

namespace Firebase.Crashlytics
{
    public class FirebaseCrashlytics
    {
        public static FirebaseCrashlytics Instance { get; } = new FirebaseCrashlytics();

        /// <summary>
        /// Ignores its argument, so Log still prints after collection is turned off; in the SDK
        /// this switch controls collection.
        /// </summary>
        public void SetCrashlyticsCollectionEnabled(bool enabled)
        {
        }

        public void Log(string message)
        {
            AndroidDevice.Log("crash log " + message);
        }
    }
}

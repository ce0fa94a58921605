// Stands in for Android.App (Mono.Android): activities, the application context, alarms.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Xamarin.Forms.Platform.Android;

namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Application : Context
    {
        // The application context: the running activity, as there is only one.
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        /// <summary>
        /// Returns the activity itself; on Android, ApplicationContext is the application's
        /// context, an object distinct from any activity.
        /// </summary>
        public Context ApplicationContext => this;

        public Context BaseContext => this;

        public Application Application { get; } = new Application();

        public IWindowManager WindowManager { get; } = new WindowManager();

        public bool IsFinishing { get; private set; }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
        }

        // The root activity is moved to the back, as Android does for Back on a launcher activity.
        public virtual void OnBackPressed()
        {
            AndroidDevice.Log("app closed by Back");
            AndroidDevice.Sleep();
        }

        public Java.IO.File GetExternalFilesDir(string type)
        {
            var dir = new Java.IO.File(Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Android", "data", PackageName, "files", type ?? ""));
            dir.Mkdirs();
            return dir;
        }

        // The gallery or camera answers with what the user chose (`photo <file>`), or with a cancel.
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            var chosen = AndroidDevice.TakeChosenPhoto();
            var target = intent.Action == Intent.ActionChooser ? (Intent)intent.Extras[Intent.ExtraIntent] : intent;
            Intent data = null;
            var result = Result.Canceled;
            if (chosen != null && target.Action == Intent.ActionGetContent)
            {
                // A file in the Download folder comes from the downloads provider, outside the media store.
                var downloads = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.AbsolutePath, "Download") + Path.DirectorySeparatorChar;
                data = new Intent { Data = Android.Net.Uri.Parse(chosen.StartsWith(downloads)
                    ? "content://com.android.providers.downloads.documents/document/raw%3A" + System.Uri.EscapeDataString(chosen)
                    : "content://com.android.providers.media.documents/document/image:" + Android.Provider.MediaStore.Images.Media.Add(chosen)) };
                result = Result.Ok;
            }
            else if (chosen != null && target.Action == Android.Provider.MediaStore.ActionImageCapture)
            {
                var output = ((Android.Net.Uri)target.Extras[Android.Provider.MediaStore.ExtraOutput]).Path;
                Directory.CreateDirectory(Path.GetDirectoryName(output));
                File.Copy(chosen, output, true);
                result = Result.Ok;
            }
            AndroidDevice.Log((target.Action == Intent.ActionGetContent ? "gallery" : "camera") + " returns " + (result == Result.Ok ? chosen : "nothing (cancelled)"));
            Xamarin.Forms.Device.BeginInvokeOnMainThread(() => OnActivityResult(requestCode, result, data));
        }

        internal void Start()
        {
            OnStart();
            OnResume();
        }

        internal void Stop()
        {
            OnPause();
            OnStop();
        }

        internal void Create(Bundle bundle)
        {
            Application.Context = this;
            OnCreate(bundle);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728,
        CancelCurrent = 268435456,
        Immutable = 67108864
    }

    public class PendingIntent
    {
        internal Intent Intent { get; private set; }

        internal int RequestCode { get; private set; }

        /// <summary>
        /// The context and flags are ignored, and identity rests on the request code alone. On
        /// Android, CancelCurrent cancels an existing match, and matching also compares the intent.
        /// </summary>
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            return new PendingIntent { Intent = intent, RequestCode = requestCode };
        }
    }

    public enum AlarmType
    {
        RtcWakeup = 0,
        Rtc = 1
    }

    // Keeps the alarms and delivers each broadcast on the UI thread when its time comes.
    public class AlarmManager
    {
        private static readonly Dictionary<int, Func<bool>> _alarms = new Dictionary<int, Func<bool>>();

        /// <summary>
        /// The alarm type is ignored, and the receiver runs on a UI timer near the due time. On
        /// Android, Set is inexact from API level 19, and only wakeup types wake the device.
        /// </summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            Cancel(operation);
            var due = DateTimeOffset.FromUnixTimeMilliseconds(triggerAtMillis);
            Func<bool> fire = null;
            fire = () =>
            {
                if (!_alarms.TryGetValue(operation.RequestCode, out var current) || current != fire)
                {
                    return false;
                }
                _alarms.Remove(operation.RequestCode);
                var receiver = (BroadcastReceiver)Activator.CreateInstance(operation.Intent.Component);
                receiver.OnReceive(Application.Context, operation.Intent);
                return false;
            };
            _alarms[operation.RequestCode] = fire;
            var wait = due - DateTimeOffset.Now;
            Xamarin.Forms.Device.StartTimer(wait > TimeSpan.Zero ? wait : TimeSpan.Zero, fire);
        }

        public void Cancel(PendingIntent operation)
        {
            // Matches by request code only, where Android also compares the pending intent's
            // intent.
            _alarms.Remove(operation.RequestCode);
        }

        internal static void Reset()
        {
            _alarms.Clear();
        }
    }
}

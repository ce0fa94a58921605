// Stands in for Android.Content (Mono.Android): contexts, intents, receivers, the content resolver.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Database;
using Android.Content.PM;
using Xamarin.Forms.Platform.Android;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        BroughtToFront = 4194304,
        NewDocument = 524288,
        NewTask = 268435456
    }

    public class Context
    {
        public const string AlarmService = "alarm";

        public string PackageName => "com.fensazo.veldano";

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public PackageManager PackageManager { get; } = new PackageManager();

        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();

        // Another app or a system screen comes up; the device shows which.
        public void StartActivity(Intent intent)
        {
            // Only logs here. On Android this starts the matching activity and throws
            // ActivityNotFoundException when none can handle the intent.
            AndroidDevice.Log("start activity " + (intent.Action ?? intent.Package) + (intent.Data != null ? " " + intent.Data : ""));
        }

        public object GetSystemService(string name)
        {
            // Each call gives a new AlarmManager, and any other name gives null. Android returns
            // system services for its other names as well.
            return name == AlarmService ? new Android.App.AlarmManager() : null;
        }
    }

    public class Intent
    {
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ExtraIntent = "android.intent.extra.INTENT";

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context context, Type type)
        {
            Component = type;
        }

        public string Action { get; private set; }

        public string Type { get; private set; }

        public Android.Net.Uri Data { get; set; }

        public ActivityFlags Flags { get; private set; }

        internal string Package { get; set; }

        internal Type Component { get; private set; }

        internal Dictionary<string, object> Extras { get; } = new Dictionary<string, object>();

        public Intent SetType(string type)
        {
            Type = type;
            return this;
        }

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, Android.Net.Uri value)
        {
            Extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name)
        {
            return Extras.TryGetValue(name, out var value) ? value as string : null;
        }

        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser);
            chooser.Extras[ExtraIntent] = target;
            return chooser;
        }
    }

    public class ActivityNotFoundException : Exception
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public string Label { get; set; }
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class ContentResolver
    {
        public Stream OpenInputStream(Android.Net.Uri uri)
        {
            return File.OpenRead(Android.Provider.MediaStore.Images.Media.PathOf(uri));
        }

        // Answers from the device's media store: a document uri gives its document id, the
        // images table gives the rows whose _id matches.
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            // The projection, selection and sort order are dropped here, whereas Android passes
            // them to the provider's query.
            return Android.Provider.MediaStore.Images.Media.Query(uri, selectionArgs);
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 128,
        ScreenSize = 1024
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }

    public enum Permission
    {
        Denied = -1,
        Granted = 0
    }

    public class PackageManager
    {
        public Intent GetLaunchIntentForPackage(string packageName)
        {
            return AndroidDevice.InstalledPackages.Contains(packageName) ? new Intent { Package = packageName } : null;
        }
    }
}

namespace Android.Content.Res
{
    public class Configuration
    {
        public float FontScale { get; set; } = 1;
    }

    public class Resources
    {
        public Configuration Configuration { get; private set; } = new Configuration();

        public void UpdateConfiguration(Configuration config, Android.Util.DisplayMetrics metrics)
        {
            // metrics is ignored here, whereas Android also updates the display metrics from it.
            Configuration = config;
        }
    }
}

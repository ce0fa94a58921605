// Stands in for the Android device: its storage, the app's start and lifecycle, what it shows besides the app's pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;

namespace Xamarin.Forms.Platform.Android
{
    public static class AndroidDevice
    {
        private static readonly object _lock = new object();
        private static string _chosenPhoto;

        // The device's storage (app data, shared storage); the same folder the plugin stand-ins use.
        public static string DataDirectory
        {
            get { return Plugins.DeviceStorage.Folder; }
            set { Plugins.DeviceStorage.Folder = value; }
        }

        public static bool NotificationsEnabled { get; set; } = true;

        // The packages of the other apps installed on the device.
        public static HashSet<string> InstalledPackages { get; } = new HashSet<string>();

        // Everything the device showed besides the page: alerts, opened uris, notifications, analytics.
        public static List<string> Events { get; } = new List<string>();

        public static event Action<string> EventLogged;

        public static Activity Activity { get; private set; }

        public static bool IsAsleep { get; private set; }

        public static void Log(string text)
        {
            lock (_lock)
            {
                Events.Add(text);
            }
            EventLogged?.Invoke(text);
        }

        // What the gallery or camera returns next.
        public static void ChoosePhoto(string file)
        {
            _chosenPhoto = Path.GetFullPath(file);
        }

        internal static string TakeChosenPhoto()
        {
            var photo = _chosenPhoto;
            _chosenPhoto = null;
            return photo;
        }

        // Does what Android does when the app's icon is tapped: creates the activity marked
        // MainLauncher and runs OnCreate, OnStart and OnResume on the UI thread.
        public static Activity Launch(Assembly assembly)
        {
            var type = assembly.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            UiThread.Start();
            UiThread.Invoke(() =>
            {
                IsAsleep = false;
                Activity = (Activity)Activator.CreateInstance(type);
                Activity.Create(null);
                Activity.Start();
            });
            return Activity;
        }

        public static void Sleep()
        {
            if (!IsAsleep)
            {
                IsAsleep = true;
                Activity.Stop();
            }
        }

        public static void Resume()
        {
            if (IsAsleep)
            {
                IsAsleep = false;
                Activity.Start();
            }
        }

        // Wipes the device for a new install: its storage, events, alarms, pictures, the UI queue.
        public static void Reset()
        {
            UiThread.Reset();
            AlarmManager.Reset();
            global::Android.Provider.MediaStore.Images.Media.Reset();
            Firebase.FirebaseApp.Reset();
            Screen.Reset();
            lock (_lock)
            {
                Events.Clear();
            }
            _chosenPhoto = null;
            NotificationsEnabled = true;
            InstalledPackages.Clear();
            Activity = null;
            if (Directory.Exists(DataDirectory))
            {
                Directory.Delete(DataDirectory, true);
            }
        }
    }
}

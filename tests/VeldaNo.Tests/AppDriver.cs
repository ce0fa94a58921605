using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using VeldaNo.Cache;
using VeldaNo.Models;
using VeldaNo.Server;
using Xamarin.Forms.Platform.Android;

namespace VeldaNo.Tests
{
    /// <summary>
    /// Starts the server stand-in on a free port and the app on a wiped device, as the launcher
    /// does, and drives the screen with the launcher's commands.
    /// </summary>
    public sealed class AppDriver : IDisposable
    {
        public AppDriver()
        {
            AndroidDevice.DataDirectory = Path.Combine(Path.GetTempPath(), "veldano-test-device-" + Environment.ProcessId);
            AndroidDevice.Reset();
            ResetStaticState();
            Server = StubServer.Start(0);
            App._configDev = new ConfigurationModel
            {
                BaseUrl = Server.BaseUrl,
                SsoBaseUrl = Server.BaseUrl,
                EzbBaseUrl = Server.BaseUrl,
                GoogleMapsApiUrl = Server.BaseUrl + "/google/maps/api",
                CleverRxApiUrl = Server.BaseUrl + "/cleverrx",
                AirshipOpenChannelRegistrationURL = Server.BaseUrl + "/airship/api/channels/open",
                AirshipNamedUserChannelAssociationURL = Server.BaseUrl + "/airship/api/named_users/associate"
            };
            AndroidDevice.Launch(typeof(VeldaNo.Droid.MainActivity).Assembly);
            Xamarin.Forms.Platform.Android.Screen.Do("show");
        }

        public StubServer Server { get; }

        /// <summary>
        /// The screen as the launcher prints it.
        /// </summary>
        public string Screen => Xamarin.Forms.Platform.Android.Screen.Text;

        /// <summary>
        /// Everything the device showed besides the page (alerts, opened uris, notifications, analytics).
        /// </summary>
        public IReadOnlyList<string> Events => AndroidDevice.Events.ToList();

        /// <summary>
        /// Runs one command (tap, type, back, ...) and returns the screen after it; a command that
        /// finds nothing to act on fails the test.
        /// </summary>
        public string Do(string command)
        {
            var error = Xamarin.Forms.Platform.Android.Screen.Do(command);
            if (error != null)
            {
                throw new InvalidOperationException(command + ": " + error + "\n" + Screen);
            }
            return Screen;
        }

        public void Dispose()
        {
            Server.Dispose();
        }

        // The plugins' device state and the app's static caches outlive one test.
        private static void ResetStaticState()
        {
            global::Plugin.Connectivity.CrossConnectivity.Current.IsConnected = true;
            global::Plugin.Fingerprint.CrossFingerprint.Current.Answer(false);
            global::Plugin.Fingerprint.CrossFingerprint.Current.IsAvailable = false;
            while (Rg.Plugins.Popup.Services.PopupNavigation.PopupStack.Count > 0)
            {
                Rg.Plugins.Popup.Services.PopupNavigation.PopAsync();
            }
            foreach (var cache in CacheTypes)
            {
                ((IDictionary)cache.GetField("_cache", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
            }
        }

        // The CacheDictionary<K,V> types the app uses, found from the calls in its code.
        private static readonly List<Type> CacheTypes = FindCacheTypes();

        private static List<Type> FindCacheTypes()
        {
            var found = new HashSet<Type>();
            var module = typeof(App).Module;
            foreach (var type in module.GetTypes())
            {
                foreach (var method in type.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Cast<MethodBase>()
                    .Concat(type.GetConstructors(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)))
                {
                    var il = method.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
                    for (var i = 0; i + 4 < il.Length; i++)
                    {
                        if (il[i] != 0x28)
                        {
                            continue;
                        }
                        try
                        {
                            var called = module.ResolveMethod(BitConverter.ToInt32(il, i + 1));
                            var owner = called.DeclaringType;
                            if (owner.IsGenericType && owner.GetGenericTypeDefinition() == typeof(CacheDictionary<,>) && !owner.ContainsGenericParameters)
                            {
                                found.Add(owner);
                            }
                        }
                        catch (ArgumentException)
                        {
                        }
                    }
                }
            }
            return found.ToList();
        }
    }
}

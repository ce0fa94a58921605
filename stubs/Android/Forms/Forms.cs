// Stands in for Xamarin.Forms.Platform.Android's Forms.Init: the platform services that Xamarin.Forms asks for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static Context Context { get; private set; }

        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            DependencyService.Register<IDeserializer, Deserializer>();
            UiThread.Start();
            Screen.Init();
            IsInitialized = true;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{

    internal class AndroidPlatformServices : IPlatformServices
    {
        public bool IsInvokeRequired => !UiThread.IsUiThread;

        /// <summary>
        /// Always Light here; on Android it follows the system's dark theme setting.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Device.Android;

        public void BeginInvokeOnMainThread(Action action)
        {
            UiThread.Post(action);
        }

        public Ticker CreateTicker()
        {
            return new UiTicker();
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public string GetHash(string input)
        {
            return GetMD5Hash(input);
        }

        public string GetMD5Hash(string input)
        {
            return string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        // Android's text sizes in dp for the named sizes.
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Header: return 96;
                case NamedSize.Subtitle: return 16;
                case NamedSize.Caption: return 12;
                default: return 18;
            }
        }

        public Color GetNamedColor(string name)
        {
            return Color.Default;
        }

        public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
        {
            using (var client = new HttpClient())
            {
                var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
                return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }
        }

        public IIsolatedStorageFile GetUserStoreForApplication()
        {
            // Throws in this stub; on Android this gives the app's isolated storage.
            throw new NotSupportedException();
        }

        // The browser, dialer or other app that opens the uri shows on the device's screen.
        public void OpenUriAction(Uri uri)
        {
            AndroidDevice.Log("open " + uri);
        }

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            UiThread.StartTimer(interval, callback);
        }

        public void QuitApplication()
        {
            AndroidDevice.Log("app quit");
        }

        // Without real drawing every view asks for one line of a phone-wide screen.
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            return new SizeRequest(new Size(Math.Min(widthConstraint, 360), 40));
        }
    }

    internal class UiTicker : Ticker
    {
        protected override void DisableTimer()
        {
        }

        // Animations end at once: there is no frame to draw.
        protected override void EnableTimer()
        {
            UiThread.Post(() => SendSignals(long.MaxValue / 2));
        }
    }

    internal class AndroidDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Fixed sizes here; Android reports the device's own display.
        /// </summary>
        public override Size PixelScreenSize => new Size(720, 1280);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 2;
    }

    internal class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            // Empty here, so system styles such as Device.Styles.TitleStyle resolve to nothing;
            // Android's provider fills them in.
            return new ResourceDictionary();
        }
    }

    // Keeps Application.Properties in a file in the app's private folder, written with the
    // DataContractSerializer as on the device.
    internal class Deserializer : IDeserializer
    {
        private static string PropertiesFile => Path.Combine(AndroidDevice.DataDirectory, "PropertyStore.forms");

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            if (!File.Exists(PropertiesFile))
            {
                return Task.FromResult<IDictionary<string, object>>(null);
            }
            using (var reader = XmlDictionaryReader.CreateBinaryReader(File.ReadAllBytes(PropertiesFile), XmlDictionaryReaderQuotas.Max))
            {
                var serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
                return Task.FromResult((IDictionary<string, object>)serializer.ReadObject(reader));
            }
        }

        // A value the serializer does not know makes the whole save fail, as on the device.
        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            properties = new Dictionary<string, object>(properties);
            try
            {
                using (var stream = new MemoryStream())
                {
                    using (var writer = XmlDictionaryWriter.CreateBinaryWriter(stream))
                    {
                        new DataContractSerializer(typeof(Dictionary<string, object>)).WriteObject(writer, properties);
                    }
                    Directory.CreateDirectory(AndroidDevice.DataDirectory);
                    File.WriteAllBytes(PropertiesFile, stream.ToArray());
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("Could not serialize properties: " + ex.Message);
            }
            return Task.CompletedTask;
        }
    }
}

// Stands in for the Airship SDK for Android (UrbanAirship autopilot): takes off with the autopilot the manifest names.
using System;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;

namespace UrbanAirship
{
    public class UAirship
    {
    }

    public class AirshipConfigOptions
    {
        public class Builder
        {
            /// <summary>
            /// Each setter ignores its value and Build gives empty options; the SDK's builder keeps
            /// them all.
            /// </summary>
            public Builder SetInProduction(bool inProduction) => this;
            public Builder SetDevelopmentAppKey(string key) => this;
            public Builder SetDevelopmentAppSecret(string secret) => this;
            public Builder SetProductionAppKey(string key) => this;
            public Builder SetProductionAppSecret(string secret) => this;
            public Builder SetNotificationAccentColor(int color) => this;
            public Builder SetNotificationIcon(int icon) => this;
            public Builder SetDevelopmentLogLevel(int level) => this;

            public AirshipConfigOptions Build()
            {
                return new AirshipConfigOptions();
            }
        }
    }

    public abstract class Autopilot
    {
        public abstract void OnAirshipReady(UAirship airship);

        public abstract AirshipConfigOptions CreateAirshipConfigOptions(Context context);

        // Reads the manifest's "com.urbanairship.autopilot" meta-data and starts that class.
        public static void AutomaticTakeOff(Context context)
        {
            var activity = context.GetType();
            var manifest = activity.Assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith("AndroidManifest.xml"));
            if (manifest == null)
            {
                return;
            }
            XNamespace android = "http://schemas.android.com/apk/res/android";
            var meta = XDocument.Load(activity.Assembly.GetManifestResourceStream(manifest)).Descendants("meta-data")
                .FirstOrDefault(m => (string)m.Attribute(android + "name") == "com.urbanairship.autopilot");
            var type = activity.Assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttributes(typeof(RegisterAttribute), false)
                .Cast<RegisterAttribute>().Any(r => r.Name == (string)meta?.Attribute(android + "value")));
            if (type == null)
            {
                return;
            }
            var autopilot = (Autopilot)Activator.CreateInstance(type);
            // The options are dropped and OnAirshipReady runs at once, while the SDK takes off
            // with them.
            autopilot.CreateAirshipConfigOptions(context);
            autopilot.OnAirshipReady(new UAirship());
        }
    }
}

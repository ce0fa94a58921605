/*
 * Supplies Airship's startup configuration through an Autopilot subclass that is exported to Java
 * under a fixed name by its Register attribute; OnAirshipReady does nothing.
 */
using UrbanAirship;
using Android.Content;
using Android.Runtime;

namespace VeldaNo.Droid
{
	[Register("com.fensazo.veldano.AirshipAutopilot")] 
	public class AirshipAutopilot : Autopilot
	{
		public AirshipAutopilot()
		{
		}

		public override void OnAirshipReady(UAirship airship)
		{
		}

		public override AirshipConfigOptions CreateAirshipConfigOptions(Context context)
		{
			// SetInProduction(true) makes the production key and secret the ones Airship uses.
			return new AirshipConfigOptions.Builder()
				 .SetInProduction(true)
 				  .SetDevelopmentAppKey("YOUR_AIRSHIP_DEVELOPMENT_APP_KEY")
				  .SetDevelopmentAppSecret("YOUR_AIRSHIP_DEVELOPMENT_APP_SECRET")
				  .SetProductionAppKey("YOUR_AIRSHIP_PRODUCTION_APP_KEY")
				  .SetProductionAppSecret("YOUR_AIRSHIP_PRODUCTION_APP_SECRET")
				  .SetNotificationAccentColor(Resource.Color.notification_color)
				  .SetNotificationIcon(Resource.Drawable.ic_notification) 
				  .SetDevelopmentLogLevel((int)Android.Util.LogPriority.Info)
				   .Build();
		}
	}

}

using System.Collections.Generic;
using System.Linq;
using Microsoft.AppCenter.Analytics;
using VeldaNo.Interfaces;
using Xamarin.Forms;

namespace VeldaNo.Services
{
    /// <summary>
    /// Names of the analytics events.
    /// </summary>
    public static class AnalyticEvents
    {
        public const string REQUEST_PHYSICAL_ID = "Member Request Physical ID";
    }

    /// <summary>
    /// Names of the attributes sent with an analytics event.
    /// </summary>
    public static class AnalyticAttributes
    {
        public const string RELATIONSHIP = "Relationship";
    }

    /// <summary>
    /// One analytics event with its attributes, sent to App Center and to the HEAP-style event
    /// tracker of the device.
    /// </summary>
    public class AnalyticsPayload
    {
        private string _eventName;
        private Dictionary<string, string> _attributes = new Dictionary<string, string>();

        public void SetEvent(string eventName, Dictionary<string, string> attributes)
        {
            _eventName = eventName;
            _attributes = attributes;
        }

        /// <summary>
        /// Each name is sent with the value at the same index, under the event's first attribute.
        /// </summary>
        public void ExecuteHEAPAnalytics(string[] eventNames, string[] eventValues)
        {
            IEventTracker eventTracker = DependencyService.Get<IEventTracker>();
            string attribute = _attributes.Keys.FirstOrDefault();
            for (int i = 0; i < eventNames.Length; i++)
            {
                eventTracker.SendEvent(eventNames[i], attribute, eventValues[i]);
            }
        }

        public void ExecuteAppCenterAnalytics()
        {
            Analytics.TrackEvent(_eventName, _attributes);
        }
    }
}

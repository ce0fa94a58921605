/*
 * Three SendEvent overloads take either an event id alone, the id with one named value, or the id
 * with a dictionary of parameters.
 */
using System.Collections.Generic;

namespace VeldaNo.Interfaces
{
    public interface IEventTracker
    {
        void SendEvent(string eventId);
        void SendEvent(string eventId, string paramName, string value);
        void SendEvent(string eventId, IDictionary<string, string> parameters);

    }
}

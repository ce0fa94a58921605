/*
 * One method that hands a string of crash data to an implementation.
 */
namespace VeldaNo.Interfaces
{
    public interface ICrashlyticsService
    {
        void SendCrashData(string data);


    }
}

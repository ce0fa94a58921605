namespace VeldaNo.Models
{
    /// <summary>
    /// Version details of the app in an error log; IClientVersion fills it where a platform has one.
    /// </summary>
    public class Client
    {
    }
}

namespace VeldaNo.Plugin
{
    /// <summary>
    /// The platform head sets Current to its notifier at start, before the app is loaded.
    /// </summary>
    public static class LocalNotifications
    {
        public static INotifierService Current { get; set; }
    }
}

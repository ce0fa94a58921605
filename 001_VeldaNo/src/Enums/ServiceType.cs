namespace VeldaNo.Enums
{
    /// <summary>
    /// Capabilities numbered 0 to 3, passed to the IService and IHandleEvent methods.
    /// </summary>
    public enum ServiceType
    {
        Location = 0,
        Notification = 1,
        ReadExternalStorage = 2,
        WriteExternalStorage = 3
    }
}

namespace VeldaNo.Enums
{
    /// <summary>
    /// Link target: InApplication is 0 and the default, External is 1.
    /// </summary>
    public enum MenuLinkType
    {
        InApplication = 0,
        External = 1
    }
}

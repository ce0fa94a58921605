namespace VeldaNo.Enums
{
    /// <summary>
    /// Location categories numbered 0 to 5; Pharmacy, being 0, is the default.
    /// </summary>
    public enum GeoLocationType
    {
        Pharmacy = 0,
        Hospital = 1,
        EmegencyRoom = 2,
        UrgentCare = 3,
        ImmediateCare = 4,
        Unknown = 5
    }
}

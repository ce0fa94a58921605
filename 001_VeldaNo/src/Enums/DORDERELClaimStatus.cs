namespace VeldaNo.Enums
{
    /// <summary>
    /// Claim status codes with explicit values; Empty, being 0, is the default.
    /// </summary>
    public enum DORDERELClaimStatus
    {
        Empty = 0,
        Paid = 1,
        UnPaid = 2,
        Warning = 3
    }
}

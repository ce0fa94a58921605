namespace VeldaNo.Enums
{
    /// <summary>
    /// Two-state value: Entering is 0 and the default, Exiting is 1.
    /// </summary>
    public enum MotionStatus
    {
        Entering = 0,
        Exiting = 1
    }
}

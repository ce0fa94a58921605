/*
 * Two-value choice with default numbering: AllEnrollees is 0, Family is 1.
 */
namespace VeldaNo.Enums
{
    public enum AccumulatorDataCall
    {
        AllEnrollees,
        Family
    }
}

/*
 * Declares the type with no members, so it holds no data.
 */
namespace VeldaNo.Models
{
    public class GoodRxModel
    {
    }
}

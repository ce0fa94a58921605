/*
 * Declares a DatePicker subtype that adds no members or behavior.
 */
using Xamarin.Forms;

namespace VeldaNo.CustomControls
{
    public class TransparentDatePicker : DatePicker
    {
        public TransparentDatePicker()
        {
        }
    }
}

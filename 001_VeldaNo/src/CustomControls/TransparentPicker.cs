/*
 * Declares a Picker subtype that adds no members or behavior.
 */
using Xamarin.Forms;

namespace VeldaNo.CustomControls
{
    public class TransparentPicker : Picker
    {
        public TransparentPicker()
        {
        }
    }
}

/*
 * Declares a Label subtype that adds no members or behavior.
 */
using Xamarin.Forms;

namespace VeldaNo.CustomControls
{
    public class FixedFontSizeLabel : Label
    {
        public FixedFontSizeLabel()
        {
        }
    }
}

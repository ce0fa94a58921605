/*
 * Declares a Button subtype with no added properties or behavior.
 */
using Xamarin.Forms;

namespace VeldaNo.CustomControls
{
    public class LightColoredButton : Button
    {
        public LightColoredButton()
        {
        }
    }
}

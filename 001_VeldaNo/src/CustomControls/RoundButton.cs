/*
 * Declares a Button subtype that adds no members or behavior.
 */
using Xamarin.Forms;

namespace VeldaNo.CustomControls
{
    public class RoundButton : Button
    {
        public RoundButton()
        {
        }
    }
}

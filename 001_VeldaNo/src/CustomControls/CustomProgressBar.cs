/*
 * Declares a ProgressBar subtype that adds no members or behavior.
 */
using Xamarin.Forms;

namespace VeldaNo.CustomControls
{
    public class CustomProgressBar:ProgressBar
    {
        public CustomProgressBar()
        {
        }
    }
}

/*
 * Declares a Label subtype with no added properties or behavior.
 */
using Xamarin.Forms;

namespace VeldaNo.CustomControls
{
    public class UnderLineLabel : Label
    {
        public UnderLineLabel()
        {
        }
    }
}

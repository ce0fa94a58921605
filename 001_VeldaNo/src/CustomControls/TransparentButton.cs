/*
 * Subclasses Button without adding members; only the type name differs.
 */
using Xamarin.Forms;

namespace VeldaNo.CustomControls
{
    public class TransparentButton : Button
    {
        public TransparentButton()
        {
        }
    }
}

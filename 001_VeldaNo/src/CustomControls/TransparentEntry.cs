/*
 * Subclasses Entry without adding members; only the type name differs.
 */
using Xamarin.Forms;

namespace VeldaNo.CustomControls
{
    public class TransparentEntry:Entry
    {
        public TransparentEntry()
        {
        }
    }
}

/*
 * Declares a ListView subtype that adds no members or behavior.
 */
using Xamarin.Forms;

namespace VeldaNo.CustomControls
{
    public class ListViewIosFix:ListView
    {
        public ListViewIosFix()
        {
        }
    }
}

using VeldaNo.Resx;
using System;
using System.Globalization;
using System.IO;
using Xamarin.Forms;

namespace VeldaNo.Helpers
{
    /// <summary>
    /// Turns an expense's image path into the row text: the photo can be opened only when the file
    /// is on this device, since expenses keep the path where the photo was taken.
    /// </summary>
    public class IsImageLocalHelper : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var path = value as string;
            if (string.IsNullOrWhiteSpace(path))
                return AppResources.NoFileAttached;

            return File.Exists(path) ? AppResources.TapToView : AppResources.DifferentDevice;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

/*
 * Formats a bound amount for display and parses edited text back into a double, both in the
 * binding's culture.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace VeldaNo.Helpers
{
    /// <summary>
    /// Shows an amount with two decimals, e.g. 7.5 as "7.50".
    /// </summary>
    public class CurrencyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : System.Convert.ToDouble(value).ToString("F2", culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Text that does not parse, null or empty included, leaves amount at 0, so edits never
            // throw.
            double.TryParse(value as string, NumberStyles.Float, culture, out double amount);
            return amount;
        }
    }
}

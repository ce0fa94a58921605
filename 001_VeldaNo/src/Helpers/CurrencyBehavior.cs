using System.Text.RegularExpressions;
using Xamarin.Forms;

namespace VeldaNo.Helpers
{
    /// <summary>
    /// Keeps an amount entry to digits with one decimal separator and at most two decimals: a
    /// change that breaks this puts the previous text back.
    /// </summary>
    public class CurrencyBehavior : Behavior<Entry>
    {
        static readonly Regex _amount = new Regex(@"^\d*([.,]\d{0,2})?$");

        protected override void OnAttachedTo(Entry entry)
        {
            entry.TextChanged += OnTextChanged;
            base.OnAttachedTo(entry);
        }

        protected override void OnDetachingFrom(Entry entry)
        {
            entry.TextChanged -= OnTextChanged;
            base.OnDetachingFrom(entry);
        }

        void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.NewTextValue) && !_amount.IsMatch(e.NewTextValue))
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }
    }
}

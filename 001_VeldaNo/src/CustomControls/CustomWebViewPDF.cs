/*
 * Extends WebView with settings for showing a PDF. PDFContent and FileName are bindable strings,
 * AuthToken is a plain string and IsEmbeddedResource is a plain flag. The class stores these
 * values and has no loading or rendering code.
 */
using Xamarin.Forms;

namespace VeldaNo.CustomControls
{
    public class CustomWebViewPDF : WebView
    {
        /// <summary>
        /// Registering it as bindable lets XAML bindings and styles set it. Its value is null until
        /// assigned.
        /// </summary>
        public static readonly BindableProperty PDFContentProperty =
                BindableProperty.Create(propertyName: "PDFContent",
                                        returnType: typeof(string),
                                        declaringType: typeof(CustomWebViewPDF),
                                        defaultValue: null);

        /// <summary>
        /// This and IsEmbeddedResource are plain auto-properties: they cannot be bound, and setting
        /// them raises no change notification.
        /// </summary>
        public string AuthToken { get; set; }

        public string PDFContent
        {
            get { return (string)GetValue(PDFContentProperty); }
            set { SetValue(PDFContentProperty, value); }
        }

        public static readonly BindableProperty FileNameProperty =
                BindableProperty.Create(propertyName: "FileName",
                                        returnType: typeof(string),
                                        declaringType: typeof(CustomWebViewPDF),
                                        defaultValue: null);
        public string FileName
        {
            get { return (string)GetValue(FileNameProperty); }
            set { SetValue(FileNameProperty, value); }
        }

        public bool IsEmbeddedResource { get; set; }
        public CustomWebViewPDF()
        {
        }
    }
}

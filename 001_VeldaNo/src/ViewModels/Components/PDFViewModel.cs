using VeldaNo.Components;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.Components
{
    /// <summary>
    /// ViewModel class for PDF page
    /// </summary>
    public class PDFViewModel : BaseViewModel
    {        
        PDFPage _viewInstance;

        /// <summary>
        /// Constructor for PDFViewModel class
        /// </summary>
        /// <param name="pdfPage">Instance of PDFPage</param>
        public PDFViewModel(PDFPage pdfPage)
        {
            _viewInstance = pdfPage;
            SetTemplateDefaults();
        }

        /// <summary>
        /// set show hamburger as false and backbutton events and functionalities
        /// </summary>
        private void SetTemplateDefaults()
        {
            // The PDF page hides the hamburger and shows only the back button, which delegates to
            // the page's own BackPressed.
            HamburgerVisibility = false;
            BackButtonVisibility = true;
            BackButtonCommand = new Command(() =>
            {
                _viewInstance.BackPressed();
            });
        }
    }
}

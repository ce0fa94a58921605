using System;
using VeldaNo.Helpers;
using VeldaNo.ViewModels.Components;
using VeldaNo.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Components
{
    /// <summary>
    /// Shows a PDF, pushed modally. The web view fetches the document at the given address (or
    /// shows the given data) with the token, and names it after the title.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PDFPage : BaseContentPage
    {
        public PDFPage(string url, string title, string authToken)
        {
            try
            {
                InitializeComponent();
                PageTitle = StringHelper._pdfPageTitle;
                NavigationPage.SetHasNavigationBar(this, false);
                pdfView.AuthToken = authToken;
                pdfView.FileName = title;
                pdfView.PDFContent = url;
                BindingContext = new PDFViewModel(this);
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while opening the PDF.");
            }
        }

        public override void BackPressed()
        {
            Navigation.PopModalAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            Navigation.PopModalAsync();
            return true;
        }
    }
}

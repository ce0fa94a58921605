using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views
{
    /// <summary>
    /// Body of a text input popup: a title, an entry and the send and cancel buttons. The owner
    /// decides what the buttons do through the two events.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextInputView : ContentView
    {
        public event EventHandler CloseButtonEventHandler;
        public event EventHandler CancelButtonEventHandler;

        public string TextInputResult => entryInput.Text;

        public bool IsValidationLabelVisible
        {
            get => lblValidation.IsVisible;
            set => lblValidation.IsVisible = value;
        }

        public TextInputView(string title, string placeholder, string buttonText, string validationText)
        {
            InitializeComponent();
            lblTitle.Text = title;
            entryInput.Placeholder = placeholder;
            btnSend.Text = buttonText;
            lblValidation.Text = validationText;
        }

        private void BtnSend_Clicked(object sender, EventArgs e)
        {
            CloseButtonEventHandler?.Invoke(this, e);
        }

        private void BtnCancel_Clicked(object sender, EventArgs e)
        {
            CancelButtonEventHandler?.Invoke(this, e);
        }
    }
}

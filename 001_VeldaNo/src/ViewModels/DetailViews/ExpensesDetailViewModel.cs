/*
 * Backs the expense detail page over MessagingCenter: the page sends its expense under load data
 * and the model shows that expense's image path, terminate subscriptions removes both handlers,
 * and back is sent as a message from this model.
 */
using VeldaNo.Models;
using VeldaNo.Views.DetailViews;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.DetailViews
{
    public class ExpensesDetailViewModel : BaseViewModel
    {
        private string _imagePath;

        public string ImagePath
        {
            get => _imagePath;
            set
            {
                _imagePath = value;
                OnPropertyChanged(nameof(ImagePath));
            }
        }

        public ExpensesDetailViewModel()
        {
            SetTemplateDefaults();

            MessagingCenter.Subscribe<ExpensesDetailPage, ExpenseModel>(this, "load data", (sender, value) =>
            {
                // A null expense clears the image path instead of throwing.
                ImagePath = value?.ImagePath;
            });
            MessagingCenter.Subscribe<ExpensesDetailPage, ExpenseModel>(this, "terminate subscriptions", (sender, value) =>
            {
                // Both handlers go, this one included, so a second terminate has no effect.
                MessagingCenter.Unsubscribe<ExpensesDetailPage, ExpenseModel>(this, "load data");
                MessagingCenter.Unsubscribe<ExpensesDetailPage, ExpenseModel>(this, "terminate subscriptions");
            });
        }

        private void SetTemplateDefaults()
        {
            HamburgerVisibility = false;
            BackButtonVisibility = true;
            BackButtonCommand = new Command(() => { MessagingCenter.Send(this, "back button"); });
        }
    }
}

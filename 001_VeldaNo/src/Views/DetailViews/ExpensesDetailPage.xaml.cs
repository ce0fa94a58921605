/*
 * Shows one expense's details and attached image, and lets the user delete it after confirming.
 * The constructor sends the selected expense with a "load data" message so subscribers can fill
 * the view, then shows either the image or a placeholder. While visible, the page listens for a
 * "back button" message from ExpensesDetailViewModel; on disappearing it removes that listener and
 * sends "terminate subscriptions" with the item.
 */
namespace VeldaNo.Views.DetailViews
{
	using Helpers;
	using VeldaNo.CustomControls;
	using VeldaNo.Models;
	using VeldaNo.Resx;
	using VeldaNo.ViewModels.DetailViews;
	using System;
	using Views.MasterDetail;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ExpensesDetailPage : BaseContentPage
	{
		public PageModel _navigationPageItem;
		private ExpenseModel item;
		public ExpensesDetailPage(ExpenseModel selected_item = null)
		{
			try
			{
				InitializeComponent();
				App._currentPage = typeof(ExpensesDetailPage);

				//line below is to set the title of the detail page header
				PageTitle = StringHelper._expensesDetailsPageTitle;
				NavigationPage.SetHasNavigationBar(this, false);
				MasterDetPage.MDPage.IsPresented = false;
				MessagingCenter.Send(this, "load data", selected_item);
				// The image shows only when an item exists, HasImage is true and the picker
				// service returns a non-empty source; an empty source or a thrown exception shows
				// noImageBlock instead.
				if (selected_item != null && selected_item.HasImage)
				{
					attachedImage.IsVisible = false;
					try
					{
						ImageSource source = DependencyService.Get<Interfaces.IPhotoPickerService>().GetImageSource(selected_item.ImagePath);
						if (source.IsEmpty)
						{
							noImageBlock.IsVisible = true;
						}
						else
						{
							attachedImage.IsVisible = true;
							attachedImage.Source = source;
						}
					}
					catch (Exception)
					{
						noImageBlock.IsVisible = true;
					}
				}
				else
				{
					noImageBlock.IsVisible = true;
				}
				// Delete and OnDisappearing send this stored item, which is null when the page
				// opens without a selection.
				item = selected_item;
			}
			catch (Exception ex)
			{
				ExceptionDisplay(ex, "Error occured while initializing the Medical expenses details page.");
			}
		}

		private void Delete()
		{
			// The "load data" message with 0 follows the delete, then the page pops only if it
			// sits on the modal stack; otherwise an alert tells the user to use home.
			MessagingCenter.Send(this, "delete expense", item);
			MessagingCenter.Send(this, "load data", 0);
			if (Navigation.ModalStack.Count > 0)
			{
				Navigation.PopModalAsync();
			}
			else
				DisplayAlert(Brand._appName, "Cannot Navigate Back, please use home button", StringHelper._ok);
		}

		protected override void OnAppearing()
		{
			// Removed again in OnDisappearing, so BackPressed runs only while this page is shown.
			MessagingCenter.Subscribe<ExpensesDetailViewModel>(this, "back button", (s) =>
			{
				BackPressed();
			});

			base.OnAppearing();
		}

		protected override void OnDisappearing()
		{
			MessagingCenter.Unsubscribe<ExpensesDetailViewModel>(this, "back button");

			MessagingCenter.Send(this, "terminate subscriptions", item);
			base.OnDisappearing();
		}

		private void back_Clicked(object sender, EventArgs e)
		{
			if (Navigation.ModalStack.Count > 0)
			{
				Navigation.PopModalAsync();
			}
			else
				DisplayAlert(Brand._appName, "Cannot Navigate Back, please use home button", StringHelper._ok);
		}

		private async void deleteButton_Clicked(object sender, EventArgs e)
		{
			var answer = await DisplayAlert(AppResources.Warning, AppResources.AreYouSureDelete, AppResources.Yes, AppResources.No);
			if (answer)
			{
				Delete();
			}
		}
	}
}

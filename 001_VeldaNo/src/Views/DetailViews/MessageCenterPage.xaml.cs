/*
 * Code-behind for the message list. It creates its view model, which loads the messages and hands
 * them back through LoadMessageCenterData. The page then keeps that same collection as the list
 * source. Tapping an unread message marks it read locally, posts the change through the view model
 * and updates the cached copy. Deleting asks for confirmation and removes the row only when the
 * view model reports success. Both handlers read MasterID from application properties.
 */
using System;
using System.Collections.ObjectModel;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Resx;
using VeldaNo.ViewModels.DetailViews;
using VeldaNo.Views.MasterDetail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.DetailViews
{
    /// <summary>
    /// The member's messages, newest first. Tapping a message marks it read; the delete button
    /// removes it after a confirmation.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MessageCenterPage : BaseContentPage
    {
        private MessageCenterViewModel _viewModelInstance;
        /// <summary>
        /// The collection shown in the list. The delete handler removes items from it directly, and
        /// the ObservableCollection reports each removal to the list.
        /// </summary>
        private ObservableCollection<MessageCenterModel> _messages;

        public MessageCenterPage()
        {
            try
            {
                InitializeComponent();
                App._currentPage = typeof(MessageCenterPage);
                PageTitle = StringHelper._messageCenterTitle;
                NavigationPage.SetHasNavigationBar(this, false);
                // Closes the master menu so the detail page is in view.
                MasterDetPage.MDPage.IsPresented = false;
                // Created after InitializeComponent, because the view model calls back into this
                // page, for example through LoadMessageCenterData, which uses messageList.
                _viewModelInstance = new MessageCenterViewModel(this);
                BindingContext = _viewModelInstance;
            }
            catch (Exception ex)
            {
                // A failure anywhere in setup, including in the view model's constructor, is
                // displayed instead of propagating.
                ExceptionDisplay(ex, "Error occured while initializing message center page.");
            }
        }

        /// <summary>
        /// Called by the view model from a worker thread once the messages are loaded.
        /// </summary>
        public void LoadMessageCenterData(ObservableCollection<MessageCenterModel> messages, bool isRefreshing)
        {
            // Sent to the UI thread because the caller runs on a worker thread; passing false for
            // isRefreshing ends a pull-to-refresh spinner.
            Device.BeginInvokeOnMainThread(() =>
            {
                _messages = messages;
                messageList.ItemsSource = _messages;
                messageList.IsRefreshing = isRefreshing;
            });
        }

        private void MessageList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // Clearing the selection keeps the row from staying highlighted and lets the same
                // row raise the tap event again.
                messageList.SelectedItem = null;
                var message = (MessageCenterModel)e.Item;
                // An already-read message does nothing further, so repeated taps post nothing.
                if (!message.IsRead)
                {
                    message.IsRead = true;
                    // Not awaited; the local flag and the cache are updated whatever the post's
                    // outcome.
                    _viewModelInstance.PostIsReadMessageAsync(new MessagesUpdateModel
                    {
                        MasterId = Convert.ToInt32(Application.Current.Properties["MasterID"]),
                        MessageId = message.MessageId
                    });
                    _viewModelInstance.UpdateCachedMessageIsRead(message.MessageId);
                    // The rows show IsRead only when they are built, so the list is set again.
                    messageList.ItemsSource = null;
                    messageList.ItemsSource = _messages;
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while reading the message.");
            }
        }

        private async void BtnDelete_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The button's CommandParameter carries the message of its row.
                var message = (MessageCenterModel)((Button)sender).CommandParameter;
                if (await DisplayAlert(AppResources.Warning, AppResources.AreYouSureDelete, AppResources.Yes, AppResources.No))
                {
                    bool deleted = _viewModelInstance.DeleteMessages(new MessagesUpdateModel
                    {
                        MasterId = Convert.ToInt32(Application.Current.Properties["MasterID"]),
                        MessageId = message.MessageId
                    });
                    // When the view model reports failure, the row stays in the list.
                    if (deleted)
                    {
                        _messages.Remove(message);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while deleting the message.");
            }
        }
    }
}

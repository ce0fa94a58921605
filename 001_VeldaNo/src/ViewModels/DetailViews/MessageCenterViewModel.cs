using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using VeldaNo.Clients;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Views.DetailViews;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.DetailViews
{
    /// <summary>
    /// View model for the message list; it loads the member's messages newest first and passes the
    /// read and delete actions to the API.
    /// </summary>
    public class MessageCenterViewModel : BaseViewModel
    {
        private MessageCenterPage _viewInstance;
        private readonly PageModel _navigationPageItem;
        private ObservableCollection<MessageCenterModel> _messagesData;


        public ObservableCollection<MessageCenterModel> MessagesData
        {
            get
            {
                return _messagesData;
            }
            set
            {
                _messagesData = value;
                OnPropertyChanged("MessagesData");
            }
        }

        /// <summary>
        /// Default contructor that initializes the .NET Standard register backbutton, setState, register hamburger, hamburger button and menubuttons as the UI elements shown
        /// on the empty shell that contains a render body navigated to from the menu.
        /// </summary>
        public MessageCenterViewModel(MessageCenterPage messageCenterPage)
        { 

            try
            {
                _viewInstance = messageCenterPage;

                LoadData();

                //Call to Set Template defaults
                SetTemplateDefaults();

                var PageInfo = new PageModel();
                PageInfo.Title = StringHelper._messageCenterTitle;
                PageInfo.TargetType = typeof(MessageCenterPage);

                _navigationPageItem = PageInfo;

                // Keeps at most one back list entry for this page, always at the end.
                if (App.BackNavigationList.Any(m => m.TargetType == typeof(MessageCenterPage)))
                {
                    App.BackNavigationList.RemoveAll(m => m.TargetType == typeof(MessageCenterPage));

                    App.BackNavigationList.Add(_navigationPageItem);
                }
                else
                {
                    App.BackNavigationList.Add(_navigationPageItem);
                }
            }
            catch (Exception ex)
            {
                if (_viewInstance.IsConnectedToInternet())
                {
                    _viewInstance.ExceptionDisplay(ex, "Error occured in constructor of message center view model.");
                }
            }
        }

        /// <summary>
        /// Function to asynchronously call wrapper clinet class to load the messages from the api.
        /// </summary>
        /// <returns></returns>
        private async Task LoadData()
        {
            _viewInstance.BusyBarVisibility = true;
            // Runs on a worker thread and is not awaited by the constructor. A null messages
            // result, or a null Messages list, throws here and goes to the catch.
            await Task.Run(async () => 
            {
                try
                {
                    MessageClient client = new MessageClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
                    MasterMessageModel messages = client.GetMessages(Convert.ToInt32(Application.Current.Properties["MasterID"]));

                    //Converting this collection of messages to a observable collection to ensure view changes every time new message is added to corresponding collection.
                    ObservableCollection<MessageCenterModel> messagesList = new ObservableCollection<MessageCenterModel>();

                    //Taking the data collected and holding it locally in this view model.
                    //Sends data, in the form of a List, to the View and creates the view needed to display the data.
                    foreach (var item in messages.Messages)
                    {
                        // Each item is copied into a new model, so changes to the list shown do
                        // not touch the API response objects.
                        var message = new MessageCenterModel()
                        {
                            MessageId = item.MessageId,
                            IsRead = item.IsRead,
                            MessageBody = item.MessageBody,
                            Beacon = item.Beacon,
                            NotificationLevel = item.NotificationLevel,
                            NotificationType = item.NotificationType,
                            Subject = item.Subject,
                            CreatedDate = item.CreatedDate
                        };
                        messagesList.Add(message);
                    }

                    //Sort all the messages before we send to view
                    messagesList = new ObservableCollection<MessageCenterModel>(messagesList.OrderByDescending(o => o.CreatedDate));

                    // The page gets the list before MessagesData is set, and this call runs on the
                    // worker thread.
                    _viewInstance.LoadMessageCenterData(messagesList, false);
                    _viewInstance.BusyBarVisibility = false;

                    MessagesData = messagesList;

                }
                catch (Exception ex)
                {
                    if (_viewInstance.IsConnectedToInternet())
                    {
                        _viewInstance.ExceptionDisplay(ex, "Error occured in validating data from Message Center api.");
                    }
                }
            });
            // Runs after the worker finishes whether it succeeded or failed, so the busy bar is
            // always cleared.
            _viewInstance.BusyBarVisibility = false;
        }

        /// <summary>
        /// Function to Display the hamburger, showing that this is a tertiary view and the page is not the home page
        /// Makes the back button visible because we are on a tertiary page. 
        /// </summary>
        private void SetTemplateDefaults()
        {
            HamburgerVisibility = true;
            BackButtonVisibility = true;

            /// <summary>
            /// Command that binds to the back button .NetStandard object. Should always push user back to the "BurgerPage"
            /// </summary>
            BackButtonCommand = new Command(() =>
            {
                _viewInstance.BackPressed();
            });
        }


        /// <summary>
        /// Post changed isRead property to API.
        /// </summary>
        public async void PostIsReadMessageAsync(MessagesUpdateModel message)
        {
            try
            {
                await Task.Run(async () =>
                {
                    MessageClient client = new MessageClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
                    client.UpdateIsRead(Convert.ToInt32(Application.Current.Properties["MasterID"]), message);
                });
            }
            catch (Exception ex)
            {
                if (_viewInstance.IsConnectedToInternet())
                {
                    _viewInstance.ExceptionDisplay(ex, "Error occured while posting Isread property to API.");
                }
            }
        }

        /// <summary>
        /// Delete messages from the API.
        /// </summary>
        public bool DeleteMessages(MessagesUpdateModel message)
        {
            // Runs synchronously on the caller's thread. It returns the client's result, or false
            // after any exception.
            try
            {
                MessageClient client = new MessageClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
                return client.DeleteMessages(Convert.ToInt32(Application.Current.Properties["MasterID"]), message);
            }
            catch (Exception ex)
            {
                if (_viewInstance.IsConnectedToInternet())
                {
                    _viewInstance.ExceptionDisplay(ex, "Error occured while posting Isread property to API.");
                }
            }
            return false;
        }

        /// <summary>
        /// Update Cached Message as read.
        /// </summary>
        public bool UpdateCachedMessageIsRead(string messageId)
        {
            // Same pattern as DeleteMessages, synchronous and false on failure, but it passes a
            // message id string instead of an update model.
            try
            {
                MessageClient client = new MessageClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
                return client.UpdateCachedMessageIsRead(Convert.ToInt32(Application.Current.Properties["MasterID"]), messageId);
            }
            catch (Exception ex)
            {
                if (_viewInstance.IsConnectedToInternet())
                {
                    _viewInstance.ExceptionDisplay(ex, "Error occured while posting Isread property to API.");
                }
            }
            return false;
        }
    }
}

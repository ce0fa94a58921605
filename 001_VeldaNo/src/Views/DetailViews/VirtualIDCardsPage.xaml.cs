/*
 * Shows a member's virtual ID cards and handles their buttons: flipping a card between front and
 * back, opening an enlarged copy that flips on its own, requesting a physical card, and sending a
 * card by email or fax. The page builds a VirtualIDCardsViewModel, binds to it, and drives its
 * visibility flags, its IDCard collection and its back-face fetch, while card images come from
 * GetTargetImageSource. Email and fax each open a text-input popup, wait for its result, then call
 * a GET endpoint with the member number, the typed value and the card index as path segments. The
 * enlarged card shares _memberNumber, _enlargedImageIdentifier and _flipRotation, which
 * ShowEnlargedIDCard sets before the enlarged flip reads them.
 */
using VeldaNo.Enums;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Resx;
using VeldaNo.Services;
using VeldaNo.ViewModels.DetailViews;
using VeldaNo.Views.MasterDetail;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VirtualIDCardsPage : BaseContentPage
    {
        /// <summary>
        /// Created once in the constructor with this page and used as the binding context; every
        /// handler reads and writes view model state through it.
        /// </summary>
        VirtualIDCardsViewModel _viewModelInstance;

        /// <summary>
        /// Member number of the card last flipped in the list or opened enlarged; the enlarged flip
        /// uses it to check for and load the back image.
        /// </summary>
        string _memberNumber;

        /// <summary>
        /// Marks which face the enlarged card shows, not an angle the image keeps: 360 means front,
        /// 180 means back. The enlarged flip toggles it and ShowEnlargedIDCard sets it from the
        /// tapped card's face.
        /// </summary>
        int _flipRotation = 360;

        /// <summary>
        /// Identifier of the card shown enlarged, passed with _memberNumber to the view model when
        /// the enlarged flip loads a face.
        /// </summary>
        int _enlargedImageIdentifier = 0;

        public VirtualIDCardsPage()
        {
            try
            {
                InitializeComponent();
                // Records this page type in App's static current-page field.
                App._currentPage = typeof(VirtualIDCardsPage);
                PageTitle = StringHelper._virtualIDCardPageTitle;
                NavigationPage.SetHasNavigationBar(this, false);
                _viewModelInstance = new VirtualIDCardsViewModel(this);
                BindingContext = _viewModelInstance;
                // Hides the master pane of the master-detail page.
                MasterDetPage.MDPage.IsPresented = false;
                // Only ItemTapped is wired here; its handler clears the selection so a tapped card
                // does not stay selected.
                idcardList.ItemTapped += IdcardList_ItemTapped;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while initializing the virtual idcard page.");
            }
        }

        private void IdcardList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

        }

        private void IdcardList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            idcardList.SelectedItem = null;
        }

        public void BtnSendIDCard_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Shows the send pop-up through the view model flag; BtnCloseIDCard_Clicked clears
                // it again.
                _viewModelInstance.SendIDCardVisibility = true;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while opening the pop-up send IDCard.");
            }
        }

        public void BtnEmail_Clicked(object sender, EventArgs e)
        {
            try
            {
                var button = (Button)sender;
                var cmdParam = button.CommandParameter;
                string s = cmdParam.ToString();
            }
            catch (Exception ex)
            {
                // Errors are shown only while the device is online, so failures while offline stay
                // silent.
                if(IsConnectedToInternet())
                {
                    ExceptionDisplay(ex, "Error occured while emailing IDCard.");
                }
            }
        }

        /// <summary>
        /// Method to handle the request Id card option for virtual id cards
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Event Arguments</param>
        public async void BtnRequestIdCard_Clicked(object sender, EventArgs e)
        {
            try
            {
                var button = (Button)sender;
                // The button's CommandParameter must be the card's IDCardModel; any other type
                // makes the cast throw into the catch below.
                var memberNumber = ((IDCardModel)button.CommandParameter).MemberNumber;
                AnalyticsPayload analyticsPayload = new AnalyticsPayload();
                // Analytics go out before the confirmation, so an event is recorded for every tap,
                // including ones the user then cancels.
                analyticsPayload.SetEvent(AnalyticEvents.REQUEST_PHYSICAL_ID, new Dictionary<string, string>() { { AnalyticAttributes.RELATIONSHIP, ((IDCardModel)button.CommandParameter).MemberType } });
                analyticsPayload.ExecuteHEAPAnalytics(new string[] { "Member Request Physical ID" }, new string[] { ((IDCardModel)button.CommandParameter).MemberType });
                analyticsPayload.ExecuteAppCenterAnalytics();

                // OpenConfirmationDialog maps its ok argument to the alert's accept button, so
                // response is true only when the okay button is pressed.
                bool response = await OpenConfirmationDialog(StringHelper._reprintCardTitle, StringHelper._reprintCard, StringHelper._cancel, StringHelper._okay);

                if (response)
                {
                    await _viewModelInstance.RequestIdCardAsync(memberNumber);
                }
                // Runs whether or not the request was confirmed, turning every card back to its
                // front face.
                await RefreshIDCards();
            }
            catch (Exception ex)
            {
                // As in BtnEmail_Clicked, the error alert appears only when a connection is
                // present.
                if (IsConnectedToInternet())
                {
                    ExceptionDisplay(ex, "Error occured while requesting for ID card");
                }
            }
        }

        private Task<bool> OpenConfirmationDialog(string title, string message, string cancel, string ok)
        {
            // DisplayAlert takes accept before cancel, so the arguments are passed in the reverse
            // of this method's own order.
            return DisplayAlert(title, message, ok, cancel);
        }

        private Task RefreshIDCards()
        {
            // The cards are shown again, front side up.
            var cards = _viewModelInstance.IDCard.ToList();
            // The ToList snapshot above keeps the cards while the collection is emptied; each is
            // then re-added with its face reset.
            _viewModelInstance.IDCard.Clear();
            foreach (var card in cards)
            {
                card.ImageFace = ImageFace.FrontFace;
                _viewModelInstance.IDCard.Add(card);
            }
            return Task.CompletedTask;
        }

        private async Task<string> OpenEmailInputDialog()
        {
            string result = string.Empty;
            var inputView = new TextInputView(AppResources.VIDCardEmailSend, AppResources.VIDCardEnterHere, AppResources.Send, AppResources.VIDCardEmpty);
            var popup = new InputAlertDialogBase<string>(inputView);
            // Close completes the popup only with non-empty text; empty input shows the validation
            // label and leaves the popup open and the await below still pending.
            inputView.CloseButtonEventHandler += (sender, obj) =>
            {
                if (!string.IsNullOrEmpty(((TextInputView)sender).TextInputResult))
                {
                    ((TextInputView)sender).IsValidationLabelVisible = false;
                    popup.PageClosedTaskCompletionSource.SetResult(((TextInputView)sender).TextInputResult);
                }
                else
                {
                    ((TextInputView)sender).IsValidationLabelVisible = true;
                }
            };
            // Cancel completes with no text, whatever was typed, so callers skip the request.
            inputView.CancelButtonEventHandler += (sender, obj) =>
            {
                ((TextInputView)sender).IsValidationLabelVisible = false;
                popup.PageClosedTaskCompletionSource.SetResult(null);
            };
            await PopupNavigation.PushAsync(popup);
            // Waits until one of the two handlers sets the result; the popup is then popped and
            // the typed text, or null after cancel, is returned.
            result = await popup.PageClosedTask;
            await PopupNavigation.PopAsync();
            return result;
        }

        private async Task<string> OpenFaxNumberInputDialog()
        {
            string result = string.Empty;
            // Same flow as OpenEmailInputDialog with the fax prompt: empty text keeps the popup
            // open, cancel returns null.
            var inputView = new TextInputView(AppResources.VIDCardFaxSend, AppResources.VIDCardEnterHere, AppResources.Send, AppResources.VIDCardEmpty);
            var popup = new InputAlertDialogBase<string>(inputView);
            inputView.CloseButtonEventHandler += (sender, obj) =>
            {
                if (!string.IsNullOrEmpty(((TextInputView)sender).TextInputResult))
                {
                    ((TextInputView)sender).IsValidationLabelVisible = false;
                    popup.PageClosedTaskCompletionSource.SetResult(((TextInputView)sender).TextInputResult);
                }
                else
                {
                    ((TextInputView)sender).IsValidationLabelVisible = true;
                }
            };
            inputView.CancelButtonEventHandler += (sender, obj) =>
            {
                ((TextInputView)sender).IsValidationLabelVisible = false;
                popup.PageClosedTaskCompletionSource.SetResult(null);
            };
            await PopupNavigation.PushAsync(popup);
            result = await popup.PageClosedTask;
            await PopupNavigation.PopAsync();
            return result;
        }

        public async void EmailCard(object sender, EventArgs e)
        {
            var button = (Button)sender;
            IDCardModel card = (IDCardModel)button.CommandParameter;
            String ID = card.MemberNumber.ToString();
            string emailAddress = "jane.doe@mail.example";
            // The card index goes into the request as the last path segment.
            string index = card.cardIndex.ToString();

            // A null result from cancel is passed on, and SendIdCardEmail then skips the request.
            emailAddress = await OpenEmailInputDialog();
            await SendIdCardEmail(ID, emailAddress, index);
        }

        private async Task SendIdCardEmail(string ID, string emailAddress, string cardIndex)
        {
            string url = APIHelper._ezbBaseUrl +
                APIHelper._emailIdCard;

            // An Access_Token entry must already be stored in the application properties for the
            // service to be created.
            var service = new APIService(url, Application.Current.Properties["Access_Token"].ToString());

            try
            {
                if (!string.IsNullOrEmpty(emailAddress))
                {
                    // Example: member number 1001, typed value V and index 0 give the relative
                    // path 1001/V/0, requested under the email endpoint URL.
                    var ApiResult = await service.Get<object>(ID + "/" + emailAddress + "/" + cardIndex);

                    // An empty or null response counts as failure: the alert is posted to the main
                    // thread with the busy bar hidden first. A non-empty response shows nothing.
                    if (string.IsNullOrEmpty(ApiResult?.ToString()))
                    {
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                        {
                            try
                            {
                                BusyBarVisibility = false;
                                await DisplayAlert(Brand._appName, StringHelper._invalidDocument, StringHelper._ok);
                            }
                            catch (Exception ex)
                            {
                                // If showing the first alert throws, the exception message is
                                // shown in a second alert instead.
                                await DisplayAlert(Brand._appName, ex.Message, StringHelper._ok);
                            }

                        });
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while faxing your ID card");
            }

        }

        public async void FaxCard(object sender, EventArgs e)
        {
            var button = (Button)sender;
            IDCardModel card = (IDCardModel)button.CommandParameter;
            String ID = card.MemberNumber.ToString();
            // Cancel yields null, which SendIdCardFax treats as nothing to send.
            string faxNumber = await OpenFaxNumberInputDialog();
            string index = card.cardIndex.ToString();

            await SendIdCardFax(ID, faxNumber, index);
        }

        private async Task SendIdCardFax(string ID, string faxNumber, string cardIndex)
        {
            string url = APIHelper._ezbBaseUrl +
                APIHelper._faxIdCard;

            var service = new APIService(url, Application.Current.Properties["Access_Token"].ToString());

            try
            {
                if (!string.IsNullOrEmpty(faxNumber))
                {
                    // Same path layout as the email request: member number, fax number and card
                    // index joined by slashes.
                    var ApiResult = await service.Get<object>(ID + "/" + faxNumber + "/" + cardIndex);

                    if (string.IsNullOrEmpty(ApiResult?.ToString()))
                    {
                        Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                        {
                            try
                            {
                                BusyBarVisibility = false;
                                await DisplayAlert(Brand._appName, StringHelper._invalidDocument, StringHelper._ok);
                            }
                            catch (Exception ex)
                            {
                                await DisplayAlert(Brand._appName, ex.Message, StringHelper._ok);
                            }

                        });
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while faxing your ID card");
            }

        }

        public void BtnCloseIDCard_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Hides the send pop-up opened by BtnSendIDCard_Clicked.
                _viewModelInstance.SendIDCardVisibility = false;
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while closing the send IDCard pop-up");
            }
        }

        public void BtnCloseEnlargedIDCard_Clicked(object sender, EventArgs e)
        {
            try
            {
                _viewModelInstance.EnlargedIDCardVisibility = false;
                // The rotation is started but not awaited, so the handler returns while it runs.
                // _flipRotation keeps its value here; ShowEnlargedIDCard sets it again on the next
                // open.
                imgEnlarged.RotateYTo(360);
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while closing the enlarged IDCard.");
            }
        }

        public void BtnEnlargeIDCard_Clicked(object sender, EventArgs e)
        {
            try
            {
                _viewModelInstance.EnlargedIDCardVisibility = true;
            }
            catch(Exception ex)
            {
                ExceptionDisplay(ex, "Error occured in viewing enlarged IDCard.");
            }
        }

        /// <summary>
        /// Event Handler for Flip button event for enlarged IDcard view.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void BtnFlipEnlargedIDCard_Clicked(object sender, EventArgs e)
        {
            try
            {
                // 360 means the front is showing, so this branch shows the back; the else branch
                // shows the front again.
                if (_flipRotation == 360)
                {
                    // Both branches rotate to 360 before changing the source, so the image ends at
                    // the same angle either way and the face is tracked only by _flipRotation.
                    await imgEnlarged.RotateYTo(360);
                    _flipRotation = 180;
                    var cardList = _viewModelInstance.BackImageDataMapMemberList;

                    // The back face is fetched only when the view model's map has no entry for
                    // this member number; otherwise the entry it already holds is used.
                    if (cardList.Count == 0 || !cardList.ContainsKey(_memberNumber))
                    {
                        // The enlarged spinner runs only during that fetch.
                        virtualEnlargedActivityIndicator.IsRunning = true;
                        await _viewModelInstance.BackFaceApiCallAsync(_enlargedImageIdentifier, _memberNumber);
                        virtualEnlargedActivityIndicator.IsRunning = false;
                    }
                    imgEnlarged.Source = _viewModelInstance.GetTargetImageSource(_enlargedImageIdentifier, ImageFace.BackFace, _memberNumber);
                }

                else
                {
                    await imgEnlarged.RotateYTo(360);
                    _flipRotation = 360;
                    imgEnlarged.Source = _viewModelInstance.GetTargetImageSource(_enlargedImageIdentifier, ImageFace.FrontFace, _memberNumber);
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while flipping the enlarged IDCard.");
            }
        }

        /// <summary>
        /// Event Handler for Flip button event for landing IDCard.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void BtnFlipIDCard_Clicked(object sender, EventArgs e)
        {
            // FlipClicked blocks a second flip while the back-face request and rotation of the
            // first are still awaited. It is cleared when the flip ends, also after an error.
            if (!_viewModelInstance.FlipClicked)
            {
                // Declared outside the try so finally can stop the spinner even when an error
                // occurs after it was found.
                View viewIndicator = null;
                try
                {
                    _viewModelInstance.FlipClicked = true;
                    var item = (Button)sender;
                    // Depends on the item layout: the button's parent StackLayout must hold the
                    // card Image at index 1 and an ActivityIndicator at index 2.
                    var view = ((StackLayout)item.Parent).Children[1];
                    viewIndicator = ((StackLayout)item.Parent).Children[2];
                    int identifier = ((IDCardModel)((Button)sender).CommandParameter).Identifier;
                    string memberNumber = ((IDCardModel)((Button)sender).CommandParameter).MemberNumber;
                    _memberNumber = memberNumber;
                    ((ActivityIndicator)viewIndicator).IsRunning = true;

                    // The back face is requested on every flip, toward either face, before the
                    // current face is checked.
                    await _viewModelInstance.BackFaceApiCallAsync(identifier, memberNumber);
                    // The card is found by identifier and member number together; one must exist
                    // in IDCard, or the dereference throws into the catch.
                    if (_viewModelInstance.IDCard.Where(m => m.Identifier == identifier && m.MemberNumber == memberNumber).FirstOrDefault().ImageFace == ImageFace.BackFace)
                    {
                        _viewModelInstance.IDCard.Where(m => m.Identifier == identifier && m.MemberNumber == memberNumber).FirstOrDefault().ImageFace = ImageFace.FrontFace;
                        ImageSource frontdata = _viewModelInstance.GetTargetImageSource(identifier, ImageFace.FrontFace, memberNumber);
                        // A null image hides the Image instead of leaving the old face visible.
                        if (frontdata != null)
                        {
                            await ((Image)view).RotateYTo(360);
                            ((Image)view).Source = frontdata;
                            ((Image)view).IsVisible = true;
                        }
                        else
                        {
                            await ((Image)view).RotateYTo(360);
                            ((Image)view).IsVisible = false;
                        }
                    }
                    else
                    {
                        // The face stored on the model changes before the image loads, so
                        // RefreshIDCards and ShowEnlargedIDCard see the new face.
                        _viewModelInstance.IDCard.Where(m => m.Identifier == identifier && m.MemberNumber == memberNumber).FirstOrDefault().ImageFace = ImageFace.BackFace;
                        ImageSource backdata = _viewModelInstance.GetTargetImageSource(identifier, ImageFace.BackFace, memberNumber);
                        if (backdata != null)
                        {
                            await ((Image)view).RotateYTo(360);
                            ((Image)view).Source = backdata;
                            ((Image)view).IsVisible = true;

                        }
                        else
                        {
                            await ((Image)view).RotateYTo(360);
                            ((Image)view).IsVisible = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionDisplay(ex, "Error occured while filpping the IDCard");
                }
                finally
                {
                    _viewModelInstance.FlipClicked = false;
                    // The pattern check skips stopping the spinner when the error happened before
                    // the indicator was found.
                    if (viewIndicator is ActivityIndicator indicator)
                    {
                        indicator.IsRunning = false;
                    }
                }
            }
        }

        private void ShowEnlargedIDCard(object sender, EventArgs e)
        {
            try
            {
                // The tap gesture's parameter must be the IDCardModel; the enlarged view starts on
                // the face the list currently shows.
                var item = (IDCardModel)((TappedEventArgs)e).Parameter;
                var face = item.ImageFace;
                _enlargedImageIdentifier = item.Identifier;
                _memberNumber = item.MemberNumber;
                // Example: a card flipped to its back sets 180, so the first enlarged flip takes
                // the else branch and shows the front.
                _flipRotation = face == ImageFace.BackFace ? 180 : 360;
                // When IsTextVisible is true, the shared fields are still updated but nothing is
                // enlarged.
                if (!item.IsTextVisible)
                {
                    _viewModelInstance.EnlargedIDCardVisibility = true;
                    imgEnlarged.Source = _viewModelInstance.GetTargetImageSource(item.Identifier, face, _memberNumber);
                }
            }
            catch (Exception ex)
            {
                ExceptionDisplay(ex, "Error occured while opening the enlarged IDCard.");
            }
        }
    }
}

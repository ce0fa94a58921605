/*
 * Event handlers for the customer service page: they load more FAQ entries from the server as the
 * user scrolls, log the page being opened, clear the list selection on tap and start a phone call
 * to the support number. Paging state is shared across calls: _isLoadingNextPage stops overlapping
 * fetches, and PageNumber records the last page whose rows were added to the view model's Keys
 * collection. NoRecordsMsg is shown or hidden on the main thread to match what is loaded.
 */
using System;
using System.Collections;
using Newtonsoft.Json;
using Xamarin.Forms;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Services;
using VeldaNo.ViewModels.QuickAccess;
using VeldaNo.Views.QuickAccess;
using VeldaNo.Interfaces;

namespace VeldaNo.Views.QuickAccess
{
    public partial class CustomerServicePage : BaseContentPage
    {
        /// <summary>
        /// True from the start of a next-page request until its response arrives or the request
        /// throws.
        /// </summary>
        private bool _isLoadingNextPage;

        private async void Searchlist_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            try
            {

                if (_viewModelInstance.Keys.Count == 0)
                {

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        NoRecordsMsg.IsVisible = true;
                    });

                }
                // Paging is driven by visibility: only the appearance of the last loaded row asks
                // the server for the next page.
                // While a page is being fetched, the last row appearing again asks for nothing.
                if (e.Item == _viewModelInstance.Keys[_viewModelInstance.Keys.Count - 1] && !_isLoadingNextPage)
                {
                    // The page number is raised only once the next page has arrived with rows, so a
                    // failed or empty fetch is asked for again on the next scroll.
                    _isLoadingNextPage = true;
                    // The access token comes from the application properties; if that key is
                    // missing, the lookup throws and the catch below handles it.
                    APIService service = new APIService(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
                    string urlExtension;
                    // With no search text the general FAQ list is paged; otherwise the escaped
                    // search text is sent as a keyword. For example, with PageNumber 2 the request
                    // is for page 3.
                    if (string.IsNullOrEmpty(_viewModelInstance.EntrySearchText))
                    {
                        urlExtension = string.Format(APIHelper._FAQInitial, this.PageNumber + 1);
                    }
                    else
                    {
                        urlExtension = string.Format(APIHelper._FAQKeyword, this.PageNumber + 1, Uri.EscapeDataString(_viewModelInstance.EntrySearchText));
                    }

                    dynamic ApiResult = await service.Get<object>(urlExtension);
                    // Cleared once any response arrives, even an empty one, so the next appearance
                    // of the last row can fetch again.
                    _isLoadingNextPage = false;
                    if (!string.IsNullOrEmpty(ApiResult?.ToString()))
                    {
                        var deserializedApiResult = JsonConvert.DeserializeObject(ApiResult.ToString());
                        // The rows are read from the response's faqEntity array.
                        IList faqEntityList = (IList)(deserializedApiResult)?.faqEntity;
                        if (faqEntityList?.Count > 0)
                        {
                            this.PageNumber = this.PageNumber + 1;
                            foreach (dynamic item in faqEntityList)
                            {
                                // New rows go to the end of Keys, so the last of them becomes the
                                // row whose appearance asks for the following page.
                                _viewModelInstance.Keys.Add(new SearchModel { Question = item.questions, Answer = item.answers });
                            }
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                NoRecordsMsg.IsVisible = false;
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _isLoadingNextPage = false;
                ExceptionDisplay(ex, "Error occured while requesting for new set of questions iin customer service page.");
            }
        }

        protected override async void OnAppearing()
        {
            eventTracker.SendEvent("CustomerServicePageOpen", "Brand", Brand._appName);
        }
        private void Searchlist_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {

        }

        private void Searchlist_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection after each tap keeps the row from staying highlighted.
            searchlist.SelectedItem = null;
        }

        /// <summary>
        /// Dialing is handed to the device through a tel: URI built from the view model's number.
        /// </summary>
        private void BtnCallNow_Clicked(object sender, EventArgs e) => Device.OpenUri(new Uri("tel:" + _viewModelInstance.CustomerServiceNumber));


    }
}

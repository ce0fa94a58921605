/*
 * Handles the tap on a card's request-copy button. It finds the card's spinner, calls the ID card
 * copy endpoint with the card's member number and the stored access token, and shows the server's
 * reply or an outage message in an alert. The spinner is stopped whether the call succeeds or
 * throws.
 */
using System;
using System.Dynamic;
using VeldaNo.CustomControls;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.DetailViews
{
    public partial class VirtualIDCardsPage : BaseContentPage
    {      

        private async void BtnRequestIdCardCopy_Clicked(object sender, EventArgs e)
        {
            ActivityIndicator activityIndicator = null;
            try
            {
                // Walks four parents up from the button to reach the card's StackLayout, so the
                // button must stay nested at exactly that depth in the card template.
                var stackLayout = (sender as Button).Parent.Parent.Parent.Parent as StackLayout;
                activityIndicator = stackLayout.FindByName<ActivityIndicator>("activityIndicator");
                activityIndicator.IsRunning = true;
                var card = (sender as Button).CommandParameter as IDCardModel;

                var apiService = new APIService(APIHelper._ssoBaseUrl, Application.Current.Properties[StringHelper._access_Token].ToString());
                string path = APIHelper._ezbBaseUrl + APIHelper._idCardRequestCopy;
                // The member number fills the placeholder in the request path.
                dynamic result = await apiService.Get<object>(string.Format(path, card.MemberNumber));                    
                activityIndicator.IsRunning = false;
                if (result != null)
                {
                    await DisplayAlert(_viewModelInstance.Brand._appName, result, StringHelper._ok);
                }
                else
                {
                    await DisplayAlert(_viewModelInstance.Brand._appName, "ID card request server is down. Please try again later.", StringHelper._ok);
                }
                
            }
            catch (Exception ex)
            {
                if (activityIndicator != null)
                {
                    activityIndicator.IsRunning = false;
                }
                // Errors are shown only when online, so a failure while offline ends silently with
                // the spinner stopped.
                if (IsConnectedToInternet())
                {
                    ExceptionDisplay(ex, "Error occured while requesting for new IDCard.");
                }
            }

        }
    }
}

using VeldaNo.Components;
using VeldaNo.Helpers;
using VeldaNo.Services;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.QuickAccess
{
    public partial class MyBenefitsMembersPage : BaseContentPage
    {

        void PlansList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The selection is cleared so the same document can be opened again; clearing raises
            // this event once more with nothing selected.
            if (e.CurrentSelection.Count == 0)
                return;
            ((CollectionView)sender).SelectedItem = null;
            // The handler returns at once; the URL is built off the UI thread, and any exception
            // there (such as a non-PlanDocument item) is caught by the outer handler below, which
            // reports it on the main thread.
            Task.Run(async () =>
            {
                try
                {
                    string url = APIHelper._ezbBaseUrl + APIHelper._downloadPlanDocsFile + ((Models.PlanDocument)e.CurrentSelection[0]).FileId;
                    // Navigation and alerts must run on the main thread, so errors raised here are
                    // handled by the inner catch, not the outer one.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            if (StorageService.StorageEnabled)
                            {
                                await Navigation.PushModalAsync(new PDFPage(url, string.Format("{0}", ((Models.PlanDocument)e.CurrentSelection[0]).FileId), Application.Current.Properties["Access_Token"].ToString()));
                            }
                            else
                            {
                                // The permission request runs only after the alert is dismissed,
                                // via the continuation.
                                await DisplayAlert(Brand._appName, "To view EOBs and Documents please enable local storage permissions.", StringHelper._ok).ContinueWith((r) =>
                                {
                                    StorageService.RequestStorageServicesPermissions();
                                });
                            }
                        }
                        catch (Exception ex)
                        {
                            await DisplayAlert(Brand._appName, ex.Message, StringHelper._ok);
                        }
                        // Reached on both success and failure, so the busy bar is always cleared.
                        BusyBarVisibility = false;
                    });
                }
                catch (Exception ex)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        BusyBarVisibility = false;
                        // Errors are shown only while online.
                        if (IsConnectedToInternet())
                        {
                            ExceptionDisplay(ex, "Error occured while viewing EOB.");
                        }
                    });
                }
            });
        }
    }
}

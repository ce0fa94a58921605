/*
 * Code-behind for a page that binds to a DORDERELViewModel, shows a selectable list of link
 * entries and a grid of month status cells, and reacts to taps. The constructor records the page
 * type, applies brand colors that differ by platform, subscribes to list selection, closes the
 * master menu and sets the binding context, in that order. A list selection is dispatched on the
 * item's Title and FuntionType to a phone dialer, a browser address, an address carrying the
 * access token, an external app or a modal web view. ActivityMonthsView depends on the view model
 * created in the constructor for its colors and appends one or two rows of month cells to
 * stackLayoutOuter.
 */
using System;
using System.Collections.Generic;
using VeldaNo.Components;
using VeldaNo.CustomControls;
using VeldaNo.Helpers;
using VeldaNo.Interfaces;
using VeldaNo.Models;
using VeldaNo.Resx;
using VeldaNo.Services;
using VeldaNo.ViewModels.DetailViews;
using VeldaNo.Views.MasterDetail;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace VeldaNo.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DORDERELPage : BaseContentPage
    {
        DORDERELViewModel _viewModelInstance;
        #region Constructors
        public DORDERELPage()
        {
            try
            {
                InitializeComponent();
                App._currentPage = typeof(DORDERELPage);
                PageTitle = StringHelper._dorderelPageTitle;
                // The view model receives this page, and its Brand colors are read right below, so
                // it must be created before any color is applied.
                _viewModelInstance = new DORDERELViewModel(this);
                // Android paints a start-to-end gradient and gives the completed-activities strip
                // the end color; other platforms use the flat start color for both.
                if (Device.RuntimePlatform == "Android")
                {
                    stackGradient.StartColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                    stackGradient.EndColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientEndColor);
                    stackCompletedActivities.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientEndColor);
                }
                else
                {
                    stackGradient.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                    stackCompletedActivities.BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._gradientStartColor);
                }
                // The handler clears the selection at its end, so tapping the same item again
                // raises the event again.
                listDORDERELLinks.SelectionChanged += ListDORDERELLinks_SelectionChanged;
                // Closes the master menu so the page is shown without the flyout over it.
                MasterDetPage.MDPage.IsPresented = false;
                BindingContext = _viewModelInstance;
            }
            catch (Exception e)
            {
                // If any step throws, the remaining steps are skipped, so the binding context or
                // the selection handler may stay unset.
                ExceptionHelper.GetExceptionMessage(e, "Error occured while navigating to DORDEREL Page.");
            }
        }

        #endregion

        #region UI Events

        /// <summary>
        /// For Navigating to Particular DORDERELLinks
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ListDORDERELLinks_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Setting SelectedItem to null at the end raises this event again with an empty
                // selection; this early return stops that second call.
                if (e.CurrentSelection == null || e.CurrentSelection.Count == 0)
                {
                    return;
                }
                // Titles in this list open their link in the browser with the access token
                // appended, like entries whose FuntionType starts with "rtc" or "rtw".
                List<string> stringTypes = new List<string> { StringHelper._researchHealth, StringHelper._drugInteratcionTracker, StringHelper._symptomChecker, StringHelper._bodyMap, StringHelper._healthNews, StringHelper._healthTopics, StringHelper._wellnessSurvey, StringHelper._lessons, StringHelper._logsAndTrackers,StringHelper._immunizaation};
                // Assumes every list item is a DORDERELModel; any other type throws
                // InvalidCastException, which the outer catch reports, and the selection is then
                // left set.
                DORDERELModel dorderelLinkData = (DORDERELModel)e.CurrentSelection[0];

                // Branches are tested in order and the first match wins, so a title listed above
                // also takes precedence over the later title checks.
                if (dorderelLinkData.Title == StringHelper._contactACoachPageTitle)
                {
                    // A "tel:" address hands the configured coach number to the platform dialer.
                    Device.OpenUri(new Uri("tel:" + StringHelper._contactACoachNumber));
                }
                else if (dorderelLinkData.Title == StringHelper._dnaScreening || dorderelLinkData.Title == StringHelper._biometricScreening)
                {
                    Device.OpenUri(new Uri(dorderelLinkData.Link));
                }
                else if (stringTypes.Contains(dorderelLinkData.Title) || dorderelLinkData.FuntionType.StartsWith("rtc") || dorderelLinkData.FuntionType.StartsWith("rtw"))
                {

                    try
                    {
                        Device.OpenUri(new Uri(dorderelLinkData.Link + "?auth=" + Application.Current.Properties["Access_Token"].ToString()));
                    }
                    catch (Exception ex)
                    {
                        ExceptionHelper.GetExceptionMessage(ex, ex.Message);
                    }
                }
                else if (dorderelLinkData.Title == StringHelper._realTimeTelemed)
                {
                    string packageName = "";

                    if (Device.RuntimePlatform == "Android")
                    {
                        packageName = StringHelper._MDLivePackageNameAndroid;
                    }
                    else
                    {
                        // Android receives the bare package name, while on iOS the two separator
                        // strings from StringHelper are appended before it is passed on.
                        packageName = StringHelper._MDLivePackageNameIOS + StringHelper._colon + StringHelper._forwardDoubleSlash;
                    }
                    // The platform-specific IExternalApplication implementation is resolved at
                    // call time through DependencyService.
                    DependencyService.Get<IExternalApplication>().OpenExternalApplication(packageName);
                }
                else if (dorderelLinkData.Title == StringHelper._memberPortal)
                {
                    // The modal push is not awaited, so the selection is cleared while the web
                    // view page is still opening.
                    Navigation.PushModalAsync(new CommonWebViewPage(dorderelLinkData.Title, dorderelLinkData.Link));
                }
                
                // Titles that match no branch reach this line without any action, and only the
                // selection is cleared.
                listDORDERELLinks.SelectedItem = null;
            }
            catch (Exception ex)
            {
                ExceptionHelper.GetExceptionMessage(ex, "Error occured while dorderel item got clicked");
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// To view the PDF
        /// </summary>
        /// <param name="url"></param>
        /// <param name="title"></param>
        private void PdfView(string url, string title)
        {
            // The busy bar is turned on before the work is queued and turned off at the end of the
            // queued lambda, after either the success path or the catch.
            BusyBarVisibility = true;
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    // With storage enabled the PDF page opens directly; otherwise the user is told
                    // why and storage permission is requested.
                    if (StorageService.StorageEnabled)
                    {
                        await Navigation.PushModalAsync(new PDFPage(url, title, ""));
                    }
                    else
                    {
                        // The permission request runs as a continuation of the alert's task, so it
                        // starts only after the alert is dismissed.
                        await DisplayAlert(Brand._appName, AppResources.ToViewEOB, StringHelper._ok).ContinueWith((arg) =>
                        {
                            StorageService.RequestStorageServicesPermissions();
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is shown as an alert with the exception message, and execution
                    // then falls through to hide the busy bar.
                    await DisplayAlert(_viewModelInstance.Brand._appName, ex.Message, StringHelper._ok);
                }
                BusyBarVisibility = false;
            });
        }
        #endregion
        #region
        /// <summary>
        /// Items 0 to 5 go into the first row and every item from index 6 on goes into the second,
        /// so 8 entries give rows of 6 and 2 and 14 entries give rows of 6 and 8. New rows are
        /// appended after whatever stackLayoutOuter already holds.
        /// </summary>
        public void ActivityMonthsView(List<MonthStatus> monthStatus)
        {
            try
            {
                
                StackLayout firstRow = null;
                StackLayout secondRow = null;
                // count is the item's position in the list and decides both when a row is created
                // and which row receives the cell.
                var count = 0;
                // An empty list adds nothing; a null list throws and is reported by the catch
                // below.
                if (monthStatus.Count > 0)
                {                   
                    foreach (var n in monthStatus)
                    {
                        // The first row is created on the first item only, so it exists whenever
                        // the list has at least one entry.
                        if (count == 0)
                        {
                            firstRow = new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.Fill,
                                BackgroundColor = Color.Transparent
                            };
                        }

                        // The second row is created on the seventh item only, so lists of six or
                        // fewer entries produce a single row.
                        if (count == 6)
                        {
                            secondRow = new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                HorizontalOptions = LayoutOptions.FillAndExpand,
                                VerticalOptions = LayoutOptions.Fill,
                                BackgroundColor = Color.Transparent
                            };
                        }

                        // Each cell requests a width of 60; HeightRequest -1 leaves the height
                        // unrequested so the content decides it.
                        Frame viewCellFrame = new Frame
                        {
                            BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._secondaryColor),
                            Margin = 0,
                            Padding = 0,
                            HeightRequest = -1,
                            WidthRequest = 60,
                            HasShadow = false,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.Fill,
                        };
                        StackLayout stackLayoutMonths = new StackLayout
                        {
                            BackgroundColor = Color.FromHex(_viewModelInstance.Brand.Colors._secondaryColor),
                            HeightRequest = -1,
                            WidthRequest = 60,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Spacing = 0,
                            Margin = 0,
                            Padding = 0,
                           
                        };
                        // iOS stacks the month label above its status icon; other platforms place
                        // them side by side.
                        switch (Device.RuntimePlatform)
                        {
                            case "iOS":
                                stackLayoutMonths.Orientation = StackOrientation.Vertical;
                                break;
                            default:
                                stackLayoutMonths.Orientation = StackOrientation.Horizontal;
                                break;
                        }
                        FixedFontSizeLabel lblMonth = new FixedFontSizeLabel
                        {
                            Text = n.Month,
                            Margin = new Thickness(0, 2, 0, 2),
                            TextColor = Color.FromHex(_viewModelInstance.Brand.Colors._backgroundColor),
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.CenterAndExpand
                        };

                        Image imgMonthStatus = new Image
                        {
                            Margin = new Thickness(0, 2, 0, 4),
                            WidthRequest = 15,
                            HeightRequest = 15,
                            HorizontalOptions = LayoutOptions.CenterAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand
                        };

                        // Status values 1, 2 and 3 pick the check, cross and danger icons; any
                        // other value leaves Source unset, so the cell shows only the month label.
                        if (n.DORDERELMonthStatus == 1)
                        {
                            imgMonthStatus.Source = "ic_checked.png";
                        }
                        else if (n.DORDERELMonthStatus == 2)
                        {
                            imgMonthStatus.Source = "ic_crossoutmark.png";
                        }
                        else if (n.DORDERELMonthStatus == 3)
                        {
                            imgMonthStatus.Source = "ic_danger.png";
                        }


                        // The label is added before the icon, which puts the month first in either
                        // orientation.
                        stackLayoutMonths.Children.Add(lblMonth);
                        stackLayoutMonths.Children.Add(imgMonthStatus);
                        viewCellFrame.Content = stackLayoutMonths;
                        // Because firstRow is set at count 0, it is never null here; secondRow is
                        // reached only from count 6 on, after it has been created.
                        if (count < 6)
                        {
                            firstRow.Children.Add(viewCellFrame);
                        }
                        else
                        {
                            secondRow.Children.Add(viewCellFrame);
                        }
                        // Incremented after placement so the next item's position is checked
                        // against the 0 and 6 thresholds.
                        count++;
                    }
                    // These checks only skip rows that were never created, as with an empty list
                    // or a list of six or fewer entries for the second row.
                    if (firstRow != null)
                    {
                        stackLayoutOuter.Children.Add(firstRow);
                    }

                    if (secondRow != null)
                    {
                        stackLayoutOuter.Children.Add(secondRow);
                    }
                }
            }
            catch (Exception e)
            {
                // Errors here go through ExceptionDisplay rather than ExceptionHelper, and rows
                // not yet added are dropped.
                ExceptionDisplay(e, "Error occured while loading monthStatus to DORDEREL page.");
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// For navigating to Completed Activites page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void CompletedActivitiesTapped(object sender, EventArgs e)
        {
            
            // The completed-activities data is read from the view model at tap time, and the modal
            // push is not awaited.
            Navigation.PushModalAsync(new DORDERELCompletedActivitesPage(_viewModelInstance.CompletedActivitiesData));
        }
        #endregion

    }
}

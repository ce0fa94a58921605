/*
 * Backs the member benefits page. The constructor registers the page in the app-wide
 * back-navigation list, sets the header buttons, then starts LoadData without awaiting it.
 * LoadData runs two requests one after the other on background threads: first the member's
 * benefits, then their plans. Both use the access token and master ID kept in
 * Application.Current.Properties. Benefits are copied into BenefitsList on the main thread, and
 * each plan gets an icon from GetIcon before the plans replace PlanList. Errors are shown through
 * the page only when it reports an internet connection.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using VeldaNo.Clients;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Views.QuickAccess;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.QuickAccess
{
    public class MyBenefitsViewModel : BaseViewModel
    {
        private MyBenefitsMembersPage _viewInstance;
        private ObservableCollection<BenefitsHeaderModel> _benefitsList;
        private ObservableCollection<PlanHeaderModel> _planList;
        /// <summary>
        /// Entry this view model places in App.BackNavigationList to represent the benefits page.
        /// </summary>
        private readonly PageModel _navigationPageItem;

        public ObservableCollection<BenefitsHeaderModel> BenefitsList
        {
            get => _benefitsList; set
            {
                _benefitsList = value;
                OnPropertyChanged("BenefitsList");
            }
        }
        public ObservableCollection<PlanHeaderModel> PlanList
        {
            get => _planList; set
            {
                _planList = value;
                OnPropertyChanged("PlanList");
            }
        }
        public List<BenefitsPlanDetails> PlanBenefits { get; set; }


        /// <summary>
        /// Initializes the necessary variables for benefits page such as _viewInstance, BenefitsList, and PlanBenefits.
        /// It  also initializes the Page Title methods such as Back Button event.
        /// </summary>
        public MyBenefitsViewModel(MyBenefitsMembersPage myBenefitsMembersPage)
        {
            try
            {
                _viewInstance = myBenefitsMembersPage;
                BenefitsList = new ObservableCollection<BenefitsHeaderModel>();
                PlanBenefits = new List<BenefitsPlanDetails>();

                _navigationPageItem = new PageModel()
                {
                    Title = StringHelper._myBenefitsPageTitle,
                    TargetType = typeof(MyBenefitsMembersPage)
                };
                // Earlier entries for this page are removed before the new one is added, so the
                // page appears once, at the end. For example, [Home, Benefits, Search] becomes
                // [Home, Search, Benefits].
                if (App.BackNavigationList.Any(m => m.TargetType == typeof(MyBenefitsMembersPage)))
                {
                    App.BackNavigationList.RemoveAll(m => m.TargetType == typeof(MyBenefitsMembersPage));
                    App.BackNavigationList.Add(_navigationPageItem);
                }
                else
                {
                    App.BackNavigationList.Add(_navigationPageItem);
                }
                SetTemplateDefaults();
                // LoadData is not awaited, so the constructor returns while the requests are still
                // running.
                LoadData();
            }
            catch (Exception e)
            {
                // When the page reports no connection, the error is dropped without being shown.
                if (_viewInstance.IsConnectedToInternet())
                {
                    _viewInstance.ExceptionDisplay(e, "Error occured while initializing benefits viewmodel.");
                }
            }
        }

        /// <summary>
        /// Loads the necessary data for benefits page such as benefits list and plan list from the web client.
        /// </summary>
        private async void LoadData()
        {
            // Switched on here and off only after both request blocks below have finished or
            // failed, because each block catches its own exceptions.
            _viewInstance.BusyBarVisibility = true;
            await Task.Run(() =>
            {
                try
                {
                    // The benefits request runs off the UI thread; a failure, or an absent
                    // "Access_Token", is handled by the catch below.
                    MemberClient client = new MemberClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
                    // MasterID is converted with Convert.ToInt32, so a missing or non-numeric
                    // value throws into the catch below.
                    var benefits = client.GetBenefits(Convert.ToInt32(Application.Current.Properties["MasterID"]));
                    // Changes to the bound collection are pushed to the main thread, because this
                    // code is running on a worker thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // A fresh collection replaces the old one, so a reload shows only this
                        // response. An empty response leaves the list empty.
                        BenefitsList = new ObservableCollection<BenefitsHeaderModel>();
                        try
                        {
                            if (benefits.Any())
                            {
                                foreach (var item in benefits)
                                {
                                    BenefitsList.Add(item);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            if (_viewInstance.IsConnectedToInternet())
                            {
                                _viewInstance.ExceptionDisplay(e, "Error occured while validating data in request for user benefits.");
                            }
                        }
                    });
                }
                catch (Exception ex)
                {
                    if (_viewInstance.IsConnectedToInternet())
                    {
                        _viewInstance.ExceptionDisplay(ex, "Error occured while validating data in request for user benefits.");
                    }
                }
            });

            try
            {
                // Exceptions thrown in this task, such as a missing property or a failed request,
                // surface at the await and are handled by the catch below.
                await Task.Run(() =>
                {
                    EzbClient ezbClient = new EzbClient(APIHelper._ezbBaseUrl, Application.Current.Properties["Access_Token"].ToString());
                    var planList = ezbClient.GetPlans(Convert.ToInt32(Application.Current.Properties["MasterID"]));
                    var newObservablePlanList = new ObservableRangeCollection<PlanHeaderModel>();
                    foreach (var item in planList)
                    {
                        // Icons are chosen by plan name. For example, "Dental" is lowered to
                        // "dental" and gets Brand.Images.Tooth.
                        item.Icon = GetIcon(item.PlanName.ToString());
                        newObservablePlanList.Add(item);
                    }
                    // The whole collection is assigned at once, so the PlanList setter raises one
                    // change notification rather than one per item.
                    PlanList = newObservablePlanList;
                });
            }
            catch (Exception e)
            {
                if (_viewInstance.IsConnectedToInternet())
                {
                    _viewInstance.ExceptionDisplay(e, "Error occured while retrieving plan documents.");
                }
            }
            _viewInstance.BusyBarVisibility = false;
        }

        /// <summary>
        /// This method returns the respective icon name for benefits page.
        /// </summary>
        /// <param name="serviceType">Service type given in Benefits Data module.</param>
        /// <returns>Icon string value.</returns>
        public string GetIcon(string serviceType)
        {
            // Matching ignores case through ToLower. A null value, or any value not listed, falls
            // through to the default medical image.
            switch (serviceType?.ToLower())
            {
                case "dental":
                    return Brand.Images.Tooth;
                case "dorderel":
                    return Brand.Images.HealthAndWellness;
                case "rx":
                    return Brand.Images.RxPill;
                case "vision":
                    return Brand.Images.EyeLarge;
                default:
                    return Brand.Images.Medical;
            };
        }
        private void SetTemplateDefaults()
        {
            HamburgerVisibility = true;
            BackButtonVisibility = true;
            // Back presses are handed to the page's own BackPressed method.
            BackButtonCommand = new Command(() => { _viewInstance.BackPressed(); });
        }
    }
}

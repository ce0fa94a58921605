/*
 * Backs a claim detail screen that is driven entirely by messages from ClaimsDetailsPage rather
 * than direct calls. The page sends "load data" with a ClaimsModel to fill the bindable strings,
 * "download EOB" to fetch that claim's EOB document, and "terminate subscriptions" to detach.
 * Results travel back the same way: the view model sends "view EOB" with the document, or "Display
 * Error" with a message text. The EOB request needs the member and claim numbers that "load data"
 * sets, so the page must send that message first.
 */
using VeldaNo.Clients;
using VeldaNo.Helpers;
using VeldaNo.Models;
using VeldaNo.Views.DetailViews;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace VeldaNo.ViewModels.DetailViews
{
    public class ClaimDetailsViewModel:BaseViewModel
    {
        string _provider;
        public string Provider { get => _provider; set { _provider = value; OnPropertyChanged(nameof(Provider)); } }

        string _serviceDate { get; set; }
        public string ServiceDate { get => _serviceDate; set { _serviceDate = value; OnPropertyChanged(nameof(ServiceDate)); } }

        string _patient;
        public string Patient { get => _patient; set { _patient = value; OnPropertyChanged(nameof(Patient)); } }

        string _totalBilled;
        public string TotalBilled { get => _totalBilled; set { _totalBilled = value; OnPropertyChanged(nameof(TotalBilled)); } }

        string _paidByPlan;
        public string PaidByPlan { get => _paidByPlan; set { _paidByPlan = value; OnPropertyChanged(nameof(PaidByPlan)); } }

        string _youMayOwe { get; set; }
        public string YouMayOwe { get => _youMayOwe; set { _youMayOwe = value; OnPropertyChanged(nameof(YouMayOwe)); } }

        string _claimType { get; set; }
        public string ClaimType { get => _claimType; set { _claimType = value; OnPropertyChanged(nameof(ClaimType)); } }

        string _claimNumber { get; set; }
        public string ClaimNumber { get => _claimNumber; set { _claimNumber = value; OnPropertyChanged(nameof(ClaimNumber)); } }

        string _workSheet { get; set; }
        public string WorkSheet { get => _workSheet; set { _workSheet = value; OnPropertyChanged(nameof(WorkSheet)); } }

        string _serviceType { get; set; }
        public string ServiceType { get => _serviceType; set { _serviceType = value; OnPropertyChanged(nameof(ServiceType)); } }

        string _coPay;
        public string CoPay { get => _coPay; set { _coPay = value; OnPropertyChanged(nameof(CoPay)); } }

        string _deductible;
        public string Deductible { get => _deductible; set { _deductible = value; OnPropertyChanged(nameof(Deductible)); } }

        string _status;
        public string Status { get => _status; set { _status = value; OnPropertyChanged(nameof(Status)); } }

        string _coInsurance;
        public string CoInsurance { get => _coInsurance; set { _coInsurance = value; OnPropertyChanged(nameof(CoInsurance)); } }

        string _ineligible;
        public string Ineligible { get => _ineligible; set { _ineligible = value; OnPropertyChanged(nameof(Ineligible)); } }

        string _memberNumber { get; set; }
        public string MemberNumber { get => _memberNumber; set { _memberNumber = value; OnPropertyChanged(nameof(MemberNumber)); } }

        public ClaimDetailsViewModel()
        {
            MessagingCenter.Unsubscribe<ClaimsDetailsPage, ClaimsModel>(this, "load data");
            MessagingCenter.Unsubscribe<ClaimsDetailsPage>(this, "download EOB");
            MessagingCenter.Unsubscribe<ClaimsDetailsPage>(this, "terminate subscriptions");

            // Each subscription is keyed to this instance, the ClaimsDetailsPage sender type and
            // the exact message string, so only that page type reaches these handlers, and they
            // stay active until "terminate subscriptions" arrives.
            MessagingCenter.Subscribe<ClaimsDetailsPage, ClaimsModel>(this, "load data", async (sender, value) =>
            {
                await LoadData(value);
            });
            MessagingCenter.Subscribe<ClaimsDetailsPage>(this, "download EOB", (sender) =>
            {
                GetEobForClaim();
            });
            MessagingCenter.Subscribe<ClaimsDetailsPage>(this, "terminate subscriptions", (sender) =>
            {
                Unsubscribe();
            });

            // Header settings are applied once, at construction, before any data is loaded.
            SetTemplateDefaults();
        }

        /// <summary>
        /// Removes all three registrations, including the one whose handler is running, so later
        /// "load data" or "download EOB" messages are ignored by this instance.
        /// </summary>
        private void Unsubscribe()
        {
            MessagingCenter.Unsubscribe<ClaimsDetailsPage, ClaimsModel>(this, "load data");
            MessagingCenter.Unsubscribe<ClaimsDetailsPage>(this, "download EOB");
            MessagingCenter.Unsubscribe<ClaimsDetailsPage>(this, "terminate subscriptions");
        }

        /// <summary>
        /// Copies the model into the bindable properties, and each setter raises PropertyChanged so
        /// the view updates field by field. Nothing here is awaited, so the work runs
        /// synchronously. The value and the members it dereferences must be non-null.
        /// </summary>
        private async Task LoadData(ClaimsModel value)
        {
            MemberNumber = value.MemberNumber;
            Provider = value.Provider;
            TotalBilled = value.TotalBilled;
            PaidByPlan = value.PaidByPlan;
            Status = value.Status;
            // The date is stored preformatted with the shared StringHelper date format, so the
            // view binds to plain text.
            ServiceDate = value.DateOfService.ToString(StringHelper._dateFormat);
            Patient = value.Patient;
            ClaimNumber = value.ClaimNumber.ToString();
            WorkSheet = value.WorkSheet.ToString();
            ClaimType = value.ClaimType;
            ServiceType = value.ServiceType;
            // Any owed amount that contains a minus sign is shown as zero. For example, "-12.50"
            // becomes "0.00", while "12.50" passes through unchanged.
            YouMayOwe = value.OweAmount.Contains("-") ? "0.00" : value.OweAmount;
            CoPay = value.CoPay;
            Deductible = value.Deductible;
            CoInsurance = value.CoInsurance;
            Ineligible = value.Ineligible;
        }

        /// <summary>
        /// Does nothing, and sends no message, until both MemberNumber and ClaimNumber hold text.
        /// The network call runs on a pool thread, and its outcome is sent back on the main thread.
        /// </summary>
        private void GetEobForClaim()
        {
            if (!string.IsNullOrEmpty(MemberNumber) && !string.IsNullOrEmpty(ClaimNumber))
            {
                Task.Run(async () =>
                {
                    try
                    {
                        string url = APIHelper._ezbBaseUrl;

                        // Reading the token with the indexer throws if "Access_Token" is not in
                        // Application.Current.Properties, which sends control to the catch block
                        // below.
                        EzbClient service = new EzbClient(url, Application.Current.Properties["Access_Token"].ToString());

                        // Builds a ten-character key from the claim and worksheet numbers. For
                        // example, ClaimNumber "1234" and WorkSheet "5" give "00001234" + "05" =
                        // "0000123405". PadLeft never shortens longer values.
                        string claimNo = (ClaimNumber.PadLeft(8, '0') + WorkSheet.PadLeft(2, '0'));

                        string apiResult = await service.GetEobEndPoint(MemberNumber?.Trim(), claimNo);

                        // The result is handled on the main thread because it changes bound
                        // properties and sends messages that the UI acts on.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            if (!string.IsNullOrEmpty(apiResult?.ToString()))
                            {
                                // The title joins "Claims", the member number and the claim number
                                // with no separators, and it leaves out the worksheet.
                                MessagingCenter.Send<ClaimDetailsViewModel,EobDownloadModel>(this, "view EOB", new EobDownloadModel{EobData = apiResult, EobTitle = "Claims"+ this.MemberNumber + this.ClaimNumber });
                            }
                            else
                            {
                                // A null or empty response is reported as an invalid document, and
                                // the busy bar is hidden first.
                                BusyBarVisibility = false;
                                MessagingCenter.Send<ClaimDetailsViewModel,string>(this, "Display Error", StringHelper._invalidDocument);
                            }
                        });
                    }
                    catch (Exception)
                    {
                        // A failed request or a missing token is reported like a missing document,
                        // so the busy bar is cleared and the user is told.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            BusyBarVisibility = false;
                            MessagingCenter.Send<ClaimDetailsViewModel,string>(this, "Display Error", StringHelper._somethingWentWrong);
                        });
                    }
                });
            }
        }

        /// <summary>
        /// The header shows a back button in place of the hamburger. Each command only broadcasts a
        /// message with this view model as the sender, so the subscribers carry out the navigation.
        /// </summary>
        private void SetTemplateDefaults()
        {
            HamburgerVisibility = false;
            BackButtonVisibility = true;

            BackButtonCommand = new Command(() => { MessagingCenter.Send(this, "back button"); });
            BenefitsCommand = new Command(() => { MessagingCenter.Send(this, "benefits button"); });
            HomeCommand = new Command(() => { MessagingCenter.Send(this, "home button"); });
            SearchCommand = new Command(() => { MessagingCenter.Send(this, "search button"); });
        }
    }
}

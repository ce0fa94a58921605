/*
 * Runs the claims screen. It loads the members covered by the signed-in account, then fetches
 * claims for the chosen member using the date ranges, claim type and claim number held here. The
 * claims are grouped into per-month headers, each claim gets an icon and a cleaned owed amount,
 * and the claim-type picker list is filled. Network calls run inside Task.Run, and every change to
 * the bound collections is posted back to the main thread. ClaimsPage messages trigger a refresh,
 * the two visibility toggles and the removal of all four subscriptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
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
    public class ClaimsViewModel : BaseViewModel
    {
        #region Claim variables

        private ObservableRangeCollection<ClaimsHeader> _claimsHeaderList;
        private ObservableCollection<MasterClaimModel> _claimsList;
        /// <summary>
        /// Claims are added here across every load and are never removed, so this list keeps
        /// growing between filters. Duplicates are skipped with Contains.
        /// </summary>
        private ObservableRangeCollection<ClaimsModel> _claimsModelList;
        /// <summary>
        /// Processed-date range sent with each claims request. It defaults to one year before
        /// today's midnight up to the moment the view model is built.
        /// </summary>
        private DateTime _processDateMin = DateTime.Today.AddYears(-1);
        private DateTime _processDateMax = DateTime.Now;
        private bool _totalBilledVisibility = false;
        private bool _claimNumberVisibility = false;
        private string _provider;
        private DateTime _dateofService;
        private string _totalBilled;
        private string _oweAmount;
        private string _patient;
        private string _billDiscount;
        private string _coInsurance;
        private string _deductible;
        private string _coPay;
        private string _serviceType;
        private string _status;
        private string _directory;
        /// <summary>
        /// Service-date range sent with each claims request. The constructor later sets both values
        /// again from DateTime.Now.
        /// </summary>
        private DateTime _toDate = DateTime.Now;
        private DateTime _fromDate = DateTime.Today.AddYears(-1);
        private string _payedByPlan;
        private string _planType;
        private string _planNumber;
        private string _groupNumber;
        private string _memberNumber;
        private string _inNetwork;
        private bool _isResultTextVisible;
        /// <summary>
        /// Holds the display names only, in the same order as MemberModelList. The picker shows
        /// these names, and GetMemberIdByName maps a name back to its id.
        /// </summary>
        private ObservableRangeCollection<string> _memberList;
        private ObservableRangeCollection<string> _claimTypesList;
        private bool _isClaimTypesPickerEnabled;
        private string _selectedUsername;
        private string _filteredUsername;
        private string _claimNumber;
        private string _claimType;

        public ObservableRangeCollection<ClaimsHeader> ClaimsHeaderList
        {
            get => _claimsHeaderList;
            set
            {
                _claimsHeaderList = value;
                OnPropertyChanged(nameof(ClaimsHeaderList));
            }
        }

        public ObservableCollection<MasterClaimModel> ClaimsList
        {
            get => _claimsList;
            set
            {
                _claimsList = value;
                OnPropertyChanged(nameof(ClaimsList));
            }
        }

        public ObservableRangeCollection<ClaimsModel> ClaimsModelList
        {
            get => _claimsModelList;
            set
            {
                _claimsModelList = value;
                OnPropertyChanged(nameof(ClaimsModelList));
            }
        }

        public string Provider
        {
            get => _provider;
            set
            {
                _provider = value;
                OnPropertyChanged(nameof(Provider));
            }
        }

        public DateTime DateofService
        {
            get => _dateofService;
            set
            {
                _dateofService = value;
                OnPropertyChanged(nameof(DateofService));
            }
        }

        public string TotalBilled
        {
            get => _totalBilled;
            set
            {
                _totalBilled = value;
                OnPropertyChanged(nameof(TotalBilled));
            }
        }

        public string OweAmount
        {
            get => _oweAmount;
            set
            {
                _oweAmount = value;
                OnPropertyChanged(nameof(OweAmount));
            }
        }

        public string Patient
        {
            get => _patient;
            set
            {
                _patient = value;
                OnPropertyChanged(nameof(Patient));
            }
        }

        public string BillDiscount
        {
            get => _billDiscount;
            set
            {
                _billDiscount = value;
                OnPropertyChanged(nameof(BillDiscount));
            }
        }

        public string CoInsurance
        {
            get => _coInsurance;
            set
            {
                _coInsurance = value;
                OnPropertyChanged(nameof(CoInsurance));
            }
        }

        public string Deductible
        {
            get => _deductible;
            set
            {
                _deductible = value;
                OnPropertyChanged(nameof(Deductible));
            }
        }

        public string CoPay
        {
            get => _coPay;
            set
            {
                _coPay = value;
                OnPropertyChanged(nameof(CoPay));
            }
        }

        public string ServiceType 
        {
            get => _serviceType;
            set
            {
                _serviceType = value;
                OnPropertyChanged(nameof(ServiceType));
            }
        }

        public string Status
        {
            get => _status;
            set
            {
                _status = value;
                OnPropertyChanged(nameof(Status));
            }
        }

        public string Directory
        {
            get => _directory;
            set
            {
                _directory = value;
                OnPropertyChanged(nameof(Directory));
            }
        }

        public string PayedByPlan
        {
            get => _payedByPlan;
            set
            {
                _payedByPlan = value;
                OnPropertyChanged(nameof(PayedByPlan));
            }
        }

        public string PlanType
        {
            get => _planType;
            set
            {
                _planType = value;
                OnPropertyChanged(nameof(PlanType));
            }
        }

        public string PlanNumber
        {
            get => _planNumber;
            set
            {
                _planNumber = value;
                OnPropertyChanged(nameof(PlanNumber));
            }
        }

        public string GroupNumber
        {
            get => _groupNumber;
            set
            {
                _groupNumber = value;
                OnPropertyChanged(nameof(GroupNumber));
            }
        }

        public string MemberNumber
        {
            get => _memberNumber;
            set
            {
                _memberNumber = value;
                OnPropertyChanged(nameof(MemberNumber));
            }
        }

        public string InNetwork
        {
            get => _inNetwork;
            set
            {
                _inNetwork = value;
                OnPropertyChanged(nameof(InNetwork));
            }
        }

        public DateTime ProcessDateMin
        {
            get => _processDateMin;
            set
            {
                _processDateMin = value;
                OnPropertyChanged(nameof(ProcessDateMin));
            }
        }

        public DateTime ProcessDateMax
        {
            get => _processDateMax;
            set
            {
                _processDateMax = value;
                OnPropertyChanged(nameof(ProcessDateMax));
            }
        }

        public bool IsResultTextVisible
        {
            get => _isResultTextVisible;
            set
            {
                _isResultTextVisible = value;
                OnPropertyChanged(nameof(IsResultTextVisible));
            }
        }

        public ObservableRangeCollection<string> MemberList
        {
            get => _memberList;
            set
            {
                _memberList = value;
                OnPropertyChanged(nameof(MemberList));
            }
        }

        public ObservableRangeCollection<string> ClaimTypesList
        {
            get => _claimTypesList;
            set
            {
                _claimTypesList = value;
                OnPropertyChanged(nameof(ClaimTypesList));
            }
        }

        public bool IsClaimTypesPickerEnabled
        {
            get => _isClaimTypesPickerEnabled;
            set
            {
                _isClaimTypesPickerEnabled = value;
                OnPropertyChanged(nameof(IsClaimTypesPickerEnabled));
            }
        }

        /// <summary>
        /// The member name picked in the UI. Setting it reloads the claims for that member.
        /// </summary>
        public string SelectedUsername
        {
            get => _selectedUsername;
            set
            {
                _selectedUsername = value;
                OnPropertyChanged(nameof(SelectedUsername));
                // The returned Task is discarded, so the setter returns before the claims arrive.
                // A name that matches no member yields id 0, and the request is still sent with
                // that id.
                LoadClaims(GetMemberIdByName(value));
            }
        }

        public string FilteredUsername
        {
            get => _filteredUsername;
            set
            {
                _filteredUsername = value;
                OnPropertyChanged(nameof(FilteredUsername));
            }
        }

        /// <summary>
        /// Flipped by the "toggle total billed" message. LoadClaims sets each claim's own flag to
        /// true whatever this value is.
        /// </summary>
        public bool TotalBilledVisibility
        {
            get => _totalBilledVisibility;
            set
            {
                _totalBilledVisibility = value;
                OnPropertyChanged(nameof(TotalBilledVisibility));
            }
        }

        public bool ClaimNumberVisibility
        {
            get => _claimNumberVisibility;
            set
            {
                _claimNumberVisibility = value;
                OnPropertyChanged(nameof(ClaimNumberVisibility));
            }
        }

        public string ClaimNumber
        {
            get => _claimNumber;
            set
            {
                _claimNumber = value;
                OnPropertyChanged(nameof(ClaimNumber));
            }
        }

        public string ClaimType
        {
            get => _claimType;
            set
            {
                _claimType = value;
                OnPropertyChanged(nameof(ClaimType));
            }
        }

        public DateTime ToDate
        {
            get => _toDate;
            set
            {
                _toDate = value;
                OnPropertyChanged(nameof(ToDate));
            }
        }

        public DateTime FromDate
        {
            get => _fromDate;
            set
            {
                _fromDate = value;
                OnPropertyChanged(nameof(FromDate));
            }
        }

        /// <summary>
        /// Fixed lower bound exposed to the date pickers. It is set once in the constructor, and
        /// nothing here checks FromDate or ToDate against it.
        /// </summary>
        public DateTime PropertyMinimumDate { get; private set; }


        /// <summary>
        /// Maps a claim's service type to an image by lowercasing it and comparing it to fixed
        /// words. For example, "Dental" gives Tooth and "RX" gives RxPill.
        /// </summary>
        public string GetIcon(string serviceType)
        {

            // A null or empty service type uses the medical icon, the same as "medical".
            if (string.IsNullOrEmpty(serviceType))
            {
                return Brand.Images.Medical;
            }
            else if (serviceType.ToLower() == "medical")
            {
                return Brand.Images.Medical;
            }

            else if (serviceType.ToLower() == "dental")
            {
                return Brand.Images.Tooth;
            }

            else if (serviceType.ToLower() == "dorderel")
            {
                return Brand.Images.HealthAndWellness;
            }

            else if (serviceType.ToLower() == "rx")
            {
                return Brand.Images.RxPill;
            }

            else
            {
                // Any text not listed above falls through to the eye image. For example, "Vision"
                // and "Hearing" both end up here.
                return Brand.Images.EyeLarge;
            }
        }

        /// <summary>
        /// Filled from the service types of the first non-empty claims response only. Later loads
        /// leave it unchanged because they check that it already has items.
        /// </summary>
        public ObservableRangeCollection<ClaimTypesModel> ClaimTypes { get; set;}

        /// <summary>
        /// An auto-property with no change notification. Replacing it in LoadAvailableMembers does
        /// not tell bindings that it changed.
        /// </summary>
        public ObservableRangeCollection<MemberModel> MemberModelList { get; set; }

        #endregion

        /// <summary>
        /// The collections must exist and be registered for synchronization before LoadData starts,
        /// because the member and claim loads write to them.
        /// </summary>
        public ClaimsViewModel()
        {
            SetTemplateDefaults();
            ClaimsHeaderList = new ObservableRangeCollection<ClaimsHeader>();
            ClaimsModelList = new ObservableRangeCollection<ClaimsModel>(); 
            ClaimTypes = new ObservableRangeCollection<ClaimTypesModel>();
            MemberModelList = new ObservableRangeCollection<MemberModel>();
            MemberList = new ObservableRangeCollection<string>();
            ClaimTypesList = new ObservableRangeCollection<string>();
            // Registering a lock callback wraps each access that Xamarin.Forms makes to these
            // collections in a lock on the collection itself.
            BindingBase.EnableCollectionSynchronization(ClaimsHeaderList, null, ObservableCollectionCallback);
            BindingBase.EnableCollectionSynchronization(ClaimsModelList, null, ObservableCollectionCallback);
            BindingBase.EnableCollectionSynchronization(ClaimTypes, null, ObservableCollectionCallback);
            BindingBase.EnableCollectionSynchronization(MemberModelList, null, ObservableCollectionCallback);
            BindingBase.EnableCollectionSynchronization(MemberList, null, ObservableCollectionCallback);
            BindingBase.EnableCollectionSynchronization(ClaimTypesList, null, ObservableCollectionCallback);

            // LoadData is async void, so the constructor continues as soon as LoadData reaches its
            // first await. Members and claims arrive later on the main thread.
            LoadData();

            // These overwrite the field initializers with DateTime.Now values. FromDate therefore
            // carries the current time of day instead of midnight a year ago.
            FromDate = DateTime.Now.AddYears(-1);
            ToDate = DateTime.Now;
            PropertyMinimumDate = new DateTime(1975, 1, 1);

            // Removing any earlier handlers before subscribing leaves exactly one handler per
            // message for this instance.
            MessagingCenter.Unsubscribe<ClaimsPage>(this, "filter claims");
            MessagingCenter.Unsubscribe<ClaimsPage>(this, "toggle claim number");
            MessagingCenter.Unsubscribe<ClaimsPage>(this, "toggle total billed");
            MessagingCenter.Unsubscribe<ClaimsPage>(this, "terminate subscriptions");

            MessagingCenter.Subscribe<ClaimsPage>(this, "filter claims", async (sender) =>
            {
                // A page left through the menu or Home never sends "terminate subscriptions", so
                // only the page bound to this view model is served.
                if (sender.BindingContext == this)
                    await LoadClaims(GetMemberIdByName(SelectedUsername));
            });

            // Unlike "filter claims", the two toggle handlers do not check the sender's
            // BindingContext. A message from any ClaimsPage flips them.
            MessagingCenter.Subscribe<ClaimsPage>(this, "toggle claim number", (sender) =>
            {
                SwitchClaim();
            });

            MessagingCenter.Subscribe<ClaimsPage>(this, "toggle total billed", (sender) =>
            {
                SwitchBilled();
            });

            // After this message, none of the four messages reaches this instance until a new view
            // model subscribes again.
            MessagingCenter.Subscribe<ClaimsPage>(this, "terminate subscriptions", (sender) =>
            {
                Unsubscribe();
            });
        }

        /// <summary>
        /// Called by Xamarin.Forms around each read or write of a registered collection. The
        /// context is always null here, and writeAccess is ignored, so reads and writes take the
        /// same lock.
        /// </summary>
        void ObservableCollectionCallback(IEnumerable collection, object context, 
                                          Action accessMethod, bool writeAccess)
        {
            // `lock` ensures that only one thread access the collection at a time
            lock (collection)
            {
                // accessMethod is the framework's own enumeration or update. Running it inside the
                // lock keeps another thread's access to the same collection out until it finishes.
                accessMethod?.Invoke();
            }
        }

        private void SwitchClaim()
        {
            ClaimNumberVisibility = !ClaimNumberVisibility;
        }

        private void SwitchBilled()
        {
            TotalBilledVisibility = !TotalBilledVisibility;
        }

        /// <summary>
        /// Removes the same four messages the constructor subscribes to. Every handler stops,
        /// including the one that would call this again.
        /// </summary>
        private void Unsubscribe()
        {
            MessagingCenter.Unsubscribe<ClaimsPage>(this, "filter claims");
            MessagingCenter.Unsubscribe<ClaimsPage>(this, "toggle claim number");
            MessagingCenter.Unsubscribe<ClaimsPage>(this, "toggle total billed");
            MessagingCenter.Unsubscribe<ClaimsPage>(this, "terminate subscriptions");
        }

        /// <summary>
        /// Exceptions thrown while fetching the member list surface at this await and are turned
        /// into the generic alert. The busy bar is hidden as well.
        /// </summary>
        private async void LoadData()
        {
            try
            {
                await LoadAvailableMembers();
            }
            catch (Exception)
            {
                ShowLoadError();
            }
        }

        private void ShowLoadError()
        {
            BusyBarVisibility = false;
            // The alert's Task is not awaited, so the method returns while the dialog is still
            // showing.
            Application.Current.MainPage.DisplayAlert(Brand._appName, StringHelper._somethingWentWrong, StringHelper._ok);
        }

        private void SetTemplateDefaults()
        {
            HamburgerVisibility = true;
            BackButtonVisibility = true;
            // Back navigation is sent as a message with this view model as the sender. The page or
            // shell listening for "back button" performs the move.
            BackButtonCommand = new Command(() => { MessagingCenter.Send(this, "back button"); });
        }

        /// <summary>
        /// Any amount text that contains a minus sign is shown as zero. For example, "-12.40"
        /// becomes "0.00", while "12.40" is returned as given.
        /// </summary>
        public string Amount(string amount)
        {
            return amount.Contains("-") ? "0.00" : amount;
        }

        /// <summary>
        /// Fetches the claims for one member id and rebuilds the month headers. The network call
        /// runs on a worker thread, and the collection changes are posted to the main thread.
        /// </summary>
        private async Task LoadClaims(int masterId)
        {
            BusyBarVisibility = true;

            await Task.Run(async () =>
            {
                MasterClaimModel claims;
                try
                {
                    // The access token is read from the application properties on each call. A
                    // failure to read it or to build the client lands in the same catch as a
                    // failed request.
                    ClaimsClient clientService = new ClaimsClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
                    claims = await clientService.GetClaimsByFilters(masterId, FromDate, ToDate,
                                                                    ProcessDateMin, ProcessDateMax,
                                                                    ClaimType, ClaimNumber);
                }
                catch (Exception)
                {
                    // LoadClaims is not awaited when the member changes, so a failed request is
                    // reported here.
                    Device.BeginInvokeOnMainThread(ShowLoadError);
                    return;
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    // The header list is replaced with an empty one first. So when the response is
                    // null or has no months, the list stays empty and the "no results" text is shown.
                    ClaimsHeaderList = new ObservableRangeCollection<ClaimsHeader>();

                    // A null response skips the rebuild, so the emptied header list shows the
                    // no-results text.
                    if (claims != null)
                    {
                        var claimsList = claims.Claims;
                        // Collects the distinct service types across every month. For example,
                        // months holding Medical, Dental and Medical yield Medical and Dental.
                        var serviceTypes = claims.Claims?.SelectMany(x => x.Claims).Select(y => y.ServiceType).Distinct().ToList();

                        if (claimsList != null && claimsList.Any())
                        {
                            // The picker list is built only while ClaimTypes is empty. After a
                            // filter narrows the results, the picker still offers every type from
                            // the first load.
                            if(serviceTypes.Any() && ClaimTypes.Any() == false)
                            {
                                foreach (string s in serviceTypes)
                                {
                                    ClaimTypes.Add(new ClaimTypesModel { ClaimName = s });
                                }

                                serviceTypes = serviceTypes.Distinct().ToList();

                                // The picker list gets the same distinct types as ClaimTypes and
                                // is then enabled.
                                ClaimTypesList.AddRange(serviceTypes);

                                IsClaimTypesPickerEnabled = true;
                            }

                            ObservableRangeCollection<ClaimsHeader> headers = new ObservableRangeCollection<ClaimsHeader>();

                            // Each month in the response becomes one header. The headers keep the
                            // order in which the service returned the months.
                            foreach (var month in claimsList)
                            {
                                // Only the first letter is uppercased. For example, "march"
                                // becomes "March", and the rest of the text stays as received.
                                var header = new ClaimsHeader
                                {
                                    Month = char.ToUpper(month.Month[0]) + month.Month.Substring(1),
                                };

                                foreach(var claim in month.Claims)
                                {
                                    // Each claim is changed in place, so the same objects shown
                                    // under the headers are the ones added to ClaimsModelList.
                                    claim.Icon = GetIcon(claim.ServiceType);
                                    claim.TotalBilledVisibility = true;
                                    claim.OweAmount = Amount(claim.OweAmount);
                                    // Every claim in the response gets the name of the member
                                    // whose id was requested. The name is null when that id is not
                                    // in MemberModelList.
                                    claim.Patient = MemberModelList.Where(m => m.MemberId == masterId).FirstOrDefault()?.EnrolledName;

                                    if(ClaimsModelList.Contains(claim) == false)
                                    {
                                        ClaimsModelList.Add(claim);
                                    }
                                }

                                // The month's claims, with duplicates removed by Distinct, become
                                // the items of this header.
                                header.AddRange(month.Claims.Select(s => s)
                                          .Distinct()
                                          .ToList());

                                headers.Add(header);
                            }

                            // The headers are copied into a fresh collection and assigned in one
                            // step. The bound list changes once instead of once per month.
                            var claimsHeaderList = new ObservableRangeCollection<ClaimsHeader>();
                            claimsHeaderList.AddRange(headers);

                            AssignClaims(claimsHeaderList);
                        }
                    }

                    // Checked after any rebuild, so the result text is shown exactly when no month
                    // header was produced.
                    if (ClaimsHeaderList.Any())
                        IsResultTextVisible = false;
                    else
                        IsResultTextVisible = true;
                });

                // This runs on the worker thread as soon as the UI update has been queued. The
                // busy bar can therefore hide before the headers appear.
                BusyBarVisibility = false;
            });
        }



        /// <summary>
        /// Replacing the property raises ClaimsHeaderList's change notification, so the view
        /// rebinds to the new headers.
        /// </summary>
        private void AssignClaims(ObservableRangeCollection<ClaimsHeader> list)
        {
            ClaimsHeaderList = list;
        }

        /// <summary>
        /// Finds the first member whose enrolled name equals the given name. A missing name gives
        /// null, which GetValueOrDefault turns into 0.
        /// </summary>
        private int GetMemberIdByName(string memberName)
        {
            var id = MemberModelList.Where(x => x.EnrolledName == memberName).FirstOrDefault()?.MemberId;

            return id.GetValueOrDefault();
        }

        /// <summary>
        /// Fetches the members covered by the signed-in account and fills the name and model lists.
        /// Selecting the account's own member then starts the first claims load.
        /// </summary>
        private async Task LoadAvailableMembers()
        {
            BusyBarVisibility = true;

            await Task.Run(async () =>
            {
                // MasterID and Access_Token come from the application properties. A missing or
                // unconvertible value throws here, and LoadData reports it.
                int masterId = Convert.ToInt32(Application.Current.Properties["MasterID"]);
                ClaimsClient clientService = new ClaimsClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());

                List<CoveredMemberModel> enrolleeMembersList = await clientService.GetAvailableMemberList(masterId);

                Device.BeginInvokeOnMainThread(() =>
                {
                    // Both lists are emptied before the results are added, so a reload does not
                    // append to the old members.
                    MemberModelList.Clear();
                    MemberList.Clear();

                    // An empty member list leaves both lists empty and sets no selection, so no
                    // claims load is started.
                    if (enrolleeMembersList.Any())
                    {
                        List<MemberModel> membersModels = new List<MemberModel>();
                        List<string> members = new List<string>();

                        foreach (var m in enrolleeMembersList)
                        {
                            membersModels.Add(
                                new MemberModel
                                {
                                    EnrolledName = m.EnrolleeName,
                                    MemberId = m.MemberId,
                                    DependentCode = m.DependentCode,
                                }
                            );

                            members.Add(m.EnrolleeName);
                        }

                        MemberModelList.AddRange(membersModels);
                        MemberList.AddRange(members);

                        // Both collections are replaced by new instances holding their distinct
                        // items. These new instances were not registered with
                        // EnableCollectionSynchronization in the constructor.
                        MemberList = new ObservableRangeCollection<string>(MemberList.Distinct().ToList());
                        MemberModelList = new ObservableRangeCollection<MemberModel>(MemberModelList.Distinct().ToList());

                        // Setting this selects the member whose id equals the account's MasterID,
                        // which triggers LoadClaims through the setter. The name is null when no
                        // member matches.
                        SelectedUsername = MemberModelList.Where(m => m.MemberId == masterId).FirstOrDefault()?.EnrolledName;
                    }
                });
            });
        }
    }
}

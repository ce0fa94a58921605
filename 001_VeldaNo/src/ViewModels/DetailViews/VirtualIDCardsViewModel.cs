/*
 * Loads the signed-in user's active covered members, then fetches each member number's ID card
 * front images as base64 strings on a background task and turns them into IDCardModel entries in
 * the bound IDCard collection on the main thread. The constructor calls LoadData, which gets the
 * grouped members and either fills the member picker and assigns SelectedMember, whose setter
 * clears both image caches and starts GetIdCard, or fetches the subscriber's cards directly. Two
 * dictionaries keyed by member number cache the front and back image lists: GetIdCard fills the
 * front one, BackFaceApiCallAsync fills the back one on demand, and GetTargetImageSource reads
 * either. Application.Current.Properties must already hold "MasterID" and "Access_Token" before
 * construction, because every service call reads them.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using VeldaNo.Helpers;
using VeldaNo.Views.DetailViews;
using Newtonsoft.Json;
using VeldaNo.Models;
using VeldaNo.Clients;
using VeldaNo.Services;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Essentials;
using VeldaNo.Enums;

namespace VeldaNo.ViewModels.DetailViews
{
    /// <summary>
    /// ViewModel class to manage business logic for IDCardsPage model
    /// </summary>
    public class VirtualIDCardsViewModel : BaseViewModel
    {
        /// <summary>
        /// Starting display mode. The fetch methods set this flag and IsTextVisible together,
        /// always to opposite values, and each new IDCardModel copies both at the moment it is
        /// created.
        /// </summary>
        private bool _isImageVisible = true;
        private bool _isTextVisible = false; 
        private bool _idCardValidationVisibility = false;
        /// <summary>
        /// Page that supplies the busy bar, error display, alerts, connectivity check and back
        /// navigation. It is set in the constructor before LoadData runs, because LoadData uses it
        /// straight away.
        /// </summary>
        private VirtualIDCardsPage _viewInstance;        
        /// <summary>
        /// Bound list of card faces. GetIdCard adds to it only on the main thread, and the
        /// SelectedMember setter empties it when the member changes.
        /// </summary>
        private ObservableCollection<IDCardModel> _IDCard;
        private CoveredMemberModel _selectedMember;
        private ObservableRangeCollection<CoveredMemberModel> _memberList;
        private bool _memberListVisible = false;

        private bool _enlargedIDCardVisibility;
        private bool _sendIDCardVisibility;
        /// <summary>
        /// Entry this page adds to App.BackNavigationList in the constructor.
        /// </summary>
        private readonly PageModel navigationPageItem;
        private string _memberNumber;
        private string _message;
        private bool _flipClicked;

        /// <summary>
        /// Instance of IDCard list
        /// </summary>
        public ObservableCollection<IDCardModel> IDCard
        {
            get
            {
                return _IDCard;
            }
            set
            {
                _IDCard = value;
                OnPropertyChanged("IDCard");
            }
        }

        /// <summary>
        /// Instance of CoveredMemberModel list
        /// </summary>
        public CoveredMemberModel SelectedMember
        {
            get
            {
                return _selectedMember;
            }

            set
            {
                // Members are told apart by MemberId, as members without their own number share
                // the plan's. Rebinding the same member, or a null from the picker, never refetches.
                // The first assignment always passes because the backing field starts null.
                if (value != null && (_selectedMember == null || _selectedMember.MemberId != value.MemberId))
                {
                    _selectedMember = value;
                    OnPropertyChanged("SelectedMember");

                    // The busy bar is raised here only when there are old cards to clear; on the
                    // first selection, made from LoadData, the bar is already raised.
                    if (IDCard != null && IDCard.Count > 0)
                    {
                        _viewInstance.BusyBarVisibility = true;
                        IDCard.Clear();
                    }

                    // Both image caches are cleared so GetIdCard and BackFaceApiCallAsync refetch
                    // for the new member instead of reusing the previous member's entries.
                    lock (FrontImageDataMapMemberList)
                    {
                        FrontImageDataMapMemberList.Clear();
                    }
                    BackImageDataMapMemberList.Clear();

                    // GetIdCard returns once its background task has started, so the cards for the
                    // new member appear later.
                    GetIdCard(_selectedMember.IndividualMemberNumbers);
                }
            }
        }

        /// <summary>
        /// Instance of CoveredMemberModel list
        /// </summary>
        public ObservableRangeCollection<CoveredMemberModel> MemberList
        {
            get
            {
                return _memberList;
            }

            set
            {
                _memberList = value;
                OnPropertyChanged("MemberList");
            }
        }

        /// <summary>
        /// Builds a new Command each time the property is read. The parameter must be a Button,
        /// since the cast throws for anything else, and its CommandParameter is turned into text.
        /// </summary>
        public ICommand EmailCard => new Command((e) =>
        {
            Button btn = (Button)e;
            string btnName = btn.CommandParameter.ToString();
        });

        /// <summary>
        /// Instance of EnlargedIDCardVisibility
        /// </summary>
        public bool EnlargedIDCardVisibility
        {
            get
            {
                return _enlargedIDCardVisibility;
            }



            set
            {
                _enlargedIDCardVisibility = value;
                OnPropertyChanged("EnlargedIDCardVisibility");
            }
        }

        /// <summary>
        /// Instance of SendIDCardVisibility
        /// </summary>
        public bool SendIDCardVisibility
        {
            get
            {
                return _sendIDCardVisibility;
            }

            set
            {
                _sendIDCardVisibility = value;
                OnPropertyChanged("SendIDCardVisibility");
            }
        }

        public bool IsImageVisible
        {
            get
            {
                return _isImageVisible;
            }
            set
            {
                _isImageVisible = value;
                OnPropertyChanged("IsImageVisible");
            }
        }

        public bool IsTextVisible
        {
            get
            {
                return _isTextVisible;
            }
            set
            {
                _isTextVisible = value;
                OnPropertyChanged("IsTextVisible");
            }
        }

        /// <summary>
        /// GetIdCard sets this to true when none of the member numbers it fetched in that run
        /// returned content longer than two characters.
        /// </summary>
        public bool IdCardValidationVisibility
        {
            get
            {
                return _idCardValidationVisibility;
            }
            set
            {
                _idCardValidationVisibility = value;
                OnPropertyChanged("IdCardValidationVisibility");
            }
        }

        public bool MemberListVisible
        {
            get
            {
                return _memberListVisible;
            }
            set
            {
                _memberListVisible = value;
                OnPropertyChanged("MemberListVisible");
            }
        }

        public string MemberNumber
        {
            get
            {
                return _memberNumber;
            }
            set
            {
                _memberNumber = value;
                OnPropertyChanged("MemberNumber");
            }
        }

        /// <summary>
        /// Text shown while IsTextVisible is true, such as "Member not found." or "Image Not
        /// Found". It is also copied into each card when the card is created.
        /// </summary>
        public string InvalidMessage
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                OnPropertyChanged("InvalidMessage");
            }
        }

        public bool FlipClicked
        {
            get
            {
                return _flipClicked;
            }
            set
            {
                _flipClicked = value;
                OnPropertyChanged("FlipClicked");
            }
        }


        /// <summary>
        /// Passed to EnableCollectionSynchronization for MemberList. Xamarin.Forms calls it
        /// whenever it reads or writes the list, and it holds a lock on the collection object
        /// itself, so any other code that locks the same object is serialized with the UI. The new
        /// modifier hides an inherited member of the same name.
        /// </summary>
        private new void ObservableCollectionCallback(System.Collections.IEnumerable collection, object context, Action accessMethod, bool writeAccess)
        {
            lock (collection)
            {
                accessMethod?.Invoke();
            }
        }


        /// <summary>
        /// Hold only the most recent deserialized response. The arrays are copied into a dictionary
        /// list right after they are set.
        /// </summary>
        private string[] FrontImageStringArray { get; set; }
        private string[] BackImageStringArray { get; set; }
        public ImageSource ImageBackSource { get; set; }
        public ImageSource ImageFrontSource { get; set; }

        /// <summary>
        /// Maps a member number to its base64 front images, one string per card. GetIdCard adds
        /// entries while holding a lock on this dictionary, and the SelectedMember setter takes the
        /// same lock to clear it.
        /// </summary>
        public Dictionary<string, List<string>> FrontImageDataMapMemberList = new Dictionary<string, List<string>>();
        /// <summary>
        /// Back-face cache with the same layout. BackFaceApiCallAsync fills it without a lock, and
        /// the SelectedMember setter clears it.
        /// </summary>
        public Dictionary<string, List<string>> BackImageDataMapMemberList = new Dictionary<string, List<string>>();
        /// <summary>
        /// Running Identifier for new cards. Each main-thread callback resets it to zero, so the
        /// cards for every member number are numbered from 1. For example, two images give
        /// Identifier 1 and 2 with cardIndex 0 and 1.
        /// </summary>
        int _count = 0;
        // The member numbers whose cards are shown; a fetch started for others adds none.
        private volatile List<string> _cardMemberNumbers;

        /// <summary>
        /// Constructor for VirtualIDCardsViewModel, Load and validate the given data from virtualidcard api. 
        /// </summary>
        /// <param name="virtualIDCardsPage">Instance of VirtualIDCardsPage</param>
        public VirtualIDCardsViewModel(VirtualIDCardsPage virtualIDCardsPage)
        {
            try
            {
                // The member list must exist and be synchronized before LoadData adds to it.
                // IDCard must exist too, because the SelectedMember setter reads its Count.
                MemberList = new ObservableRangeCollection<CoveredMemberModel>();
                // The context argument is null, so the callback gets no extra state and relies
                // only on the lock on the collection.
                Xamarin.Forms.BindingBase.EnableCollectionSynchronization(MemberList, null, ObservableCollectionCallback);
                _viewInstance = virtualIDCardsPage;
                IDCard = new ObservableCollection<IDCardModel>();
                LoadData();
                SetTemplateDefaults();
                navigationPageItem = new PageModel { Title = StringHelper._IDCard, TargetType = typeof(VirtualIDCardsPage) };
                // Any earlier entries for this page type are removed first, so the back list ends
                // with exactly one entry for this page, placed last.
                if (App.BackNavigationList.Any(m => m.TargetType == typeof(VirtualIDCardsPage)))
                {
                    App.BackNavigationList.RemoveAll(m => m.TargetType == typeof(VirtualIDCardsPage));
                    App.BackNavigationList.Add(navigationPageItem);
                }
                else
                {
                    App.BackNavigationList.Add(navigationPageItem);
                }
            }
            catch (Exception ex)
            {
                // Errors are shown only while online. Offline, the exception is dropped with no
                // message.
                if (_viewInstance.IsConnectedToInternet())
                {
                    _viewInstance.ExceptionDisplay(ex, "Error occured while initializing virtualidcard viewmodel");
                }
            }
        }

        private void LoadData()
        {
            _viewInstance.BusyBarVisibility = true;

            // Cleared so that calling LoadData again does not duplicate the picker entries.
            MemberList.Clear();
            List<CoveredMemberModel> memberList = GetAllIndividualMemberNumbersForUser();
            // A null result means the member lookup failed or found no active coverage. That
            // method has already shown the error or set the message and hidden the busy bar.
            if (memberList == null)
                return;
            // Checking for whether subscriber has depedents.
            int masterId = Convert.ToInt32(Application.Current.Properties["MasterID"]);
            // If the master is not among the active members, this is null. The dependents list
            // below is then empty and neither branch runs, so no cards are fetched.
            CoveredMemberModel currentLoggedMember = memberList.FirstOrDefault(x => x.MemberId == masterId);
            // A dependent is another member with at least one member number that the subscriber
            // lacks. With subscriber ["A","B"], a spouse with ["A"] is left out, and a child with
            // ["C"] is kept.
            List<CoveredMemberModel> dependents = memberList.Where(x => x.MemberId != masterId && currentLoggedMember != null && x.IndividualMemberNumbers.Except(currentLoggedMember.IndividualMemberNumbers).Any()).ToList(); // Here Spouse might be horizontal to Subscriber

            // A non-empty dependents list implies currentLoggedMember is not null, so reading
            // DependentCode here cannot throw. The picker appears only when the subscriber's code
            // is "e" or "s".
            if (dependents.Any() && (currentLoggedMember.DependentCode == "e" || currentLoggedMember.DependentCode == "s"))
            {
                MemberListVisible = true;
                MemberList.AddRange(memberList);
                // Assigning through the property runs the setter, which clears the caches and
                // starts GetIdCard for the subscriber.
                SelectedMember = currentLoggedMember;
            }
            else if (currentLoggedMember != null)
            {
                // No picker is shown: the subscriber's own cards are fetched directly.
                GetIdCard(currentLoggedMember.IndividualMemberNumbers);
            }
        }

        // To bind data from frontface image api
        private void GetIdCard(List<string> memberNumbers)
        {
            // Compared by reference later. A newer call, even one for the same numbers, replaces
            // this list, and the older run then adds no cards.
            _cardMemberNumbers = memberNumbers;
            // Runs on a thread-pool thread, so the synchronous network calls below do not block
            // the UI.
            Task.Run(async () =>
            {
                try
                {
                    EzbClient ezb = new EzbClient(APIHelper._ezbBaseUrl, Application.Current.Properties["Access_Token"].ToString());
                    int count = 0;
                    foreach (string memberNumber in memberNumbers)
                    {
                        // Member numbers already cached are not fetched again.
                        if (!FrontImageDataMapMemberList.ContainsKey(memberNumber))
                        {
                            string virtualIDContent = ezb.GetFrontFaceIdCard(memberNumber);
                            // A length of two or less leaves out an empty JSON array such as "[]",
                            // so that response neither counts nor gets cached.
                            if (virtualIDContent != null && virtualIDContent.Length > 2)
                            {
                                count++;
                                // Set from the background thread. The cards created later copy
                                // whatever these flags hold at that time.
                                IsImageVisible = true;
                                IsTextVisible = false;
                                FrontImageStringArray = JsonConvert.DeserializeObject<string[]>(virtualIDContent);
                                lock (FrontImageDataMapMemberList)
                                {
                                    // Checked again under the lock, because the SelectedMember
                                    // setter may have cleared the dictionary in the meantime.
                                    if (!FrontImageDataMapMemberList.Any(x => x.Key == memberNumber))
                                        FrontImageDataMapMemberList.Add(memberNumber, FrontImageStringArray.ToList());
                                }
                            }
                        }

                        // When IsTextVisible is true but the key is missing, the lookup below
                        // finds no list and no card is added.
                        if (FrontImageDataMapMemberList.ContainsKey(memberNumber) || IsTextVisible)
                        {

                            // Each member number queues its own callback. IDCard is changed only
                            // on the main thread because the UI is bound to it.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                try
                                {
                                    // Another member was picked since this fetch started.
                                    if (memberNumbers != _cardMemberNumbers)
                                        return;
                                    List<string> frontImages = new List<string>();
                                    // Reset for every member number, so identifiers repeat across
                                    // numbers. MemberNumber together with Identifier names a card.
                                    _count = 0;
                                    // TryGetValue sets frontImages to null when the key is
                                    // missing, which replaces the empty list made above.
                                    FrontImageDataMapMemberList.TryGetValue(memberNumber, out frontImages);
                                    if(frontImages != null && frontImages?.Count > 0)
                                    {
                                        IsImageVisible = true;
                                        IsTextVisible = false;
                                        int i = 0;
                                        foreach (string imageData in frontImages)
                                        {
                                            _count++;
                                            // FromStream decodes the base64 string again each time
                                            // the stream is opened. testImage keeps the decoded
                                            // bytes as well.
                                            IDCard.Add(new IDCardModel
                                            {
                                                Identifier = _count,
                                                IDCardType = "MCU",
                                                ImageFace = ImageFace.FrontFace,
                                                IDCardImage = (ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(imageData)))),
                                                IsTextVisible = IsTextVisible,
                                                InvalidMessage = InvalidMessage,
                                                IsImageVisible = IsImageVisible,
                                                MemberNumber = memberNumber,
                                                testImage = Convert.FromBase64String(imageData),
                                                cardIndex = i
                                            });
                                            i++;
                                        }
                                    }                                    
                                }
                                catch (Exception ex)
                                {
                                    if (_viewInstance.IsConnectedToInternet())
                                    {
                                        _viewInstance.ExceptionDisplay(ex, "Error occured while validating data from virtualidcard api byte content.");
                                        _viewInstance.BusyBarVisibility = false;
                                    }
                                }
                            });
                        }
                    }

                    // A fetch for a member no longer picked leaves the message and the busy bar to
                    // the current fetch.
                    if (memberNumbers != _cardMemberNumbers)
                        return;

                    // Only numbers fetched during this run count. Numbers that were already cached
                    // add nothing.
                    if (count == 0)
                    {
                        IdCardValidationVisibility = true;
                    }
                    else
                    {
                        IdCardValidationVisibility = false;
                    }

                    // Lowered from the background thread once the loop ends, which can be before
                    // the queued main-thread callbacks have added their cards.
                    _viewInstance.BusyBarVisibility = false;
                }
                catch (Exception ex)
                {
                    if (_viewInstance.IsConnectedToInternet())
                    {
                        _viewInstance.ExceptionDisplay(ex, "Error occured while validating data from virtualidcard api byte content.");
                        _viewInstance.BusyBarVisibility = false;
                    }
                }
            });
        }

        /// <summary>
        /// Contains no await, so it runs to the end on the caller's thread. It returns true when
        /// the number is fetched or already cached, and false after an exception.
        /// </summary>
        internal async Task<bool> BackFaceApiCallAsync(int identifier, string memberNumber)
        {
            try
            {
                if (!BackImageDataMapMemberList.ContainsKey(memberNumber))
                {
                    EzbClient ezb = new EzbClient(APIHelper._ezbBaseUrl, Application.Current.Properties["Access_Token"].ToString());
                    string backVirtualIDContent = ezb.GetBackFaceIdCard(memberNumber);
                    // A null response caches nothing, so the next call for this number tries
                    // again.
                    if (backVirtualIDContent != null)
                    {

                        // Any response that contains "Message", or is exactly "[]", is treated as
                        // having no image.
                        if (backVirtualIDContent.Contains("Message") || backVirtualIDContent == "[]")
                        {
                            InvalidMessage = "Image Not Found";
                            IsImageVisible = false;
                            IsTextVisible = true;
                            // Unqualified, so this sets the inherited BusyBarVisibility rather
                            // than _viewInstance's, which the other paths use.
                            BusyBarVisibility = false;
                            BackImageStringArray = new string[0];
                        }
                        else
                        {
                            IsImageVisible = true;
                            IsTextVisible = false;
                            // If the response is the JSON literal null, the array is null and the
                            // check below leaves the cache untouched.
                            BackImageStringArray = JsonConvert.DeserializeObject<string[]>(backVirtualIDContent);
                        }

                        // After an error response an empty array is cached, so this member number
                        // shows no back face.
                        if (BackImageStringArray != null && !BackImageDataMapMemberList.ContainsKey(memberNumber))
                        {
                            BackImageDataMapMemberList.Add(memberNumber, BackImageStringArray.ToList());
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                if (_viewInstance.IsConnectedToInternet())
                {
                    _viewInstance.ExceptionDisplay(ex, "Error occured while validating data from virtualidcard api byte content.");
                    _viewInstance.BusyBarVisibility = false;
                }
                return false;
            }
        }

        /// <summary>
        /// Asks for a printed copy of the member's card; the service's reply text is shown as is.
        /// </summary>
        public async Task RequestIdCardAsync(string memberNumber)
        {
            // Builds a new service on every request, using the current access token.
            var service = new APIService(APIHelper._ezbBaseUrl, Application.Current.Properties["Access_Token"].ToString());
            // The request path is appended to the base URL, and memberNumber is then formatted
            // into its placeholder.
            var result = await service.Get<object>(string.Format(APIHelper._ezbBaseUrl + APIHelper._idCardRequestCopy, memberNumber));
            // A null result shows the fixed server-down text. Exceptions from the request are not
            // caught here and reach the caller.
            await _viewInstance.DisplayAlert(Brand._appName, result?.ToString() ?? "ID card request server is down. Please try again later.", StringHelper._ok);
        }

        /// <summary>
        /// To retrieve all individual member numbers from the member API
        /// </summary>
        /// <returns>the list of membernumber for respective user</returns>
        private List<CoveredMemberModel> GetAllIndividualMemberNumbersForUser()
        {
            List<CoveredMemberModel> coveredMember = new List<CoveredMemberModel>();
            try
            {
                int masterId = Convert.ToInt32(Application.Current.Properties["MasterID"]);
                var memberClient = new MemberClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
                // Loads the full covered-member document, so every plan lists all of its members.
                MasterMemberModel memberDetails = memberClient.GetMemberDocumentWithFullCoveredMembers(masterId);
                List<PlanModel> plans = memberDetails.Plan;
                foreach (PlanModel plan in plans)
                {
                    // A member counts as terminated only when TermDate is set and falls before
                    // today. For example, yesterday is dropped, while today and DateTime.MinValue
                    // are kept.
                    coveredMember.AddRange(plan.CoveredMember.Where(x => !(x.TermDate > DateTime.MinValue && x.TermDate < DateTime.Today)).Select(x =>
                    {
                        // Changes the model objects in place. A member without their own number
                        // takes the plan's number.
                        x.IndividualMemberNumber = x.IndividualMemberNumber ?? plan.MemberNumber;
                        return x;
                    }).ToList());
                }

                // With no active member anywhere, the message is shown and null tells LoadData to
                // stop.
                if (!coveredMember.Any())
                {
                    InvalidMessage = "Member not found.";
                    IsImageVisible = false;
                    IsTextVisible = true;
                    _viewInstance.BusyBarVisibility = false;
                    return null;
                }
                else
                {
                    // Keeps one object per MemberId, the first one met in plan order.
                    List<CoveredMemberModel> groupedMembers = coveredMember
                            .GroupBy(p => p.MemberId)
                            .Select(g => g.First())
                            .ToList();

                    foreach (CoveredMemberModel member in groupedMembers)
                    {                        
                        // Collects each member's distinct numbers across all plans. For example,
                        // member 7 with its own number in one plan and none in a second ends up
                        // with its own number and the second plan's number.
                        member.IndividualMemberNumbers = coveredMember.Where(x => x.MemberId == member.MemberId).Select(x => x.IndividualMemberNumber).Distinct().ToList();
                    }

                    return groupedMembers;
                }
            }
            catch (Exception ex)
            {
                // Unlike the fetch paths, this shows the error whether or not the device is
                // online.
                _viewInstance.ExceptionDisplay(ex, "Error occured while retreiving member numbers.");
                _viewInstance.BusyBarVisibility = false;
                return null;
            }
        }

        /// <summary>
        /// To retrieve all active member numbers from the member document API
        /// </summary>
        /// <returns>The list of membernumbers for respective user</returns>
        private List<string> GetAllActiveMemberNumbersForUser()
        {
            try
            {
                int masterId = Convert.ToInt32(Application.Current.Properties["MasterID"]);
                MemberClient memberClient = new MemberClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
                // Loads the plain member document, not the one with full covered members.
                MasterMemberModel memberDetails = memberClient.GetMemberDocument(masterId);
                List<string> memberNumbers = new List<string>();
                List<PlanModel> plans = memberDetails.Plan;
                foreach (PlanModel plan in plans)
                {
                    // Plans that do not list the master are skipped.
                    CoveredMemberModel master = plan.CoveredMember.Where(x => x.MemberId == masterId).FirstOrDefault();
                    if (master == null)
                        continue;
                    // The same rule as above: a set TermDate before today marks the plan as ended
                    // for the master.
                    bool isTermDate = (master.TermDate != null && master.TermDate > DateTime.MinValue && master.TermDate < DateTime.Today);
                    if (isTermDate)
                    {
                        continue;
                    }
                    else
                    {
                        memberNumbers.Add(plan.MemberNumber);
                    }

                }

                if (!memberNumbers.Any())
                {
                    InvalidMessage = "Member not found.";
                    IsImageVisible = false;
                    IsTextVisible = true;
                    _viewInstance.BusyBarVisibility = false;
                    return null;
                }

                // Distinct removes plan numbers that appear more than once.
                return memberNumbers.Distinct().ToList();
            }
            catch (Exception ex)
            {
                _viewInstance.ExceptionDisplay(ex, "Error occured while retreiving member numbers.");
                _viewInstance.BusyBarVisibility = false;
                return null;
            }
        }

        /// <summary>
        /// To retrieve the scource of the individual queue serial
        /// </summary>
        /// <param name="queueSerial"></param>
        /// <param name="imageFace"></param>
        /// <param name="memberNumber"></param>
        /// <returns>The image source instance</returns>
        public ImageSource GetTargetImageSource(int queueSerial, ImageFace imageFace, string memberNumber = null)
        {
            // queueSerial is the card's 1-based Identifier, so Identifier 1 reads list index 0. A
            // missing key, a null memberNumber or an index out of range throws, and the catch
            // below shows the error and returns null.
            try
            {
                if (imageFace == ImageFace.FrontFace && FrontImageDataMapMemberList[memberNumber]?.Count > 0)
                {
                    // ToList on a string gives its characters, so this checks that the base64
                    // entry is not empty.
                    if (FrontImageDataMapMemberList[memberNumber][queueSerial - 1] != null && FrontImageDataMapMemberList[memberNumber][queueSerial - 1].ToList()?.Count > 0)
                    {
                        // The lambda reads the dictionary again each time the stream is opened, so
                        // it sees the cache as it is at that time.
                        return ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(FrontImageDataMapMemberList[memberNumber][queueSerial - 1])));
                    }
                }
                else if (imageFace == ImageFace.BackFace && BackImageDataMapMemberList[memberNumber]?.Count > 0)
                {
                    if (BackImageDataMapMemberList[memberNumber][queueSerial - 1] != null && BackImageDataMapMemberList[memberNumber][queueSerial - 1].ToList()?.Count > 0)
                    {
                        return ImageSource.FromStream(() => new MemoryStream(Convert.FromBase64String(BackImageDataMapMemberList[memberNumber][queueSerial - 1])));
                    }
                }

                // Also returned when the face's list or the chosen entry is empty.
                return null;
            }
            catch (Exception ex)
            {
                _viewInstance.ExceptionDisplay(ex, "Error occured while retreiving image source.");
                return null;
            }

        }

        /// <summary>
        /// set show hamburger as true and backbutton events and functionalities
        /// </summary>
        private void SetTemplateDefaults()
        {
            // Unlike the PDF page's view model, this page shows the hamburger along with the back
            // button.
            HamburgerVisibility = true;
            BackButtonVisibility = true;
            BackButtonCommand = new Command(() =>
            {
                _viewInstance.BackPressed();
            });
        }
    }
}

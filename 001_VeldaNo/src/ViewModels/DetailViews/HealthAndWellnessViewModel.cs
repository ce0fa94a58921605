using System;
using System.Collections.Generic;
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
    /// View model for the health measurements screen; every measurement is kept as the raw API
    /// string and formatted only when read, so the setters store values unchanged.
    /// </summary>
    public class HealthAndWellnessViewModel : BaseViewModel
    {
        private HealthAndWellnessPage _viewInstance;
        private readonly PageModel _navigationPageItem;
        /// <summary>
        /// Local fields that are used to hold diseases of a user and various biometric data from the health and wellness API.
        /// </summary>
        private string _bmi;
        private string _totalCholesterol;
        private string _glucose;
        private string _height;
        private string _hdl;
        private string _bloodPressure;
        private string _weight;
        private string _ldl;
        private string _hci;
        private List<ChronicDiseaseModel> _chronicDiseases;

        /// <summary>
        /// Public property to set and retreive the user's BMI. If the value is null or undefined, "---" is displayed to tell the use that there is no biometric data available for this user.
        /// </summary>
        public string BMI
        {
            get
            {
                if (string.IsNullOrEmpty(_bmi))
                {
                    return "---";
                }

                return _bmi;
            }
            set
            {
                _bmi = value;
                OnPropertyChanged("BMI");
            }
        }

        /// <summary>
        /// Public property to set and retreive the user's Total Cholesterol in the units of mg/dl. If the value is null or undefined, "---" is displayed to tell the use that there is no biometric data available for this user.
        /// </summary>
        public string TotalCholesterol
        {
            get
            {
                // The unit is appended with no space, e.g. a stored "190" reads back as
                // "190mg/dL".
                var measurement = "mg/dL";

                if (string.IsNullOrEmpty(_totalCholesterol))
                {
                    return "---";
                }

                return _totalCholesterol + measurement;
            }
            set
            {
                _totalCholesterol = value;
                OnPropertyChanged("TotalCholesterol");
            }
        }

        /// <summary>
        /// Public property to set and retreive the user's Glucose in the units of mg/dl. If the value is null or undefined, "---" is displayed to tell the use that there is no biometric data available for this user.
        /// </summary>
        public string Glucose
        {
            get
            {
                var measurement = "mg/dL";
                if (string.IsNullOrEmpty(_glucose))
                {
                    return "---";
                }

                return _glucose + measurement;
            }
            set
            {
                _glucose = value;
                OnPropertyChanged("Glucose");
            }
        }

        /// <summary>
        /// Public property to set and retreive the user's Height in feet and inches from the units of inches provided by the API. If the value is null or undefined, "---" is displayed to tell the use that there is no biometric data available for this user.
        /// </summary>
        public string Height
        {
            get
            {
                // Null and empty both show "---", so a missing value and an empty one look the
                // same on screen.
                if (string.IsNullOrEmpty(_height))
                {
                    return "---";
                }

                //Convert the units of inches to feet and inches
                char[] charArr = _height.ToCharArray();
                //Set up a string for parsing
                //Load the first character of the number for feet
                var feet = charArr[0];
                //Load the rest of the charcters in the string for inches
                var inches = "";
                // The first character becomes feet and every remaining character becomes inches,
                // e.g. "510" reads as 5'10''. This assumes a single-digit feet value; a plain inch
                // count such as "70" would read as 7'0''.
                for (int i = 1; i < charArr.Length; i++)
                {
                    inches += charArr[i];
                }
                // Format the "'" for feet and append the "''" for inches since we just return a string.
                return feet + @"'" + inches + @"''";
            }
            set
            {
                _height = value;
                OnPropertyChanged("Height");
            }
        }

        /// <summary>
        /// Public property to set and retreive the user's HDL in the units of mg/dl. If the value is null or undefined, "---" is displayed to tell the use that there is no biometric data available for this user.
        /// </summary>
        public string HDL
        {
            get
            {
                var measurement = "mg/dL";
                if (string.IsNullOrEmpty(_hdl))
                {
                    return "---";
                }

                return _hdl + measurement;
            }
            set
            {
                _hdl = value;
                OnPropertyChanged("HDL");
            }
        }

        /// <summary>
        /// Public property to set and retreive the user's Blood Pressure. If the value is null or undefined, "---" is displayed to tell the use that there is no biometric data available for this user.
        /// </summary>
        public string BloodPressure
        {
            get
            {
                if (string.IsNullOrEmpty(_bloodPressure))
                {
                    return "---";
                }

                return _bloodPressure;
            }
            set
            {
                _bloodPressure = value;
                OnPropertyChanged("BloodPressure");
            }
        }

        /// <summary>
        /// Public property to set and retreive the user's Weight in the units of lbs. If the value is null or undefined, "---" is displayed to tell the use that there is no biometric data available for this user.
        /// </summary>
        public string Weight
        {
            get
            {
                var measurement = "lbs";
                if (string.IsNullOrEmpty(_weight))
                {
                    return "---";
                }

                return _weight + measurement;
            }
            set
            {
                _weight = value;
                OnPropertyChanged("Weight");
            }
        }

        /// <summary>
        /// Public property to set and retreive the user's LDL in the units of mg/dl. If the value is null or undefined, "---" is displayed to tell the use that there is no biometric data available for this user.
        /// </summary>
        public string LDL
        {
            get
            {
                var measurement = "mg/dL";
                if (string.IsNullOrEmpty(_ldl))
                {
                    return "---";
                }

                return _ldl + measurement;
            }
            set
            {
                _ldl = value;
                OnPropertyChanged("LDL");
            }
        }

        /// <summary>
        /// Public property to set and retreive the user's HCI. If the value is null or undefined, "---" is displayed to tell the use that there is no biometric data available for this user.
        /// </summary>
        public string HCI
        {
            get
            {
                // Convert.ToDecimal throws FormatException on a non-numeric value, so a non-empty
                // HCI must be numeric. Any negative value is treated as no score and shows "---".
                if (string.IsNullOrEmpty(_hci) || Convert.ToDecimal(_hci) < 0)
                {
                    return "---";
                }

                return _hci;
            }
            set
            {
                _hci = value;
                OnPropertyChanged("HCI");
            }
        }

        /// <summary>
        /// Public property to set and retreive the user's list of diseases from the health and wellness API.
        /// </summary>
        public List<ChronicDiseaseModel> ChronicDiseases
        {
            get
            {
                return _chronicDiseases;
            }
            set
            {
                // Null is allowed here; LoadData replaces a null list from the API with an empty
                // one before assigning it.
                _chronicDiseases = value;
                OnPropertyChanged("ChronicDiseases");
            }
        }

        /// <summary>
        /// Default contructor that initializes the .NET Standard register backbutton, setState, register hamburger, hamburger button and menubuttons as the UI elements shown
        /// on the empty shell that contains a render body navigated to from the menu.
        /// </summary>
        public HealthAndWellnessViewModel(HealthAndWellnessPage healthAndWellnessPage)
        {
            // Any failure while building the view model is reported through the page instead of
            // stopping navigation to it.
            try
            {
                _viewInstance = healthAndWellnessPage;

                //Get the healthinfo from API 
                LoadData();

                //Call to Set Template defaults
                SetTemplateDefaults();

                var PageInfo = new PageModel();
                PageInfo.Title = StringHelper._healthAndWellnessPageTitle;
                PageInfo.TargetType = typeof(HealthAndWellnessPage);

                _navigationPageItem = PageInfo;

                // Removing every earlier entry for this page before adding keeps at most one entry
                // for it in the back list, always at the end.
                if (App.BackNavigationList.Any(m => m.TargetType == typeof(HealthAndWellnessPage)))
                {
                    App.BackNavigationList.RemoveAll(m => m.TargetType == typeof(HealthAndWellnessPage));

                    App.BackNavigationList.Add(_navigationPageItem);
                }
                else
                {
                    App.BackNavigationList.Add(_navigationPageItem);
                }



            }
            catch (Exception ex)
            {
                _viewInstance.ExceptionDisplay(ex, "Error occured while initializing HealthandWellness viewmodel");
            }
        }

        /// <summary>
        /// Function to asynchronously call wrapper clinet class to load the biometric data from the api.
        /// </summary>
        /// <returns></returns>
        private async Task LoadData()
        {
            // Set before the background work starts and cleared once the fetch ends, even after an
            // error.
            _viewInstance.BusyBarVisibility = true;
            // The API call is blocking, so it runs on a worker thread. The constructor does not
            // await LoadData, so the constructor finishes before the data arrives.
            await Task.Run(async () =>
            {
                try
                {
                    // Throws if "Access_Token" or "MasterID" is not in the application properties;
                    // the catch below reports that like any other load failure.
                    CdmClient client = new CdmClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
                    BiometricDataModel biometricData = client.GetBiometricData(Convert.ToInt32(Application.Current.Properties["MasterID"]));

                    // When the API returns null, every property keeps its previous value and the
                    // getters show "---" for anything never set.
                    if (biometricData != null)
                    {
                        // These setters raise PropertyChanged from the worker thread, not the main
                        // thread.
                        BMI = biometricData.BMI;
                        BloodPressure = biometricData.BloodPressure;
                        Glucose = biometricData.Glucose;
                        HCI = biometricData.HCI;
                        HDL = biometricData.HDL;
                        Height = biometricData.Height;
                        LDL = biometricData.LDL;
                        TotalCholesterol = biometricData.TotalCholesterol;
                        Weight = biometricData.Weight;
                        ChronicDiseases = biometricData.ChronicDiseases == null ? new List<ChronicDiseaseModel>() : biometricData.ChronicDiseases;

                        // The view methods build controls, so they are marshalled to the main
                        // thread. They run after all the properties above are assigned, because
                        // they read those values.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            try
                            {
                                //Executing custom methods from view which calculates HCI point for the progress bar.
                                _viewInstance.ViewHCICheck();

                                //Executing custom methods from view which creates dynamic accordians for each Chronic Disease user has.
                                _viewInstance.ChronicDiseasesAccordian();
                            }
                            catch (Exception ex)
                            {
                                //Presenting error to user if updating the view has failed.
                                if (_viewInstance.IsConnectedToInternet())
                                {
                                    _viewInstance.ExceptionDisplay(ex, "Error occured in validating HCI bar or Chronic disease accorodian formation.");
                                }
                            }

                        });
                    }
                }
                catch (Exception ex)
                {
                    //Presenting error the user if data validation from API has failed.
                    if (_viewInstance.IsConnectedToInternet())
                    {
                        _viewInstance.ExceptionDisplay(ex, "Error occured in validating data from heath and wellness api.");
                    }
                }
                finally
                {
                    _viewInstance.BusyBarVisibility = false;
                }

            });
        }

        /// <summary>
        /// Function to Display the hamburger, showing that this is a tertiary view and the page is not the home page
        /// Makes the back button visible because we are on a tertiary page. 
        /// </summary>
        private void SetTemplateDefaults()
        {
            // Called from the constructor. The back command is replaced each time this runs.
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

    }
}

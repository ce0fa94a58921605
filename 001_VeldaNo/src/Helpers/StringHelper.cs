/*
 * Holds the app's shared text and settings as static fields. These cover localized messages and
 * page titles read from AppResources, fixed English identifiers, sample account values, validation
 * regex patterns, a date format, image file names and web addresses. The class has no methods, so
 * patterns and format strings take effect only when other code passes them to Regex, string.Format
 * or date formatting. Every field except the resource path is readonly static, so each value is
 * fixed once the class initializes.
 */
using System;
using VeldaNo.Resx;

namespace VeldaNo.Helpers
{
    public static class StringHelper
    {
        /// <summary>
        /// Unlike the other fields this is a const, so its value is copied into each calling
        /// assembly at compile time. Its dotted form follows the namespace-folder-file pattern of
        /// embedded resource names.
        /// </summary>
        public const string _configDevFilePath = "VeldaNo.ConfigurationData.Config.dev.json";
        /// <summary>
        /// Each field that reads AppResources is evaluated once, when static fields are initialized
        /// before first use. It keeps the text returned at that moment, so a later change to what
        /// AppResources returns is not picked up.
        /// </summary>
        public readonly static string _pharmacyMessage = AppResources.PharmacyMessage;
        public readonly static string _ERMessage = AppResources.ERMessage;
        public readonly static string _ok = AppResources.Ok;
        public readonly static string _cancel = AppResources.Cancel;
        public readonly static string _registrationMessage = AppResources.RegistrationMessage;
        public readonly static string _agreementStatement = AppResources.AgreementStatement;
        public readonly static string _passwordMatched = AppResources.passwordMatched;
        public readonly static string _passwordNotMatched = AppResources.passwordNotMatched;
        public readonly static string _passwordValidationMessage = AppResources.passwordValidationMessage;
        public readonly static string _validEmailMessage = AppResources.validEmailMessage;
        public readonly static string _invalidEmailPasswordMessage = AppResources.invalidEmailPasswordMessage;
        public readonly static string _invalidEmailPasswordValidation = AppResources.invalidEmailPasswordValidation;
        public readonly static string _invalidUserIDMessage = AppResources.invalidUserIDMessage;
        public readonly static string _resetPasswordMessage = AppResources.resetPasswordMessage;
        public readonly static string _resetUsernameMessage = AppResources.resetUsernameMessage;
        public readonly static string _validPasswordUnmatchedPasswordMessage = AppResources.validPasswordUnmatchedPasswordMessage;
        public readonly static string _changedPasswordMessage = AppResources.changedPasswordMessage;
        public readonly static string _invalidCredentialsTitle = AppResources.invalidCredentialsTitle;
        public readonly static string _invalidCredentials = AppResources.invalidCredentials;
        public readonly static string _responseErrorMessage = AppResources.responseErrorMessage;
        public readonly static string _registrationValidationMessage = AppResources.registrationValidationMessage;
        public readonly static string _invalidUsername = AppResources.invalidUsername;
        public readonly static string _invalidEmail = AppResources.invalidEmail;
        public readonly static string _fileStorageMessage = AppResources.fileStorageMessage;
        public readonly static string _writeFilePermission = AppResources.writeFilePermission;
        public readonly static string _defaultRxToolMessage = AppResources.EnterDrugNameText;
        public readonly static string _invalidDrugMessage = AppResources.invalidDrugMessage;
        public readonly static string _noRecordsFound = AppResources.noRecordsFound;
        public readonly static string _downloadEOB = AppResources.downloadEOB;
        public readonly static string _serviceInterruption = AppResources.serviceInterruption;
        /// <summary>
        /// This is a fixed lowercase literal, not localized. bool.ToString() yields "True", so an
        /// ordinal comparison between the two does not match.
        /// </summary>
        public readonly static string _true = "true";
        public readonly static string _invalidDocument = AppResources.invalidDocument;
        public readonly static string _userAlreadyRegisteredMessage = AppResources.userAlreadyRegisteredMessage;
        /// <summary>
        /// This is hard-coded English rather than a resource, so it does not follow the app
        /// language, and an equality check against it must match its exact wording and casing.
        /// </summary>
        public readonly static string _usernameExistsRegistrationMessage = "Username already exists";
        public readonly static string _userRegistrationSuccssfulMessage = AppResources.userRegistrationSuccssfulMessage;
        public readonly static string _learnMore = AppResources.LearnMore;
        /// <summary>
        /// Like _PasswordSuccess, _realtimeTelemed and _memberPortal, this is a fixed English
        /// identifier rather than translated display text.
        /// </summary>
        public readonly static string _contactCoach = "ContactCoach";
        public readonly static string _noInternetConnection = AppResources.noInternetConnection;
        public readonly static string _somethingWentWrong = AppResources.somethingWentWrong;
        public readonly static string _NoMemberData = AppResources.NoMemberData;
        /// <summary>
        /// Page and screen titles follow. Most read AppResources, but _dorderelPageTitle and
        /// _pdfPageTitle are literals that stay the same in every language.
        /// </summary>
        public readonly static string _registrationPageTitle = AppResources.registrationPageTitle;
        public readonly static string _changePasswordPageTitle = AppResources.changePasswordPageTitle;
        public readonly static string _forgotPasswordPageTitle = AppResources.ForgotPassword;
        public readonly static string _forgotUserNamePageTitle = AppResources.ForgotUsername;
        public readonly static string _claimsDetailsPageTitle = AppResources.ClaimsDetails;
        public readonly static string _claimsPageTitle = AppResources.Claims;
        public readonly static string _accumulatorsPageTitle = AppResources.Accumulators;
        public readonly static string _expensesPageTitle = AppResources.MedicalExpenses;
        public readonly static string _expensesDetailsPageTitle = AppResources.ExpenseDetails;
        public readonly static string _dashboardTitle = AppResources.Dashboard;
        public readonly static string _RxComparisionToolPageTitle = AppResources.RXComparison;
        public readonly static string _healthAndWellnessPageTitle = AppResources.ChronicDiseaseManagement;
        public readonly static string _dorderelPageTitle = "DORDEREL";
        public readonly static string _contactACoachPageTitle = AppResources.ContactACoach;
        public readonly static string _customerServicePageTitle = AppResources.CustomerService;
        public readonly static string _FAQ = AppResources.FAQPageTitle;
        public readonly static string _IDCard = AppResources.IDCard;
        public readonly static string _virtualIDCardPageTitle = AppResources.VirtualIDCards;
        public readonly static string _myBenefitsPageTitle = AppResources.MyBenefits;
        public readonly static string _searchPageTitle = AppResources.searchPageTitle;
        public readonly static string _settingsPageTitle = AppResources.Settings;
        public readonly static string _checkMyClaims = AppResources.CheckMyClaims;
        public readonly static string _keyCare = AppResources.keyCare;
        public readonly static string _dorderel = AppResources.GoToDORDEREL;
        public readonly static string _pdfPageTitle = "PDF";
        public readonly static string _learnMorePageTitle = AppResources.learnMorePageTitle;
        public readonly static string _messageCenterTitle = AppResources.messageCenterTitle;
        public readonly static string _manageEmailTitle = AppResources.manageEmailTitle;
        public readonly static string _confirmEmailTitle = AppResources.confirmEmailTitle;
        public readonly static string _networkLinksTitle = AppResources.NetworkLinks;
        public readonly static string _claimsDetailPage = AppResources.claimsDetailPage;
        public readonly static string _loginPage = AppResources.loginPage;
        public readonly static string _claimsPage = AppResources.claimsPage;
        public readonly static string _PasswordSuccess = "PasswordSuccess";
        /// <summary>
        /// These are fixed sample values for one account (user ID, password, member number, last
        /// name, username, email and birth date), compiled into the app as plain literals.
        /// </summary>
        public readonly static string _userID= "00000000-0000-0000-0000-000000000001";
        public readonly static string _password = "password";
        public readonly static string _memberIdSSN = "123456789";
        public readonly static string _lastName = "Test";
        public readonly static string _username = "username";
        public readonly static string _emailID = "testuser@mail.example";
        public readonly static string _dateOfBirth = "02-16-1990";
        public readonly static string _emailSent = "Email sent";
        public readonly static string _EOBpdf = "23058788";
        public readonly static string _johnSmith = "JohnSmith";
        public readonly static string _elizaSmith = "ElizaSmith";
        public readonly static string _JacobSmith = "JacobSmith";
        /// <summary>
        /// These are separator pieces for building strings; for example, _colon followed by
        /// _forwardDoubleSlash gives "://".
        /// </summary>
        public readonly static string _forwardDoubleSlash = "//";
        public readonly static string _colon = ":";
        public readonly static string _jsonContentType = "application/json";
        /// <summary>
        /// This is a custom .NET date pattern with a two-digit month and day and a four-digit year,
        /// so 16 February 1990 formats as "02/16/1990". The slash stands for the culture's date
        /// separator, so under a culture using "." the result is "02.16.1990" unless
        /// CultureInfo.InvariantCulture is passed.
        /// </summary>
        public readonly static string _dateFormat = "MM/dd/yyyy";
        /// <summary>
        /// Four lookaheads each scan the input for at least one lowercase letter, one uppercase
        /// letter, one digit, and one underscore or listed symbol. (?=.{8}) then requires at least
        /// eight characters, with no upper limit. For example, "Abcdef1!" passes, "Abcde1!" fails
        /// at seven characters, and "abcdef1!" fails for lack of an uppercase letter.
        /// </summary>
        public readonly static string _passwordRegex = @"^(?=.*[a-z])(?=.*[A-Z])(?=.*\d)(?=.*(_|[-+_!@#$%^&*.,?]))(?=.{8}).+$";
        /// <summary>
        /// Only ASCII letters and digits are allowed. Because of *, the empty string also matches,
        /// so this pattern alone does not reject an empty username.
        /// </summary>
        public readonly static string _usernameRegex = "^[a-zA-Z0-9]*$";               
        public readonly static string _emailRegex = "\\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*" +
                        "@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\\Z";

        /// <summary>
        /// This requires one or more characters from the A–z range and nothing else. Empty text
        /// fails, as do spaces, hyphens, apostrophes and digits: "Test" matches, but "Te st" and
        /// "Te-st" do not.
        /// </summary>
        public readonly static string _lastNameRegex = "^[A-z]+$";

        /// <summary>
        /// These hold image file names only, so each must match, exactly, the name of an image
        /// bundled with the app.
        /// </summary>
        public readonly static string _iconCheckedCheckbox = "checkbox_checked.png";
        public readonly static string _iconUncheckedCheckbox = "checkbox_unchecked.png";
        public readonly static string _iconCurrencySymbol = "ic_currency_symbol.png";
        public readonly static string _iconClaimsCheckedCheckbox = "ic_claims_checked_box.png";
        public readonly static string _iconClaimsUncheckedCheckbox = "ic_claims_unchecked_box.png";
        public readonly static string _contactCoachURL = "https://plansponsor.example/solutions/cdm/";
        /// <summary>
        /// This holds the same text as _realTimeTelemed further down. The two names differ only in
        /// case, and C# treats them as separate fields.
        /// </summary>
        public readonly static string _realtimeTelemed = "RealTimeTelemed";
        /// <summary>
        /// These identify one external app: a package name for Android, a name for iOS, and a store
        /// page address for each platform.
        /// </summary>
        public readonly static string _MDLivePackageNameAndroid = "com.mdlive.mobile";
        public readonly static string _MDLivePackageNameIOS = "MDLIVE";
        public readonly static string _MDLivePlaystoreUri = "https://play.google.com/store/apps/details?id=com.mdlive.mobile";
        public readonly static string _MDLiveAppstoreUri = "https://itunes.apple.com/in/app/mdlive-talk-to-a-doctor-24-7/id839671393?mt=8";
        public readonly static string _emailACoachMailID = "coach@plansponsor.example";
        public readonly static string _contactACoachNumber = "18005550100";
        public readonly static string _contactACoachNumberCDM = "18005550199";
        public readonly static string _hciString = AppResources.HealthCareIndex;
        public readonly static string _hciDescription = AppResources.HealthCareIndexText;
        /// <summary>
        /// This is the only numeric field in the class, typed double so it combines with other
        /// doubles without conversion.
        /// </summary>
        public readonly static double _totalBarHeight = 1000;
        public readonly static string _aboutCDMString = AppResources.AboutCDM;
        public readonly static string _TopTitleCDMString = "CDM";
        /// <summary>
        /// Tool titles follow, each paired by name with a …Link field below; for example,
        /// _symptomChecker goes with _symptomCheckerLink.
        /// </summary>
        public readonly static string _researchHealth = AppResources.HealthTopicsAndTools;
        public readonly static string _drugInteratcionTracker = AppResources.drugInteratcionTracker;
        public readonly static string _symptomChecker = AppResources.SymptomChecker;
        public readonly static string _bodyMap = AppResources.BodyMap;
        public readonly static string _healthNews = AppResources.HealthNews;
        public readonly static string _healthTopics = AppResources.HealthTopicsAZ;
        public readonly static string _wellnessSurvey = AppResources.EnhancedWellnessSurvey;
        public readonly static string _lessons = AppResources.Lessons;
        public readonly static string _logsAndTrackers = AppResources.LogsAndTrackers;
        public readonly static string _realTimeTelemed = "RealTimeTelemed";
        public readonly static string _dnaScreening = AppResources.DNAScreening;
        public readonly static string _biometricScreening = AppResources.BiometricScreening;
        public readonly static string _memberPortal = "MemberPortal";
        public readonly static string _immunizaation = AppResources.Immunization;
        public readonly static string _marqueeHealth = AppResources.MarqueeHealth;
        public readonly static string _ventegra = AppResources.Ventegra;
        public readonly static string _healthBridge = AppResources.HealthBridge;
        public readonly static string _providerPortalLeeHealth = AppResources.ProviderPortalLeeHealthTitle;
        public readonly static string _providerPortalAetna = AppResources.ProviderPortalAetnaTitle;
        public readonly static string _cleverHealth = AppResources.CleverHealth;
        public readonly static string _researchHealthFunctionType= AppResources.researchHealthFunctionType;
        public readonly static string _contactACoachTypeDetails = AppResources.ContactACoachText;
        public readonly static string _researchHealthTypeDetails = AppResources.HealthTopicsAndToolsText;
        public readonly static string _realTimeTelemedTypeDetails = AppResources.TalkWithDoctor;
        public readonly static string _dnaScreeningTypeDetails = AppResources.DNAScreeningText;
        public readonly static string _biometricScreeningTypeDetails = AppResources.biometricScreeningTypeDetails;
        public readonly static string _memberPortalTypeDetails = AppResources.memberPortalTypeDetails;
        /// <summary>
        /// These are absolute addresses written as literals, so they are the same in every
        /// language, and changing a destination means editing the string here.
        /// </summary>
        public readonly static string _researchHealthLink = "https://portal.healthguide.example/Transfer/Index/70";
        public readonly static string _drugInteratcionTrackerLink = "https://portal.healthguide.example/Transfer/Index/71";
        public readonly static string _symptomCheckerLink = "https://portal.healthguide.example/Transfer/Index/72";
        public readonly static string _bodyMapLink = "https://portal.healthguide.example/Transfer/Index/73";
        public readonly static string _healthNewsLink = "https://portal.healthguide.example/Transfer/Index/74";
        public readonly static string _healthTopicsLink = "https://portal.healthguide.example/Transfer/Index/75";
        public readonly static string _wellnessSurveyLink = "https://portal.healthguide.example/Transfer/Index/82";
        public readonly static string _assessmentLink = "https://www.memberlinks.example/Transfer/Index/1";
        public readonly static string _lessonsLink = "https://portal.healthguide.example/Transfer/Index/2";
        public readonly static string _logsAndTrackersLink = "https://portal.healthguide.example/Transfer/Index/3";
        public readonly static string _dnaScreeningLink = "https://www.plansponsor.example/media/1091/dnascreening.pdf";
        public readonly static string _memberPortalLink = "https://portal.healthguide.example/";
        public readonly static string _immunizationLink = "https://portal.healthguide.example/Immunization";
        public readonly static string _marqueeHealthLink = "https://www.memberlinks.example/Transfer/Index/124";
        public readonly static string _ventegraLink = "https://www.memberlinks.example/Transfer/Index/125";
        public readonly static string _healthBridgeLink = "https://www.member.myhealthbridge.com";
        public readonly static string _biometricScreeningLink = "http://plansponsor.example/media/1102/dorderel_bio_howto.pdf";
        public readonly static string _cleverHealthLink = "https://www.memberlinks.example/Transfer/Index/132";
        /// <summary>
        /// This is a composite format string with ten slots: {0}–{7} take colors and {8}–{9} take
        /// logo addresses. string.Format must receive at least ten arguments or it throws
        /// FormatException. The font parameter is already percent-encoded. Values are inserted
        /// unescaped, so a color with a leading '#' would start the URL fragment unless it is
        /// passed encoded as %23.
        /// </summary>
        public readonly static string _cleverRxDetailedLink = "https://cleverrx.com/clx/index.html?groupCode=1227&memberId=1000&bodyColor={0}&modalColor={1}&backgroundColor={2}&foregroundColor={3}&primaryColor={4}&accentColor={5}&borderColor={6}&textColor={7}&logo={8}&cardLogo={9}&font=https%3A%2F%2Ffonts.googleapis.com%2Fcss2%3Ffamily%3DPoppins%3Awght%40300%3B400%3B600%3B700%26display%3Dswap";
        /// <summary>
        /// These logo addresses, one per name, can fill the {8} and {9} slots of
        /// _cleverRxDetailedLink.
        /// </summary>
        public readonly static string _ZENRAVIALogoForCleverRx = "https://administrator.example/wp-content/uploads/2019/11/logo.png";
        public readonly static string _SELDELIXLogoForCleverRx = "https://www.plansponsor.example/images/logo.png";
        public readonly static string _DORDERELLogoForCleverRx = "https://wellnessprogram.example/wp-content/uploads/2021/02/dorderel-logo-simple-svg-@180.svg";
        public readonly static string Dollar = "$";
        /// <summary>
        /// This holds the text "Access_Token" itself, a key name rather than a token value.
        /// </summary>
        public readonly static string _access_Token = "Access_Token";
        /// <summary>
        /// The title comes from AppResources but the question in _reprintCard is an English
        /// literal, so under another language the two can appear in different languages.
        /// </summary>
        public readonly static string _reprintCardTitle = AppResources.NewCard;
        public readonly static string _reprintCard = "Would you like a new ID card mailed to the address on file?";
        /// <summary>
        /// This reads the same resource as _ok, so both fields hold identical text.
        /// </summary>
        public readonly static string _okay = AppResources.Ok;
    }
}

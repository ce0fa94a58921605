/*
 * Declares the image references a branding implementation must supply, one read-only string per
 * icon or logo. The interface fixes only the member names. Whether a string is a file name, a path
 * or a resource key is left to the implementation. Together with IColors, it lets callers get
 * branded visuals without depending on any one implementation.
 */
namespace VeldaNo.Branding
{
    public interface IImages
    {
        /// <summary>
        /// Every member here has only a getter. An implementation must supply each name exactly as
        /// declared, including the underscore in Stacked_Transparent.
        /// </summary>
        string Hamburger { get; }
        string EyeSlash { get; }
        string BackArrow { get; }
        string PersonSillouette { get; }
        string CircleDatePicker { get; }
        string CirclePersonSillouette { get; }
        string CircleInfo { get; }
        string GoodFile { get; }
        string UpArrow { get; }
        string DatePicker { get; }
        string DownArrow { get; }
        string RefreshArrow { get; }
        string HamburgerLarge { get; }

        /// <summary>
        /// After this point the members mix circle, large and small variants of the same icons, for
        /// example CircleHome, IconSmall and IconLarge. Each variant is its own member with its own
        /// string.
        /// </summary>
        string HealthAndWellness { get; }
        string CircleHome { get; }
        string Logo { get; }
        string Location { get; }
        string Notification { get; }
        string Lock { get; }
        string RxPill { get; }
        string CircleGear { get; }
        string CirclePhone { get; }
        string PersonSillouetteSmall { get; }
        string IconSmall { get; }
        string IconLarge { get; }
        string FullLogo { get; }
        string EyeLarge { get; }
        string Medical { get; }
        string Tooth { get; }
        string Search { get; }
        string EyeSmall { get; }
        string Doctor { get; }
        string Stacked_Transparent { get; }
        string MessageCliams { get; }
        string MessageCliamsBold { get; }
        string MessageReadAlert { get; }
        string Accumulators { get; }
        string Newspaper { get; }
        string DNA { get; }
        string TestTube { get; }
        string RealTimeTelemed { get; }
        string Email { get; }
        string WhooshEnvelope { get; }
        string BodyMap { get; }
        string DrugInteractions { get; }
        string HealthNews { get; }
        string HealthTopcs { get; }
        string Lessons { get; }
        string LogsAndTracking { get; }
        string RealTime { get; }
        string Immunization { get; }
        string MarqueeHealth { get; }
        string Topics { get; }
        string WelnessSurvey { get; }
        string AddFile { get; } //files 
        string DeleteCircle { get; }
        string DeleteIcon { get; }
        string MedicalExpense { get; }
        string PhotoIcon { get;  }
        string NetworksIcon { get; }
    }
}

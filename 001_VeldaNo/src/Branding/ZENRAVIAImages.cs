/*
 * Supplies one brand's image resource names for each IImages slot as constants, with no state or
 * call order. Four logo slots use names containing the brand word, and most other slots use the
 * seldelix file names with that prefix removed. A name edited here must still match its shipped
 * file.
 */
namespace VeldaNo.Branding
{
    /// <summary>
    /// ZENRAVIA images mostly use names without a brand prefix; entries with and without ".png" must
    /// each match how the platform resolves them.
    /// </summary>
    public class ZENRAVIAImages : IImages
    {
        /// <summary>
        /// Hamburger and HamburgerLarge both return ic_hamburger.png, so the two slots show one
        /// image for this brand.
        /// </summary>
        public string Hamburger => "ic_hamburger.png";

        public string EyeSlash => "hide_password.png";

        public string BackArrow => "ic_back.png";

        public string PersonSillouette => "ic_benefitcard.png";

        public string CircleDatePicker => "ic_circle_datepicker.png";

        public string CirclePersonSillouette => "ic_claim_dropdown.png";

        public string CircleInfo => "ic_claim_type.png";

        public string GoodFile => "ic_claims.png";

        public string UpArrow => "ic_collapse_list.png";

        public string DatePicker => "ic_datepicker.png";

        public string DownArrow => "ic_down_arrow.png";

        public string RefreshArrow => "ic_flip.png";

        public string HamburgerLarge => "ic_hamburger.png";

        public string HealthAndWellness => "ic_health_and_wellness.png";

        public string CircleHome => "ic_home.png";

        /// <summary>
        /// Logo, IconLarge, FullLogo and Stacked_Transparent are the only names carrying the brand
        /// word, and each names a different file.
        /// </summary>
        public string Logo => "ic_zenravia_logo.png";

        public string Location => "ic_location.png";

        public string Notification => "ic_notification.png";

        public string Lock => "ic_password.png";

        public string RxPill => "ic_rxtool.png";

        public string CircleGear => "ic_settings.png";

        public string CirclePhone => "ic_support.png";

        public string PersonSillouetteSmall => "ic_user.png";

        public string IconSmall => "icon.png";

        /// <summary>
        /// The only camel-case name here, so the shipped file must match its letter case exactly.
        /// </summary>
        public string IconLarge => "zenraviaIcon.png";

        public string FullLogo => "zenravia_icon.png";

        public string EyeLarge => "np_eye.png";

        public string Medical => "np_medical.png";

        public string Tooth => "np_tooth.png";

        public string Search => "search.png";

        public string EyeSmall => "show_password.png";

        /// <summary>
        /// Doctor keeps the dorderel word in its file name for this brand too, as the other two
        /// image classes do.
        /// </summary>
        public string Doctor => "ic_dorderel.png";

        public string Stacked_Transparent => "logo_zenravia.png";

        public string MessageCliams => "ic_cliams_icon";

        /// <summary>
        /// The bold slot has its own file here, whereas both other image classes reuse the regular
        /// name for it.
        /// </summary>
        public string MessageCliamsBold => "ic_cliams_icon_bold";

        public string MessageReadAlert => "ic_unread";

        public string Accumulators => "ic_accumulators.png";

        public string Newspaper => "ic_newspapertext.png";

        public string DNA => "ic_dna.png";

        public string TestTube => "ic_testtube.png";

        public string RealTimeTelemed => "ic_realtimetelemed";

        public string Email => "ic_email";

        /// <summary>
        /// Suffix 0B5A9C equals _primaryColor in ZENRAVIAColors, as the other brands suffix this
        /// name with their gradient start colour.
        /// </summary>
        public string WhooshEnvelope => "whoosh_envelope_0B5A9C";

        public string BodyMap => "ic_body_map";

        public string DrugInteractions => "ic_drug_interactions";

        public string HealthNews => "ic_health_news";

        public string HealthTopcs => "ic_health_topics";

        public string Lessons => "ic_lessons";

        public string LogsAndTracking => "ic_logs_and_trackers";

        public string RealTime => "ic_realtime_telemed";

        public string Immunization=> "ic_immunization";

        public string MarqueeHealth => "ic_marquee_health";

        public string Topics => "ic_topics_a_to_z";

        public string WelnessSurvey => "ic_welness_survey";

        public string AddFile => "add_file_icon";

        public string DeleteCircle => "d2_icon";

        public string DeleteIcon => "delete_icon";

        public string MedicalExpense => "medical_icon";

        public string PhotoIcon => "photo_icon";

        /// <summary>
        /// Identical in all three image classes.
        /// </summary>
        public string NetworksIcon => "network_icon.png";
    }
}

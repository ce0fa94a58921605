/*
 * Maps each IImages slot to a fixed image resource name for one brand, with no state or call order
 * between properties. Names come with and without a .png extension and under four prefixes
 * (seldelix, SELDELIX, dorderel, zallavia) plus one unprefixed file. A name changed here must
 * still match a shipped file, and most names are shared with SELDELIXImages.
 */
namespace VeldaNo.Branding
{
    /// <summary>
    /// Reuses the SELDELIX image files except the stacked logo, so those files must ship with this
    /// brand as well.
    /// </summary>
    public class DORDERELImages : IImages
    {
        public string Hamburger => "seldelix_hamburger.png";

        public string EyeSlash => "seldelix_hide_password.png";

        public string BackArrow => "seldelix_ic_back.png";

        public string PersonSillouette => "seldelix_ic_benefitcard.png";

        public string CircleDatePicker => "seldelix_ic_circle_datepicker.png";

        public string CirclePersonSillouette => "seldelix_ic_claim_dropdown.png";

        public string CircleInfo => "seldelix_ic_claim_type.png";

        public string GoodFile => "seldelix_ic_claims.png";

        public string UpArrow => "seldelix_ic_collapse_list.png";

        public string DatePicker => "seldelix_ic_datepicker.png";

        public string DownArrow => "seldelix_ic_down_arrow.png";

        public string RefreshArrow => "seldelix_ic_flip.png";

        public string HamburgerLarge => "seldelix_ic_hamburger.png";

        public string HealthAndWellness => "seldelix_ic_health_and_wellness.png";

        public string CircleHome => "seldelix_ic_home.png";

        /// <summary>
        /// Logo uses the extra-small icon file, while IconSmall and IconLarge further down use the
        /// plain and large icon files.
        /// </summary>
        public string Logo => "seldelix_icon_xsmall.png";

        public string Location => "seldelix_ic_location.png";

        public string Notification => "seldelix_ic_notification.png";

        public string Lock => "seldelix_ic_password.png";

        public string RxPill => "seldelix_ic_rxtool.png";

        public string CircleGear => "seldelix_ic_settings.png";

        public string CirclePhone => "seldelix_ic_support.png";

        public string PersonSillouetteSmall => "seldelix_ic_user.png";

        public string IconSmall => "seldelix_icon.png";

        public string IconLarge => "seldelix_icon_large.png";

        /// <summary>
        /// One of two entries with a DORDEREL-specific file; everything else comes from the SELDELIX
        /// set.
        /// </summary>
        public string FullLogo => "dorderel_stacked_logo.png";

        public string EyeLarge => "seldelix_np_eye.png";

        public string Medical => "seldelix_np_medical.png";

        public string Tooth => "seldelix_np_tooth.png";

        public string Search => "seldelix_search.png";

        public string EyeSmall => "seldelix_show_password.png";

        /// <summary>
        /// This seldelix file ends in dorderel, and SELDELIXImages returns the same name for
        /// Doctor.
        /// </summary>
        public string Doctor => "seldelix_ic_dorderel.png";

        /// <summary>
        /// Same file as FullLogo, so the stacked logo and its transparent slot always show one
        /// image for this brand.
        /// </summary>
        public string Stacked_Transparent => "dorderel_stacked_logo.png";

        /// <summary>
        /// MessageCliams and MessageCliamsBold return one bare name with no .png, so both slots
        /// show the same image; ZENRAVIAImages gives the bold slot its own file.
        /// </summary>
        public string MessageCliams => "seldelix_ic_cliams_icon";

        public string MessageCliamsBold => "seldelix_ic_cliams_icon";

        public string MessageReadAlert => "seldelix_ic_unread";

        public string Accumulators => "seldelix_ic_accumulators.png";

        public string Newspaper => "seldelix_ic_newspapertext.png";

        public string DNA => "seldelix_ic_dna.png";

        public string TestTube => "seldelix_ic_testtube.png";

        public string RealTimeTelemed => "seldelix_ic_realtimetelemed";

        public string Email => "seldelix_ic_email";

        /// <summary>
        /// The only name with an upper-case prefix; its suffix C41230 has the same hex digits as
        /// _gradientStartColor in DORDERELColors, and the name must be kept exactly as written.
        /// </summary>
        public string WhooshEnvelope => "SELDELIX_whoosh_envelope_C41230";

        public string BodyMap => "seldelix_ic_body_map";

        public string DrugInteractions => "seldelix_ic_drug_interactions";

        public string HealthNews => "seldelix_ic_health_news";

        public string HealthTopcs => "seldelix_ic_health_topics";

        public string Lessons => "seldelix_ic_lessons";

        public string LogsAndTracking => "seldelix_ic_logs_and_trackers";

        /// <summary>
        /// RealTime and RealTimeTelemed name different files, told apart by the underscore before
        /// telemed.
        /// </summary>
        public string RealTime => "seldelix_ic_realtime_telemed";

        public string Immunization=> "seldelix_ic_immunization";

        public string MarqueeHealth => "seldelix_ic_marquee_health";

        public string Topics => "seldelix_ic_topics_a_to_z";

        public string WelnessSurvey => "seldelix_ic_welness_survey";

        /// <summary>
        /// The zallavia-prefixed files must also be present for this brand.
        /// </summary>
        public string AddFile => "zallavia_add_file_icon";

        public string DeleteCircle => "zallavia_d2_icon";

        public string DeleteIcon => "zallavia_delete_icon";

        public string MedicalExpense => "zallavia_medical_icon";

        public string PhotoIcon => "zallavia_photo_icon";

        /// <summary>
        /// Carries no brand prefix, and all three image classes return this same name.
        /// </summary>
        public string NetworksIcon => "network_icon.png";

    }
}

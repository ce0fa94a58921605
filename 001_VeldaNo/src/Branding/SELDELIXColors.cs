/*
 * Holds the SELDELIX palette as constant hex strings behind IColors, read one property at a time
 * with no shared state. Its values match DORDERELColors entry for entry, so a palette change meant
 * for both brands has to be made in both classes.
 */
namespace VeldaNo.Branding
{
    public class SELDELIXColors : IColors
    {
        public string _primaryColor => "#888B8D";

        public string _primaryAccent => "#888B8D";

        /// <summary>
        /// Alpha BB comes first, over RGB E2333A, the same RGB as _unSelectedBGColor.
        /// </summary>
        public string _primaryOpacity_80 => "#BBE2333A";

        public string _secondaryColor => "#333333";

        /// <summary>
        /// Alpha BB over the RGB of _secondaryColor.
        /// </summary>
        public string _secondaryOpacity_80 => "#BB333333";

        public string _secondaryAccentColor => "#333333";

        public string _tertiaryAccentColor => "#7F7F7F";

        public string _backgroundColor => "#FFFFFF";

        public string _labelAccentColor => "#333333";

        public string _labelGrayColor => "#333333";

        public string _labelClaimsDetailColor => "#333333";

        public string _claimMothBGColor => "#888B8D";

        public string _selectedBGColor => "#333333";
        public string _unSelectedBGColor => "#E2333A";

        public string _labelBenefitColor => "#333333";

        public string _bgColorNamelayoutColor => "#7F7F7F";

        public string _svgBackgroundColor => "F57F84";

        public string _gradientStartColor => "#C41230"; //Lower

        public string _gradientEndColor => "#5C070C"; //Upper

        public string _label1Color => "#B4B4B4";

        public string _barColor => "#6ED693"; //Upper

        public string _frameBarColor => "#EEEEEE"; //Lower

        public string _importantMessageColor => "#000000";
    }
}

namespace VeldaNo.Branding
{
    /// <summary>
    /// ZENRAVIA palette. The eight-digit values put alpha first; the summaries give the RGB of each
    /// colour.
    /// </summary>
    public class ZENRAVIAColors : IColors
    {
        /// <summary>
        /// primary color => 0B5A9C
        /// Rgb(11, 90, 156)
        /// Solid
        /// </summary>
        public string _primaryColor => "#0B5A9C";

        /// <summary>
        /// primary color => 2E89B6
        /// Rgb(46, 137, 182)
        /// Solid
        /// </summary>
        public string _primaryAccent => "#2E89B6";

        /// <summary>
        /// primary color => 0B5A9C
        /// Rgb(11, 90, 156)
        /// Alpha 80%
        /// </summary>
        public string _primaryOpacity_80 => "#BB0B5A9C";

        /// <summary>
        /// Secondary color = 0B5A9C
        /// Rgb(11, 90, 156)
        /// Solid
        /// </summary>
        public string _secondaryColor => "#0B5A9C";

        /// <summary>
        /// secondary color => 0B5A9C
        /// Rgb(11, 90, 156)
        /// Alpha 80%
        /// </summary>
        public string _secondaryOpacity_80 => "#BB0B5A9C";

        /// <summary>
        /// secondaryAccentColor color => 0B5A9C
        /// Rgb(11, 90, 156)
        /// Solid
        /// </summary>
        public string _secondaryAccentColor => "#0B5A9C";

        /// <summary>
        /// tertiaryAccentColor color => 7F7F7F
        /// Rgb(127, 127, 127)
        /// Solid
        /// </summary>
        public string _tertiaryAccentColor => "#7F7F7F";

        /// <summary>
        /// Background color => FFFFFF
        /// Rgb(255, 255, 255)
        /// Solid
        /// </summary>
        public string _backgroundColor => "#FFFFFF";

        /// <summary>
        /// labelAccent color => 2E89B6
        /// Rgb(46, 137, 182)
        /// Solid
        /// </summary>
        public string _labelAccentColor => "#2E89B6";

        /// <summary>
        /// labelGray color => 333333
        /// Rgb(51, 51, 51)
        /// Solid
        /// </summary>
        public string _labelGrayColor => "#333333";

        /// <summary>
        /// labelClaimsDetail color => 2E89B6
        /// Rgb(46, 137, 182)
        /// Solid
        /// </summary>
        public string _labelClaimsDetailColor => "#2E89B6";

        /// <summary>
        /// claimMothBG color => 2E89B6
        /// Rgb(46, 137, 182)
        /// Solid
        /// </summary>
        public string _claimMothBGColor => "#2E89B6";

        /// <summary>
        /// selectedBG color => 0B5A9C
        /// Rgb(11, 90, 156)
        /// Solid
        /// </summary>
        public string _selectedBGColor => "#0B5A9C";

        /// <summary>
        /// unSelectedBG color => B4B4B4
        /// Rgb(180, 180, 180)
        /// Solid
        /// </summary>
        public string _unSelectedBGColor => "#B4B4B4";

        /// <summary>
        /// labelBenefit color => 888B8D
        /// Rgb(136, 139, 141)
        /// Solid
        /// </summary>
        public string _labelBenefitColor => "#888B8D";

        /// <summary>
        /// svgBackground color => A3E1FF
        /// Rgb(163, 225, 255)
        /// Solid
        /// </summary>
        public string _svgBackgroundColor => "A3E1FF";

        /// <summary>
        /// gradientStart color => 2E89B6
        /// Rgb(46, 137, 182)
        /// Solid
        /// </summary>
        public string _gradientStartColor => "#2E89B6";

        /// <summary>
        /// gradientEnd color => 0B5A9C
        /// Rgb(11, 90, 156)
        /// Solid
        /// </summary>
        public string _gradientEndColor => "#0B5A9C";

        /// <summary>
        /// bgColorNamelayout color => 2E89B6
        /// Rgb(46, 137, 182)
        /// Solid
        /// </summary>
        public string _bgColorNamelayoutColor => "#2E89B6";

        /// <summary>
        /// label1 color => B4B4B4
        /// Rgb(180, 180, 180)
        /// Solid
        /// </summary>
        public string _label1Color => "#B4B4B4";

        /// <summary>
        /// barColor color => 6ED693
        /// Rgb(110, 214, 147)
        /// Solid
        /// </summary>
        public string _barColor => "#6ED693";

        /// <summary>
        /// frameBarColor color => EEEEEE
        /// Rgb(238, 238, 238)
        /// Solid
        /// </summary>
        public string _frameBarColor => "#EEEEEE";

        /// <summary>
        /// importantMessageColor color => ff0000
        /// Rgb(255, 0, 0)
        /// Solid
        /// </summary>
        public string _importantMessageColor => "#ff0000";
    }
}

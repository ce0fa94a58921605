/*
 * Declares the colour values a branding implementation must supply, each as a read-only string
 * that consumers can read but not set. The interface fixes only the member names and says nothing
 * about how a colour is written in the string.
 */
namespace VeldaNo.Branding
{
    public interface IColors
    {
        /// <summary>
        /// Each member name begins with an underscore. This differs from IImages, and implementers
        /// must match these exact names.
        /// </summary>
        string _primaryColor { get; }
        string _primaryAccent { get; }
        string _primaryOpacity_80 { get; }
        string _secondaryColor { get; }
        string _secondaryOpacity_80 { get; }
        string _secondaryAccentColor { get; }
        string _tertiaryAccentColor { get; }
        string _backgroundColor { get; }
        string _labelAccentColor { get; }
        string _labelGrayColor { get; }
        string _labelClaimsDetailColor { get; }
        string _claimMothBGColor { get; }
        string _selectedBGColor { get; }
        string _unSelectedBGColor { get; }
        string _labelBenefitColor { get; }
        string _bgColorNamelayoutColor { get; }
        string _svgBackgroundColor { get; }
        string _gradientStartColor { get; }
        string _gradientEndColor { get; }
        string _label1Color { get; }
        string _barColor { get; }
        string _frameBarColor { get; }

        string _importantMessageColor { get; }
    }
}

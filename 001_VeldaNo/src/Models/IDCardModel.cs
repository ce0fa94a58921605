using Newtonsoft.Json;
using VeldaNo.Branding;
using VeldaNo.Enums;
using Xamarin.Forms;

namespace VeldaNo.Models
{
    /// <summary>
    /// One ID card face shown in the cards list; cardIndex is the card's place among the front
    /// faces of its member number.
    /// </summary>
    public class IDCardModel
    {
        public int Identifier { get; set; }
        public string IDCardType { get; set; }
        public ImageSource IDCardImage { get; set; }
        public ImageFace ImageFace { get; set; }
        public bool IsImageVisible { get; set; }
        public bool IsTextVisible { get; set; }
        public string InvalidMessage { get; set; }
        public string MemberNumber { get; set; }
        public string MemberType { get; set; }
        public byte[] testImage { get; set; }
        public int cardIndex { get; set; }

        [JsonIgnore]
        public IBranding Brand => App.Branding;
    }
}

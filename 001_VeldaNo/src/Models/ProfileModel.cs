/*
 * The profile email, whether it is verified, and the paperless EOB choice.
 */
namespace VeldaNo.Models
{
    public class ProfileModel
    {
        public string EmailAddress { get; set; }
        public bool IsVerified { get; set; }
        public bool IsPaperlessEOBSelected { get; set; }
    }
}

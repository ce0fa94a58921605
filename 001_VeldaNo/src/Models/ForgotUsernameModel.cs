/*
 * Holds only the email address of a forgot-username request.
 */
namespace VeldaNo.Models
{
    public class ForgotUsernameModel
    {
        public string Email { get; set; }
    }
}

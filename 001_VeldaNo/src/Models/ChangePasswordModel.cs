/*
 * The password change body: user id, current password, and the new one twice.
 */
namespace VeldaNo.Models
{
    public class ChangePasswordModel
    {
        public string UserId { get; set; }
        public string CurrentPassword { get; set; }
        public string ConfirmPassword { get; set; }
        public string NewPassword { get; set; }
    }
}

/*
 * User name, password and master id carried together for sign-in.
 */
namespace VeldaNo.Models
{
    public class AuthenticationModel
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public int MasterID { get; set; }
    }
}

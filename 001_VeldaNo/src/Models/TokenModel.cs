namespace VeldaNo.Models
{
    /// <summary>
    /// The token reply of the sign-in service; expires_in is in seconds.
    /// </summary>
    public class TokenModel
    {
        public string access_token { get; set; }
        public int expires_in { get; set; }
    }
}

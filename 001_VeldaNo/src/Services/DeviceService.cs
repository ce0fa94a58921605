/*
 * Registers a device id with the SSO service by posting an empty body to the RegisterInstall
 * route, using the access token saved in the application's Properties. It returns false when
 * setting up the call throws.
 */
using VeldaNo.Helpers;
using System;
using Xamarin.Forms;

namespace VeldaNo.Services
{
    public static class DeviceService
    {
        public static bool RegisterDevice(string deviceId)
        {
            try
            {
                var baseUrl = APIHelper._ssoBaseUrl + "/api/account/RegisterInstall/" + deviceId;
                var client = new APIService(baseUrl, Application.Current.Properties["Access_Token"].ToString());
                client.Post<string>(null, baseUrl);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}

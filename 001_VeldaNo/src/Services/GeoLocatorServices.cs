/*
 * Provides one lazily created instance for the location permission check, a fresh position lookup,
 * and the last cached position. Nearly every step also posts a trace message to the server
 * error-log endpoint through log. GetCurrentPosition stores each fix in the static _position,
 * which GetCachedCurrentLocation returns without touching the device.
 */
using System;

using VeldaNo.Models;
using VeldaNo.Helpers;

using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using static Plugin.Permissions.CrossPermissions;
using System.Threading.Tasks;

namespace VeldaNo.Services
{
    /// <summary>
    /// This is a singleton class which has methods relating to location services,
    /// returning the current latitude and longitude
    /// </summary>
    public class GeoLocatorServices
    {
        private GeoLocatorServices()
        {
        }

        /// <summary>
        /// Dual check locking pattern
        /// </summary>
        private static readonly object mutex = new object();
        /// <summary>
        /// Shared by all callers; null until a GetCurrentPosition call gets a fix.
        /// </summary>
        static Position _position = null;
        static GeoLocatorServices _instance;

        public static GeoLocatorServices GetInstance()
        {
            log("GeoLocatorServices GetInstance started");
            try
            {
                // The unlocked read skips the lock once an instance exists; the second read inside
                // the lock makes concurrent first callers still create just one instance.
                GeoLocatorServices result = _instance;

                if (result == null)
                {
                    log("GeoLocatorServices _instance == null");
                    lock (mutex)
                    {
                        log("GeoLocatorServices lock mutex");
                        result = _instance;

                        if (result == null)
                        {
                            log("GeoLocatorServices _instance == nulll again");

                            _instance = result = new GeoLocatorServices();

                            log("GeoLocatorServices _instance = result = new GeoLocatorServices()");
                        }
                    }
                }
                log("GeoLocatorServices GetInstance return");
                return result;
            }
            catch (Exception ex)
            {
                ExceptionHelper.GetExceptionMessage(ex, "Error occured while initializing instance of geolocator services.");
                // Callers get null when creation fails.
                return null;
            }
        }

        /// <summary>
        /// Each call builds a new APIService without a token and posts a message-only entry; the
        /// Post result is not awaited, so callers continue immediately.
        /// </summary>
        public static async void log(string message)
        {
            ErrorLogModel errorLogModel = new ErrorLogModel();
            errorLogModel.Client = null;
            errorLogModel.Host = null;
            errorLogModel.Message = message;
            errorLogModel.Exception = null;

            var apiService = new APIService(APIHelper._baseUrl, null);

            apiService.Post<ErrorLogModel>(errorLogModel, APIHelper._errorLogger, StringHelper._jsonContentType);
        }

        public bool IsLocationAvailable()
        {
            var status = CrossPermissions.Current.CheckPermissionStatusAsync(Permission.LocationAlways);

            // Blocks on the permission check; otherwise it reports only whether geolocation is
            // enabled, without the availability test that IsPositionAvailable adds.
            if (!CrossGeolocator.IsSupported || status.Result != PermissionStatus.Granted)
                return false;
            return CrossGeolocator.Current.IsGeolocationEnabled;
        }

        public Position GetCachedCurrentLocation()
        {
            return _position;
        }

        public async Task<Position> GetCurrentPosition(bool isAccuracyNeeded = true)
        {
            log("GeoLocatorServices GetCurrentPosition started");
            try
            {

                var locator = CrossGeolocator.Current;
                log("GeoLocatorServices GetCurrentPosition locator = CrossGeolocator.Current");
                // Asks for 1 m accuracy and waits at most 5 seconds for the fix.
                locator.DesiredAccuracy = 1;
                if (IsPositionAvailable())
                {
                    log("GeoLocatorServices GetCurrentPosition _position = await locator.GetPositionAsync();");
                    _position = await locator.GetPositionAsync(timeout: TimeSpan.FromSeconds(5));
                    if (_position != null)
                        log("GeoLocatorServices GetCurrentPosition _position =  " + _position.Latitude.ToString() + ", " + _position.Longitude.ToString());

                }
            }
            catch (Exception ex)
            {
                log("GeoLocatorServices GetCurrentPosition ex = " + ex.ToString());               
                ExceptionHelper.GetExceptionMessage(ex, "Error occured while retreiving the current position from location services");
            }

            // When location is unavailable or the lookup throws, this returns the previous cached
            // position, which may be null.
            return _position;
        }

        /// <summary>
        /// check if IGeolocator can be used
        /// </summary>
        bool IsPositionAvailable()
        {
            // Each of the three flags is logged separately before the checks are combined; all
            // three must hold.
            log("GeoLocatorServices GetCurrentPosition CrossGeolocator.IsSupported = " + CrossGeolocator.IsSupported.ToString());             
            log("GeoLocatorServices GetCurrentPosition CrossGeolocator.Current.IsGeolocationEnabled = " + CrossGeolocator.Current.IsGeolocationEnabled.ToString());
            log("GeoLocatorServices GetCurrentPosition CrossGeolocator.Current.IsGeolocationAvailable = " + CrossGeolocator.Current.IsGeolocationAvailable.ToString());


            if (CrossGeolocator.IsSupported && CrossGeolocator.Current.IsGeolocationEnabled && CrossGeolocator.Current.IsGeolocationAvailable)
                return true;

            return false;
        }
    }
}

/*
 * Watches the device position in the background and raises a notification when the user stays near
 * a matching place long enough. Start loads fence settings, gets a starting fix and the places
 * around it, then subscribes to position changes. Each update rebuilds the places when the user
 * nears the fence edge, and picks the closest place within TOLERANCE meters. That place is parked
 * in _pins while a background task checks, after LINGER seconds, whether the user is still there.
 * _places, _pins and _startPosition are static state shared by the handler and those tasks, with
 * _pins serving as the lock object.
 */
using VeldaNo.Clients;
using VeldaNo.Helpers;
using VeldaNo.Interfaces;
using VeldaNo.Models;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace VeldaNo.Services
{
    public static class GeoFenceService
    {
        static IGeolocator _locator;
        /// <summary>
        /// Captured in Start; sent with the hotspot query and with every posted event.
        /// </summary>
        static int _masterId;

        /// <summary>
        /// Fence radius, hotspot tolerance and linger seconds, all filled by GetGeoFenceSettings;
        /// they stay 0 until Start has run it.
        /// </summary>
        static int FENCEINMETERS;
        static int TOLERANCE;
        static int LINGER;

        /// <summary>
        /// Marks a permission check or request as in flight; while it is set, both permission
        /// methods return false without asking the plugin.
        /// </summary>
        static bool asked = false; 

        /// <summary>
        /// Candidate places around _startPosition, replaced each time fences are rebuilt; pins come
        /// from here.
        /// </summary>
        static List<Result> _places;
        /// <summary>
        /// Places the user has entered that are waiting for the linger check; entries are compared
        /// by Key.
        /// </summary>
        static List<Result> _pins;

        /// <summary>
        /// Centre of the current place set; the position handler does nothing until InitializePins
        /// has set it.
        /// </summary>
        static Position _startPosition;

        public static bool LocationEnabled
        {
            // When the key is missing, false is stored and returned, so the first read persists
            // the default.
            get { return Application.Current.Properties.ContainsKey("LocationEnabled") ? (bool)Application.Current.Properties["LocationEnabled"] : AddApplicationProperty(false); }
            // The value is stored before services start or stop; because SetLocationServices is
            // async void, the setter returns before the permission prompt completes.
            set { SetLocationServices(AddApplicationProperty(value)); }
        }

        static bool AddApplicationProperty(bool value)
        {
            Application.Current.Properties["LocationEnabled"] = value;
            return value;
        }

        /// <summary>
        /// Start runs after the request whatever its outcome; Start rechecks the permission itself
        /// and does nothing when it is not granted.
        /// </summary>
        static async void SetLocationServices(bool value)
        {
            if (value)
            {
                try
                {
                    await RequestLocationServicesPermissions();
                    Start();
                }
                catch (Exception ex)
                {
                    ExceptionHelper.GetExceptionMessage(ex, "Error occured while starting location services.");
                }
            }
            else
                Stop();
        }

        static bool HasLocationServicesPermisssions()
        {
            if (!asked)
            {
                asked = true;
                // Blocks on the asynchronous check; any status other than Granted counts as false.
                var status = CrossPermissions.Current.CheckPermissionStatusAsync(Permission.LocationAlways).Result;
                asked = false;

                return status == PermissionStatus.Granted;
            }
            else
            {
                return false;
            }
        }

        public async static Task<bool> RequestLocationServicesPermissions()
        {
            if (!asked)
            {
                asked = true;
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.LocationAlways);
                asked = false;

                // True only when the result holds a LocationAlways entry equal to Granted; a
                // missing entry falls through to false.
                if (results.ContainsKey(Permission.LocationAlways))
                    return results[Permission.LocationAlways] == PermissionStatus.Granted;
            }

            return false;
        }

        /// <summary>
        /// Returns the fence centre rather than a fresh fix, so it is null until InitializePins has
        /// a position.
        /// </summary>
        public static Position GetCurrentPin()
        {
            if (!HasLocationServicesPermisssions())
                return null;
            else
                return _startPosition;
        }

        public static void Start()
        {
            // _pins is cleared on every call, even when the locator is already listening.
            _pins = new List<Result>();
            _locator = CrossGeolocator.Current;
            _masterId = Plugin.SettingsManager.MasterId;

            lock (_locator)
            {
                if (!_locator.IsListening)
                {
                    if (HasLocationServicesPermisssions())
                    {
                        if (IsPositionAvailable())
                        {
                            // Settings must load first, because CreateFences uses FENCEINMETERS as
                            // the search radius; InitializePins is async void, so listening can
                            // start before places arrive.
                            GetGeoFenceSettings();
                            InitializePins();
                            var settings = GenerateListenerSettings();
                            _locator.DesiredAccuracy = 100;
                            _locator.PositionChanged += _locator_PositionChanged;
                            // Updates come at most every 30 seconds and after a move of TOLERANCE
                            // / 3 meters in integer division, e.g. 50 / 3 = 16 m.
                            _locator.StartListeningAsync(TimeSpan.FromSeconds(30), TOLERANCE / 3, false, settings);
                        }
                    }
                }
            }
        }

        async static void InitializePins()
        {
            try
            {
                // A 5-second timeout applies; a failure is logged and leaves _places as it was.
                _startPosition = await _locator.GetPositionAsync(timeout: TimeSpan.FromSeconds(5));

                _places = await CreateFences(_startPosition);

                _places = GeoLocationUtilities.FilterGooglePlacesResults(_places);
            }
            catch (Exception ex)
            {
                ExceptionHelper.GetExceptionMessage(ex, "Error occured while loading the places to watch.");
            }
        }

        public async static void Stop()
        {
            // Rebinding here lets Stop work even when Start never ran; when not listening, nothing
            // is unsubscribed.
            _locator = CrossGeolocator.Current;
            if (!_locator.IsListening)
                return;
            _locator.PositionChanged -= _locator_PositionChanged;
            await _locator.StopListeningAsync();
        }

        private static ListenerSettings GenerateListenerSettings()
        {
            var settings = new ListenerSettings();
            settings.AllowBackgroundUpdates = true;
            return settings;
        }

        static void GetGeoFenceSettings()
        {
            // Each call builds a client from the stored Access_Token property.
            GeoFenceClient client = new GeoFenceClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
            var data = client.GetGeoFenceSettings();

            if (data != null)
            {
                FENCEINMETERS = data.FenceInMeters;
                LINGER = data.LingeredTimeInSeconds;
                TOLERANCE = data.HotspotFenceInMeters;

            }
            else
            {
                // Defaults used when the server returns nothing: 2000 m fence, 600 s linger, 50 m
                // tolerance.
                FENCEINMETERS = 2000;
                LINGER = 600;
                TOLERANCE = 50;
            }

        }

        static void _locator_PositionChanged(object sender, PositionEventArgs e)
        {


            if (_startPosition != null)
            {


                // Rebuilds 100 m before the fence edge, e.g. a 2000 m fence rebuilds once the user
                // is 1900 m from the centre, so the user stays inside the searched area.
                if (CalculateDistanceInMeters(_startPosition.Latitude, _startPosition.Longitude, e.Position.Latitude, e.Position.Longitude) >= (FENCEINMETERS - 100))
                {
                    //Reset start position, get new pin set
                    _startPosition = e.Position;

                    // The handler blocks until the new search finishes.
                    _places = Task.Run(() => CreateFences(_startPosition)).Result;

                }


                if (_places != null && _places.Any())
                {
                    //Check for close pin
                    Result pin;
                    lock (_pins)
                    {
                        // Keeps only places within TOLERANCE meters of the new position, then
                        // takes the nearest of them.
                        pin = ReturnClosestPin(e.Position, _places.Where(p => CalculateDistanceInMeters(p.Geometry.Location.Lat, p.Geometry.Location.Lng, e.Position.Latitude, e.Position.Longitude) <= TOLERANCE).ToList());
                    }
                    if (pin != null)
                    {
                        lock (_pins)
                        {
                            // Matching on Key lets each place start only one linger task at a
                            // time.
                            if (!_pins.Any(x => pin.Key == x.Key))
                            {
                                _pins.Add(pin);
                                Task.Factory.StartNew(async () =>
                                {
                                    // LINGER is in seconds, e.g. 600 gives a 600000 ms wait.
                                    await Task.Delay(LINGER * 1000);
                                    // Compares against where the user is after the delay.
                                    var position = await _locator.GetPositionAsync(timeout: TimeSpan.FromSeconds(5));
                                    // Only a user still within TOLERANCE of the pin gets notified;
                                    // otherwise the visit is dropped.
                                    if (CalculateDistanceInMeters(pin.Geometry.Location.Lat, pin.Geometry.Location.Lng, position.Latitude, position.Longitude) <= TOLERANCE)
                                        Notify(pin);
                                    lock (_pins)
                                    {
                                        // The pin is removed from both lists whether or not a
                                        // notification was sent, so it is not watched again until
                                        // _places is rebuilt.
                                        _places.Remove(pin);
                                        _pins.Remove(pin);
                                    }
                                });
                            }

                        }
                    }
                }
            }



        }

        /// <summary>
        /// Linear scan that returns null for an empty list; the strict &lt; keeps the earlier
        /// result on ties.
        /// </summary>
        private static Result ReturnClosestPin(Position currentPosition, List<Result> results)
        {
            Result retVal = null;
            foreach (var result in results)
            {
                if (retVal == null)
                {
                    retVal = result;
                }
                else
                {
                    var newTry = CalculateDistanceInMeters(result.Geometry.Location.Lat, result.Geometry.Location.Lng, currentPosition.Latitude, currentPosition.Longitude);
                    var oldTry = CalculateDistanceInMeters(retVal.Geometry.Location.Lat, retVal.Geometry.Location.Lng, currentPosition.Latitude, currentPosition.Longitude);
                    if (newTry < oldTry)
                    {
                        retVal = result;
                    }
                }
            }

            return retVal;
        }

        static void Notify(Result pin)
        {
            // A pin already cleared by an earlier notification in the same category produces
            // nothing.
            if (!_pins.Any(x => x.Key == pin.Key))
                return;
            GeoFenceEventModel geoFenceEvent = new GeoFenceEventModel
            {
                EventDate = DateTime.Now,
                EventType = pin.Types.Contains("pharmacy") ? "Rx" : "Telemed",
                LocationName = pin.Name,
                Location = pin.Geometry.Location,
                LocationTypes = pin.Types,
                MasterId = _masterId,
            };


            if (pin.Types.Contains("pharmacy") || pin.Name.ToUpperInvariant().Contains("PHARMACY"))
            {
                NotificationService.SendNotification("EZHealth Notification", StringHelper._pharmacyMessage);
                // Clearing the whole category makes other pending linger tasks of that category
                // return early in Notify.
                RemovePharmacyPins();
            }
            else
            {
                NotificationService.SendNotification("EZHealth Notification", StringHelper._ERMessage);
                RemoveTelemedPins();
            }

            GeoFenceClient client = new GeoFenceClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
            // The event is posted even when NotificationEnabled is false and nothing was shown.
            client.PostGeoFenceEvent(geoFenceEvent);

        }

        static void RemovePins(bool pharmacy)
        {
            lock (_pins)
            {
                // Category is decided by Types alone; each match is then removed from _pins by
                // Key.
                var pins = pharmacy ? _pins.Where(x => x.Types.Contains("pharmacy")).ToList() : _pins.Where(x => !x.Types.Contains("pharmacy")).ToList();
                pins.ForEach(x => _pins.Remove(_pins.Where(y => x.Key == y.Key).FirstOrDefault()));              
            }
        }

        static void RemovePharmacyPins()
        {
            RemovePins(true);
        }

        static void RemoveTelemedPins()
        {
            RemovePins(false);
        }

        static async Task<List<Result>> CreateFences(Position position)
        {
            GeoFenceClient fenceClient = new GeoFenceClient(APIHelper._baseUrl, Application.Current.Properties["Access_Token"].ToString());
            // One server call gets the keyword list, then one places search runs per keyword at
            // the current fence radius; results are concatenated without removing duplicates.
            var keywords = fenceClient.GetGeoFenceHotspots(_masterId);

            if (position != null && keywords.Any())
            {
                GooglePlaceServices placeServices = new GooglePlaceServices();
                var retVal = new List<Result>();
                foreach (var keyword in keywords)
                {
                    // Coordinates use the invariant culture so the decimal separator is always a
                    // dot.
                    PlaceResults results = await placeServices.GetLocationsForSearchAsync(position.Latitude.ToString(CultureInfo.InvariantCulture), position.Longitude.ToString(CultureInfo.InvariantCulture), FENCEINMETERS.ToString(), keyword.Keyword, keyword.Types);
                    retVal.AddRange(results.Results);
                }
                return retVal;
            }
            // A null position or an empty keyword list yields an empty list rather than null.
            return new List<Result>();
        }


        static bool IsPositionAvailable()
        {
            if (CrossGeolocator.IsSupported && CrossGeolocator.Current.IsGeolocationEnabled && CrossGeolocator.Current.IsGeolocationAvailable)
                return true;

            return false;
        }

        static double CalculateDistanceInMeters(double sourceLat, double sourceLng, double destinationLat, double destinationLng)
        {
            // The library returns kilometres, so 1.9 km becomes 1900 m.
            return GeolocatorUtils.CalculateDistance(sourceLat, sourceLng, destinationLat, destinationLng, GeolocatorUtils.DistanceUnits.Kilometers) * 1000;
        }

    }
}

// Stands in for Plugin.Geolocator: positions come from the user's input, distances are computed for real.
using System;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position()
        {
        }

        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; set; }

        public double Longitude { get; set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position)
        {
            Position = position;
        }

        public Position Position { get; }
    }

    public class ListenerSettings
    {
        public bool AllowBackgroundUpdates { get; set; }
    }

    public interface IGeolocator
    {
        double DesiredAccuracy { get; set; }
        bool IsListening { get; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }

        event EventHandler<PositionEventArgs> PositionChanged;

        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null);
        Task<bool> StopListeningAsync();
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static bool IsSupported => true;

        public static IGeolocator Current { get; } = new GeolocatorImplementation();
    }

    public static class GeolocatorUtils
    {
        const double EarthRadiusInKilometers = 6371.0;

        public enum DistanceUnits
        {
            Kilometers
        }

        /// <summary>
        /// Great-circle distance by the haversine formula.
        /// </summary>
        public static double CalculateDistance(double latitudeStart, double longitudeStart, double latitudeEnd, double longitudeEnd, DistanceUnits units = DistanceUnits.Kilometers)
        {
            var dLat = ToRadians(latitudeEnd - latitudeStart);
            var dLng = ToRadians(longitudeEnd - longitudeStart);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(ToRadians(latitudeStart)) * Math.Cos(ToRadians(latitudeEnd)) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return EarthRadiusInKilometers * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
        }

        static double ToRadians(double degrees) => degrees * Math.PI / 180;
    }

    public class GeolocatorImplementation : IGeolocator
    {
        readonly object _lock = new object();
        Position _position;
        Position _lastReported;
        double _minimumDistanceInMeters;
        TaskCompletionSource<Position> _nextFix = new TaskCompletionSource<Position>(TaskCreationOptions.RunContinuationsAsynchronously);

        public double DesiredAccuracy { get; set; } = 100;

        public bool IsListening { get; private set; }

        public bool IsGeolocationAvailable { get; set; } = true;

        public bool IsGeolocationEnabled { get; set; } = true;

        public event EventHandler<PositionEventArgs> PositionChanged;

        /// <summary>
        /// A new fix from the device (the user's gps input): answers waiting position requests and, while
        /// listening, raises PositionChanged once the fix is the minimum distance away from the last one reported.
        /// </summary>
        public void SetPosition(double latitude, double longitude)
        {
            var position = new Position(latitude, longitude);
            TaskCompletionSource<Position> fix;
            bool report;
            lock (_lock)
            {
                _position = position;
                fix = _nextFix;
                _nextFix = new TaskCompletionSource<Position>(TaskCreationOptions.RunContinuationsAsynchronously);
                report = IsListening && (_lastReported == null
                    || GeolocatorUtils.CalculateDistance(_lastReported.Latitude, _lastReported.Longitude, latitude, longitude) * 1000 >= _minimumDistanceInMeters);
                if (report)
                    _lastReported = position;
            }
            fix.TrySetResult(position);
            if (report)
                PositionChanged?.Invoke(this, new PositionEventArgs(position));
        }

        /// <summary>
        /// The last fix, or the next one within the timeout; null when none comes.
        /// </summary>
        public async Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            Task<Position> fix;
            lock (_lock)
            {
                // The last fix is returned at once however old, unlike the plugin, where
                // GetPositionAsync asks for a current fix and GetLastKnownLocationAsync gives the
                // cached one.
                if (_position != null)
                    return _position;
                fix = _nextFix.Task;
            }
            if (timeout.HasValue && await Task.WhenAny(fix, Task.Delay(timeout.Value)) != fix)
                return null;
            return await fix;
        }

        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false, ListenerSettings listenerSettings = null)
        {
            lock (_lock)
            {
                // minimumTime, includeHeading and listenerSettings are ignored, so fixes are
                // reported as often as SetPosition moves far enough; the plugin also spaces
                // updates by minimumTime.
                _minimumDistanceInMeters = minimumDistance;
                _lastReported = null;
                IsListening = true;
            }
            return Task.FromResult(true);
        }

        public Task<bool> StopListeningAsync()
        {
            IsListening = false;
            return Task.FromResult(true);
        }
    }
}

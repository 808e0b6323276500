// Stand-in for the GPS device behind Plugin.Geolocator (not served here): the position is read from the
// environment variable GEOLOCATOR_POSITION ("lat,lon", invariant culture), 33.3152,44.3661 when unset.
using System;
using System.Globalization;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position) { Position = position; }
        public Position Position { get; }
    }

    public enum GeolocationError
    {
        PositionUnavailable,
        Unauthorized
    }

    public class PositionErrorEventArgs : EventArgs
    {
        public PositionErrorEventArgs(GeolocationError error) { Error = error; }
        public GeolocationError Error { get; }
    }
}

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static Geolocator Current { get; } = new Geolocator();
    }

    public class Geolocator
    {
        public event EventHandler<PositionEventArgs> PositionChanged;
        public event EventHandler<PositionErrorEventArgs> PositionError;

        public double DesiredAccuracy { get; set; } = 100;
        public bool IsGeolocationAvailable => true;
        public bool IsGeolocationEnabled => true;
        public bool IsListening { get; private set; }

        static Position Read()
        {
            var text = Environment.GetEnvironmentVariable("GEOLOCATOR_POSITION");
            if (string.IsNullOrWhiteSpace(text))
                text = "33.3152,44.3661";
            var parts = text.Split(',');
            return new Position
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture)
            };
        }

        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            return Task.FromResult(Read());
        }

        /// <summary>
        /// Ignores the time, distance and heading arguments and raises PositionChanged once, before
        /// returning. The plugin keeps reporting device updates, and it raises PositionError on
        /// failure, which this stub never does.
        /// </summary>
        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false)
        {
            IsListening = true;
            PositionChanged?.Invoke(this, new PositionEventArgs(Read()));
            return Task.FromResult(true);
        }

        public Task<bool> StopListeningAsync()
        {
            IsListening = false;
            return Task.FromResult(true);
        }
    }
}

// Stand-in for Xamarin.Essentials (its platform-neutral build has no location): Geolocation answers the
// phone's position, the setting PHONE_POSITION ("lat,lon", default 51.5074,-0.1278); Location computes
// the great-circle (haversine) distance between two points.
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum GeolocationAccuracy
    {
        Default,
        Lowest,
        Low,
        Medium,
        High,
        Best
    }

    public enum DistanceUnits
    {
        Kilometers,
        Miles
    }

    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            DesiredAccuracy = accuracy;
            Timeout = timeout;
        }

        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync(GeolocationRequest request, CancellationToken cancelToken)
        {
            cancelToken.ThrowIfCancellationRequested();
            var setting = Environment.GetEnvironmentVariable("PHONE_POSITION");
            if (string.IsNullOrWhiteSpace(setting))
                setting = "51.5074,-0.1278";
            var parts = setting.Split(',');
            if (parts.Length != 2)
                throw new FormatException("PHONE_POSITION must be \"lat,lon\"");
            var location = new Location(
                double.Parse(parts[0].Trim(), CultureInfo.InvariantCulture),
                double.Parse(parts[1].Trim(), CultureInfo.InvariantCulture))
            {
                Timestamp = DateTimeOffset.UtcNow
            };
            return Task.FromResult(location);
        }
    }

    public class Location
    {
        const double MeanEarthRadiusInKilometers = 6371.0;
        const double KilometersPerMile = 1.609344;

        public Location(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Timestamp = DateTimeOffset.UtcNow;
        }

        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }

        public static double CalculateDistance(Location locationStart, Location locationEnd, DistanceUnits units)
        {
            if (locationStart == null)
                throw new ArgumentNullException(nameof(locationStart));
            if (locationEnd == null)
                throw new ArgumentNullException(nameof(locationEnd));

            double lat1 = ToRadians(locationStart.Latitude);
            double lat2 = ToRadians(locationEnd.Latitude);
            double dLat = lat2 - lat1;
            double dLon = ToRadians(locationEnd.Longitude - locationStart.Longitude);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                       + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            double kilometers = MeanEarthRadiusInKilometers * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            return units == DistanceUnits.Miles ? kilometers / KilometersPerMile : kilometers;
        }

        static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }
}

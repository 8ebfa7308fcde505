// Stand-in for .NET Framework's System.Device.Location.GeoCoordinate: Mono has no System.Device
// and no package serves it. Only what src/GeoCom.cs calls.
using System;

namespace System.Device.Location
{
    public class GeoCoordinate
    {
        private const double EarthRadius = 6371000.0;

        private readonly double latitude;
        private readonly double longitude;

        public GeoCoordinate(double latitude, double longitude)
        {
            this.latitude = latitude;
            this.longitude = longitude;
        }

        /// <summary>
        /// Great-circle distance in metres (haversine).
        /// </summary>
        public double GetDistanceTo(GeoCoordinate other)
        {
            double dLat = ToRadians(other.latitude - latitude);
            double dLon = ToRadians(other.longitude - longitude);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                + Math.Cos(ToRadians(latitude)) * Math.Cos(ToRadians(other.latitude)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * EarthRadius * Math.Asin(Math.Min(1.0, Math.Sqrt(a)));
        }

        private static double ToRadians(double degrees)
        {
            return degrees * Math.PI / 180.0;
        }
    }
}

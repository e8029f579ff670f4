using System;
using System.Globalization;

namespace LORVAREL.Core.Values
{
    /// <summary>
    /// GPS position in degrees. default(GPSTuple) is (0, 0).
    /// </summary>
    public struct GPSTuple : IEquatable<GPSTuple>
    {
        /// <summary>
        /// Mean earth radius in metres, used by Distance.
        /// </summary>
        private const double EarthRadius = 6371000.0;

        public GPSTuple(double lat, double lon)
        {
            Lat = lat;
            Lon = lon;
        }

        /// <summary>
        /// For values read from the database with ParseDecimal_DB.
        /// </summary>
        public GPSTuple(decimal lat, decimal lon) : this((double)lat, (double)lon)
        {
        }

        public double Lat { get; }
        public double Lon { get; }

        /// <summary>
        /// Great-circle distance in metres (haversine formula on a sphere).
        /// </summary>
        public static double Distance(GPSTuple a, GPSTuple b)
        {
            double dLat = ToRadians(b.Lat - a.Lat);
            double dLon = ToRadians(b.Lon - a.Lon);
            double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2)
                       + Math.Cos(ToRadians(a.Lat)) * Math.Cos(ToRadians(b.Lat)) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return 2 * EarthRadius * Math.Asin(Math.Min(1.0, Math.Sqrt(h)));
        }

        private static double ToRadians(double degree) => degree * Math.PI / 180.0;

        public static bool operator ==(GPSTuple a, GPSTuple b) => a.Equals(b);
        public static bool operator !=(GPSTuple a, GPSTuple b) => !(a.Equals(b));

        public override int GetHashCode() => Lat.GetHashCode() ^ Lon.GetHashCode();
        public bool Equals(GPSTuple other) => Lat == other.Lat && Lon == other.Lon;
        public override bool Equals(object obj) => obj is GPSTuple && Equals((GPSTuple)obj);
        /// <summary>
        /// Invariant culture keeps '.' as the decimal separator in every locale.
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1})", Lat, Lon);
    }
}

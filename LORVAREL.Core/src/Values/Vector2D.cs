/*
 * An immutable 2D vector of doubles with component-wise arithmetic, scaling, dot product, length
 * and a perpendicular vector. It converts to and from GPSTuple by mapping latitude to X and
 * longitude to Y. Equality compares exact double values with no tolerance.
 */
using System;
using System.Globalization;

namespace LORVAREL.Core.Values
{
    public struct Vector2D : IEquatable<Vector2D>
    {
        public Vector2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        /// <summary>
        /// Lat becomes X and Lon becomes Y, and ToGPS maps them back in the same order.
        /// </summary>
        public Vector2D(GPSTuple gps)
        {
            X = gps.Lat;
            Y = gps.Lon;
        }

        public GPSTuple ToGPS() => new GPSTuple(X, Y);

        public double X { get; }
        public double Y { get; }

        /// <summary>
        /// The squared length skips the square root, which is enough for comparing distances.
        /// </summary>
        public double LengthSq => X * X + Y * Y;
        public double Length => Math.Sqrt(X * X + Y * Y);

        public static Vector2D operator -(Vector2D a) => new Vector2D(-a.X, -a.Y);

        public static Vector2D operator +(Vector2D a, Vector2D b) => new Vector2D(a.X + b.X, a.Y + b.Y);
        public static Vector2D operator -(Vector2D a, Vector2D b) => new Vector2D(a.X - b.X, a.Y - b.Y);

        public static Vector2D operator *(double faktor, Vector2D a) => new Vector2D(a.X * faktor, a.Y * faktor);
        public static Vector2D operator *(Vector2D a, double faktor) => new Vector2D(a.X * faktor, a.Y * faktor);

        public static Vector2D operator /(Vector2D a, double divisor) => new Vector2D(a.X / divisor, a.Y / divisor);

        public static bool operator ==(Vector2D a, Vector2D b) => a.Equals(b);
        public static bool operator !=(Vector2D a, Vector2D b) => !(a.Equals(b));

        /// <summary>
        /// Multiplying two vectors gives their dot product as a double, not a vector.
        /// </summary>
        public static double operator *(Vector2D a, Vector2D b) => ScalarProduct(a, b);

        /// <summary>
        /// XOR of the component hashes. Equal vectors share a hash because Equals compares the same
        /// two components.
        /// </summary>
        public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode();
        public bool Equals(Vector2D other) => X == other.X && Y == other.Y;
        public override bool Equals(object obj) => obj is Vector2D && Equals((Vector2D)obj);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0}, {1})", X, Y);

        public static double ScalarProduct(Vector2D a, Vector2D b) => a.X * b.X + a.Y * b.Y;

        /// <summary>
        /// Rotates by 90 degrees clockwise, e.g. (1, 0) becomes (0, -1). Its dot product with s is
        /// always 0.
        /// </summary>
        internal static Vector2D Orthogonal(Vector2D s) => new Vector2D(s.Y, -s.X);
    }
}

/*
 * Pairs an Adresse with optional GPS coordinates, where GPS may be null, and treats the pair as a
 * value. Two instances are equal when their addresses are equal under Adresse's own comparison and
 * their GPS values compare equal. The hash code combines both parts.
 */
using System;

#nullable enable

namespace LORVAREL.Core.Values.Address
{
    public class AdresseGPS : IEquatable<AdresseGPS>
    {
        public Adresse Address { get; }

        public GPSTuple? GPS { get; }

        public static bool operator ==(AdresseGPS? a, AdresseGPS? b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            if (a is null || b is null)
            {
                return false;
            }
            return a.Equals(b);
        }

        public static bool operator !=(AdresseGPS? a, AdresseGPS? b)
        {
            if (ReferenceEquals(a, b))
            {
                return false;
            }
            if (a is null || b is null)
            {
                return true;
            }
            return !(a.Equals(b));
        }

        public bool Equals(AdresseGPS? other)
        {
            // The == between the addresses uses Adresse's operator, which also compares Zusatz.
            // Two addresses that differ only in Zusatz therefore make the pairs unequal.
            return other is not null && other.Address == Address && GPS == other.GPS;
        }

        public override bool Equals(object? obj)
        {
            return Equals(obj as AdresseGPS);
        }

        public override int GetHashCode()
        {
            return Address.GetHashCode() ^ GPS.GetHashCode();
        }

        public AdresseGPS(Adresse address, GPSTuple? gPS)
        {
            Address = address;
            GPS = gPS;
        }

        public static AdresseGPS CreateFromAddressWithoutGPS(Adresse address)
        {
            return new AdresseGPS(address, null);
        }
    }
}

using LORVAREL.Core.Values.CountryInfos;
using System;
using System.Linq;

namespace LORVAREL.Core.Values.Address
{
    /// <summary>
    /// Postal code of one country. The country's ICountryInfo gives length and valid characters
    /// where it asks for a check (CheckPostalCode). Equality and hashing use only the trimmed code,
    /// like Telefonnummer; Adresse compares the country on its own.
    /// </summary>
    public sealed class Postleitzahl : IEquatable<Postleitzahl>
    {
        private readonly string _plz;
        private readonly string _countryCode;

        /// <summary>
        /// Two nulls are equal, and null never equals an instance.
        /// </summary>
        public static bool operator ==(Postleitzahl a, Postleitzahl b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (a is null || b is null)
                return false;
            return a.Equals(b);
        }
        public static bool operator !=(Postleitzahl a, Postleitzahl b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Ländercode der PLZ: the code as passed to GibPLZ(string, string), e.g. "D", or the
        /// country info's code, e.g. "DE".
        /// </summary>
        public string CountryCode => _countryCode;

        private Postleitzahl(string plz, string countryCode)
        {
            _plz = plz.Trim();
            _countryCode = countryCode;
        }

        /// <summary>
        /// Ruft eine PLZ für einen Ländercode ab, z.B. ("45130", "D").
        /// </summary>
        /// <exception cref="ArgumentNullException">plz or countryCode is null</exception>
        /// <exception cref="FormatException">plz does not fit the country's format</exception>
        public static Postleitzahl GibPLZ(string plz, string countryCode)
        {
            if (countryCode == null)
                throw new ArgumentNullException(nameof(countryCode), "countryCode darf nicht null sein");
            // A country without known rules accepts any non-empty code.
            return Create(plz, countryCode, CountryInfo.GetCountryInfoFromCode(countryCode));
        }

        /// <summary>
        /// Ruft eine PLZ für ein Land ab.
        /// </summary>
        /// <exception cref="ArgumentNullException">plz or countryInfo is null</exception>
        /// <exception cref="FormatException">plz does not fit the country's format</exception>
        public static Postleitzahl GibPLZ(string plz, ICountryInfo countryInfo)
        {
            if (countryInfo == null)
                throw new ArgumentNullException(nameof(countryInfo), "countryInfo darf nicht null sein");
            return Create(plz, countryInfo.CountryCode, countryInfo);
        }

        private static Postleitzahl Create(string plz, string countryCode, ICountryInfo countryInfo)
        {
            if (plz == null)
                throw new ArgumentNullException(nameof(plz), "plz darf nicht null sein");
            if (!FormatPrüfen(plz, countryInfo))
                throw new FormatException("plz hat nicht das richtige Format: " + plz);
            return new Postleitzahl(plz, countryCode);
        }

        /// <summary>
        /// Gibt zurück, ob das Format von plz für das Land stimmt: nach dem Trimmen die Länge und
        /// die gültigen Zeichen des Landes. Without rules (CheckPostalCode false or no country)
        /// any non-empty code is accepted.
        /// </summary>
        public static bool FormatPrüfen(string plz, ICountryInfo countryInfo)
        {
            if (plz == null)
                throw new ArgumentNullException(nameof(plz));
            plz = plz.Trim();
            if (countryInfo == null || !countryInfo.CheckPostalCode)
                return plz.Length > 0;
            var validChars = countryInfo.PostalCode_ValidChars;
            return plz.Length == countryInfo.PostalCodeLength && plz.All(c => validChars.Contains(c));
        }

        public override int GetHashCode() => _plz.GetHashCode();
        public override bool Equals(object obj) => Equals(obj as Postleitzahl);
        public bool Equals(Postleitzahl other)
        {
            if (other is null)
                return false;
            return _plz == other._plz;
        }

        /// <summary>
        /// The code alone, e.g. "45130"; addresses print and send it in this form.
        /// </summary>
        public override string ToString() => _plz;
    }
}

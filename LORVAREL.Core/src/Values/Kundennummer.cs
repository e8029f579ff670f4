using System;

namespace LORVAREL.Core.Values
{
    /// <summary>
    /// Non-negative customer number, the customer counterpart of Mitarbeiternummer. Instances are
    /// immutable and compared by their number.
    /// </summary>
    public sealed class Kundennummer : IEquatable<Kundennummer>
    {
        private readonly int _nummer;

        #region equality operators

        public static bool operator ==(Kundennummer a, Kundennummer b)
        {
            if (ReferenceEquals(a, b)) return true;

            // Must stay before a.Equals(b), which uses != and relies on this branch to end.
            if (a is null || b is null)
            {
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(Kundennummer a, Kundennummer b)
        {
            return !(a == b);
        }

        #endregion equality operators

        private Kundennummer(int nummer)
        {
            if (!KorrekteNummer(nummer))
            {
                throw new ArgumentException("Die Nummer hat das falsche Format.", nameof(nummer));
            }

            _nummer = nummer;
        }

        /// <summary>
        /// Erzeugt ein Kundennummerobjekt aus einer Stringzahl, z.B. aus einer Serverantwort.
        /// </summary>
        /// <exception cref="ArgumentNullException">number is null</exception>
        /// <exception cref="ArgumentException">number is no non-negative integer</exception>
        public static Kundennummer Parse(string number)
        {
            if (number is null)
            {
                throw new ArgumentNullException(nameof(number), "number can not be null");
            }

            if (!int.TryParse(number, out int n) || !KorrekteNummer(n))
            {
                throw new ArgumentException("Wrong format. Argument: " + number, nameof(number));
            }

            return new Kundennummer(n);
        }

        public static bool KorrekteNummer(int nummer)
        {
            return 0 <= nummer;
        }

        /// <summary>
        /// Die Zahl der Kundennummer.
        /// </summary>
        public int Number => _nummer;

        public override bool Equals(object obj)
        {
            return Equals(obj as Kundennummer);
        }

        public bool Equals(Kundennummer other)
        {
            return other != null
                   && this._nummer == other._nummer;
        }

        /// <summary>
        /// Hashes only the number, matching Equals.
        /// </summary>
        public override int GetHashCode()
        {
            return _nummer.GetHashCode();
        }

        /// <summary>
        /// Verwandelt die Kundennummer in eine Stringzahl.
        /// </summary>
        public string AlsString()
        {
            return _nummer.ToString("");
        }

        /// <summary>
        /// Same as AlsString; WebClient.Encode sends a Kundennummer in this form.
        /// </summary>
        public override string ToString()
        {
            return AlsString();
        }
    }
}

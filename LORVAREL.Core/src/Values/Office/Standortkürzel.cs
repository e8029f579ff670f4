/*
 * Wraps a location abbreviation string as an immutable, interned value. Instances come only from
 * Parse, which checks the text and then hands out one shared object per distinct string from a
 * lock-guarded static dictionary, so parsing the same text twice yields the same reference.
 * Equality, hashing and ordering all work on the wrapped string, and two properties split it into
 * a leading name and a trailing number.
 */
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Values.Office
{
    public sealed class Standortkürzel : IEquatable<Standortkürzel>, IComparable, IComparable<Standortkürzel>
    {

        /// <summary>
        /// Maps abbreviation text to its single instance; it is shared across threads, so every
        /// access goes through the lock in Parse.
        /// </summary>
        private static readonly Dictionary<string, Standortkürzel> KürzelDic;

        private readonly string _kürzel;

        /// <summary>
        /// Goes through Parse on every access, but the cache makes each call return the same
        /// instance.
        /// </summary>
        public static Standortkürzel Geschäftsleitung => Parse("GL");

        static Standortkürzel()
        {
            KürzelDic = new Dictionary<string, Standortkürzel>();
        }

        /// <summary>
        ///  Die Zahl am Ende des Standoertkürzels
        /// </summary>
        public int LastNumber
        {
            get
            {
                const int nicht_vorhanden = 0;
                int i = _kürzel.Length - 1;
                while (i >= 0 && char.IsDigit(_kürzel[i]))
                {
                    i--;
                }
                // The loop leaves i+1 at the start of the trailing digits. Example: "ABC12" stops
                // at 'C' (i=2) and parses "12" to 12. "GL" has no digits, so i+1 equals the length
                // and 0 is returned. An all-digit "123" yields 123. A digit run too long for int
                // makes int.Parse throw an OverflowException.
                return i + 1 >= _kürzel.Length ? nicht_vorhanden : int.Parse(_kürzel.Substring(i + 1));
            }
        }
        /// <summary>
        /// Das Teil des Kürzels, was vor der Zahl am Ende steht
        /// </summary>
        public string NameBeforeLastNumber
        {
            get
            {
                int i = _kürzel.Length - 1;
                while (i >= 0 && char.IsDigit(_kürzel[i]))
                {
                    i--;
                }
                // Uses the same scan as LastNumber: "ABC12" gives "ABC", "GL" gives "GL", and an
                // all-digit or empty string gives "".
                return _kürzel.Substring(0, i + 1);
            }
        }

        #region Vergleichsoperatoren
        public static bool operator ==(Standortkürzel a, Standortkürzel b)
        {
            // The reference check also treats two null operands as equal.
            if (ReferenceEquals(a, b))
                return true;

            if (a is null || b is null)
                return false;

            return a.Equals(b);
        }
        public static bool operator !=(Standortkürzel a, Standortkürzel b)
        {
            return !(a == b);
        } 
        #endregion

        #region Konstruktoren und Parser
        /// <summary>
        /// Versucht ein Standortkürzel aus einem korrekten Kürzel zu erstellen.  Ist das nicht möglich, wird eine Exception geworfen
        /// </summary>
        /// <param name="kürzel">Das korrekte Kürzel, ohne Befüllende Nullen</param>
        private Standortkürzel(string kürzel)
        {
            if (kürzel is null)
                throw new ArgumentNullException($"{nameof(kürzel)}", $"Das Kürzel darf nicht null sein.");

            if (!Kürzelkorrekt(kürzel))
                throw new ArgumentException($"Das Kürzel hat das falsche Format.", $"{nameof(kürzel)}");
            this._kürzel = kürzel;
        }

        #region Statische Konstruktionsmethoden
        public static Standortkürzel Parse(string kürzel)
        {
            if (kürzel is null)
                throw new ArgumentNullException($"{nameof(kürzel)}", $"Das Kürzel darf nicht null sein.");

            if (!Kürzelkorrekt(kürzel))
                throw new ArgumentException($"Das Kürzel hat das falsche Format.", $"{nameof(kürzel)}");
            // Lookup and insert happen under one lock, so two threads parsing the same new text
            // cannot both add it; that would make Dictionary.Add throw.
            lock (KürzelDic)
            {
                if (!KürzelDic.TryGetValue(kürzel, out Standortkürzel? value))
                {
                    value = new Standortkürzel(kürzel);
                    KürzelDic.Add(kürzel, value);
                }
                return value;
            }
        } 
        #endregion

        /// <summary>
        /// Gibt zurück, ob das Kürzel korrekt ist (unabhängig vom Kürzelsystem).
        /// Dabei werden auch nicht-Standortkürzel zurückgegeben
        /// </summary>
        public static bool Kürzelkorrekt(string kürzel)
        {
            // Any non-null string passes, including "", so null is the only text that is rejected.
            return !(kürzel is null);
        }
        #endregion
        #region Gleichheit
        public override bool Equals(object? obj)
        {
            return Equals(obj as Standortkürzel);
        }
        public bool Equals(Standortkürzel? other)
        {
            return !(other is null) && _kürzel == other._kürzel;
        }
        public override int GetHashCode()
        {
            return _kürzel.GetHashCode();
        } 
        #endregion
        #region Sortierung
        public int CompareTo(Standortkürzel? other)
        {
            if (other is null)
                throw new ArgumentNullException(nameof(other), "Das andere Kürzel darf nicht null sein");

            // Uses string.CompareTo on the raw text, which is culture-sensitive rather than
            // ordinal.
            return _kürzel.CompareTo(other._kürzel);
        }
        public int CompareTo(object? obj)
        {
            // Null also fails this type test, so it throws ArgumentException rather than the
            // ArgumentNullException of the typed overload.
            if (!(obj is Standortkürzel))
                throw new ArgumentException($"{nameof(obj)} ist nicht vom richtigen Typ", nameof(obj));
            return CompareTo(obj as Standortkürzel);
        }
        #endregion
        #region Umwandlung in andere Formate
        public string AlsString()
        {
            return _kürzel;
        }
        public override string ToString()
        {
            return AlsString();
        }
        #endregion
    }
}

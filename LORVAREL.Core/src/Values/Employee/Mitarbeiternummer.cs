/*
 * Represents an employee number as an immutable wrapper around a non-negative int, with one shared
 * instance per number. FromNumber is the only path that creates instances. It keeps them in a
 * static dictionary, so Parse, the explicit cast, IncrementNumber and DummiNummer all return the
 * same object for the same value. Equality, hashing and ordering compare only the wrapped int. The
 * relational operators and CompareTo throw on null operands instead of ordering them.
 */
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Values.Employee
{
    public sealed class Mitarbeiternummer : IEquatable<Mitarbeiternummer>, IComparable, IComparable<Mitarbeiternummer>
    {
        /// <summary>
        /// Maps each number to its single instance. Entries are added under a lock and never
        /// removed, so it grows with every distinct number requested.
        /// </summary>
        private static readonly Dictionary<int, Mitarbeiternummer> NummernDic;

        private readonly int _nummer;

        #region statischer Konstruktor und FabrikMethoden für sparsame Speicherung

        static Mitarbeiternummer()
        {
            NummernDic = new Dictionary<int, Mitarbeiternummer>();
        }

        /// <summary>
        /// Each read goes through FromNumber, so it returns the cached instance for 0, which passes
        /// the non-negative check.
        /// </summary>
        public static Mitarbeiternummer DummiNummer => FromNumber(0);

        #endregion statischer Konstruktor und FabrikMethoden für sparsame Speicherung

        #region Operator Overloading

        /// <summary>
        /// Reads the field directly, so the operand must be non-null; lets an employee number be
        /// used wherever an int is expected.
        /// </summary>
        public static implicit operator int(Mitarbeiternummer m) => m._nummer;

        /// <summary>
        /// Goes through validation and the cache, so (Mitarbeiternummer)7 returns the shared
        /// instance for 7 while (Mitarbeiternummer)(-3) throws ArgumentException.
        /// </summary>
        public static explicit operator Mitarbeiternummer(int n) => Mitarbeiternummer.FromNumber(n);

        #region relational operators

        public static bool operator <(Mitarbeiternummer a, Mitarbeiternummer b)
        {
            // These null tests call the overloaded == below; a null operand throws here rather
            // than being ordered before or after a value.
            if (a == null || b == null)
            {
                throw new ArgumentNullException("a,b", "Einer der beiden Operanden ist null.");
            }

            return a.CompareTo(b) < 0;
        }

        public static bool operator <=(Mitarbeiternummer a, Mitarbeiternummer b)
        {
            if (a == null || b == null)
            {
                throw new ArgumentNullException("a,b", "Einer der beiden Operanden ist null.");
            }

            return a.CompareTo(b) <= 0;
        }

        public static bool operator >(Mitarbeiternummer a, Mitarbeiternummer b)
        {
            if (a == null || b == null)
            {
                throw new ArgumentNullException("a,b", "Einer der beiden Operanden ist null.");
            }

            return a.CompareTo(b) > 0;
        }

        public static bool operator >=(Mitarbeiternummer a, Mitarbeiternummer b)
        {
            if (a == null || b == null)
            {
                throw new ArgumentNullException("a,b", "Einer der beiden Operanden ist null.");
            }

            return a.CompareTo(b) >= 0;
        }

        #endregion relational operators

        #region equality operators

        public static bool operator ==(Mitarbeiternummer a, Mitarbeiternummer b)
        {
            // Equal numbers obtained through FromNumber share one reference and return true here;
            // this also covers both operands being null.
            if (ReferenceEquals(a, b)) return true;

            if (a is null || b is null)
            {
                // Nicht dieselbe Referenz, aber a oder b ist null
                return false;
            }

            return a.Equals(b);
        }

        public static bool operator !=(Mitarbeiternummer a, Mitarbeiternummer b)
        {
            return !(a == b);
        }

        #endregion equality operators

        #endregion Operator Overloading

        /// <summary>
        /// Private so that FromNumber is the only way to create instances, which keeps one object
        /// per number.
        /// </summary>
        private Mitarbeiternummer(int nummer)
        {
            if (!KorrekteNummer(nummer))
            {
                throw new ArgumentException("Die Nummer hat das falsche Format.", nameof(nummer));
            }

            _nummer = nummer;
        }

        #region Instanzbildung

        public static Mitarbeiternummer FromNumber(int number)
        {
            if (!KorrekteNummer(number))
            {
                throw new ArgumentException($"Wrong format. Argument: {number}", nameof(number));
            }
            // Lookup and Add run together under the lock so two threads asking for the same new
            // number cannot both insert it, which would make Dictionary.Add throw on the duplicate
            // key.
            lock (NummernDic)
            {
                // Nummer schon vorhanden?
                if (!NummernDic.TryGetValue(number, out Mitarbeiternummer result))
                {
                    result = new Mitarbeiternummer(number);
                    NummernDic.Add(number, result);
                }

                return result;
            }
        }

        /// <summary>
        /// Erzeugt ein Mitarbeiternummerobjekt aus einer Stringzahl.
        /// </summary>
        /// <param name="number">String in Zahlenformat.</param>
        /// <returns>Mitarbeiternummerobjekt.</returns>
        /// <exception cref="ArgumentNullException">Wird geworfen, falls number Null ist.</exception>
        public static Mitarbeiternummer Parse(string number)
        {
            if (number is null)
            {
                throw new ArgumentNullException(nameof(number), "number can not be null");
            }

            // For example "42" yields the instance for 42, while "-1" fails the non-negative rule
            // and "abc" fails int.TryParse, so both throw ArgumentException before int.Parse runs.
            if (!KorrekteNummer(number))
            {
                throw new ArgumentException("Wrong format. Argument: " + number, nameof(number));
            }

            return FromNumber(int.Parse(number));
        }

        #endregion Instanzbildung

        public static bool KorrekteNummer(int nummer)
        {
            // Zero is allowed; any negative value is rejected.
            return 0 <= nummer;
        }

        public static bool KorrekteNummer(string nummer)
        {
            if (nummer is null)
            {
                // Unlike the int overload, a null string throws instead of returning false.
                throw new ArgumentNullException(nameof(nummer), "nummer darf nicht null sein.");
            }

            if(!int.TryParse(nummer, out int n))
            {
                return false;
            }

            return KorrekteNummer(n);
        }

        public static Mitarbeiternummer IncrementNumber(Mitarbeiternummer nummer)
        {
            // Builds the next number through FromNumber, so 41 gives the shared instance for 42;
            // the argument must be non-null.
            return Mitarbeiternummer.FromNumber(nummer._nummer + 1);
        }

        #region Gleichheitstest

        /// <summary>
        /// Testet, ob angegebenes Objekt einer Instanz dieser Klasse entspricht.
        /// </summary>
        /// <param name="obj">Objekt, das auf Gleichheit getestet wird.</param>
        /// <returns><code>True</code>, wenn angegebenes Objekt eine Mitarbeiternummer mit der
        /// gleichen Nummer ist; False sonst.</returns>
        public override bool Equals(object obj)
        {
            return Equals(obj as Mitarbeiternummer);
        }

        public bool Equals(Mitarbeiternummer other)
        {
            // other != null goes through the overloaded operators, which settle null via
            // ReferenceEquals and is null before calling Equals, so this does not recurse.
            return other != null
                   && this._nummer == other._nummer;
        }

        public override int GetHashCode()
        {
            // Hashes only the wrapped int, matching Equals, so equal numbers hash alike.
            return _nummer.GetHashCode();
        }

        #endregion Gleichheitstest

        #region IComparable Members

        public int CompareTo(Mitarbeiternummer other)
        {
            if (other is null)
            {
                throw new ArgumentNullException(nameof(other), "Die andere Kundennummer darf nicht null sein");
            }

            // Orders numerically, so 3 comes before 10 even though "10" sorts before "3" as text.
            return _nummer.CompareTo(other._nummer);
        }

        public int CompareTo(object obj)
        {
            // A null obj also fails this type test and raises ArgumentException rather than
            // ArgumentNullException; once it passes, the cast below cannot yield null.
            if (!(obj is Mitarbeiternummer))
            {
                throw new ArgumentException("obj ist nicht vom richtigen Typ", nameof(obj));
            }

            return CompareTo(obj as Mitarbeiternummer);
        }

        #endregion IComparable Members

        /// <summary>
        /// Verwandelt die Mitarbeiternummer in einer Stringzahl.
        /// </summary>
        /// <returns>Mitarbeiternummer-Zahl als String.</returns>
        public string AlsString()
        {
            return _nummer.ToString("");
        }

        /// <summary>
        /// Eine Stringrepräsentation für das aktuelle Objekt.
        /// </summary>
        /// <returns>String-Repräsentation.</returns>
        public override string ToString()
        {
            // Delegates to AlsString so both give the same text.
            return AlsString();
        }

        /// <summary>
        /// Gibt die Zahl des Mitarbeiter wieder.
        /// </summary>
        /// <returns>Nummer-Zahl.</returns>
        public int ToInt()
        {
            return _nummer;
        }
    }
}

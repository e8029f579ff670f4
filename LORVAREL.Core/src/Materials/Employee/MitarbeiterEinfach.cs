/*
 * Holds an employee's identity: the number, the first and last name and an inactive flag, built on
 * APerson with the person type Mitarbeiter. Display names, the person information and the format
 * codes V, N and n come from these values. Every Equals overload and the mixed == operators with
 * IMitarbeiterEinfach come down to comparing employee numbers, and the hash code comes from the
 * number too. Mitarbeiter builds on this class and extends the format handling.
 */
using LORVAREL.Core.Values.Employee;
using System;
namespace LORVAREL.Core.Materials.Employee
{
    /// <summary>
    /// Info-Klasse
    /// </summary>
    public class MitarbeiterEinfach : APerson, IMitarbeiterEinfach, IEquatable<MitarbeiterEinfach>
    {
        #region Speicherung von Infos

        /// <summary>
        /// Identifikationsnummer, eindeutig
        /// </summary>
        protected Mitarbeiternummer mitarbeiternummer;
        protected string vorname;
        protected string nachname;
        #endregion
        #region Auf Infos von außen zugreifen

        public override string Personeninformation => Mitarbeiternummer.AlsString();
        public Mitarbeiternummer Mitarbeiternummer => mitarbeiternummer;
        public string MitarbeiternummerFormat => mitarbeiternummer.AlsString();
        public bool Inaktiv { get; protected set; }
        public string Vorname => vorname;
        public string Nachname => nachname;
        /// <summary>
        /// With first name "A" and surname "B", Name gives "A B" and Name_Getrennt gives "B, A". A
        /// null part becomes empty in the concatenation.
        /// </summary>
        public string Name => vorname + " " + nachname;
        public string Name_Getrennt => nachname + ", " + vorname;

        #endregion
        public MitarbeiterEinfach(Mitarbeiternummer mitarbeiternummer, bool inaktiv, string vorname, string nachname) : base(Personentyp.Mitarbeiter)
        {
            this.Inaktiv = inaktiv;
            this.mitarbeiternummer = mitarbeiternummer;
            this.vorname = vorname;
            this.nachname = nachname;
        }
        #region Vergleichen
        /// <summary>
        /// The casts to object keep these checks from calling the operator again. Two nulls or the
        /// same instance give true, a single null gives false, and otherwise the numbers decide.
        /// </summary>
        public static bool operator ==(MitarbeiterEinfach a, MitarbeiterEinfach b)
        {
            if ((object)a == (object)b)
            {
                return true;
            }
            if ((object)a == null || (object)b == null)
            {
                return false;
            }
            return a.Equals(b);
        }
        public static bool operator !=(MitarbeiterEinfach a, MitarbeiterEinfach b)
        {
            return !(a == b);
        }
        /// <summary>
        /// With this pair of overloads, a comparison with an interface-typed value also checks the
        /// numbers instead of only the references.
        /// </summary>
        public static bool operator ==(MitarbeiterEinfach a, IMitarbeiterEinfach b)
        {
            if ((object)a == (object)b)
            {
                return true;
            }
            if ((object)a == null || b == null)
            {
                return false;
            }
            return a.Equals(b);
        }
        public static bool operator !=(MitarbeiterEinfach a, IMitarbeiterEinfach b)
        {
            return !(a == b);
        }
        /// <summary>
        /// Here the left operand is the interface, so a's own Equals implementation decides the
        /// result.
        /// </summary>
        public static bool operator ==(IMitarbeiterEinfach a, MitarbeiterEinfach b)
        {
            if ((object)a == (object)b)
            {
                return true;
            }
            if (a == null || (object)b == null)
            {
                return false;
            }
            return a.Equals(b);
        }
        public static bool operator !=(IMitarbeiterEinfach a, MitarbeiterEinfach b)
        {
            return !(a == b);
        }
        public override int GetHashCode()
        {
            return mitarbeiternummer.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IMitarbeiterEinfach);
        }
        #endregion

        /// <summary>
        /// Each handled code writes one value and removes its first character from the format,
        /// leaving the rest to the caller. For example, "Vx" gives the first name and leaves "x".
        /// The unknown-code and empty-format cases end as they do in Mitarbeiter.
        /// </summary>
        protected override bool ToStringFormat(ref string format, out string str, IFormatProvider formatProvider)
        {
            if (base.ToStringFormat(ref format, out str, formatProvider))
            {
                return true;
            }
            else if (string.IsNullOrEmpty(format))
            {
                str = "";
                return false;
            }
            else
            {
                string s = "";
                switch (format[0])
                {
                    case 'V':
                        s = Vorname;
                        break;
                    case 'N':
                        s = Nachname;
                        break;
                    case 'n':
                        s = mitarbeiternummer.AlsString();
                        break;
                    default:
                        str = null;
                        return false;
                }
                format = format.Substring(1);
                str = s;
                return true;
            }
        }
        public bool Equals(MitarbeiterEinfach other)
        {
            if (other == null)
            {
                return false;
            }
            return mitarbeiternummer == other.mitarbeiternummer;
        }
        /// <summary>
        /// Compares this number with the other's through the Mitarbeiternummer property, so any
        /// implementation of the interface can match.
        /// </summary>
        public bool Equals(IMitarbeiterEinfach other)
        {
            if (other == null)
            {
                return false;
            }
            return mitarbeiternummer == other.Mitarbeiternummer;
        }

        public override string ToInfoString()
        {
            return "Mitarbeiter: " + Name;
        }
    }
}

/*
 * Holds the minimal customer identity used in lists: a customer number, a NameTuple, an alias and
 * a company, with name views derived from the NameTuple. Equality, hashing and the ==/!= operators
 * all reduce to the customer number, so two instances with different names but the same number
 * count as equal. ToStringFormat maps single format letters to name parts or the number.
 * KundenAliasComparer uses those letters to sort customers that lack an alias. The comparer and
 * the genitive extension accept any IKundeEinfach.
 */
using LORVAREL.Core.Values;

using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.Customer
{
    /// <summary>
    /// Super einfacher Kundenname für Listen
    /// </summary>
    public class KundeEinfach : APerson, IKundeEinfach, IEquatable<KundeEinfach>
    {

        /// <summary>
        /// Protected so that derived classes can replace the number after creation; equality and
        /// hashing read it, so changing it changes how an instance compares and hashes.
        /// </summary>
        protected Kundennummer kundennummer;
        public Kundennummer Kundennummer { get { return kundennummer; } }


        /// <summary>
        /// Vorname, Nachname, Anrede, Name_Kurz, Name_Getrennt and Name_Anrede all read through
        /// this value, so assigning a new NameTuple updates every one of them.
        /// </summary>
        public NameTuple Name { get; protected set; }
        /// <summary>
        /// Vorname des Kunden
        /// </summary>
        public string Vorname => Name.Forename;
        /// <summary>
        /// Nachname des Kunden
        /// </summary>
        public string Nachname => Name.Surname;

        /// <summary>
        /// Alias des Kunden
        /// </summary>
        protected string alias;
        public string Alias { get { return alias; } }

        /// <summary>
        /// Unternehmen des Kunden
        /// </summary>
        protected string unternehmen;
        /// <summary>
        /// Null is reported as an empty string, unlike Alias, which returns its field as it is.
        /// </summary>
        public string Unternehmen { get { return unternehmen == null ? "" : unternehmen; } }


        /// <summary>
        /// Anrede des Kunden mit Maskulinum, Femininum oder Neutrum (bspw Frau, Herr, Familie)
        /// </summary>
        public AnredeEnum Anrede => Name.Style;

        /// <summary>
        /// Gibt Nachname Vorname zurück
        /// </summary>
        public string Name_Kurz => Name.Name_short_titel;

        /// <summary>
        /// Nachname, gefolgt von ", Vorname", falls ein Vorname vorhanden ist
        /// </summary>
        public string Name_Getrennt { get { return Name.Surname + (Name.Forename == "" ? "" : ", " + Name.Forename); } }

        /// <summary>
        /// Der vollständige Name
        /// </summary>
        public string Name_Anrede => Name.FullName;


        #region Operators

        /// <summary>
        /// The casts to object force reference comparison, so the null checks do not call this
        /// operator again: both null gives true, exactly one null gives false, otherwise the
        /// customer numbers decide.
        /// </summary>
        public static bool operator ==(KundeEinfach a, KundeEinfach b)
        {
            if ((object)a == (object)b) return true;
            if ((object)a == null || (object)b == null) return false;
            return a.Equals(b);
        }

        public static bool operator !=(KundeEinfach a, KundeEinfach b) => !(a == b);

        /// <summary>
        /// The mixed overloads let a KundeEinfach be compared with any IKundeEinfach; after the
        /// reference and null checks, Equals(IKundeEinfach) compares the customer numbers.
        /// </summary>
        public static bool operator ==(KundeEinfach a, IKundeEinfach b)
        {
            if ((object)a == (object)b) return true;
            if ((object)a == null || b == null) return false;
            return a.Equals(b);
        }

        public static bool operator !=(KundeEinfach a, IKundeEinfach b) => !(a == b);

        public static bool operator ==(IKundeEinfach a, KundeEinfach b)
        {
            if ((object)a == (object)b) return true;
            if (a == null || (object)b == null) return false;
            return a.Equals(b);
        }

        public static bool operator !=(IKundeEinfach a, KundeEinfach b) => !(a == b);
        #endregion


        /// <summary>
        /// Erzeugt einen einfachen Kunden
        /// </summary>
        /// <param name="kundennummer"></param>
        /// <param name="name"></param>
        /// <param name="alias"></param>
        /// <param name="unternehmen"></param>
        public KundeEinfach(Kundennummer kundennummer, NameTuple name, string alias, string unternehmen) : base(Personentyp.Kunde)
        {
            this.kundennummer = kundennummer;

            Name = name;
            this.alias = alias;
            this.unternehmen = unternehmen;
        }

        /// <summary>
        /// Erzeugt einen einfachen Kunden aus den einzelnen Namensbestandteilen
        /// </summary>
        /// <param name="kundennummer"></param>
        /// <param name="vorname"></param>
        /// <param name="nachname"></param>
        /// <param name="alias"></param>
        /// <param name="anrede"></param>
        /// <param name="title"></param>
        /// <param name="unternehmen"></param>
        public KundeEinfach(Kundennummer kundennummer, string vorname,
             string nachname, string alias, string anrede,
             string title, string unternehmen) : this(kundennummer, new NameTuple(vorname, nachname, AnredeEnumHelper.Parse(anrede), title), alias, unternehmen)
        {
        }



        #region Misc overriden

        /// <summary>
        /// Hash and equality both use only the customer number, which keeps them consistent for
        /// dictionaries and sets; Equals(object) turns anything that is not an IKundeEinfach into
        /// null and so returns false.
        /// </summary>
        public override int GetHashCode() => kundennummer.GetHashCode();
        public override bool Equals(object obj) => Equals(obj as IKundeEinfach);

        /// <summary>
        /// Consumes one recognised letter from the front of format: V forename, N surname, A
        /// salutation, a alias, n customer number. For example, format "NV" yields the surname and
        /// leaves "V" for the caller. The base class gets the first chance; an empty format gives
        /// "" with false, and an unknown letter gives null with false so an overriding class can
        /// try its own letters.
        /// </summary>
        protected override bool ToStringFormat(ref string format, out string str, IFormatProvider formatProvider)
        {
            if (base.ToStringFormat(ref format, out str, formatProvider)) return true;

            if (string.IsNullOrEmpty(format))
            {
                str = "";
                return false;
            }

            string value = "";

            switch (format[0])
            {
                case 'V':
                    value = Name.Forename;
                    break;
                case 'N':
                    value = Name.Surname;
                    break;
                case 'A':
                    // When the style is Keine, the short name is used instead of a salutation
                    // word.
                    value = Name.Style == AnredeEnum.Keine ? Name_Kurz : AnredeEnumHelper.Nominative(Name.Style);
                    break;
                case 'a':
                    value = alias;
                    break;
                case 'n':
                    value = kundennummer.AlsString();
                    break;
                default:
                    str = null;
                    return false;
            }
            format = format.Substring(1);

            str = value;
            return true;
        }




        public bool Equals(KundeEinfach other)
        {
            if ((object)other == null) return false;
            return kundennummer == other.kundennummer;
        }
        public bool Equals(IKundeEinfach other)
        {
            if (other == null) return false;
            return Kundennummer == other.Kundennummer;
        }
        #endregion


        #region static misc


        /// <summary>
        /// Customers that both have an alias are ordered by alias; a customer with an alias and one
        /// without are ordered by the aliasFirst setting; when neither has an alias, they are
        /// ordered by a text built from surname, forename and customer number.
        /// </summary>
        public class KundenAliasComparer : IComparer<IKundeEinfach>
        {
            int _aliasFirst;
            /// <summary>
            /// With aliasFirst true, a customer with an alias returns -1 against one without and
            /// sorts first; with false the sign flips and customers with an alias sort last.
            /// </summary>
            public KundenAliasComparer(bool aliasFirst = false) => _aliasFirst = aliasFirst ? 1 : -1;

            public int Compare(IKundeEinfach x, IKundeEinfach y)
            {

                if (ReferenceEquals(x, y)) return 0;
                // Null sorts before any customer, and equal customer numbers give 0 even if the
                // names differ.
                if (x == null) return -1;
                if (y == null) return 1;
                if (x.Equals(y)) return 0;

                if (!string.IsNullOrWhiteSpace(x.Alias) && !string.IsNullOrWhiteSpace(y.Alias)) return x.Alias.CompareTo(y.Alias);
                if (!string.IsNullOrWhiteSpace(x.Alias)) return -1 * _aliasFirst;
                if (!string.IsNullOrWhiteSpace(y.Alias)) return _aliasFirst;

                // The format uses the N, V and n letters of ToStringFormat, so the key starts with
                // the surname, then the forename, then the customer number; string.CompareTo
                // orders them culture-sensitively.
                return $"{x:N, V (n)}".CompareTo($"{y:N, V (n)}");
            }
        }

        #endregion

        /// <summary>
        /// Personalausweisinformation = Kundennummer
        /// </summary>
        public override string Personeninformation
        {
            get
            {
                return this.kundennummer.AlsString();
            }
        }

        /// <summary>
        /// Information im Programm für Kunden
        /// </summary>
        /// <returns></returns>
        public override string ToInfoString()
        {
            return "Kunde: " + Name_Kurz;
        }
    }


    /// <summary>
    /// Erweiterung zu IKundeEinfach
    /// </summary>
    public static class Extension_IKundeEinfach
    {
        /// <summary>
        /// Trim removes the space left over when either the genitive salutation or the short name
        /// is empty.
        /// </summary>
        public static string Anrede_Name_Genitiv(this IKundeEinfach kunde)
        => (AnredeEnumHelper.Genitive(kunde.Anrede) + " " + kunde.Name_Kurz).Trim();
    }
}

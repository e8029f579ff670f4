/*
 * Records who carried out a task and when, or that it has not been carried out. The not-done state
 * is one static sentinel, recognised by reference. FromString returns that sentinel for blank
 * input; otherwise it reads a Unix timestamp followed by an optional name. Ordering puts the
 * sentinel before every done pair. The IFormattable overload reads a small format language
 * recursively.
 */
using LORVAREL.Core.Util;
using System;
using System.Globalization;

namespace LORVAREL.Core.Values
{
    public sealed class ZeitPersonPair : IEquatable<ZeitPersonPair>, IComparable<ZeitPersonPair>, IComparable, IFormattable
    {
        public static bool operator ==(ZeitPersonPair a, ZeitPersonPair b)
        {
            if (ReferenceEquals(a, b))
                return true;

            if (a is null || b is null)
                return false;

            return a.Equals(b);
        }
        public static bool operator !=(ZeitPersonPair a, ZeitPersonPair b)
        {
            return !(a == b);
        }

        private readonly string von;
        private readonly DateTime wann;

        public string AusgeführtVon => von ?? "";
        public DateTime AusgeführtAm => wann;
        /// <summary>
        /// Checks identity, not value: a pair built as ("", default) is Equal to NichtAusgeführt,
        /// yet it still reports Ausgeführt as true.
        /// </summary>
        public bool Ausgeführt => !ReferenceEquals(this, nichtAusgeführt);

        /// <summary>
        /// Erstellt ein neues Objekt, das eine Ausführung einer Aufgabe beschreibt
        /// </summary>
        /// <param name="von">Person, die die Aufgabe ausgeführt  hat; "" wenn diese nicht verfügbar sind</param>
        /// <param name="wann">Zeitpunkt, zu dem die Aufgabe durchgeführt wurde</param>
        public ZeitPersonPair(string von, DateTime wann)
        {
            this.von = von ?? "";
            this.wann = wann;
        }
        private ZeitPersonPair()
        {
            this.von = "";
            this.wann = default;
        }
        private static readonly ZeitPersonPair nichtAusgeführt = new ZeitPersonPair();
        public static ZeitPersonPair NichtAusgeführt => nichtAusgeführt;

        public static ZeitPersonPair FromString(string zeitperson)
        {
            // The assignment trims in place before the comparisons, so null, blank and "0" all map
            // to the sentinel.
            if (zeitperson is null || (zeitperson = zeitperson.Trim()) == "" || zeitperson == "0")
                return NichtAusgeführt;

            // Example: "12.5 AB CD" splits at the first space into zeit "12.5" and person "AB CD".
            // With no space, the whole text is the time and the person stays "".
            int index_space = zeitperson.IndexOf(' ');
            string zeit = index_space < 0 ? zeitperson : zeitperson.Substring(0, index_space);
            string person = "";
            if (index_space>0)
            {
                person = zeitperson.Substring(index_space+1).Trim();
            }
            // The time is parsed with the invariant culture, so '.' is the decimal separator; a
            // non-numeric part throws a FormatException.
            return new ZeitPersonPair(person, Converter.UnixTimeStampToDateTime(Double.Parse(zeit, CultureInfo.InvariantCulture)));
        }

        public override string ToString()
        {
            // Shows initials with the clock time for an entry dated today (local date); otherwise
            // it shows initials with day and month.
            return DateTime.Today == wann.Date ? $"{StringHelper.Initialien(von)} {wann:HH:mm}" : $"{StringHelper.Initialien(von)} {wann:dd.MM}";
        }

        public override bool Equals(object? obj) => Equals(obj as ZeitPersonPair);
        public override int GetHashCode() => von.GetHashCode() ^ wann.GetHashCode();


        public int CompareTo(ZeitPersonPair? other)
        {
            if (other is null)
                throw new ArgumentNullException($"{nameof(other)} darf nicht null sein.");

            // Sentinels equal each other; done pairs sort by time only, ignoring the person.
            if (this.Ausgeführt && other.Ausgeführt)
                return wann.CompareTo(other.wann);
            else if (this.Ausgeführt)
                return 1;
            else if (other.Ausgeführt)
                return -1;
            else
                return 0;
        }

        public int CompareTo(object? obj) => CompareTo(obj as ZeitPersonPair);

        public bool Equals(ZeitPersonPair? other)
        {
            if (other is null)
                return false;
            return von == other.von && wann == other.wann;
        }

        public string ToString(string? format, IFormatProvider formatProvider)
        {
            // 'V' gives the full name, 'v' the initials and 'W' the time. '\\' escapes the next
            // character, and any other character is copied. Each call handles the first token and
            // recurses on the rest, ending at "". Example: "V \\V" yields the name, a space and a
            // literal V.
            if (format is null)
                return ToString();
            if (string.IsNullOrEmpty(format))
                return "";

            string text;
            switch (format[0])
            {
                case 'V':
                    text = von;
                    break;
                case 'v':
                    text = StringHelper.Initialien(von);
                    break;
                case 'W':
                    if (format.Length == 1 || format[1] != ':')
                    {
                        text = wann.ToString();
                    }
                    else
                    {
                        var endindex = StringHelper.IndexVonKlammernpaar(':', ';', '\\', format, 1);
                        // The text between "W:" and the index from
                        // StringHelper.IndexVonKlammernpaar becomes the DateTime format, and
                        // formatting resumes after that index.
                        return wann.ToString(format.Substring(2, endindex - 2), formatProvider) + ToString(format.Substring(endindex + 1), formatProvider);
                    }
                    break;
                case '\\':
                    if (format.Length == 1)
                        throw new FormatException("Auf ein '\\' muss ein Zeichen folgen");
                    // The escaped character is emitted literally, and both characters are
                    // consumed.
                    return format[1].ToString() + ToString(format.Substring(2), formatProvider);
                default:
                    text = format[0].ToString();
                    break;
            }
            return text + ToString(format.Substring(1), formatProvider);
        }
    }
}

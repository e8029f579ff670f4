using LORVAREL.Core.Values;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LORVAREL.Core.Materials.Phone
{
    /// <summary>
    /// Reprräsentiert eine read-only Sammlung von Telefonnummern mit notizen
    /// </summary>
    public class TelefonNotizCollection : IEnumerable<TelefonNotizCollection.TelefonNotizEntry>, IDBSerializable
    {
        /// <summary>
        /// Set only by the constructors and never changed afterwards, which keeps the collection
        /// read-only.
        /// </summary>
        private TelefonNotizEntry[] _tnc;

        /// <summary>
        /// Anzahl der Einträge
        /// </summary>
        public int Length => this._tnc.Length;
        /// <summary>
        /// Gibt die Notiz zu der angegebenen Telefonnummer zurück
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string this[Telefonnummer key]
        {
            // Lookup is a linear scan that compares with the Telefonnummer == operator. The first
            // matching entry wins if a number appears twice.
            get
            {
                if (key == null)
                    throw new ArgumentNullException(nameof(key), "Key can not be null");
                for (int i = 0; i < _tnc.Length; i++)
                {
                    if (this._tnc[i].Telefonnummer == key)
                        return this._tnc[i].Notiz;
                }
                // A missing number throws rather than returning null, so callers must know the
                // number is present or catch KeyNotFoundException.
                throw new KeyNotFoundException("Die Telefonnummer (" + key.ToInfoString() + ") wurde nicht gefunden.");
            }
        }
        /// <summary>
        /// Gibt an der Index-ten Stelle eine Zeichenfolge zurück
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public TelefonNotizEntry this[int index]
        {
            get
            {
                // The explicit range check throws ArgumentOutOfRangeException naming "index"
                // before the array would fail.
                if (index < 0 || index >= this._tnc.Length)
                    throw new ArgumentOutOfRangeException("index");
                return this._tnc[index];
            }
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        public TelefonNotizCollection() => this._tnc = new TelefonNotizEntry[0];
        /// <summary>
        /// Konstruktor mit Aufzählung der Telefonnummern
        /// </summary>
        /// <param name="entries"></param>
        public TelefonNotizCollection(IEnumerable<TelefonNotizEntry> entries)
        {
            if (entries == null)
                throw new ArgumentNullException(nameof(entries), "Entries darf nicht null sein.");
            // Count() enumerates once and the foreach enumerates a second time. The source must
            // give the same items both times, or the array length and the filled slots will not
            // match.
            this._tnc = new TelefonNotizEntry[entries.Count()];
            int i = 0;
            foreach (var entry in entries)
            {
                // A null entry throws partway through. The partly filled array stays local to this
                // constructor, so no half-built collection escapes.
                if (entry == null)
                    throw new ArgumentException($"Alle Telefonnummern in entries müssen != null sein.", nameof(entries));
                this._tnc[i++] = entry;
            }
        }
        /// <summary>
        /// Konstruktor mit Array von Telefonnummern
        /// </summary>
        /// <param name="entries"></param>
        public TelefonNotizCollection(TelefonNotizEntry[] entries)
        {
            if (entries == null)
                throw new ArgumentNullException(nameof(entries), "Entries darf nicht null sein.");
            // Entries are copied into a new array, so later changes to the caller's array do not
            // affect this collection.
            this._tnc = new TelefonNotizEntry[entries.Length];
            for (int i = 0; i < entries.Length; i++)
            {
                TelefonNotizEntry entry = entries[i];
                if (entry == null)
                    throw new ArgumentException($"Alle Telefonnummern in entries müssen != null sein.", nameof(entries) + $"[{i}]");
                this._tnc[i] = entry;
            }
        }

        /// <summary>
        /// Repräsentiert einen Eintrag in der Sammlung durch Telefonnummer und Notiz
        /// </summary>
        public class TelefonNotizEntry : IEquatable<TelefonNotizEntry>, IDBSerializable
        {
            private string notiz;
            private Telefonnummer telefonnummer;

            /// <summary>
            /// Telefonnummer des Eintrags
            /// </summary>
            public Telefonnummer Telefonnummer
            {
                get => telefonnummer;
                // The null guard in the setter keeps every entry with a number, which GetHashCode
                // and Equals depend on.
                set => telefonnummer = value ?? throw new ArgumentNullException("phone number can not be null");
            }
            /// <summary>
            /// Notiz des Eintrags
            /// </summary>
            public string Notiz
            {
                get => this.notiz;
                // ':' and ';' are stripped because they separate number from note and entry from
                // entry in the database string; null becomes "". Example: "Büro: ab 9;" turns into
                // "Büro ab 9".
                set => this.notiz = (value?.Replace(":", "")?.Replace(";", "")) ?? "";
            }

            /// <summary>
            /// Konstruktor
            /// </summary>
            /// <param name="tel">Telefonnummer</param>
            /// <param name="notiz">Notiz</param>
            public TelefonNotizEntry(Telefonnummer tel, string notiz)
            {
                if (tel == null)
                    throw new ArgumentNullException(nameof(tel), "tel darf nicht null sein.");
                if (notiz == null)
                    throw new ArgumentNullException(nameof(notiz), "notiz darf nicht null sein.");
                this.Telefonnummer = tel;
                // Both characters are already stripped in the Notiz setter, so this Replace
                // changes nothing more.
                this.Notiz = notiz.Replace(":", "").Replace(";", "");
            }

            /// <summary>
            /// Parst einen Eintrag im String-Format "{Telefonnummer}:{Notiz}" in ein TelefonNotizEntry-Objekt
            /// </summary>
            /// <param name="entry"></param>
            public static TelefonNotizEntry Parse(string entry)
            {
                if (String.IsNullOrEmpty(entry))
                    throw new ArgumentNullException(nameof(entry), "entry can not be null or empty.");
                string tel, notiz;
                if (!entry.Contains(':'))
                {
                    tel = entry; notiz = "";
                }
                else
                {
                    // The split happens at the first ':' only. The rest of the string, including
                    // any later ':', becomes the note before the setter strips it. Example:
                    // "0123:a:b" gives tel "0123" and note "ab".
                    int pos = entry.IndexOf(':');
                    tel = entry.Remove(pos);
                    notiz = (pos == entry.Length - 1) ? "" : entry.Substring(pos + 1); // zeichen nach pos bis ende
                }

                // How tel is parsed, and what happens to a malformed number, is left to
                // Telefonnummer.GibTelefonnummer.
                return new TelefonNotizEntry(Telefonnummer.GibTelefonnummer(tel), notiz);
            }

            /// <inheritdoc/>
            public override int GetHashCode() => this.Telefonnummer.GetHashCode();
            /// <inheritdoc/>
            public override bool Equals(object obj) => this.Equals(obj as TelefonNotizEntry);
            /// <inheritdoc/>
            public bool Equals(TelefonNotizEntry other) => other == null ? false : this.Telefonnummer == other.Telefonnummer;
            /// <summary>
            /// This format is the inverse of Parse: number, ':' and note, with no ':' left in the
            /// note.
            /// </summary>
            public string ToDatenbankString() => $"{this.Telefonnummer.ToInfoString()}:{this.Notiz}";

            public string ToTabellenString() => $"{this.Telefonnummer.ToInfoString()} {{{this.Notiz}}}";
        }
        /// <summary>
        /// Parst Telefonnummern und Notizen eines Strings im Format "{Telefonnummer}:{Notiz};{Telefonnummer}:{Notiz}[...]"
        /// </summary>
        /// <param name="entryString"></param>
        /// <returns></returns>
        public static TelefonNotizCollection Parse(string entryString)
        {
            // Whitespace-only input becomes an empty collection; only null throws.
            if (entryString == null)
                throw new ArgumentNullException(nameof(entryString), "entryString darf nciht null sein.");
            entryString = entryString.Trim();
            if (entryString == "")
                return new TelefonNotizCollection();
            // Empty pieces from a trailing or doubled ';' are removed by the Length > 1 filter in
            // the array overload.
            return Parse(entryString.Split(';')); // Einträge mit ; trennen und weitergeben
        }
        /// <summary>
        /// Parst Telefonnummern und Notizen aus einem Array von Strings im Format "{Telefonnummer}:{Notiz}"
        /// </summary>
        /// <param name="entries"></param>
        /// <returns></returns>
        public static TelefonNotizCollection Parse(string[] entries) // Einträge parsen
        {
            // Strings of length 0 or 1 are dropped silently, so a one-character piece never
            // reaches TelefonNotizEntry.Parse. A null element throws NullReferenceException here.
            return new TelefonNotizCollection(entries
                .Where(x => x.Length > 1)
                .Select(x => TelefonNotizEntry.Parse(x)));
        }

        /// <summary>
        /// Gibt ein gut gelesenes Format zurück, um zum Beispiel Platz in einem Datenbankfeld zu sparen
        /// </summary>
        /// <returns></returns>
        public string ToTabellenString()
        {
            // The early return is needed because the Remove below would get a negative start on an
            // empty builder.
            if (this._tnc.Length == 0)
                return "";
            StringBuilder sb = new StringBuilder();
            foreach (var tn in this._tnc)
                sb.Append($"{tn.ToTabellenString()}; ");
            // Removes the final "; " pair, two characters. Example: for two entries "A {x}; B {y};
            // " becomes "A {x}; B {y}".
            return sb.Remove(sb.Length - 2, 2).ToString();
        }
        /// <summary>
        /// Gibt eine Zeichenfolge für die Datenbank zurück
        /// </summary>
        /// <returns></returns>
        public string ToDatenbankString()
        {
            if (this._tnc.Length == 0)
                return "";
            StringBuilder sb = new StringBuilder();
            foreach (var tn in this._tnc)
                sb.Append($"{tn.ToDatenbankString()};");
            // Removes only the trailing ';', giving "n1:x;n2:y", which Parse(string) reads back.
            return sb.Remove(sb.Length - 1, 1).ToString(); // Abstandszeichen am Ende löschen
        }

        /// <inheritdoc/>
        public IEnumerator<TelefonNotizEntry> GetEnumerator()
        {
            // Entries are yielded one by one, so callers cannot reach and replace slots of the
            // inner array.
            foreach (var i in this._tnc)
                yield return i;
        }
        /// <inheritdoc/>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.GetEnumerator();
    }
}

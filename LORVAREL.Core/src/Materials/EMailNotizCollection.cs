/*
 * Holds an ordered list of e-mail addresses, each paired with a note. It converts the list to and
 * from a stored text, written as each address text, ':' and the note, joined by ';', and to a
 * display form with the notes in braces. Notes have ':' and ';' removed, so the separators in the
 * stored text are never confused with note text. Entries compare equal by address alone, but the
 * collection does not reject duplicates.
 */
using LORVAREL.Core.Values;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace LORVAREL.Core.Materials;

public class EMailNotizCollection : IEnumerable<EMailNotizCollection.EMailNotizEntry>, IDBSerializable
{
    public class EMailNotizEntry : IEquatable<EMailNotizEntry>, IDBSerializable
    {
        private EMailAdresse eMail;
        private string notiz;

        public EMailAdresse EMail
        {
            get => eMail;
            set => eMail = value ?? throw new ArgumentNullException("mail can not be null");
        }

        public string Notiz
        {
            get => notiz;
            // A null note becomes an empty string, and this setter removes separator
            // characters the way the constructor does.
            set => notiz = (value ?? "").Replace(":", "").Replace(";", "");
        }

        public EMailNotizEntry(EMailAdresse email, string notiz)
        {
            if (email == null) throw new ArgumentNullException(nameof(email), "email darf nicht null sein.");
            if (notiz == null) throw new ArgumentNullException(nameof(notiz), "notiz darf nicht null sein.");
            EMail = email;
            Notiz = notiz.Replace(":", "").Replace(";", "");
        }

        /// <summary>
        /// The entry splits at the first ':', so "a:b:c" gives address "a" and note "b:c", which
        /// the constructor turns into "bc". Without a ':', the whole text is the address and the
        /// note is empty.
        /// </summary>
        public static EMailNotizEntry Parse(string entry)
        {
            if (string.IsNullOrEmpty(entry)) throw new ArgumentNullException(nameof(entry), "entry darf nicht null oder leer sein.");
            string email, notiz;
            if (!entry.Contains(':'))
            {
                email = entry;
                notiz = "";
            }
            else
            {
                int index = entry.IndexOf(':');
                email = entry.Remove(index);
                notiz = index == entry.Length - 1 ? "" : entry.Substring(index + 1);
            }
            return new EMailNotizEntry(EMailAdresse.GibEMailAdresse(email), notiz);
        }

        /// <summary>
        /// Hash and equality use only the address, so two entries with different notes are equal.
        /// </summary>
        public override int GetHashCode()
        {
            return EMail.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as EMailNotizEntry);
        }

        public bool Equals(EMailNotizEntry other)
        {
            if (other == null) return false;
            return EMail == other.EMail;
        }

        public string ToDatenbankString()
        {
            return EMail.ToInfoString() + ":" + Notiz;
        }

        public string ToTabellenString()
        {
            return EMail.ToInfoString() + " {" + Notiz + "}";
        }
    }

    /// <summary>
    /// Entries in their given order; every constructor sets this array and rejects null elements.
    /// </summary>
    private EMailNotizEntry[] _enc;

    public int Length => _enc.Length;

    /// <summary>
    /// Returns the note of the first entry with that address, or throws KeyNotFoundException.
    /// </summary>
    public string this[EMailAdresse key]
    {
        get
        {
            if (key == null) throw new ArgumentNullException(nameof(key), "Der Schlüssel darf nicht null sein.");
            foreach (EMailNotizEntry n in _enc)
            {
                if (n.EMail == key) return n.Notiz;
            }
            throw new KeyNotFoundException("Die Email-Adresse (" + key.ToInfoString() + ") wurde nicht gefunden.");
        }
    }

    public EMailNotizEntry this[int index]
    {
        get
        {
            if (index < 0 || index >= _enc.Length) throw new ArgumentOutOfRangeException(nameof(index));
            return _enc[index];
        }
    }

    public EMailNotizCollection()
    {
        _enc = new EMailNotizEntry[0];
    }

    /// <summary>
    /// The sequence is enumerated twice, once to count and once to copy, so it must yield the same
    /// entries both times.
    /// </summary>
    public EMailNotizCollection(IEnumerable<EMailNotizEntry> entries)
    {
        if (entries == null) throw new ArgumentNullException(nameof(entries), "Entries darf nicht null sein.");
        _enc = new EMailNotizEntry[entries.Count()];
        int i = 0;
        foreach (EMailNotizEntry e in entries)
        {
            if (e == null) throw new ArgumentException("Alle Emaileinträge in " + nameof(entries) + " müssen != null sein.", nameof(entries));
            _enc[i] = e;
            i++;
        }
    }

    /// <summary>
    /// Copies the array, so later changes to the caller's array do not affect the collection; a
    /// null element throws with its index in the parameter name.
    /// </summary>
    public EMailNotizCollection(EMailNotizEntry[] entries)
    {
        if (entries == null) throw new ArgumentNullException(nameof(entries), "Entries darf nicht null sein.");
        _enc = new EMailNotizEntry[entries.Length];
        for (int i = 0; i < entries.Length; i++)
        {
            EMailNotizEntry entry = entries[i];
            if (entry == null) throw new ArgumentException("Alle Emaileinträge in " + nameof(entries) + " müssen != null sein.", "" + nameof(entries) + "[" + i + "]");
            _enc[i] = entry;
        }
    }

    /// <summary>
    /// Surrounding whitespace is trimmed, and blank text gives an empty collection. A trailing ';'
    /// leaves an empty piece after Split, and EMailNotizEntry.Parse throws for it.
    /// </summary>
    public static EMailNotizCollection Parse(string entryString)
    {
        if (entryString == null) throw new ArgumentNullException(nameof(entryString), "entryString darf nciht null sein.");
        entryString = entryString.Trim();
        if (entryString == "") return new EMailNotizCollection();
        return Parse(entryString.Split(';'));
    }

    public static EMailNotizCollection Parse(string[] entries)
    {
        EMailNotizEntry[] ret = new EMailNotizEntry[entries.Length];
        for (int i = 0; i < ret.Length; i++)
        {
            ret[i] = EMailNotizEntry.Parse(entries[i]);
        }
        return new EMailNotizCollection(ret);
    }

    /// <summary>
    /// Joins the entries with "; " and drops the last two characters, so "a {x}; b {y}; " becomes
    /// "a {x}; b {y}".
    /// </summary>
    public string ToTabellenString()
    {
        if (_enc.Length == 0) return "";
        StringBuilder sb = new StringBuilder();
        foreach (EMailNotizEntry e in _enc)
        {
            sb.AppendFormat("{0}; ", e.ToTabellenString());
        }
        return sb.Remove(sb.Length - 2, 2).ToString();
    }

    /// <summary>
    /// Works like ToTabellenString but puts a bare ';' between entries, which is the form Parse
    /// splits on.
    /// </summary>
    public string ToDatenbankString()
    {
        if (_enc.Length == 0) return "";
        StringBuilder sb = new StringBuilder();
        foreach (EMailNotizEntry e in _enc)
        {
            sb.AppendFormat("{0};", e.ToDatenbankString());
        }
        return sb.Remove(sb.Length - 1, 1).ToString();
    }

    /// <summary>
    /// Yields the entries one by one without exposing the backing array.
    /// </summary>
    public IEnumerator<EMailNotizEntry> GetEnumerator()
    {
        foreach (EMailNotizEntry item in _enc)
        {
            yield return item;
        }
    }
    
    IEnumerator IEnumerable.GetEnumerator()
    {
        foreach (EMailNotizEntry item in _enc)
        {
            yield return item;
        }
    }
}

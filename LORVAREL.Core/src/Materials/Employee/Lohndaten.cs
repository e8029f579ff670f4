/*
 * Lohndaten is one wage record with an hourly wage, a fixed salary and a minimum salary, valid
 * from the date AbWann. LohndatenListe keys these records by AbWann in an IntervallListe whose
 * fallback is Lohndaten.Default. Its month queries, validity end, comparison and database helpers
 * are built on the base class's FromKey, BetweenKeys, Keys and Values. Records travel to and from
 * the database as one string: records are separated by ';' and fields by ','.
 * ToDifferenceDatabaseString compares an old list with a new one by ID and yields the IDs to
 * delete and the full rows to write.
 */
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORVAREL.Core.Materials.Employee
{
    public class Lohndaten
    {
        private int _id;
        public int ID
        {
            get { return _id; }
            // A current ID of zero or below counts as unset, and any value may then replace it.
            // For example, ID 0 set to 17 becomes 17, and a later set to 20 leaves it at 17.
            // Assigning a value of zero or below keeps the ID open.
            set
            {
                if (_id <= 0) // Ein einmal gesetzter Wert darf nicht geändert werden
                {
                    _id = value;
                }
            }
        }
        /// <summary>
        /// The constructor cuts AbWann to its date, so keys and Equals compare midnights only.
        /// </summary>
        public DateTime AbWann { get; private set; }
        public Money Stundenlohn { get; private set; }
        public Money Fixgehalt { get; private set; }
        public Money Mindestgehalt { get; private set; }

        /// <summary>
        /// The fallback record the list's base class receives. Its ID is negative, so its ID setter
        /// still accepts a value.
        /// </summary>
        public static readonly Lohndaten Default = new Lohndaten(-9999, default(DateTime), Money.Zero, Money.Zero, Money.Zero);

        public Lohndaten(int id, DateTime abwann, Money stundenlohn, Money fixgehalt, Money mindestgehalt)
        {
            _id = id;
            AbWann = abwann.Date;
            Stundenlohn = stundenlohn;
            Fixgehalt = fixgehalt;
            Mindestgehalt = mindestgehalt;
        }
        /// <summary>
        /// Two records are equal only when all five fields match. GetHashCode uses just ID, and
        /// equal records always share an ID, so the two agree.
        /// </summary>
        public override bool Equals(object obj)
        {
            Lohndaten l = obj as Lohndaten;
            if (l == null)
            {
                return false;
            }
            return
                ID == l.ID &&
                AbWann == l.AbWann &&
                Stundenlohn == l.Stundenlohn &&
                Fixgehalt == l.Fixgehalt &&
                Mindestgehalt == l.Mindestgehalt;
        }
        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }
        public override string ToString()
        {
            return $"{Stundenlohn.ToFormatString()}  ab {AbWann.ToLongDateString()}";
        }
    }
    public class LohndatenListe : Office.IntervallListe<DateTime, Lohndaten>
    {
        /// <summary>
        /// This looks up the current moment, time of day included.
        /// </summary>
        public Lohndaten AktuelleLohndaten => FromKey(DateTime.Now);
        public LohndatenListe()
                : base(Lohndaten.Default)
        {
        }
        /// <summary>
        /// The copy holds the same key/value pairs. The Lohndaten objects are shared with the
        /// source, not cloned.
        /// </summary>
        public LohndatenListe(LohndatenListe lkzl)
            : this()
        {
            foreach (var kvp in lkzl)
            {
                base.Add(kvp.Key, kvp.Value);
            }
        }
        public LohndatenListe(IEnumerable<Lohndaten> lohndaten)
            : this()
        {
            foreach (Lohndaten l in lohndaten)
                Add(l);
        }
        public void Add(Lohndaten lohndaten)
        {
            base.Add(lohndaten.AbWann, lohndaten);
        }
        /// <summary>
        /// For month 3 the range runs from March 1 00:00 to March 31 22:00, one month later less
        /// two hours. Start dates are midnights, so every record starting in March is covered and
        /// one starting on April 1 is not. A month outside 1–12 makes DateTime throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public IEnumerable<Lohndaten> LohndatenVonMonat(int monat, int jahr)
        {
            DateTime dt = new DateTime(jahr, monat, 1);
            DateTime end = new DateTime(jahr, monat, 1);
            end = end.AddMonths(1);
            return BetweenKeysIncludePreviousOne(dt, end.AddHours(-2));
        }
        /// <summary>
        /// Takes the last record the base returns among those starting within the month. If none
        /// starts in that month, vormonat false yields Lohndaten.Default, and otherwise the list is
        /// asked for the moment 22:00 on the month's last day.
        /// </summary>
        public Lohndaten LohndatenVonMonatSingle(int monat, int jahr, bool vormonat = true)
        {
            DateTime dt = new DateTime(jahr, monat, 1);
            IEnumerable<Lohndaten> lkzl;
            {
                DateTime end = new DateTime(jahr, monat, 1);
                end = end.AddMonths(1);
                lkzl = BetweenKeys(dt, end.AddHours(-2));
            }
            // LastOrDefault gives null when no record starts in the month, which leads into the
            // fallback branch.
            Lohndaten l = lkzl.LastOrDefault();
            if (l == null)
            {
                if (!vormonat)
                    l = Lohndaten.Default;
                else
                {
                    DateTime end = new DateTime(jahr, monat, 1);
                    end = end.AddMonths(1);
                    l = FromKey(end.AddHours(-2));
                }
            }
            return l;
        }
        /// <summary>
        /// Gibt den Zeitunkt nach <paramref name="a"/> zurück,
        /// an dem die Lohndaten bis nicht mehr gültig sind
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public DateTime LohndatenGültigBis(DateTime a)
        {
            // With Keys ascending and starts d1 < d2 < d3, an a from d1 up to before d2 returns d2.
            // MaxValue comes back when no key lies at or before a or none lies after it.
            bool isNextLohnklasse = false;
            // The walk relies on Keys coming in ascending order. A key equal to a counts as
            // already started, so with starts d1 < d2 < d3 and a equal to d2 the result is d3.
            foreach (var t in Keys)
            {
                if (t <= a)
                {
                    isNextLohnklasse = true;
                    continue;
                }
                if (isNextLohnklasse)
                {
                    // dies ist der erste t nach t > a, der nicht selbst <=a ist
                    return t;
                }
            }
            return DateTime.MaxValue;
        }
        /// <summary>
        /// Records are compared position by position in Values order with Lohndaten.Equals. A null
        /// other gives false, and two empty lists are equal.
        /// </summary>
        public bool ValueEquals(LohndatenListe other)
        {
            if (other == null) return false;
            if (Count != other.Count) return false;

            for (int i = 0; i < Count; i++)
            {
                if (!Values.ElementAt(i).Equals(other.Values.ElementAt(i)))
                {
                    return false;
                }
            }
            return true;
        }
        #region DatenbankHelfer
        /// <summary>
        /// Expects records such as "id,date,money,money,money;…", with the date in the form
        /// Converter.MySQLDateToDateTime reads and the amounts in the form Money.Parse_DB reads.
        /// The second part of ToDifferenceDatabaseString has this same layout. Null or blank input
        /// gives an empty list. A record with fewer than five fields throws
        /// IndexOutOfRangeException, and a non-numeric ID throws FormatException.
        /// </summary>
        public static LohndatenListe Parse_DB(string p)
        {
            LohndatenListe ll = new LohndatenListe();
            if (String.IsNullOrWhiteSpace(p))
            {
                return ll;
            }
            string[] ss = p.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string s in ss)
            {
                if (String.IsNullOrWhiteSpace(s))
                {
                    continue;
                }
                string[] infos = s.Split(',');
                int id = Int32.Parse(infos[0]);
                DateTime abwann = Converter.MySQLDateToDateTime(infos[1]);
                Money stundenlohn = Money.Parse_DB(infos[2]);
                Money fixgehalt = Money.Parse_DB(infos[3]);
                Money mindestgehalt = Money.Parse_DB(infos[4]);
                ll.Add(new Lohndaten(id, abwann, stundenlohn, fixgehalt, mindestgehalt));
            }
            return ll;
        }
        /// <summary>
        /// Returns the delete IDs and the rows to write, joined by a newline. For example, old IDs
        /// {1,2,3} and new IDs {2,4} give delete IDs 1 and 3, with the HashSet deciding their
        /// order, and rows for records 2 and 4, even when 2 is unchanged. A null alt means nothing
        /// is deleted, while neu must not be null.
        /// </summary>
        internal static string ToDifferenceDatabaseString(LohndatenListe alt, LohndatenListe neu)
        {
            if (alt == null)
            {
                alt = new LohndatenListe();
            }

            string delete = "";
            string updateOrInsert = "";
            var deleteHashSet = new HashSet<int>(alt.Values.Select(x => x.ID));
            var newIDs = new List<int>(neu.Values.Select(x => x.ID));
            // Only the IDs that were in the old list and are missing from the new one remain.
            deleteHashSet.ExceptWith(newIDs);
            delete = deleteHashSet.StringJoin(",", x => x.ToString());
            updateOrInsert = string.Join(";", neu.Values.Select(n => string.Join(",", new string[] {
                    n.ID.ToString(),
                    Converter.DateTimeToMySQLDate(n.AbWann),
                    n.Stundenlohn.ToDatenbankString(),
                    n.Fixgehalt.ToDatenbankString(),
                    n.Mindestgehalt.ToDatenbankString(),
                })));
            return delete + "\n" + updateOrInsert;
        }
        #endregion
    }
}

/*
 * Prices a block of work time. Minuten minus Freiminuten goes through MiscHelper.Ceiling with 15
 * and becomes a decimal hour count. That count is multiplied by the article's price at
 * Preisbestimmungszeit plus the sum of six price adjustments. Each adjustment adds an absolute
 * amount plus a fraction of that unadjusted price. DatenbankString writes one entry in an "ID:
 * minutes,date" form, and getPostenArrayFromString reads ';'-separated lists of such entries.
 * CopyDataValsFrom gives each copy its own adjustment container, because Posten.Clone's memberwise
 * copy would otherwise share it.
 */
using System;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Office;

namespace LORVAREL.Core.Materials.Office
{
    public class Arbeitsposten : Dienstleistungsposten
    {
        /// <summary>
        /// Read from the article's price list at Preisbestimmungszeit on every access, so it
        /// follows any change to that time or to the article.
        /// </summary>
        public Money ArtikelGrundpreis { get => this.EinzelpreisZumZeitpunk; set { } }

        /// <summary>
        /// EffektiverEinzelpreis treats a null value as no adjustment at all.
        /// </summary>
        public ArbeitspostenPreisAdjustments PreisAjustments { get; set; }

        /// <summary>
        /// Subtracted from Minuten before rounding and pricing; StrDauer still shows the full
        /// Minuten.
        /// </summary>
        public int Freiminuten { get; set; }

        /// <summary>
        /// Every Rel applies to the unadjusted price, so adjustments never compound. E.g. price 40,
        /// one slot with Abs 5 and Rel 0.25, the other five zero: 40 + (5 + 10) = 55.
        /// </summary>
        public Money EffektiverEinzelpreis => (ArtikelGrundpreis
            + (PreisAjustments == null ? Money.Zero : PostenPreisAdjustment.SumAll(ArtikelGrundpreis, PreisAjustments.AllAdjustments)));

        /// <summary>
        /// Anzahl is in hours, so EffektiverEinzelpreis acts as an hourly rate; e.g. 1.5 hours at
        /// 55 gives 82.5.
        /// </summary>
        public override Money Gesamtpreis => (this.Anzahl * EffektiverEinzelpreis);

        public override Money Einzelpreis => this.EffektiverEinzelpreis;

        /// <summary>
        /// E.g. MinutenRundung 90: 90 / 60 is 1 in integer division, and 90 % 60 = 30 becomes 30 /
        /// 60 = 0.5, giving 1.5. The cast to decimal before dividing keeps that fraction; without
        /// it 30 / 60 would be 0.
        /// </summary>
        public override decimal Anzahl => (this.MinutenRundung / 60) + ((decimal)(this.MinutenRundung % 60)) / 60;

        public int Minuten { get; set; }

        /// <summary>
        /// Clamped so Freiminuten larger than Minuten give 0, never a negative count. E.g. 10
        /// minutes with 30 Freiminuten give 0, not -20.
        /// </summary>
        public int EffektiveMinuten => Math.Max(0, this.Minuten - this.Freiminuten);

        /// <summary>
        /// All pricing goes through this value, not through Minuten.
        /// </summary>
        public int MinutenRundung => MiscHelper.Ceiling(this.EffektiveMinuten, 15);

        /// <summary>
        /// Uses the raw Minuten, ignoring Freiminuten and rounding; e.g. 135 gives "02:15".
        /// </summary>
        public string StrDauer => string.Format("{0:D2}:{1:D2}", this.Minuten / 60, this.Minuten % 60);

        public Arbeitsposten(Artikel artikel, DateTime arbeitsdatum, int minuten) : base(artikel, arbeitsdatum)
        {
            // Rejects articles that are not service articles before any field of this class is
            // set.
            if (!artikel.IstDienstleistungsartikel)
                throw new ArgumentException("Es muss eine Dienstleistung sein.");
            this.Minuten = minuten;
            // Starts with six zero adjustments, so EffektiverEinzelpreis equals ArtikelGrundpreis
            // until a slot is changed.
            PreisAjustments = new ArbeitspostenPreisAdjustments();
        }

        public override string DatenbankString()
        {
            // Stores the article ID, the raw Minuten and Preisbestimmungszeit only; Freiminuten
            // and adjustments are not part of the string.
            return String.Format("{0}: {1},{2}", this.Artikel.ID, this.Minuten, Converter.DateTimeToMySQLDate(this.Preisbestimmungszeit));
        }

        /// <summary>
        /// Reads ';'-separated entries in the form DatenbankString writes. A given arbeitsdatum
        /// replaces every entry's date, and the part after the comma is then not read. Malformed
        /// numbers make int.Parse throw. idArtikelMap must return a service article, or the
        /// constructor throws.
        /// </summary>
        public static Arbeitsposten[] getPostenArrayFromString(string value, Func<int, Artikel> idArtikelMap, DateTime? arbeitsdatum = null)
        {
            value = value.Trim();
            // Empty or whitespace-only input yields an empty array instead of an entry that fails
            // to parse.
            if (value == "")
            {
                return new Arbeitsposten[0];
            }
            else
            {
                string[] ps = value.Split(';');

                Arbeitsposten[] arbpostens = new Arbeitsposten[ps.Length];

                for (int i = 0; i < ps.Length; i++)
                {
                    // E.g. "7: 90,<date>" splits into "7" and " 90,<date>"; int.Parse accepts the
                    // leading space left before the minutes.
                    string[] posten = ps[i].Split(':');

                    int artikel = int.Parse(posten[0]);
                    string[] minutendatum = posten[1].Split(',');

                    int mins = int.Parse(minutendatum[0]);
                    DateTime datum = arbeitsdatum != null ? arbeitsdatum.Value : Converter.MySQLDateToDateTime(minutendatum[1]);

                    // The date sets both Arbeitszeitpunkt and Preisbestimmungszeit through the
                    // base constructor; Freiminuten stay 0 and all adjustments start at zero.
                    arbpostens[i] = new Arbeitsposten(idArtikelMap(artikel), datum, mins);
                }
                return arbpostens;
            }
        }

        public override string ToString()
        {
            // Shows the unrounded duration, e.g. "name: 01:30".
            return string.Format("{0}: {1}", this.Bezeichnung, this.StrDauer);
        }

        internal override void CopyDataValsFrom(Posten p)
        {
            base.CopyDataValsFrom(p);
            // Base fields are copied for any source; the fields below only when the source is an
            // Arbeitsposten too.
            if (!(p is Arbeitsposten ap)) return;
            this.Minuten = ap.Minuten;
            this.Freiminuten = ap.Freiminuten;
            this.ArtikelGrundpreis = ap.ArtikelGrundpreis;
            // Gives this posten its own container, so replacing a slot on either posten afterwards
            // leaves the other unchanged.
            this.PreisAjustments = ap.PreisAjustments.Clone();
        }

        /// <summary>
        /// Keeps one adjustment per AdjustmentType in a named property; the indexer,
        /// AllAdjustments, Equals and GetHashCode all work through these six properties.
        /// </summary>
        public class ArbeitspostenPreisAdjustments : IEquatable<ArbeitspostenPreisAdjustments>
        {
            public enum AdjustmentType
            {
                NightShift, Weekend, Danger, Customer, LivePrice, Other
            }

            /// <summary>
            /// Maps each enum value to its property. An undefined enum value reads as a new zero
            /// adjustment, and a write with one is dropped.
            /// </summary>
            public PostenPreisAdjustment this[AdjustmentType type]
            {
                get
                {
                    switch (type)
                    {
                        case AdjustmentType.NightShift:
                            return Nachtzuschalg;
                        case AdjustmentType.Weekend:
                            return Wochenendzuschlag;
                        case AdjustmentType.Danger:
                            return Gefahrenzuschlag;
                        case AdjustmentType.Customer:
                            return KundenAdjustment;
                        case AdjustmentType.LivePrice:
                            return LivePreisAdjustment;
                        case AdjustmentType.Other:
                            return OtherAdjustment;
                        default:
                            return new PostenPreisAdjustment();
                    }
                }

                set
                {
                    switch (type)
                    {                        
                        case AdjustmentType.NightShift:
                            Nachtzuschalg = value;
                            break;
                        case AdjustmentType.Weekend:
                            Wochenendzuschlag = value;
                            break;
                        case AdjustmentType.Danger:
                            Gefahrenzuschlag = value;
                            break;
                        case AdjustmentType.Customer:
                            KundenAdjustment = value;
                            break;
                        case AdjustmentType.LivePrice:
                            LivePreisAdjustment = value;
                            break;
                        case AdjustmentType.Other:
                            OtherAdjustment = value;
                            break;
                    }
                }
            }

            public PostenPreisAdjustment Nachtzuschalg { get; set; }
            public PostenPreisAdjustment Wochenendzuschlag { get; set; }
            public PostenPreisAdjustment Gefahrenzuschlag { get; set; }
            public PostenPreisAdjustment KundenAdjustment { get; set; }
            public PostenPreisAdjustment LivePreisAdjustment { get; set; }
            public PostenPreisAdjustment OtherAdjustment { get; set; }

            /// <summary>
            /// A new array on each read, in the fixed slot order that Equals and GetHashCode rely
            /// on.
            /// </summary>
            public PostenPreisAdjustment[] AllAdjustments => (new PostenPreisAdjustment[]
                    { Nachtzuschalg, Wochenendzuschlag, Gefahrenzuschlag, KundenAdjustment, LivePreisAdjustment, OtherAdjustment });

            /// <summary>
            /// Equals loops this many slots, so it must match AllAdjustments' length when a type is
            /// added.
            /// </summary>
            public const int AdjustmentTypeCount = 6;

            /// <summary>
            /// A separate ordering with Customer first; it is not the slot order of AllAdjustments.
            /// </summary>
            public static readonly AdjustmentType[] AdjustmentTypesOrdered = new AdjustmentType[]
                    { AdjustmentType.Customer, AdjustmentType.NightShift, AdjustmentType.Weekend, AdjustmentType.Danger, AdjustmentType.LivePrice,
                        AdjustmentType.Other };

            /// <summary>
            /// Every slot starts with zero amount and zero fraction, so SumAll over a new container
            /// yields zero.
            /// </summary>
            public ArbeitspostenPreisAdjustments()
            {
                this.Nachtzuschalg = new PostenPreisAdjustment();
                this.Wochenendzuschlag = new PostenPreisAdjustment();
                this.Gefahrenzuschlag = new PostenPreisAdjustment();
                this.KundenAdjustment = new PostenPreisAdjustment();
                this.LivePreisAdjustment = new PostenPreisAdjustment();
                this.OtherAdjustment = new PostenPreisAdjustment();
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as ArbeitspostenPreisAdjustments);
            }

            public bool Equals(ArbeitspostenPreisAdjustments other)
            {
                if (other == null)
                {
                    return false;
                }
                PostenPreisAdjustment[] cur = this.AllAdjustments;
                PostenPreisAdjustment[] comp = other.AllAdjustments;
                for (int i = 0; i < AdjustmentTypeCount; i++)
                {
                    // PostenPreisAdjustment does not overload ==, so != compares references. Slots
                    // match when they are the same reference, which includes both null, or when a
                    // non-null left slot equals the right one by amount and fraction.
                    if (cur[i] != comp[i] && (cur[i] == null || !cur[i].Equals(comp[i])))
                    {
                        return false;
                    }
                }
                return true;
            }

            public override int GetHashCode()
            {
                int r = 0;
                int sh = 0;
                foreach (PostenPreisAdjustment ppadj in this.AllAdjustments)
                {
                    // Each slot's hash is shifted by its position, 0 to 5, before the XOR, so the
                    // same adjustment contributes differently in different slots.
                    r ^= ppadj.GetHashCode() << (sh++);
                }
                return r;
            }

            public ArbeitspostenPreisAdjustments Clone()
            {
                // The six adjustment objects are shared with the original, but they expose only
                // get-only properties. Assigning a slot on the copy leaves the original's slot as
                // it was.
                return (ArbeitspostenPreisAdjustments)this.MemberwiseClone();
            }
        }
    }
}

/*
 * Base for priced line items. Each item ties an article to a work time and a separate price time,
 * and reads the unit price from the article at the price time. Quantity, unit price and total are
 * left to subclasses. Clone makes a memberwise copy and then runs the virtual CopyDataValsFrom and
 * CopyRefIDsFrom, so subclasses can give the copy its own mutable parts. The nested
 * PostenPreisAdjustment is an immutable pair of an absolute amount and a fraction of a base price.
 * It is used to raise or lower a unit price.
 */
using System;
using System.Linq;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Office;
using LORVAREL.Core.Values.Tax;

namespace LORVAREL.Core.Materials.Office
{
    public abstract class Posten : IDBSerializable
    {
        public Posten(Artikel artikel, DateTime zeit)
        {
            // Every new posten starts with -1; CopyRefIDsFrom overwrites it.
            PostenID = -1;
            Artikel = artikel;
            this.Arbeitszeitpunkt = zeit;
            // Both times start equal. Changing only Preisbestimmungszeit later changes the price
            // without moving the work time.
            this.Preisbestimmungszeit = zeit;
        }

        public int PostenID { get; set; }
        public int? PaketID { get; set; }
        public int? Auftragsnummer { get; set; }
        public Kundennummer Kundennummer { get; set; }
        public virtual string Bezeichnung => Artikel.Artikelname;
        public virtual string Rechnungsbezeichnung => Artikel.Rechnungsbezeichnung;
        public virtual UStKategorie Mehrwertsteuerkategorie => Artikel.Mehrwertsteuerkategorie;
        public Artikel Artikel { get; private set; }
        /// <summary>
        /// Read on each access, so it follows both the current article and Preisbestimmungszeit.
        /// </summary>
        public Money EinzelpreisZumZeitpunk => Artikel.EinzelpreisFromDate(Preisbestimmungszeit);
        public DateTime Preisbestimmungszeit { get; set; }
        public DateTime Arbeitszeitpunkt { get; set; }
        
        
        public virtual DateTime Arbeitstag { get => Arbeitszeitpunkt.Date; set { } }

        public abstract decimal Anzahl { get; }
        public abstract Money Gesamtpreis { get; }
        public abstract Money Einzelpreis { get; }

        /// <summary>
        /// Copies only the reference IDs; the article, the times and subclass data go through
        /// CopyDataValsFrom.
        /// </summary>
        internal void CopyRefIDsFrom(Posten p)
        {
            this.PostenID = p.PostenID;
            this.PaketID = p.PaketID;
            this.Kundennummer = p.Kundennummer;
            this.Auftragsnummer = p.Auftragsnummer;
        }

        /// <summary>
        /// Overrides call this first and then copy their own fields when the source has their type.
        /// </summary>
        internal virtual void CopyDataValsFrom(Posten p)
        {
            this.Arbeitszeitpunkt = p.Arbeitszeitpunkt;
            this.Artikel = p.Artikel;
            this.Preisbestimmungszeit = p.Preisbestimmungszeit;
        }

        internal virtual Posten Clone()
        {
            // MemberwiseClone already copies every field. The two calls then let overrides replace
            // shared references with copies of their own.
            Posten r = (Posten)MemberwiseClone();
            r.CopyDataValsFrom(this);
            r.CopyRefIDsFrom(this);
            return r;
        }

        public override string ToString()
        {
            return String.Format("{0}: {1}", Bezeichnung, Anzahl);
        }

        public abstract string DatenbankString();

        public string ToDatenbankString()
        {
            return DatenbankString();
        }

        /// <summary>
        /// Immutable: both parts are get-only, and every operator returns a new instance.
        /// </summary>
        public sealed class PostenPreisAdjustment : IEquatable<PostenPreisAdjustment>
        {
            public Money Abs { get; }

            public decimal Rel { get; }

            public static PostenPreisAdjustment operator *(PostenPreisAdjustment adj, decimal fac)
            {
                return new PostenPreisAdjustment(adj.Abs * fac, adj.Rel * fac);
            }

            public static PostenPreisAdjustment operator /(PostenPreisAdjustment adj, decimal fac)
            {
                return new PostenPreisAdjustment(adj.Abs / fac, adj.Rel / fac);
            }

            public static PostenPreisAdjustment operator +(PostenPreisAdjustment adj1, PostenPreisAdjustment adj2)
            {
                return new PostenPreisAdjustment(adj1.Abs + adj2.Abs, adj1.Rel + adj2.Rel);
            }

            public static PostenPreisAdjustment operator -(PostenPreisAdjustment adj1, PostenPreisAdjustment adj2)
            {
                return new PostenPreisAdjustment(adj1.Abs - adj2.Abs, adj1.Rel - adj2.Rel);
            }

            /// <summary>
            /// Abs plus grundwert times Rel, where any Rel at or below -0.999 counts as -1. E.g.
            /// grundwert 40, Abs 0 and Rel -0.9995 give -40, so grundwert plus this adjustment is
            /// exactly 0.
            /// </summary>
            public Money Sum(Money grundwert) => (this.Abs + (grundwert
                * (this.Rel <= (decimal)-999 / 1000 ? -1 : this.Rel)));

            public PostenPreisAdjustment() : this(Money.Zero, 0) { }

            public PostenPreisAdjustment(Money abs, decimal rel)
            {
                Abs = abs;
                Rel = rel;
            }

            /// <summary>
            /// Adds each adjustment's Sum against the same grundwert, so relative parts never
            /// compound; an empty array gives Money.Zero. E.g. 40 with Rel 0.1 and Rel 0.2 gives 4
            /// + 8 = 12, not 12.8.
            /// </summary>
            public static Money SumAll(Money grundwert, params PostenPreisAdjustment[] p)
            {
                Money r = Money.Zero;
                for (int i = 0; i < p.Length; r += p[i].Sum(grundwert), i++) ;
                return r;
            }

            public bool Equals(PostenPreisAdjustment other)
            {
                // Equal only when both amount and fraction match; null never counts as equal.
                return other != null && this.Abs == other.Abs && this.Rel == other.Rel;
            }
            public override bool Equals(object obj)
            {
                return Equals(obj as PostenPreisAdjustment);
            }
            public override int GetHashCode()
            {
                // Rel's hash is shifted 8 bits so that equal Abs and Rel hashes do not cancel each
                // other out in the XOR.
                return this.Abs.GetHashCode() ^ (this.Rel.GetHashCode() << 8);
            }
            public override string ToString()
            {
                // The sign goes into the format and the magnitude is printed; e.g. Rel -0.1 ends
                // in "- 10%".
                string format = this.Rel < 0 ? "{0}€ - {1:0%}" : "{0}€ + {1:0%}";
                return String.Format(format, this.Abs, Math.Abs(this.Rel));
            }
        }
    }
}

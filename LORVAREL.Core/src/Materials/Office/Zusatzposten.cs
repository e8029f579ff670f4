/*
 * Base for extra line items that hold their own description, price, quantity and VAT category
 * instead of reading them from the article. Parse_DB turns newline-separated, comma-separated
 * records into such items. A line becomes an article-based item when its first field is a known
 * article ID, and a manual one otherwise. DatenbankString and ArrayToString write items back one
 * per line. SetBezeichnung keeps ':' out of descriptions, ValidateBeschreibung checks them, and
 * the Gleichheit methods compare items field by field.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Office;
using LORVAREL.Core.Values.Tax;

namespace LORVAREL.Core.Materials.Office
{
    public abstract class Zusatzposten : Posten
    {
        /// <summary>
        /// SetBezeichnung strips this from descriptions, and ValidateBeschreibung ignores it.
        /// </summary>
        protected const string trenn = ":";

        /// <summary>
        /// Valid when anything remains after removing ':' and trimming; rückgabe receives the
        /// cleaned text either way. E.g. " : " is invalid, while " a:b " gives "ab".
        /// </summary>
        public static bool ValidateBeschreibung(string beschreibung, out string rückgabe)
        {
            return (rückgabe = beschreibung.Replace(trenn, "").Trim()) != "";
        }

        public static bool ValidateBeschreibung(string beschreibung) => beschreibung.Replace(trenn, "").Trim() != "";

        protected string bezeichnung;
        protected Money preis;
        /// <summary>
        /// Starts at 1 unless a subclass or CopyDataValsFrom changes it.
        /// </summary>
        protected decimal anzahl = 1;
        protected UStKategorie mehrwertsteuerkategorie;

        protected Zusatzposten(Artikel artikel, UStKategorie kat, DateTime geltungsdatum) : base(artikel, geltungsdatum)
        {
            mehrwertsteuerkategorie = kat;
        }

        public override string Bezeichnung => bezeichnung;

        public override string Rechnungsbezeichnung => bezeichnung;

        public Money Preis { get => preis; set => preis = value; }

        public override decimal Anzahl => anzahl;

        /// <summary>
        /// E.g. preis 12.50 with anzahl 2 gives 25.
        /// </summary>
        public override Money Gesamtpreis => this.Preis * this.Anzahl;

        public override Money Einzelpreis => this.Preis;

        public override UStKategorie Mehrwertsteuerkategorie => mehrwertsteuerkategorie;

        internal void SetMehrwertsteuerkategorie(UStKategorie kat)
        {
            mehrwertsteuerkategorie = kat;
        }

        internal void SetBezeichnung(string value)
        {
            // Removes ':' but does not trim, unlike ValidateBeschreibung.
            bezeichnung = value.Replace(trenn, "");
        }

        internal static bool Gleichheit(Zusatzposten x, Zusatzposten y)
        {
            // The article is compared with Equals; all five fields must match.
            return x.bezeichnung == y.bezeichnung && x.preis == y.preis && x.mehrwertsteuerkategorie == y.mehrwertsteuerkategorie && x.Artikel.Equals(y.Artikel)
                && x.anzahl == y.anzahl;
        }

        /// <summary>
        /// Both arrays must have the same length and match item by item in the same order.
        /// </summary>
        internal static bool Gleichheit(Zusatzposten[] x, Zusatzposten[] y)
        {
            int cnt;
            if ((cnt = x.Length) != y.Length) return false;
            for (int i = 0; i < cnt; i++)
            {
                if (!Gleichheit(x[i], y[i])) return false;
            }
            return true;
        }

        /// <summary>
        /// Each line is one item with positional fields: ID, description, price, quantity, VAT
        /// category and, only when arbeitsdatum is null, a date. A line with fewer fields makes the
        /// indexing throw.
        /// </summary>
        public static Zusatzposten[] Parse_DB(string str, ArtikelListe a, DateTime? arbeitsdatum = null)
        {
            List<Zusatzposten> r = new List<Zusatzposten>();
            if ((str = str.Trim()) == "")
            {
                return new Zusatzposten[] { };
            }
            string[] spl = str.Split('\n');

            foreach (string ze in spl)
            {
                string[] mpt = ze.Split(new string[] { ",", }, StringSplitOptions.None);

                string Artikelnummer = mpt[0].Trim();
                string Bezeichnung = KodierungsHelper.DecodeSpecialLORVARELChars(mpt[1].Trim());
                string Preis = mpt[2].Trim();
                string Anzahl = mpt[3].Trim();
                string Mehrwertsteuerkategorie = mpt[4].Trim();

                Money preis = Money.Parse_DB(Preis);

                DateTime datum = arbeitsdatum != null ? arbeitsdatum.Value : Converter.MySQLDateToDateTime(mpt[5].Trim());
                Artikel artikel = null;
                int artikelnummer;
                // A non-numeric first field or an unknown ID leaves artikel null, which makes the
                // line a manual item.
                if (int.TryParse(Artikelnummer, out artikelnummer))
                    artikel = a.FromArtikelID(artikelnummer);
                UStKategorie mwstkat = ParserUStKategorie.FromString(Mehrwertsteuerkategorie);
                
                decimal anzahl = Converter.ParseDecimal_DB(Anzahl);

                if (artikel == null)
                {
                    r.Add(new Zusatzposten_Manuell(datum, Bezeichnung, preis, mwstkat, anzahl));
                }
                else
                {
                    r.Add(new Zusatzposten_Artikelvorlage(artikel, datum, Bezeichnung, preis, mwstkat, anzahl));
                }
            }
            return r.ToArray();
        }

        public override string DatenbankString()
        {
            // Writes "description: price, article number, VAT number" with the invariant culture;
            // quantity and date are not included.
            return String.Format(CultureInfo.InvariantCulture, "{0}: {1:#0.00}, {2}, {3}", this.bezeichnung, this.preis,
                this.Artikel.Artikelnummer, ParserUStKategorie.FromUStKategorie_Nummer(this.mehrwertsteuerkategorie));
        }

        public static string ArrayToString(IEnumerable<Zusatzposten> mps)
        {
            string r = "";
            // One line per item; Trim drops the final newline, and no items give an empty string.
            foreach (Zusatzposten mp in mps) r += mp.DatenbankString() + "\n";
            return r.Trim();
        }

        internal override void CopyDataValsFrom(Posten p)
        {
            base.CopyDataValsFrom(p);
            // Only the base fields are copied when the source is not a Zusatzposten.
            if (!(p is Zusatzposten zp)) return;
            this.bezeichnung = zp.bezeichnung;
            this.anzahl = zp.anzahl;
            this.mehrwertsteuerkategorie = zp.mehrwertsteuerkategorie;
            this.preis = zp.preis;
        }
    }
}

/*
 * Holds an article's fixed master data, plus a unit price that depends on the date. The price is
 * kept in an IntervallListe, and EinzelpreisFromDate reads it through FromKey. The list is passed
 * in by the caller and kept as given, with no copy. Equality and IstAnfahrt both rest on the
 * numeric ID. Articles built without an id carry -1.
 */
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Office;
using LORVAREL.Core.Values.Tax;
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.Office
{
    public class Artikel : IArtikel
    {
        /// <summary>
        /// IstAnfahrt compares ID with this value, so only the article with ID 1 matches; articles
        /// built without an id (-1) never do.
        /// </summary>
        internal const int CALLOUT_FEE_ARTICLE_ID = 1;

        public int ID { get; }
        public string Artikelnummer { get; }
        public string Artikelname { get; }
        public string Rechnungsbezeichnung { get; }
        /// <summary>
        /// FromKey walks the date-sorted price points and keeps the last one whose date is not
        /// after datum. With 10 from d1 and 12 from d2, a date between them gives 10, and a date
        /// before d1 gives the list's DefaultValue.
        /// </summary>
        public Money EinzelpreisFromDate(DateTime datum)
        {
            return _einzelpreis.FromKey(datum);
        }
        private readonly IntervallListe<DateTime, Money> _einzelpreis;

        public string Einheit { get; }
        public UStKategorie Mehrwertsteuerkategorie { get; }
        public bool IstDienstleistungsartikel { get; }
        public Tariff Wertigkeit { get; }
        public ArtikelKategorie Kategorie { get; }

        public int? Office { get; }
        /// <summary>
        /// A null Office means the article belongs to no single office.
        /// </summary>
        public bool IsGlobalArticle => !Office.HasValue;

        public bool IsGlobalFixedArticle { get; }
        public bool IsServiceArticle_TaxDeductible { get; }


        public Artikel(string artikelnummer, string artikelname, string rechnungsbezeichnung, IntervallListe<DateTime, Money> einzelpreis, string einheit, UStKategorie kat, bool istDienstleistungsartikel, Tariff wertigkeit, ArtikelKategorie kategorie, int? office, bool isGlobalFixedArticle, bool isServiceArticle_TaxDeductible)
        {
            // Without a stored id the article gets -1, the same ID that UnknownZusatzPosten uses.
            this.ID = -1;
            this.Artikelnummer = artikelnummer;
            this.Artikelname = artikelname;
            this.Rechnungsbezeichnung = rechnungsbezeichnung;
            this._einzelpreis = einzelpreis;
            this.Einheit = einheit;
            this.Mehrwertsteuerkategorie = kat;
            this.IstDienstleistungsartikel = istDienstleistungsartikel;
            this.Wertigkeit = wertigkeit;
            this.Kategorie = kategorie;
            this.Office = office;
            this.IsGlobalFixedArticle = isGlobalFixedArticle;
            this.IsServiceArticle_TaxDeductible = isServiceArticle_TaxDeductible;
        }

        public Artikel(int id, string artikelnummer, string artikelname, string rechnungsbezeichnung, IntervallListe<DateTime, Money> einzelpreis, string einheit, UStKategorie kat, bool istDienstleistungsartikel, Tariff wertigkeit, ArtikelKategorie kategorie, int? office, bool isGlobalFixedArticle, bool isServiceArticle_TaxDeductible)
        {
            this.ID = id;
            this.Artikelnummer = artikelnummer;
            this.Artikelname = artikelname;
            this.Rechnungsbezeichnung = rechnungsbezeichnung;
            this._einzelpreis = einzelpreis;
            this.Einheit = einheit;
            this.Mehrwertsteuerkategorie = kat;
            this.IstDienstleistungsartikel = istDienstleistungsartikel;
            this.Wertigkeit = wertigkeit;
            this.Kategorie = kategorie;
            this.Office = office;
            this.IsGlobalFixedArticle = isGlobalFixedArticle;
            this.IsServiceArticle_TaxDeductible = isServiceArticle_TaxDeductible;
        }

        public override string ToString()
        {
            return $"{Artikelname}";
        }
        public override bool Equals(object obj)
        {
            if (obj is null || !(obj is Artikel v))
                return false;
            // The price list is compared with ==, which is reference equality for this class, so
            // two articles with equal but separate price lists are unequal.
            return v.ID == ID && v.Artikelnummer == Artikelnummer && v.Artikelname == Artikelname && v.Einheit == Einheit && v._einzelpreis == _einzelpreis;
        }
        public override int GetHashCode()
        {
            // Uses only ID and Artikelnummer, both of which Equals also checks, so equal articles
            // hash alike.
            return this.ID ^ (Artikelnummer.GetHashCode() << 16);
        }
        public bool IstAnfahrt()
        {
            return ID == CALLOUT_FEE_ARTICLE_ID;
        }
        /// <summary>
        /// Enumerates the stored points in ascending key order; the DefaultValue used before the
        /// first point is not among them.
        /// </summary>
        public IEnumerable<KeyValuePair<DateTime, Money>> ListOfAllPricePoints() => this._einzelpreis;

        public static readonly string[] PredefinedUnits = new[] { "Std", "Stk", "Pauschal" };

        /// <summary>
        /// A zero-default price list with no points makes every date resolve to Money.Zero.
        /// </summary>
        public static Artikel UnknownZusatzPosten = new Artikel(-1, "-1", "Manueller Zusatz", "Manueller Zusatz", new IntervallListe<DateTime, Money>(Money.Zero), "Stk", UStKategorie.Voll, false, Tariff.All, ArtikelKategorie.All, null, true, false);

    }
}

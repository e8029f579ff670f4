/*
 * Holds editable values of an article's fields and its dated price list, and reports which of them
 * differ from a reference article. It also builds a new Artikel from the current values. The
 * constructor copies every field from the given article into this object and adds the price points
 * to a new IntervallListe. SaveChanges makes a freshly built Artikel the new reference, so the
 * change checks report false until fields are edited again. The article passed in is never written
 * to.
 */
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Office;
using LORVAREL.Core.Values.Tax;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LORVAREL.Core.Materials.Office
{
    public class ArticleEdit : IArtikel, IEditClone<IArtikel>
    {
        /// <summary>
        /// SaveID can replace this only while it is negative.
        /// </summary>
        public int ID { get; private set; }

        /// <summary>
        /// The reference for every Is...Changed check; SaveChanges replaces it.
        /// </summary>
        private IArtikel _orig;
        /// <summary>
        /// Still points at the constructor's article after SaveChanges has replaced _orig.
        /// </summary>
        private IArtikel _orig_fromCreation;
        /// <summary>
        /// Always this instance; the checks read the current values through the IArtikel interface.
        /// </summary>
        private IArtikel _curr;
        private IntervallListe<DateTime, Money> _einzelpreis;

        public string Artikelnummer { get; set; }

        public string Artikelname { get; set; }

        public string Rechnungsbezeichnung { get; set; }
        
        public string Einheit { get; set; }

        public Tariff Wertigkeit { get; set; }

        public ArtikelKategorie Kategorie { get; set; }

        public bool IstDienstleistungsartikel { get; set; }

        public UStKategorie Mehrwertsteuerkategorie { get; set; }

        public int? Office { get; set; }

        /// <summary>
        /// An article counts as global exactly when Office has no value.
        /// </summary>
        public bool IsGlobalArticle => !Office.HasValue;

        public bool IsGlobalFixedArticle { get; set; }

        public bool IsServiceArticle_TaxDeductible { get; set; }

        /// <summary>
        /// Looks up the price valid at datum in the edited list, not in the original's.
        /// </summary>
        public Money EinzelpreisFromDate(DateTime datum)
        {
            return _einzelpreis.FromKey(datum);
        }

        public bool IstAnfahrt() => ID == Artikel.CALLOUT_FEE_ARTICLE_ID;

        /// <summary>
        /// A list assigned here is what price lookups, IsSinglePriceListChanged and CopyChanges
        /// then use.
        /// </summary>
        public IntervallListe<DateTime, Money> SinglePriceList { get => _einzelpreis; set => _einzelpreis = value; }

        public ArticleEdit(IArtikel orig)
        {
            ID = orig.ID;
            _curr = this;
            _orig = orig;
            _orig_fromCreation = orig;
            ResetValuesToOrig(orig);
        }

        private void ResetValuesToOrig(IArtikel original)
        {
            Artikelnummer = original.Artikelnummer;
            Artikelname = original.Artikelname;
            Rechnungsbezeichnung = original.Rechnungsbezeichnung;
            Einheit = original.Einheit;
            Wertigkeit = original.Wertigkeit;
            Kategorie = original.Kategorie;
            IstDienstleistungsartikel = original.IstDienstleistungsartikel;
            Mehrwertsteuerkategorie = original.Mehrwertsteuerkategorie;
            Office = original.Office;
            IsGlobalFixedArticle = original.IsGlobalFixedArticle;
            IsServiceArticle_TaxDeductible = original.IsServiceArticle_TaxDeductible;
            // The price points go into a separate list object, so adding or replacing points here
            // does not change the original's list object.
            _einzelpreis = new IntervallListe<DateTime, Money>(Money.Zero);
            foreach (var item in original.ListOfAllPricePoints())
                _einzelpreis.Add(item.Key, item.Value);
        }

        public IArtikel Original => _orig;

        /// <summary>
        /// Later checks compare against the values saved here; the article passed to the
        /// constructor stays unchanged.
        /// </summary>
        public void SaveChanges()
        {
            _orig = this.CopyChanges();
        }

        public IArtikel CopyChanges()
        {
            // Passes IntervallListe.Copy of the edited list and the current field values; _orig is
            // not changed here.
            return new Artikel(ID, Artikelnummer, Artikelname, Rechnungsbezeichnung, IntervallListe<DateTime, Money>.Copy(this._einzelpreis), Einheit,
                Mehrwertsteuerkategorie, IstDienstleistungsartikel, Wertigkeit, Kategorie, Office, IsGlobalFixedArticle, IsServiceArticle_TaxDeductible);
        }

        public IEnumerable<KeyValuePair<DateTime, Money>> ListOfAllPricePoints() => _einzelpreis;

        /// <summary>
        /// Checks run in the listed order and stop at the first field that differs.
        /// </summary>
        public bool HasChangedValues() =>
                IsArticleNumberChanged()
            || IsArticleNameChanged()
            || IsInvoiceNameChanged()
            || IsUnitChanged()
            || IsTariffChanged()
            || IsCategoryChanged()
            || IsIsServiceArticleChanged()
            || IsVATChanged()
            || IsOfficeChanged()
            || IsSinglePriceListChanged()
            || IsIsGlobalFixedArticle()
            || IsIsServiceArticle_TaxDeductibleChanged();

        public bool IsArticleNumberChanged() => _curr.Artikelnummer != _orig.Artikelnummer;

        public bool IsArticleNameChanged() => _curr.Artikelname != _orig.Artikelname;

        public bool IsInvoiceNameChanged() => _curr.Rechnungsbezeichnung != _orig.Rechnungsbezeichnung;

        public bool IsUnitChanged() => _curr.Einheit != _orig.Einheit;

        public bool IsTariffChanged() => _curr.Wertigkeit != _orig.Wertigkeit;

        public bool IsCategoryChanged() => _curr.Kategorie != _orig.Kategorie;
        
        public bool IsIsServiceArticleChanged() => _curr.IstDienstleistungsartikel != _orig.IstDienstleistungsartikel;

        public bool IsVATChanged() => _curr.Mehrwertsteuerkategorie != _orig.Mehrwertsteuerkategorie;

        public bool IsOfficeChanged() => _curr.Office != _orig.Office;

        public bool IsIsGlobalFixedArticle() => _curr.IsGlobalFixedArticle != _orig.IsGlobalFixedArticle;

        public bool IsIsServiceArticle_TaxDeductibleChanged() => _curr.IsServiceArticle_TaxDeductible != _orig.IsServiceArticle_TaxDeductible;

        /// <summary>
        /// Compares price points pairwise in enumeration order, so the same points in a different
        /// order count as a change.
        /// </summary>
        public bool IsSinglePriceListChanged() => !_curr.ListOfAllPricePoints().SequenceEqual(this._orig.ListOfAllPricePoints());

        internal void SaveID(int startid)
        {
            // Only a negative ID is replaced with startid; an ID of 0 or above is kept.
            if (ID < 0) ID = startid;
        }
    }
}

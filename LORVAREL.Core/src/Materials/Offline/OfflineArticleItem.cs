/*
 * Stores an article's master data as an SQLite row, using the same fields as Artikel except the
 * date-dependent unit price. ID is a plain primary key, not auto-incremented, so the caller must
 * set it.
 */
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Office;
using LORVAREL.Core.Values.Tax;
using SQLite;
using System.Reflection;

namespace LORVAREL.Core.Materials.Offline
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class OfflineArticleItem : IDBObject
    {
        /// <summary>
        /// The caller supplies the value, normally the article's own ID, so no two rows may share
        /// it.
        /// </summary>
        [PrimaryKey]
        public int ID { get; set; }
        public string Artikelnummer { get; set; }
        public string Artikelname { get; set; }
        public string Rechnungsbezeichnung { get; set; }
        public string Einheit { get; set; }

        public Tariff Wertigkeit { get; set; }
        public ArtikelKategorie Kategorie { get; set; }

        public bool IsGlobalFixedArticle { get; set; }

        public bool IstDienstleistungsartikel { get; set; }
        public bool IsServiceArticle_TaxDeductible { get; set; }
        public UStKategorie Mehrwertsteuerkategorie { get; set; }

        public int? Office { get; set; }
    }
}

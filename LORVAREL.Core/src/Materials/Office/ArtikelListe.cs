/*
 * Keeps a sorted array of articles and answers lookups on it. Articles can be found by position,
 * name, ID or article number, or filtered by employee category and tariff flags. A few fixed
 * article IDs are also resolved per tariff. The constructor sorts once by tariff and then by name,
 * so the position indexer and every returned array follow that order. Name, ID and number lookups
 * scan linearly and return null when nothing matches, while the First-based lookups throw instead.
 */
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Employee;
using LORVAREL.Core.Values.Office;
using LORVAREL.Core.Values.Tax;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace LORVAREL.Core.Materials.Office
{
    public class ArtikelListe
    {
        /// <summary>
        /// The IDs that StandardArtikelFürStundenPreis returns for each single tariff.
        /// </summary>
        public const int ALLGEMEINE_GARTENPFLEGE_ARTIKEL_ID_JUNIOR = 2;
        public const int ALLGEMEINE_GARTENPFLEGE_ARTIKEL_ID_SENIOR = 28;
        public const int ALLGEMEINE_GARTENPFLEGE_ARTIKEL_ID_PROFI = 57;

        private Artikel[] artikel;

        /// <summary>
        /// The index is a position in the sorted array, not an article ID.
        /// </summary>
        public Artikel this[int index] => artikel[index];

        /// <summary>
        /// Returns the first article whose name matches exactly, or null.
        /// </summary>
        public Artikel this[string name]
        {
            get
            {
                Artikel result = null;
                foreach (Artikel j in artikel)
                {
                    if (j.Artikelname == name)
                    {
                        result = j;
                        break;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the internal array itself, so writing into it changes this list.
        /// </summary>
        public Artikel[] aArtikel => artikel;

        public Artikel[] Mitarbeiter_Artikel
        {
            get
            {
                IEnumerable<Artikel> r = artikel.Where(art => art.Kategorie.HasFlag(ArtikelKategorie.Mitarbeiter));
                return r.ToArray();
            }
        }

        public Artikel[] Mitarbeiter_Artikel_Tarif(Tariff tarif)
        {
            // HasFlag holds when every flag set in tarif is also set in the article's Wertigkeit.
            IEnumerable<Artikel> r =
                artikel.Where(art => art.Kategorie.HasFlag(ArtikelKategorie.Mitarbeiter) && art.Wertigkeit.HasFlag(tarif));
            return r.ToArray();
        }

        private const int DEFAULT_DRATAVAN_ARTICLE_ID_JUNIOR = 19;

        /// <summary>
        /// Picks among the tariff's employee articles using a comparison on ID, so the ID alone
        /// decides which one is returned.
        /// </summary>
        public Artikel DefaultArtikel(Tariff tarif)
        {
            return IEnumerableHelper.MinElement(Mitarbeiter_Artikel_Tarif(tarif), (Artikel x, Artikel y) => x.ID.CompareTo(y.ID));
        }

        public Artikel StandardArtikelFürStundenPreis(Tariff tarif)
        {
            Artikel[] allMA = Mitarbeiter_Artikel_Tarif(tarif);
            int id = -1;
            // Only Junior, Senior or Profi on its own is accepted; any other value throws
            // ArgumentException.
            if (tarif == Tariff.Junior) id = ALLGEMEINE_GARTENPFLEGE_ARTIKEL_ID_JUNIOR;
            else if (tarif == Tariff.Senior) id = ALLGEMEINE_GARTENPFLEGE_ARTIKEL_ID_SENIOR;
            else if (tarif == Tariff.Profi) id = ALLGEMEINE_GARTENPFLEGE_ARTIKEL_ID_PROFI;
            else throw new ArgumentException("Es darf kein kombinierter Tarif angegeben werden.", "tarif");
            // Throws InvalidOperationException if the mapped ID is not among that tariff's
            // employee articles.
            return allMA.First(x => x.ID == id);
        }

        public Artikel[] CustomOfficeArticle()
        {
            return artikel.Where(x => !x.IsGlobalArticle).ToArray();
        }

        public static bool IsMitarbeiter_Artikel(Artikel art)
        {
            return art != null && art.Kategorie.HasFlag(ArtikelKategorie.Mitarbeiter);
        }

        public ArtikelListe(IEnumerable<Artikel> artikel)
        {
            this.artikel = artikel.ToArray();
            // Sorted by the enum value of Wertigkeit; articles with equal Wertigkeit are ordered
            // by Artikelname's string comparison.
            Array.Sort(this.artikel, (x, y) => x.Wertigkeit == y.Wertigkeit ? x.Artikelname.CompareTo(y.Artikelname) : x.Wertigkeit.CompareTo(y.Wertigkeit));
        }

        [Obsolete]
        internal Artikel FromArtikelnummer(int p)
        {
            string p_str = p.ToString();
            foreach (Artikel at in artikel)
            {
                // Compares the decimal text of p with the trimmed article number; e.g. 42 matches
                // " 42 " but not "042".
                if (at.Artikelnummer.Trim() == p_str)
                    return at;
            }
            return null;
        }

        public Artikel FromArtikelID(int id)
        {
            foreach (Artikel at in artikel)
            {
                if (at.ID == id)
                    return at;
            }
            return null;
        }

        /// <summary>
        /// First throws if no article reports IstAnfahrt.
        /// </summary>
        public Artikel Anfahrtsartikel => this.artikel.First(x => x.IstAnfahrt());

        /// <summary>
        /// Null when no article has that ID.
        /// </summary>
        public Artikel DefaultDRATAVANArticleJunior => this.FromArtikelID(DEFAULT_DRATAVAN_ARTICLE_ID_JUNIOR);
    }
}

/*
 * Provides two Zusatzposten kinds: one copied from an article template and one entered by hand.
 * Both remove colons from the description and trim it, and their static ValidateBeschreibung
 * helpers apply the same rule, so callers can reject an empty result before constructing.
 * DatenbankString writes comma-separated fields in the same order for both kinds. The template
 * kind leads with the article ID, and the manual kind leads with an empty field. ArrayToString
 * puts one post on each line, and Gleichheit compares posts by description and price only.
 */
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.CountryInfos;
using LORVAREL.Core.Values.Tax;
using System;
using System.Globalization;
using System.Linq;

namespace LORVAREL.Core.Materials.Office
{
    /// <summary>
    /// Eine Posten, der aus der Artikelvorlage übernommen wurde. Die Artikel sind praktisch Kopien der Originalen, allerdings team die Artikel <see cref="IZusatzposten"/> und nicht <see cref="Artikel"/>
    /// </summary>
    public class Zusatzposten_Artikelvorlage : Zusatzposten
    {

        /// <summary>
        /// Erstellt einen Artikelvorlage-Zusatzposten.
        /// </summary>
        /// <param name="artikel">Der Artikel der Vorlage</param>
        /// <param name="geltungsdatum">Wann wurde der Artikel erstellt?</param>
        /// <param name="bezeichnung">Die Bezeichnung des Zusatzartikels aus der Vorlage</param>
        /// <param name="preis">Der Preis des Zusatzartikels aus der Vorlage</param>
        /// <param name="kat">Die in der Vorlage definierte Steuerrate</param>
        /// <param name="anzahl">Die Menge, die gesetzt wurde</param>
        public Zusatzposten_Artikelvorlage(Artikel artikel, DateTime geltungsdatum, string bezeichnung, Money preis, UStKategorie kat, decimal anzahl = 1) : base(artikel ?? Artikel.UnknownZusatzPosten, kat, geltungsdatum)
        {
            // Colons are removed because ToString uses ": " after the description. For example, "
            // Anfahrt: " becomes "Anfahrt".
            this.bezeichnung = bezeichnung.Replace(":", "").Trim();
            this.preis       = preis;
            this.anzahl      = anzahl;

        }

        /// <summary>
        /// The quantity keeps up to four decimals and drops trailing zeros in the current culture,
        /// so 2.50 shows as "2.5" or "2,5". A euro sign is appended whatever the office currency
        /// is.
        /// </summary>
        public override string ToString() => $"{bezeichnung}: {anzahl:0.####}x {preis:#0.00}€";

        /// <summary>
        /// Field order: article ID, encoded description, price, quantity with an invariant decimal
        /// point, tax category name, date, PostenID, Kundennummer, Auftragsnummer and PaketID. Only
        /// the description, the one free-text field, goes through KodierungsHelper.
        /// </summary>
        public override string DatenbankString() => string.Join(",", new object[] { Artikel.ID, KodierungsHelper.EncodeSpecialLORVARELChars(bezeichnung), preis.ToDatenbankString(), anzahl.ToString(CultureInfo.InvariantCulture), ParserUStKategorie.FromUStKategorie_Name(mehrwertsteuerkategorie), LORVAREL.Core.Util.Converter.DateTimeToMySQLDate(Preisbestimmungszeit), PostenID, Kundennummer, Auftragsnummer, PaketID});
        /// <summary>
        /// Each post is written on its own line. The final Trim drops the trailing newline, and an
        /// empty array returns an empty string.
        /// </summary>
        public static string ArrayToString(Zusatzposten_Artikelvorlage[] mps)
        {
            string ret = "";
            foreach (var pos in mps)
            {
                ret += pos.DatenbankString() + "\n";
            }
            return ret.Trim();
        }

        /// <summary>
        /// The out value always gets the normalized text, even when the result is false; in that
        /// case it is "". A null description throws.
        /// </summary>
        public static bool ValidateBeschreibung(string beschreibung, out string rückgabe)
        {
            if ((rückgabe = beschreibung.Replace(":", "").Trim()) == "") return false;

            return true;
        }
        public static bool ValidateBeschreibung(string beschreibung)
        {
            if (beschreibung.Replace(":", "").Trim() == "") return false;

            return true;
        }

        /// <summary>
        /// Quantity, tax category and date are not compared, so two posts with the same description
        /// and price but different quantities count as equal.
        /// </summary>
        public static bool Gleichheit(Zusatzposten_Artikelvorlage x, Zusatzposten_Artikelvorlage y) => x.bezeichnung == y.bezeichnung && x.preis == y.preis;
        /// <summary>
        /// The comparison goes by position, so the same posts in a different order are not equal. A
        /// length mismatch returns false at once, and two empty arrays are equal.
        /// </summary>
        public static bool Gleichheit(Zusatzposten_Artikelvorlage[] x, Zusatzposten_Artikelvorlage[] y)
        {
            int count;
            if ((count = x.Length) != y.Length) return false;

            for (int i = 0; i < count; i++)
            {
                if (!Gleichheit(x[i], y[i])) return false;
            }

            return true;
        }
    }

    /// <summary>
    /// Ein manuell erstellter Zusatzposten
    /// </summary>
    public class Zusatzposten_Manuell : Zusatzposten
    {
        /// <summary>
        /// Erstellt einen manuell Zusatzposten.
        /// </summary>
        /// <param name="geltungsdatum">Wann wurde der Posten erstellt?</param>
        /// <param name="bezeichnung">Die Beschreibung des Zusatzartikels</param>
        /// <param name="preis">Der Preis des Zusatzartikels</param>
        /// <param name="kat">Die Steuerrate</param>
        /// <param name="anzahl">Die Menge</param>
        public Zusatzposten_Manuell(DateTime geltungsdatum, string bezeichnung, Money preis, UStKategorie kat, decimal anzahl = 1) : base(Artikel.UnknownZusatzPosten, kat, geltungsdatum)
        {
            // Uses the same colon removal and trimming as the template kind, so
            // ValidateBeschreibung predicts the stored text.
            this.bezeichnung = bezeichnung.Replace(":", "").Trim();
            this.preis = preis;
            this.anzahl = anzahl;

        }

        public override string ToString() => $"{bezeichnung}: {anzahl:0.####}x {preis:#0.00}€";

        /// <summary>
        /// The leading comma leaves the first field empty where the template kind writes the
        /// article ID, so every later field sits at the same position in both formats.
        /// </summary>
        public override string DatenbankString() => "," + string.Join(",", new object[] { KodierungsHelper.EncodeSpecialLORVARELChars(bezeichnung), preis.ToDatenbankString(), anzahl.ToString(CultureInfo.InvariantCulture), ParserUStKategorie.FromUStKategorie_Name(mehrwertsteuerkategorie), LORVAREL.Core.Util.Converter.DateTimeToMySQLDate(Preisbestimmungszeit), PostenID, Kundennummer, Auftragsnummer, PaketID });
        public static string ArrayToString(Zusatzposten_Manuell[] mps)
        {
            string ret = "";
            foreach (var pos in mps)
            {
                ret += pos.DatenbankString() + "\n";
            }
            return ret.Trim();
        }

        public static bool ValidateBeschreibung(string beschreibung, out string rückgabe)
        {
            if ((rückgabe = beschreibung.Replace(":", "").Trim()) == "") return false;

            return true;
        }
        public static bool ValidateBeschreibung(string beschreibung)
        {
            if (beschreibung.Replace(":", "").Trim() == "") return false;

            return true;
        }

        /// <summary>
        /// As in the template kind, only description and price are compared; quantity, tax category
        /// and date are ignored.
        /// </summary>
        public static bool Gleichheit(Zusatzposten_Manuell x, Zusatzposten_Manuell y) => x.bezeichnung == y.bezeichnung && x.preis == y.preis;
        public static bool Gleichheit(Zusatzposten_Manuell[] x, Zusatzposten_Manuell[] y)
        {
            int count;
            if ((count = x.Length) != y.Length) return false;

            for (int i = 0; i < count; i++)
            {
                if (!Gleichheit(x[i], y[i])) return false;
            }

            return true;
        }

    }
}

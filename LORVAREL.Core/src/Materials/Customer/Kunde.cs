using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Cloud;
using LORVAREL.Core.Materials.Employee;
using LORVAREL.Core.Materials.Office;
using static LORVAREL.Core.Materials.Office.Arbeitsposten;
using static LORVAREL.Core.Materials.Office.Posten;
using LORVAREL.Core.Materials.Phone;
using LORVAREL.Core.Util;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Address;
using LORVAREL.Core.Values.Employee;

namespace LORVAREL.Core.Materials.Customer
{
    /// <summary>
    /// Alle wichtigen Daten zu einem Kunden
    /// </summary>
    public class Kunde : KundeEinfach, IKunde, IEquatable<IKunde>, IEquatable<Kunde>
    {
        #region Zugriffswerte



        /// <summary>
        /// Ist der Kunde gelöscht?
        /// </summary>
        public bool Gelöscht { get; private set; }

        public int ID { get; private set; }

        public const int KreditorennummerMaxLen = 6;

        /// <summary>
        /// Kreditorennummer in der Zeit/Wirtschaft
        /// </summary>
        public string Kreditorennummer { get; private set; }

        /// <summary>
        /// Derived from Rechnungsadresse_GPS on every read, so it throws if that GPS address is
        /// null.
        /// </summary>
        public Adresse Rechnungsadresse { get => Rechnungsadresse_GPS.Address; }
        public AdresseGPS Rechnungsadresse_GPS { get; private set; }
        /// <summary>
        /// Has no setter, so it keeps the value given to the constructor; KundendatenAktualisieren
        /// does not change it.
        /// </summary>
        public bool Rechnungsadresse_isAutomatic { get; }


        public Adresse Arbeitsadresse { get => Arbeitsadresse_GPS.Address; }
        public AdresseGPS Arbeitsadresse_GPS { get; private set; }
        /// <summary>
        /// Has no setter, so it keeps the value given to the constructor; KundendatenAktualisieren
        /// does not change it.
        /// </summary>
        public bool Arbeitsadresse_isAutomatic { get; }


        public Standort Standort { get; private set; }

        public TelefonNotizCollection Telefon { get; private set; }
        public EMailNotizCollection Email { get; private set; }

        public string Notizen { get; private set; }
        public string Auftragsnotizen { get; private set; }
        public string Rechnungsnotizen { get; private set; }


        /// <summary>
        /// Junior Spezial-Rabatt
        /// </summary>
        public Rabattwert Juniorrabatt { get; private set; }

        /// <summary>
        /// Senior Spezial-Rabatt
        /// </summary>
        public Rabattwert Seniorrabatt { get; private set; }

        /// <summary>
        /// Profi Spezial-Rabatt
        /// </summary>
        public Rabattwert Profirabatt { get; private set; }



        /// <summary>
        /// Gibt die PreisAdjustments für Juniorteamer an
        /// </summary>
        public ArbeitspostenPreisAdjustments PriceAdjustments_Junior {
            // The discount is negated into a price adjustment. For example, Juniorrabatt with 5
            // absolute and 10 relative gives KundenAdjustment(-5, -10). Each read builds a new
            // object.
            get {
                return new ArbeitspostenPreisAdjustments()
                {
                    KundenAdjustment = new PostenPreisAdjustment(-Juniorrabatt.AbsolutAnteil, -Juniorrabatt.RelativAnteil)
                };
            }
        }

        /// <summary>
        /// Gibt die PreisAdjustments für Seniorteamer an
        /// </summary>
        public ArbeitspostenPreisAdjustments PriceAdjustments_Senior {
            get {
                return new ArbeitspostenPreisAdjustments()
                {
                    KundenAdjustment = new PostenPreisAdjustment(-Seniorrabatt.AbsolutAnteil, -Seniorrabatt.RelativAnteil)
                };
            }
        }

        /// <summary>
        /// Gibt die PreisAdjustments für Profiteamer an
        /// </summary>
        public ArbeitspostenPreisAdjustments PriceAdjustments_Profi {
            get {
                return new ArbeitspostenPreisAdjustments()
                {
                    KundenAdjustment = new PostenPreisAdjustment(-Profirabatt.AbsolutAnteil, -Profirabatt.RelativAnteil)
                };
            }
        }

        /// <summary>
        /// Gibt die PriceAdjustments für den angegebenen Tarif zurück
        /// </summary>
        /// <param name="tariff"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">Falls der Tariff nicht unterstützt wird</exception>
        public ArbeitspostenPreisAdjustments GetPriceAdjustments(Tariff tariff) {
            // Only Junior, Senior and Profi have customer discounts. Any other tariff throws
            // ArgumentException rather than returning a neutral adjustment.
            switch (tariff) {
                case Tariff.Junior: return PriceAdjustments_Junior;
                case Tariff.Senior: return PriceAdjustments_Senior;
                case Tariff.Profi: return PriceAdjustments_Profi;
                default: throw new ArgumentException("Unused tariff: " + TariffHelper.DisplayName(tariff));
            }
        }






        /// <summary>
        /// Anrede des Kunden mit Maskulinum, Femininum oder Neutrum (bspw Frau, Herr, Familie)
        /// </summary>
        public string AnredeString { get { return AnredeEnumHelper.Nominative(Name.Style); } }

        /// <summary>
        /// Liste mit Namen + Straße --> Für die Ausdrucke
        /// </summary>
        public string[] AnredeAdresse {
            // Address block for printouts, one line per element. "Herrn" is used as the address
            // form. No salutation line is written for AnredeEnum.Keine, and the Zusatz line only
            // appears when it is not empty. For example, Frau with no Zusatz gives 4 lines: Frau,
            // name, street, PLZ/Ort.
            get {
                List<string> a = new List<string>();
                if (Name.Style == AnredeEnum.Frau) a.Add("Frau");
                else if (Name.Style == AnredeEnum.Herr) a.Add("Herrn");
                else if (Name.Style == AnredeEnum.Familie) a.Add("Familie");
                a.Add(Name.Name_short_titel);
                if (Rechnungsadresse_GPS.Address.Zusatz != "") a.Add(Rechnungsadresse_GPS.Address.Zusatz);
                a.Add(Rechnungsadresse_GPS.Address.Straße);
                a.Add(Rechnungsadresse_GPS.Address.PLZOrt);
                return a.ToArray();
            }
        }

        /// <summary>
        /// Gibt die Anrede im Briefdokumentenformat zurück
        /// </summary>
        public string AnredeBrief {
            // Stays empty for any style other than Frau, Herr, Familie or Keine. A title is only
            // inserted for Frau and Herr, followed by one space.
            get {
                string anrede = "";
                if (Name.Style == AnredeEnum.Frau) anrede = "Sehr geehrte Frau " + (Name.Title == "" ? "" : Name.Title + " ") + Name.Surname;
                else if (Name.Style == AnredeEnum.Herr) anrede = "Sehr geehrter Herr " + (Name.Title == "" ? "" : Name.Title + " ") + Name.Surname;
                else if (Name.Style == AnredeEnum.Familie) anrede = "Sehr geehrte Familie " + Name.Surname;
                else if (Name.Style == AnredeEnum.Keine) anrede = "Sehr geehrte Damen und Herren";
                return anrede;
            }
        }



        /// <summary>
        /// Stichwort wer den Kunden herangeholt hat
        /// </summary>
        public string AngeworbenVon { get; private set; }

        /// <summary>
        /// Kunde seit
        /// </summary>
        public DateTime KundeSeit { get; private set; }


        /// <summary>
        /// Datenstrukrur der Verwaltung der Aufträge
        /// </summary>

        public ErledigterAuftragListe Aufträge { get; private set; }

        /// <summary>
        /// Datenstruktur der Verwaltung der Rechnungsposten
        /// </summary>

        public Kundenabrechnungsliste Rechnungen { get; set; }

        /// <summary>
        /// aktuell Restsaldo des Kunden
        /// </summary>
        public Money Saldo { get; private set; }

        /// <summary>
        /// Der Standardtarif für die Teileranreise und die Mitarbeitererstattung
        /// </summary>
        public Money DefaultAnfahrtskosten { get; private set; }

        /// <summary>
        /// Der Standardtarif für die Teileranreise und die Mitarbeitererstattung
        /// </summary>
        public Money DefaultAnfahrtserstattung_MA { get; private set; }

        /// <summary>
        /// Notizfeld für weitere Bemerkungen
        /// </summary>
        public string DiverseNotizen { get; private set; }

        /// <summary>
        /// Liste an Wiedervorlagen
        /// </summary>
        public List<SimpleCustomerReminder> Wiedervorlagen { get; private set; }


        /// <summary>
        /// Telefonnummer zum Senden von SMS
        /// </summary>
        public Telefonnummer Mobil_SMS { get; private set; }

        /// <summary>
        /// DRATAVAN spezifische Eigenschaften
        /// </summary>
        public CustomerDRATAVANExtension DRATAVAN { get; private set; }

        /// <summary>
        /// Ist es ein DRATAVAN Kunde?
        /// </summary>
        public bool IsDRATAVAN_Customer { get; private set; }




        /// <summary>
        /// Ist der Kunde in diesem Büro?
        /// </summary>
        public bool IsOwnOffice { get => IsOfficeCustomer && RepresentingOfficeNumber.Value == Standort.Standortnummer; }
        /// <summary>
        /// Ist der Kunde ein Bürokunde?
        /// </summary>
        public bool IsOfficeCustomer { get => RepresentingOfficeNumber.HasValue; }
        /// <summary>
        /// Leitet von oder zu einem Bürokunden weiter
        /// </summary>
        public int? RepresentingOfficeNumber { get; private set; }

        #endregion

        /// <summary>
        /// Gibt eine neuen eindeutigen Kunden an
        /// </summary>
        /// <param name="kundennummer"></param>
        /// <param name="name"></param>
        /// <param name="alias"></param>
        /// <param name="unternehmen"></param>
        /// <param name="kreditorennummer">Kreditorennummer in der Zeit/Wirtschaft</param>
        /// <param name="gelöscht">Ist der Kunde gelöscht?</param>
        /// <param name="arbeitsadresse">Wohnort/Arbeitsort</param>
        /// <param name="arbeitsadresse_isAutomatic">Arbeitsadresse_str ohne Land?</param>
        /// <param name="rechnungsadresse">Rechnungsadresse</param>
        /// <param name="rechnungsadresse_isAutomatic">Rechnungsadresse_str ohne Land?</param>
        /// <param name="defaultanfahrt">Default Anfahrt an Kunde</param>
        /// <param name="defaulterstattung">Default Anfahrt an Personal</param>
        /// <param name="juniorrabatt">Spezialrabatt</param>
        /// <param name="standort">zuständiger Standort</param>
        /// <param name="telefon">Telefon</param>
        /// <param name="email">E-Mail</param>
        /// <param name="angeworben">durch wen angeworben?</param>
        /// <param name="kundeSeit">Kunde seit wann?</param>
        /// <param name="notizen">Hinweise</param>
        /// <param name="auftragsnotizen"></param>
        /// <param name="rechnungsnotizen"></param>
        /// <param name="diverseNotizen"></param>
        /// <param name="wiedervorlagen"></param>
        /// <param name="mobil_SMS"></param>
        /// <param name="isDRATAVAN_customer"></param>
        /// <param name="dratavanExtension"></param>
        /// <param name="representingOfficeNumber"></param>
        public Kunde(int id, //ID
            NameTuple name, string alias, string unternehmen, //<== von KundeEinfach
            Kundennummer kundennummer, string kreditorennummer, bool gelöscht,
            AdresseGPS arbeitsadresse, bool arbeitsadresse_isAutomatic,
            AdresseGPS rechnungsadresse, bool rechnungsadresse_isAutomatic,
            Money defaultanfahrt, Money defaulterstattung,
            Rabattwert juniorrabatt, Rabattwert seniorrabatt, Rabattwert profirabatt,
            Standort standort,
            TelefonNotizCollection telefon,
            EMailNotizCollection email,
            string angeworben, DateTime kundeSeit,
            string notizen,
            string auftragsnotizen,
            string rechnungsnotizen,
            string diverseNotizen,
            IEnumerable<SimpleCustomerReminder> wiedervorlagen,
            Telefonnummer mobil_SMS,
            bool isDRATAVAN_customer,
            CustomerDRATAVANExtension dratavanExtension,
            int? representingOfficeNumber)
            : base(kundennummer, name, alias, unternehmen)
        {

            // Kundennummer, name, alias and company are set by the base constructor; everything
            // else is assigned here.
            ID = id;

            Kreditorennummer = kreditorennummer;
            Gelöscht = gelöscht;
            Arbeitsadresse_GPS = arbeitsadresse;
            Arbeitsadresse_isAutomatic = arbeitsadresse_isAutomatic;
            Rechnungsadresse_GPS = rechnungsadresse;
            Rechnungsadresse_isAutomatic = rechnungsadresse_isAutomatic;
            Standort = standort;
            Telefon = telefon;
            Email = email;
            Notizen = notizen;
            Auftragsnotizen = auftragsnotizen;
            Rechnungsnotizen = rechnungsnotizen;
            DiverseNotizen = diverseNotizen;
            // Trim() means angeworben must not be null.
            AngeworbenVon = angeworben.Trim();
            KundeSeit = kundeSeit;
            DefaultAnfahrtskosten = defaultanfahrt;
            DefaultAnfahrtserstattung_MA = defaulterstattung;
            Juniorrabatt = juniorrabatt;
            Seniorrabatt = seniorrabatt;
            Profirabatt = profirabatt;

            // Copies the reminders into a new list, so later changes to the caller's sequence do
            // not reach this customer.
            Wiedervorlagen = new List<SimpleCustomerReminder>(wiedervorlagen);
            Mobil_SMS = mobil_SMS;
            IsDRATAVAN_Customer = isDRATAVAN_customer;
            DRATAVAN = dratavanExtension;
            RepresentingOfficeNumber = representingOfficeNumber;
        }



        /// <summary>
        /// Hinzufügen von Rechnungsposten im Sinne von Debitor, Creditor
        /// </summary>
        /// <param name="kal"></param>
        /// <param name="eal"></param>
        public void KundenInfoErweitern(Kundenabrechnungsliste kal, ErledigterAuftragListe eal)
        {
            // The billing list is bound to this customer before it is stored. Orders are filtered
            // from eal down to this customer's number.
            kal.KundeZuweisen(this);
            this.Rechnungen = kal;
            Aufträge = ErledigterAuftragListe.ForSingelCustomer(this.Kundennummer, eal);
        }

        /// <summary>
        /// Information für Mitarbeiter, die Vermittler sind
        /// </summary>
        /// <param name="mi"></param>
        public void KundenInfoErweitern(IMitarbeiter mi)
        {
            // Always throws, whatever the employee passed in.
            throw new NotImplementedException("Angeworben durch noch nicht implementiert");
        }



        /// <summary>
        /// Splittet ein Eintrag mit : weg
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static KeyValuePair<string, string> TelEmailParrVonString(string str)
        {
            // With no colon, the whole trimmed entry becomes the key and the value is empty.
            // Otherwise only the first two colon parts are used, untrimmed. For example,
            // "Mobil:0171" gives ("Mobil", "0171").
            if (!str.Contains(':')) return new KeyValuePair<string, string>(str.Trim(), "");
            string[] v = str.Split(':');
            return new KeyValuePair<string, string>(v[0], v[1]);
        }
        /// <summary>
        /// Splittet n Einträge mit : weg
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static KeyValuePair<string, string>[] TelEmailParrVonString(string[] str)
        {
            KeyValuePair<string, string>[] a = new KeyValuePair<string, string>[str.Length];
            for (int i = 0; i < str.Length; i++)
            {
                a[i] = TelEmailParrVonString(str[i]);
            }
            return a;
        }

        /// <summary>
        /// Format read here is "key:value;key:value". A blank string gives an empty array instead
        /// of one empty pair.
        /// </summary>
        public static KeyValuePair<string, string>[] TelEmailParrVonDatenbanktString(string str)
        {
            str = str.Trim();
            if (str == "") return new KeyValuePair<string, string>[0];
            return TelEmailParrVonString(str.Split(';'));
        }

        /// <summary>
        /// Packt X in a 1:1 2:2 3:3, wir bei Telefon, Email, Fax genutzt
        /// </summary>
        /// <param name="pairs"></param>
        /// <returns></returns>
        public static string StringVonKeyValuePair(KeyValuePair<string, string>[] pairs)
        {
            // Colons and semicolons are stripped from keys and values so the result parses back
            // through TelEmailParrVonDatenbanktString. For example, [("Mobil", "0171"), ("Büro",
            // "030")] gives "Mobil:0171;Büro:030".
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> a in pairs)
            {
                sb.AppendFormat("{0}:{1};",
                    a.Key.Replace(":", "").Replace(";", ""),
                    a.Value.Replace(":", "").Replace(";", ""));
            }
            // Drops the trailing separator. An empty input gives "".
            if (sb.Length > 0) return sb.Remove(sb.Length - 1, 1).ToString();
            else return "";
        }

        /// <summary>
        /// gibt 1 : 2  und 3 : 4  zurück
        /// </summary>
        /// <param name="pairs"></param>
        /// <returns></returns>
        public static string StringTabelleVonKeyValuePair(KeyValuePair<string, string>[] pairs)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> a in pairs)
            {
                // The braces are passed as arguments because literal braces in a format string
                // would need escaping. ("Mobil", "0171") gives "Mobil {0171}; ".
                sb.AppendFormat("{0} {2}{1}{3}; ", a.Key.Replace(":", "").Replace(";", ""),
                    a.Value.Replace(":", "").Replace(";", ""), "{", "}");
            }
            // Removes the trailing "; " of two characters.
            if (sb.Length > 1) return sb.Remove(sb.Length - 2, 2).ToString();
            else return "";
        }


        #region Update

        /// <summary>
        /// Kunden in Datensatz aktualisieren
        /// </summary>
        /// <param name="kunde"></param>
        public void KundendatenAktualisieren(IKunde kunde)
        {

            // Overwrites this record with the given customer's data. ID and Kundennummer stay as
            // they are, so identity and equality are unchanged.
            Kreditorennummer = kunde.Kreditorennummer;
            Gelöscht = kunde.Gelöscht;
            Name = kunde.Name;
            Rechnungsadresse_GPS = kunde.Rechnungsadresse_GPS;
            Arbeitsadresse_GPS = kunde.Arbeitsadresse_GPS;

            Standort = kunde.Standort;
            Telefon = kunde.Telefon;
            Email = kunde.Email;
            Notizen = kunde.Notizen;
            Auftragsnotizen = kunde.Auftragsnotizen;
            Rechnungsnotizen = kunde.Rechnungsnotizen;
            DiverseNotizen = kunde.DiverseNotizen;

            AngeworbenVon = kunde.AngeworbenVon;
            KundeSeit = kunde.KundeSeit;
            DefaultAnfahrtskosten = kunde.DefaultAnfahrtskosten;
            DefaultAnfahrtserstattung_MA = kunde.DefaultAnfahrtserstattung_MA;
            Juniorrabatt = kunde.Juniorrabatt;
            Seniorrabatt = kunde.Seniorrabatt;
            Profirabatt = kunde.Profirabatt;
            // Copied into a new list, so this record does not share the other customer's reminder
            // list.
            Wiedervorlagen = new List<SimpleCustomerReminder>(kunde.Wiedervorlagen);
            Mobil_SMS = kunde.Mobil_SMS;
            IsDRATAVAN_Customer = kunde.IsDRATAVAN_Customer;
            DRATAVAN = kunde.DRATAVAN;
            RepresentingOfficeNumber = kunde.RepresentingOfficeNumber;
        }

        /// <summary>
        /// Bestätigung an die Datenbank:
        /// Kunde ist eingetragen wurden und ist ab nun über Kundennummer adressierbar
        /// </summary>
        /// <param name="kundennummer"></param>
        public void KundendatenAktualisieren(int id, Kundennummer kundennummer, string creditorNumber)
        {
            // Called once the database has stored the customer. Kreditorennummer is only filled
            // when still blank: the given creditorNumber is used if present, otherwise the
            // customer number as text.
            this.kundennummer = kundennummer;
            ID = id;
            if (string.IsNullOrWhiteSpace(Kreditorennummer)) Kreditorennummer = string.IsNullOrWhiteSpace(creditorNumber) ? kundennummer.AlsString() : creditorNumber;
        }

        #endregion

        /// <summary>
        /// Setzt veraltets Saldo neu
        /// </summary>
        /// <param name="saldo"></param>
        public void SaldoSetzen(Money saldo)
        {
            Saldo = saldo;
        }

        #region Search

        /// <summary>
        /// Sucht nach dem angegebenen String im Schlagwörterarray
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public bool IsMatch(string str)
        {

            // A null or empty query matches every customer.
            if (string.IsNullOrEmpty(str))
            {
                return true;
            }
            else
            {
                bool ret = true;
                // The query is split on spaces and every term must match at least one field (AND
                // across terms, OR across fields), ignoring case. A query of only spaces yields no
                // terms and matches everything.
                string[] parstr = str.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                for (int i = 0; i < parstr.Length; i++)
                {
                    string val = parstr[i].ToLowerInvariant();
                    // Once ret is false, && skips the field checks for the remaining terms.
                    ret = ret &&
                        (this.Kundennummer.AlsString().ToLowerInvariant().Contains(val) ||
                         this.Alias.ToLowerInvariant().Contains(val) ||
                         this.Name_Anrede.ToLowerInvariant().Contains(val) ||
                         this.Notizen.ToLowerInvariant().Contains(val) ||
                         this.Rechnungsadresse_GPS.Address.Alles.ToLowerInvariant().Contains(val) ||
                         this.Arbeitsadresse_GPS.Address.Alles.ToLowerInvariant().Contains(val) ||
                         this.Telefon.Any(x => x.Notiz.ToLowerInvariant().Contains(val) ||
                         x.Telefonnummer.ToInfoString().ToLowerInvariant().Contains(val) ||
                         (x.Telefonnummer.ToReducedNumber().Length > 2 && val.Contains(x.Telefonnummer.ToReducedNumber().ToLowerInvariant()))) ||
                         (this.Email?.Any(x => x.Notiz.ToLowerInvariant().Contains(val) || x.EMail.ToInfoString().ToLowerInvariant().Contains(val)) ?? false)
                        );

                }

                return ret;
            }

        }
        #endregion


        #region Misc overriden

        /// <summary>
        /// The hash comes from the customer number alone, matching Equals. Assigning a new number
        /// through KundendatenAktualisieren changes the hash, so the customer must not sit in a
        /// hashed collection across that call.
        /// </summary>
        public override int GetHashCode() => kundennummer.GetHashCode();
        public override bool Equals(object obj) => Equals(obj as IKundeEinfach);

        protected override bool ToStringFormat(ref string format, out string str, IFormatProvider formatProvider)
        {
            // Format codes handled by the base class take precedence over the cases below.
            if (base.ToStringFormat(ref format, out str, formatProvider)) return true;

            if (string.IsNullOrEmpty(format))
            {
                str = "";
                return false;
            }


            // Only the first character selects the field. The rest of format is handed to the
            // address formatter.
            switch (format[0])
            {
                case 'a': //Arbeitsadresse
                    str = StringHelper.StringVonObjekt(Arbeitsadresse_GPS.Address, ref format, 1, formatProvider);
                    return true;
                case 'r': //Rechnungsadresse
                    str = StringHelper.StringVonObjekt(Rechnungsadresse_GPS.Address, ref format, 1, formatProvider);
                    return true;
            }

            str = null;
            return false;
        }



        public bool Equals(Kunde other)
        {
            // The cast to object avoids calling the overloaded == operators.
            if ((object)other == null) return false;
            return kundennummer == other.kundennummer;
        }

        public bool Equals(IKunde other)
        {
            if (other == null) return false;
            return kundennummer == other.Kundennummer;
        }
        #endregion

    }
}

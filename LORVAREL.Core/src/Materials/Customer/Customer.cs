using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Materials.Phone;
using LORVAREL.Core.Materials.Assignments;
using static LORVAREL.Core.Materials.Office.Arbeitsposten;
using LORVAREL.Core.Values.Address;
using LORVAREL.Core.Values;

namespace LORVAREL.Core.Materials.Customer
{
    /// <summary>
    /// Data structure for a customer.
    /// Database-stored. 
    /// </summary>
    public class Customer : IKunde
    {
        /// <summary>
        /// The hash mixes the same members that Equals compares, so two records equal by Equals
        /// hash alike as long as each member type hashes consistently with its own equality.
        /// Reference-typed members such as the lists and the string array hash by reference, so a
        /// copied record with equal content but a new list can hash differently.
        /// </summary>
        public override int GetHashCode()
        {
            // Seed and multiplier follow the usual generated pattern; arithmetic wraps silently in
            // an unchecked context, which is intended for hashing.
            var hashCode = -620742624;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Kreditorennummer);
            hashCode = hashCode * -1521134295 + Gelöscht.GetHashCode();
            hashCode = hashCode * -1521134295 + ID.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<Standort>.Default.GetHashCode(Standort);
            // Telefon builds a new collection on every read, so this hashes a fresh object each
            // call unless TelefonNotizCollection overrides GetHashCode by content.
            hashCode = hashCode * -1521134295 + EqualityComparer<TelefonNotizCollection>.Default.GetHashCode(Telefon);
            hashCode = hashCode * -1521134295 + EqualityComparer<EMailNotizCollection>.Default.GetHashCode(Email);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Notizen);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Auftragsnotizen);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Rechnungsnotizen);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(DiverseNotizen);
            hashCode = hashCode * -1521134295 + EqualityComparer<List<SimpleCustomerReminder>>.Default.GetHashCode(Wiedervorlagen);
            hashCode = hashCode * -1521134295 + EqualityComparer<Rabattwert>.Default.GetHashCode(Juniorrabatt);
            hashCode = hashCode * -1521134295 + EqualityComparer<Rabattwert>.Default.GetHashCode(Seniorrabatt);
            hashCode = hashCode * -1521134295 + EqualityComparer<Rabattwert>.Default.GetHashCode(Profirabatt);
            hashCode = hashCode * -1521134295 + EqualityComparer<ArbeitspostenPreisAdjustments>.Default.GetHashCode(PriceAdjustments_Junior);
            hashCode = hashCode * -1521134295 + EqualityComparer<ArbeitspostenPreisAdjustments>.Default.GetHashCode(PriceAdjustments_Senior);
            hashCode = hashCode * -1521134295 + EqualityComparer<ArbeitspostenPreisAdjustments>.Default.GetHashCode(PriceAdjustments_Profi);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(AnredeString);
            // string[] is hashed by reference, not by its elements.
            hashCode = hashCode * -1521134295 + EqualityComparer<string[]>.Default.GetHashCode(AnredeAdresse);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(AnredeBrief);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(AngeworbenVon);
            hashCode = hashCode * -1521134295 + KundeSeit.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<ErledigterAuftragListe>.Default.GetHashCode(Aufträge);
            hashCode = hashCode * -1521134295 + EqualityComparer<Kundenabrechnungsliste>.Default.GetHashCode(Rechnungen);
            hashCode = hashCode * -1521134295 + EqualityComparer<Money>.Default.GetHashCode(Saldo);
            hashCode = hashCode * -1521134295 + EqualityComparer<Money>.Default.GetHashCode(DefaultAnfahrtskosten);
            hashCode = hashCode * -1521134295 + EqualityComparer<Money>.Default.GetHashCode(DefaultAnfahrtserstattung_MA);
            hashCode = hashCode * -1521134295 + EqualityComparer<Telefonnummer>.Default.GetHashCode(Mobil_SMS);
            hashCode = hashCode * -1521134295 + EqualityComparer<CustomerDRATAVANExtension>.Default.GetHashCode(DRATAVAN);
            hashCode = hashCode * -1521134295 + IsDRATAVAN_Customer.GetHashCode();
            hashCode = hashCode * -1521134295 + IsOwnOffice.GetHashCode();
            hashCode = hashCode * -1521134295 + IsOfficeCustomer.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<int?>.Default.GetHashCode(RepresentingOfficeNumber);
            hashCode = hashCode * -1521134295 + EqualityComparer<Adresse>.Default.GetHashCode(Arbeitsadresse);
            hashCode = hashCode * -1521134295 + EqualityComparer<AdresseGPS>.Default.GetHashCode(Arbeitsadresse_GPS);
            hashCode = hashCode * -1521134295 + EqualityComparer<Adresse>.Default.GetHashCode(Rechnungsadresse);
            hashCode = hashCode * -1521134295 + EqualityComparer<AdresseGPS>.Default.GetHashCode(Rechnungsadresse_GPS);
            hashCode = hashCode * -1521134295 + EqualityComparer<Kundennummer>.Default.GetHashCode(Kundennummer);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Vorname);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Nachname);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Alias);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Unternehmen);
            hashCode = hashCode * -1521134295 + Anrede.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<NameTuple>.Default.GetHashCode(Name);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name_Kurz);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name_Getrennt);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Name_Anrede);
            hashCode = hashCode * -1521134295 + Typ.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Personeninformation);
            return hashCode;
        }

        #region Database Info

        /// <summary>
        /// Database-ID for this customer.
        /// </summary>
        public int ID { get; set; }


        /// <summary>
        /// Special software-internal Number to uniquely identify this customer
        /// </summary>
        public Kundennummer Kundennummer { get; set; }



        /// <summary>
        /// The office this customer belongs to
        /// </summary>
        public Standort Standort { get; set; }

        /// <summary>
        /// Type of the person. Always set to customer.
        /// </summary>
        public Personentyp Typ { get; set; }


        /// <summary>
        /// True  -> this customer has been deleted in the past.
        /// </summary>
        public bool Gelöscht { get; set; }

        /// <summary>
        /// Returns the number of this customer
        /// </summary>
        public string Personeninformation { get => Kundennummer.AlsString(); }

        #endregion


        /// <summary>
        /// Name of the customer (only fore- and surname). Stored into database eternal string.
        /// </summary>
        ///  
        /// <value>The name.</value>
        public Values.NameTuple Name { get; set; }

        /// <summary>
        /// Gets or sets the forename. Database: friendly_name.
        /// </summary>
        /// <value>The forename.</value>
        public string Vorname { get => Name.Forename; set => Name = new NameTuple((string.IsNullOrWhiteSpace(value) ? Name.Forename : value), Name.Surname, Name.Style, Name.Title); }

        /// <summary>
        /// Gets or sets the surname. Database: eternal_string.
        /// </summary>
        /// <value>The surname.</value>
        public string Nachname { get => Name.Surname; set => Name = new NameTuple(Name.Forename, (string.IsNullOrWhiteSpace(value) ? Name.Surname : value), Name.Style, Name.Title); }

        /// <summary>
        /// Provides a short name of this customer
        /// </summary>
        public string Name_Kurz { get => Name.Name_short_titel; }
        /// <summary>
        /// Provides the name of this customer (surname, firstname)
        /// </summary>
        public string Name_Getrennt { get => Name.Surname + (Name.Forename == "" ? "" : (", " + Name.Forename)); }

        /// <summary>
        /// Provides the name of this customer with address phrase (may be different than the short info)
        /// </summary>
        public string Name_Anrede { get => Name.FullName; }

        /// <summary>
        /// Address phrase. Database: address_header / int.
        /// </summary>
        /// <value>The anrede.</value>
        public Values.AnredeEnum Anrede
        {
            // Anrede is stored inside Name; there is no separate backing field, so reading and
            // writing always go through the NameTuple.
            get => Name.Style;
            // A new NameTuple is built keeping the other three parts, so setting the style never
            // loses the forename, surname or title.
            set => Name = new NameTuple(Name.Forename, Name.Surname, value, Name.Title);
        }

        /// <summary>
        /// Nickname of customer. Database: nickname.
        /// </summary>
        /// <value>The alias.</value>
        public string Alias { get; set; }

        /// <summary>
        /// The company name. (may be "") Appended to store in database.
        /// </summary>
        public string Unternehmen { get; set; }

        






        /// <summary>
        /// Liste aller Telefonnummern. Database: phonenumber1, 2, 3.
        /// </summary>
        /// <value>The Telefonnummern.</value>
        public List<TelefonNotizCollection.TelefonNotizEntry> Phonenumbers { get; set; }


        /// <summary>
        /// Liste aller Emails. Database: mail1, 2, Fax.
        /// </summary>
        /// <value>The emails.</value>
        public List<EMailNotizCollection.EMailNotizEntry> Mails { get; set; }

        /// <summary>
        /// Liste aller Telefonnummern. Database: phonenumber1, 2, 3.
        /// </summary>
        /// <value>The Telefonnummern.</value>
        public TelefonNotizCollection Telefon { get => new TelefonNotizCollection(Phonenumbers); }


        /// <summary>
        /// Liste aller Emails. Database: mail1, 2, Fax.
        /// </summary>
        /// <value>The emails.</value>
        public EMailNotizCollection Email { get => new EMailNotizCollection(Mails); }


        /// <summary>
        /// The SMS-Capable telephone number
        /// </summary>
        public Telefonnummer Mobil_SMS { get; set; }





        /// <summary>
        /// Informationen zur Hausarbeits-Adresse. Database: job_*
        /// </summary>
        /// <value>The arbeitsadresse.</value>
        public Adresse Arbeitsadresse { get => Arbeitsadresse_GPS.Address; }

        /// <summary>
        /// Arbeitsadresse as a GPS-supporting address. Database: job_*
        /// </summary>
        /// <value></value>
        public AdresseGPS Arbeitsadresse_GPS { get; set; }

        /// <summary>
        /// True if Geocaching of Arbeitsadresse was performed automatically.
        /// No database info, always saved as false.
        /// </summary>
        public bool Arbeitsadresse_isAutomatic { get; set; }





        /// <summary>
        /// Informationen zur Rechnungsadresse. Database: invoice_*
        /// </summary>
        /// <value>The rechnungsadresse.</value>
        public Adresse Rechnungsadresse { get => Rechnungsadresse_GPS.Address; }

        /// <summary>
        /// Rechnungsadresse as a GPS-supporting address
        /// </summary>
        public AdresseGPS Rechnungsadresse_GPS { get; set; }


        /// <summary>
        /// True if Geocaching of Rechnungsadresse was performed automatically.
        /// No database info, always saved as false.
        /// </summary>
        public bool Rechnungsadresse_isAutomatic { get; set; }







        /// <summary>
        /// Default-Anrede im Fließtext. Database: greeting.
        /// </summary>
        public string AnredeString { get; set; }

        /// <summary>
        /// Anrede für den Adressblock. Database: salutation_block.
        /// </summary>
        public string[] AnredeAdresse { get; set; }

        /// <summary>
        /// Anrede für Briefe (wie in letter_signature). Database: Letter_salutation.
        /// </summary>
        public string AnredeBrief { get; set; }

        /// <summary>
        /// private Notizen
        /// </summary>
        public string Notizen { get; set; }

        /// <summary>
        /// Notizen im Bereich "Aufträge" eines auftrags. Database: note_contract
        /// </summary>
        public string Auftragsnotizen { get; set; }

        /// <summary>
        /// Notizen im Bereich "Rechnung" eines auftrags. Database: note_bill
        /// </summary>
        public string Rechnungsnotizen { get; set; }

        /// <summary>
        /// Sonstige Notizen. Database: note_misc
        /// </summary>
        public string DiverseNotizen { get; set; }

        /// <summary>
        /// Wiedervorlagen. Siehe SimpleCustomerReminder.cs.
        /// </summary>
        public List<SimpleCustomerReminder> Wiedervorlagen { get; set; }

        /// <summary>
        /// Anwerbung von ... Informationen. Database: acquired_from.
        /// </summary>
        public string AngeworbenVon { get; set; }

        /// <summary>
        /// Kunde seit: Date. Database: customer_since.
        /// </summary>
        public DateTime KundeSeit { get; set; }

        /// <summary>
        /// Nummer into the creditor's acocunt for orders of people from this customer.
        /// </summary>
        public string Kreditorennummer { get; set; }






        /// <summary>
        /// True if this customer is actually an office.
        /// </summary>
        public bool IsOwnOffice { get; set; }

        /// <summary>
        /// True if this "customer" is actually a different office.
        /// </summary>
        public bool IsOfficeCustomer { get; set; }

        /// <summary>
        /// The Firmennummer of the customer office.
        /// </summary>
        public int? RepresentingOfficeNumber { get; set; }

        /// <summary>
        /// Erledigte Aufträge des Kunden.
        /// </summary>
        public ErledigterAuftragListe Aufträge { get; set; }

        /// <summary>
        /// Abrechnungen des Kunden.
        /// </summary>
        public Kundenabrechnungsliste Rechnungen { get; set; }










        /// <summary>
        /// Rabattstufe des Kunden.
        /// </summary>
        public Rabattwert Juniorrabatt { get; set; }

        /// <summary>
        /// Rabattstufe des Kunden.
        /// </summary>
        public Rabattwert Seniorrabatt { get; set; }

        /// <summary>
        /// Rabattstufe des Kunden.
        /// </summary>
        public Rabattwert Profirabatt { get; set; }



        /// <summary>
        /// Preisanpassung für Juniorkräfte.
        /// </summary>
        public ArbeitspostenPreisAdjustments PriceAdjustments_Junior { get; set; }

        /// <summary>
        /// Preisanpassung für Seniorkräfte.
        /// </summary>
        public ArbeitspostenPreisAdjustments PriceAdjustments_Senior { get; set; }

        /// <summary>
        /// Preisanpassung für Profikräfte.
        /// </summary>
        public ArbeitspostenPreisAdjustments PriceAdjustments_Profi { get; set; }





        /// <summary>
        /// Saldo des Kunden. Hilfsgröße, auch mal für Mitarbeiter nützlich.
        /// </summary>
        public Money Saldo { get; set; }






        /// <summary>
        /// Standardanfahrtskosten des Kunden.
        /// </summary>
        public Money DefaultAnfahrtskosten { get; set; }

        /// <summary>
        /// Standardanfahrtserstattung an MA.
        /// </summary>
        public Money DefaultAnfahrtserstattung_MA { get; set; }





        /// <summary>
        /// The extension class for DRATAVAN-customers
        /// </summary>
        public CustomerDRATAVANExtension DRATAVAN { get; set; }

        /// <summary>
        /// True if this customer is a DRATAVAN customer. False otherwise. Also false if this customer is an office.
        /// </summary>
        public bool IsDRATAVAN_Customer { get; set; }








        #region Konstruktor

        /// <summary>
        /// Initializes a new instance of the <see cref="LORVAREL.Core.Materials.Customer.Customer"/> class from a customer interface.
        /// </summary>
        /// <param name="customer">Customer. May be null.</param>
        public Customer(IKunde customer)
        {
            // A null argument leaves every property at its default, including Name, so the
            // name-derived getters will then dereference a default NameTuple.
            SetCustomer(customer);
        }

        /// <summary>
        /// Loads the information from another customer into this customer.
        /// </summary>
        /// <param name="customer">Customer.</param>
        public void SetCustomer(IKunde customer)
        {
            // Null input is ignored silently rather than clearing the current values.
            if (customer != null)
            {
                ID = customer.ID;
                Kundennummer = customer.Kundennummer;
                Standort = customer.Standort;
                Typ = customer.Typ;
                Gelöscht = customer.Gelöscht;
                // Name is assigned first so the following Vorname, Nachname and Anrede setters
                // rebuild it from the copied tuple; their setters ignore blank input, so a blank
                // forename or surname in the source keeps the value already taken over from Name.
                Name = customer.Name;
                Vorname = customer.Vorname;
                Nachname = customer.Nachname;
                Anrede = customer.Anrede;
                Alias = customer.Alias;
                Unternehmen = customer.Unternehmen;
                // The collection views are flattened back into fresh lists so this record does not
                // share the source's entry lists; a null collection becomes an empty list.
                Phonenumbers = customer.Telefon?.ToList() ?? new List<TelefonNotizCollection.TelefonNotizEntry>();
                Mails = customer.Email?.ToList() ?? new List<EMailNotizCollection.EMailNotizEntry>();
                Mobil_SMS = customer.Mobil_SMS;
                Saldo = customer.Saldo;
                Juniorrabatt = customer.Juniorrabatt;
                Seniorrabatt = customer.Seniorrabatt;
                Profirabatt = customer.Profirabatt;
                PriceAdjustments_Junior = customer.PriceAdjustments_Junior;
                PriceAdjustments_Profi = customer.PriceAdjustments_Profi;
                PriceAdjustments_Senior = customer.PriceAdjustments_Senior;
                DefaultAnfahrtserstattung_MA = customer.DefaultAnfahrtserstattung_MA;
                DefaultAnfahrtskosten = customer.DefaultAnfahrtskosten;
                // Only the GPS addresses are copied; Arbeitsadresse and Rechnungsadresse are
                // read-only views onto them.
                Arbeitsadresse_GPS = customer.Arbeitsadresse_GPS;
                Arbeitsadresse_isAutomatic = customer.Arbeitsadresse_isAutomatic;
                AnredeAdresse = customer.AnredeAdresse;
                AnredeBrief = customer.AnredeBrief;
                AnredeString = customer.AnredeString;
                Rechnungsadresse_GPS = customer.Rechnungsadresse_GPS;
                Rechnungsadresse_isAutomatic = customer.Rechnungsadresse_isAutomatic;
                Rechnungsnotizen = customer.Rechnungsnotizen;
                Kreditorennummer = customer.Kreditorennummer;
                Rechnungen = customer.Rechnungen;
                Aufträge = customer.Aufträge;
                AngeworbenVon = customer.AngeworbenVon;
                KundeSeit = customer.KundeSeit;
                RepresentingOfficeNumber = customer.RepresentingOfficeNumber;
                // The reminder list is taken by reference here, unlike KundendatenAktualisieren,
                // which copies it.
                Wiedervorlagen = customer.Wiedervorlagen;
                Notizen = customer.Notizen;
                Auftragsnotizen = customer.Auftragsnotizen;
                DiverseNotizen = customer.DiverseNotizen;
                IsOfficeCustomer = customer.IsOfficeCustomer;
                IsOwnOffice = customer.IsOwnOffice;
                IsDRATAVAN_Customer = customer.IsDRATAVAN_Customer;
                DRATAVAN = customer.DRATAVAN;
            }
        }

        /// <summary>
        /// Returns the price adjustments for a specific tariff.
        /// </summary>
        /// <param name="tariff">Tariff.</param>
        /// <returns></returns>
        public ArbeitspostenPreisAdjustments GetPriceAdjustments(Values.Employee.Tariff tariff)
        {
            // Only the three tariffs Junior, Senior and Profi have adjustments; any other tariff
            // value throws.
            switch (tariff)
            {
                case Values.Employee.Tariff.Junior:
                    return PriceAdjustments_Junior;
                case Values.Employee.Tariff.Senior:
                    return PriceAdjustments_Senior;
                case Values.Employee.Tariff.Profi:
                    return PriceAdjustments_Profi;
                default:
                    throw new ArgumentException("Unused tariff: " + Values.Employee.TariffHelper.DisplayName(tariff));
            }
        }

        /// <summary>
        /// Every space-separated word of str must be found somewhere in the record (logical AND
        /// across words); an empty or all-space string has no words and therefore matches.
        /// Comparison is case-insensitive through invariant lowercasing. Alias, Notizen, the
        /// billing address and each entry's Notiz are lowercased without null checks, so null
        /// values there throw.
        /// </summary>
        public bool IsMatch(string str)
        {
            var cr = true;
            foreach (var arg in str.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var input = arg.ToLowerInvariant();
                // The phone test also runs in reverse: a reduced number longer than two characters
                // that appears inside the search word matches, so typing a full number with a
                // prefix still finds the customer.
                cr &= Kundennummer.AlsString().ToLowerInvariant().Contains(input) ||
                                    Alias.ToLowerInvariant().Contains(input) ||
                                    Name_Anrede.ToLowerInvariant().Contains(input) ||
                                    Notizen.ToLowerInvariant().Contains(input) ||
                                    Rechnungsadresse.Alles.ToLowerInvariant().Contains(input) ||
                                    Phonenumbers != null && Phonenumbers.Any(x => x.Notiz.ToLowerInvariant().Contains(input) ||
                                                  x.Telefonnummer.ToInfoString().ToLowerInvariant().Contains(input) ||
                                                  x.Telefonnummer.ToReducedNumber().Length > 2 && input.Contains(x.Telefonnummer.ToReducedNumber().ToLowerInvariant())) ||
                                    Mails != null && Mails.Any(x => x.Notiz.ToLowerInvariant().Contains(input) || x.EMail.ToInfoString().ToLowerInvariant().Contains(input));
            }
            // cr starts true and is only ever narrowed, so one unmatched word makes the whole
            // search fail.
            return cr;
        }

        /// <summary>
        /// Aktualisiert die kundendaten.
        /// </summary>
        /// <param name="kunde">Kunde.</param>
        public void KundendatenAktualisieren(IKunde kunde)
        {
            // Only a subset of fields is taken over: ID, Kundennummer, Typ, the Anrede strings,
            // Saldo, office flags, Aufträge and Rechnungen keep their current values.
            Kreditorennummer = kunde.Kreditorennummer;
            Gelöscht = kunde.Gelöscht;
            // Name is replaced whole, so forename, surname, style and title all come from kunde.
            Name = kunde.Name;
            Rechnungsadresse_GPS = kunde.Rechnungsadresse_GPS;
            Arbeitsadresse_GPS = kunde.Arbeitsadresse_GPS;
            Standort = kunde.Standort;
            // Unlike SetCustomer, null Telefon or Email collections on kunde are not tolerated
            // here.
            Phonenumbers = kunde.Telefon.ToList();
            Mails = kunde.Email.ToList();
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
            PriceAdjustments_Junior = kunde.PriceAdjustments_Junior;
            PriceAdjustments_Senior = kunde.PriceAdjustments_Senior;
            PriceAdjustments_Profi = kunde.PriceAdjustments_Profi;
            // The reminders are copied into a new list so later changes to kunde's list do not
            // show up here; a null list on kunde throws.
            Wiedervorlagen = new List<SimpleCustomerReminder>(kunde.Wiedervorlagen);
            Mobil_SMS = kunde.Mobil_SMS;
            IsDRATAVAN_Customer = kunde.IsDRATAVAN_Customer;
            DRATAVAN = kunde.DRATAVAN;
            RepresentingOfficeNumber = kunde.RepresentingOfficeNumber;
        }

        /// <summary>
        /// Aktualisiert die kundendaten.
        /// </summary>
        /// <param name="id">Identifier.</param>
        /// <param name="kundennummer">Kundennummer.</param>
        public void KundendatenAktualisieren(int id, Kundennummer kundennummer, string creditorNumber = null)
        {
            // Used once the database has assigned identifiers. The ID and customer number are
            // always overwritten.
            Kundennummer = kundennummer;
            ID = id;
            // An existing creditor number is never replaced. Otherwise the supplied one is used,
            // falling back to the customer number as text, e.g. a blank creditorNumber yields
            // Kundennummer.AlsString().
            if (string.IsNullOrWhiteSpace(Kreditorennummer))
            {
                Kreditorennummer = string.IsNullOrWhiteSpace(creditorNumber) ? kundennummer.AlsString() : creditorNumber;
            }
        }
        #endregion konstruktor

        #region Functions

        /// <summary>
        /// Not supported for this type.
        /// </summary>
        /// <param name="kal">Kal.</param>
        /// <param name="eal">Eal.</param>
        public void KundenInfoErweitern(Kundenabrechnungsliste kal, ErledigterAuftragListe eal)
        {
            // This type always throws; callers must not invoke it on a Customer.
            throw new NotImplementedException("This is not a Kunde!");
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents the current <see cref="LORVAREL.Core.Materials.Customer.Customer" />.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents the current <see cref="LORVAREL.Core.Materials.Customer.Customer" />.</returns>
        public string ToInfoString()
        {
            // Same text as ToString(format, provider); both ignore formatting and return the short
            // name.
            return Name_Kurz;
        }

        #region Interface Implementations

        /// <summary>
        /// Formats the value of the current instance using the specified format.
        /// </summary>
        /// <param name="format">The format to use.-or-A null reference (Nothing in Visual Basic) to use the default format
        /// defined for the type of the <see cref="T:System.IFormattable" />
        /// implementation.</param>
        /// <param name="formatProvider">The provider to use to format the value.-or-A null reference (Nothing in Visual Basic) to obtain the
        /// numeric format information from the current locale setting of the
        /// operating system.</param>
        /// <returns>
        /// A <see cref="T:System.String" /> containing the value of the current instance in the specified format.
        /// </returns>
        public string ToString(string format, IFormatProvider formatProvider)
        {
            return Name_Kurz;
        }


        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.
        /// </returns>
        public bool Equals(IPerson other) => Equals((object)other);

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.</returns>
        public bool Equals(IKundeEinfach other) => Equals((object)other);

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.</returns>
        public bool Equals(IKunde other) => Equals((object)other);

        /// <summary>
        /// Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        ///   <see langword="true" /> if the specified object  is equal to the current object; otherwise, <see langword="false" />.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Equal only to another Customer with every listed member equal; any other IPerson or
            // IKunde implementation compares unequal. Telefon and Email are new objects on each
            // read, and the lists and string array are compared with default equality, so the
            // result depends on those types overriding Equals. Juniorrabatt, Saldo and the other
            // values called directly with .Equals throw if null on this side.
            return !(!(obj is Customer cust) || (Kreditorennummer != cust.Kreditorennummer ||
                Gelöscht != cust.Gelöscht ||
                ID != cust.ID ||
                !EqualityComparer<Standort>.Default.Equals(Standort, cust.Standort) ||
                !EqualityComparer<TelefonNotizCollection>.Default.Equals(Telefon, cust.Telefon) ||
                !EqualityComparer<EMailNotizCollection>.Default.Equals(Email, cust.Email) ||
                Notizen != cust.Notizen ||
                Auftragsnotizen != cust.Auftragsnotizen ||
                Rechnungsnotizen != cust.Rechnungsnotizen ||
                DiverseNotizen != cust.DiverseNotizen ||
                !EqualityComparer<List<SimpleCustomerReminder>>.Default.Equals(Wiedervorlagen, cust.Wiedervorlagen) ||
                !Juniorrabatt.Equals(cust.Juniorrabatt) ||
                !Seniorrabatt.Equals(cust.Seniorrabatt) ||
                !Profirabatt.Equals(cust.Profirabatt) ||
                !EqualityComparer<ArbeitspostenPreisAdjustments>.Default.Equals(PriceAdjustments_Junior, cust.PriceAdjustments_Junior) ||
                !EqualityComparer<ArbeitspostenPreisAdjustments>.Default.Equals(PriceAdjustments_Senior, cust.PriceAdjustments_Senior) ||
                !EqualityComparer<ArbeitspostenPreisAdjustments>.Default.Equals(PriceAdjustments_Profi, cust.PriceAdjustments_Profi) ||
                AnredeString != cust.AnredeString ||
                !EqualityComparer<string[]>.Default.Equals(AnredeAdresse, cust.AnredeAdresse) ||
                AnredeBrief != cust.AnredeBrief ||
                AngeworbenVon != cust.AngeworbenVon ||
                KundeSeit != cust.KundeSeit ||
                !EqualityComparer<ErledigterAuftragListe>.Default.Equals(Aufträge, cust.Aufträge) ||
                !EqualityComparer<Kundenabrechnungsliste>.Default.Equals(Rechnungen, cust.Rechnungen) ||
                !Saldo.Equals(cust.Saldo) ||
                !DefaultAnfahrtskosten.Equals(cust.DefaultAnfahrtskosten) ||
                !DefaultAnfahrtserstattung_MA.Equals(cust.DefaultAnfahrtserstattung_MA) ||
                !EqualityComparer<Telefonnummer>.Default.Equals(Mobil_SMS, cust.Mobil_SMS) ||
                !EqualityComparer<CustomerDRATAVANExtension>.Default.Equals(DRATAVAN, cust.DRATAVAN) ||
                IsDRATAVAN_Customer != cust.IsDRATAVAN_Customer ||
                IsOwnOffice != cust.IsOwnOffice ||
                IsOfficeCustomer != cust.IsOfficeCustomer ||
                !EqualityComparer<int?>.Default.Equals(RepresentingOfficeNumber, cust.RepresentingOfficeNumber) ||
                !EqualityComparer<Adresse>.Default.Equals(Arbeitsadresse, cust.Arbeitsadresse) ||
                !EqualityComparer<AdresseGPS>.Default.Equals(Arbeitsadresse_GPS, cust.Arbeitsadresse_GPS) ||
                !EqualityComparer<Adresse>.Default.Equals(Rechnungsadresse, cust.Rechnungsadresse) ||
                !EqualityComparer<AdresseGPS>.Default.Equals(Rechnungsadresse_GPS, cust.Rechnungsadresse_GPS) ||
                !EqualityComparer<Kundennummer>.Default.Equals(Kundennummer, cust.Kundennummer) ||
                Vorname != cust.Vorname ||
                Nachname != cust.Nachname ||
                Alias != cust.Alias ||
                Unternehmen != cust.Unternehmen ||
                Anrede != cust.Anrede ||
                !EqualityComparer<NameTuple>.Default.Equals(Name, cust.Name) ||
                Name_Kurz != cust.Name_Kurz ||
                Name_Getrennt != cust.Name_Getrennt ||
                Name_Anrede != cust.Name_Anrede ||
                Typ != cust.Typ ||
                Personeninformation != cust.Personeninformation));
        }

        #endregion interface

        #endregion functions
    }
}

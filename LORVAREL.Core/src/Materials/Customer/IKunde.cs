using System.Collections.Generic;

using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Cloud;
using LORVAREL.Core.Materials.Office;
using static LORVAREL.Core.Materials.Office.Arbeitsposten;
using LORVAREL.Core.Materials.Phone;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Address;
using LORVAREL.Core.Values.Employee;

namespace LORVAREL.Core.Materials.Customer
{
    /// <summary>
    /// Alle wichtigen Daten zu einem Kunden
    /// </summary>
    public partial interface IKunde : IKundeEinfach, IKundeEinfachAdresseA, IKundeEinfachAdresseB, IKundeEinfachAdresseR
    {
        /// <summary>
        /// Ist der Kunde gelöscht?
        /// </summary>
        bool Gelöscht { get; }

        //Eindeutige ID
        int ID { get; }

        /// <summary>
        /// Kreditorennummer in der Zeit/Wirtschaft
        /// </summary>
        string Kreditorennummer { get; }

        /// <summary>
        /// Addresse der Rechnungsanschrift
        /// </summary>
        Adresse Rechnungsadresse { get; }

        /// <summary>
        /// Rechnungsanschrift mit GPS-Daten
        /// </summary>
        AdresseGPS Rechnungsadresse_GPS { get; }

        /// <summary>
        /// Sind Stadt, Land usw. automatisch rausgefiltert?
        /// </summary>
        bool Rechnungsadresse_isAutomatic { get; }

        /// <summary>
        /// Adresse des Wohnhortes/Arbeitsplatzes
        /// </summary>
        Adresse Arbeitsadresse { get; }

        /// <summary>
        /// Adresse des Wohnortes/Arbeitsplatzes mit GPS-Daten
        /// </summary>
        AdresseGPS Arbeitsadresse_GPS { get; }

        /// <summary>
        /// Sind Stadt, Land usw. automatisch rausgefiltert?
        /// </summary>
        bool Arbeitsadresse_isAutomatic { get; }

        /// <summary>
        /// Standort des zuständigen Büros
        /// </summary>
        Standort Standort { get; }

        /// <summary>
        /// Objekt der Telefonnummer
        /// </summary>
        TelefonNotizCollection Telefon { get; }

        /// <summary>
        /// Objekt der E-Mail
        /// </summary>
        EMailNotizCollection Email { get; }

        /// <summary>
        /// Vermerkte Notizen
        /// </summary>
        string Notizen { get; }

        /// <summary>
        /// Vermerkte Auftragsnotizen, welche bei der Erstellung von Aufträgen erscheinen
        /// </summary>
        string Auftragsnotizen { get; }

        /// <summary>
        /// Vermerkte Rechnungsnotizen, welche bei Abrechnungen oder Korrekturen erscheinen
        /// </summary>
        string Rechnungsnotizen { get; }


        /// <summary>
        /// Junior Spezial-Rabatt
        /// </summary>
        Rabattwert Juniorrabatt { get; }

        /// <summary>
        /// Senior Spezial-Rabatt
        /// </summary>
        Rabattwert Seniorrabatt { get; }

        /// <summary>
        /// Profi Spezial-Rabatt
        /// </summary>
        Rabattwert Profirabatt { get; }

        /// <summary>
        /// Junior Preisanpassung
        /// </summary>
        ArbeitspostenPreisAdjustments PriceAdjustments_Junior { get; }

        /// <summary>
        /// Senior Preisanpassung
        /// </summary>
        ArbeitspostenPreisAdjustments PriceAdjustments_Senior { get; }

        /// <summary>
        /// Profi Preisanpassung
        /// </summary>
        ArbeitspostenPreisAdjustments PriceAdjustments_Profi { get; }

        /// <summary>
        /// Gibt die PreisAdjustments für einen bestimmten Tarif zurück
        /// </summary>
        /// <param name="tariff"></param>
        /// <returns></returns>
        ArbeitspostenPreisAdjustments GetPriceAdjustments(Tariff tariff);


        /// <summary>
        /// Anrede des Kunden mit Maskulinum, Femininum oder Neutrum (bspw Frau, Herr, Familie)
        /// </summary>
        string AnredeString { get; }

        /// <summary>
        /// Liste mit Namen + Straße --> Für die Ausdrucke
        /// </summary>
        string[] AnredeAdresse { get; }

        /// <summary>
        /// Gibt die Anrede im Briefdokumentenformat zurück
        /// </summary>
        string AnredeBrief { get; }

        /// <summary>
        /// Stichwort wer den Kunden herangeholt hat
        /// </summary>
        string AngeworbenVon { get; }

        /// <summary>
        /// Kunde seit
        /// </summary>
        System.DateTime KundeSeit { get; }

        /// <summary>
        /// Alle abgeschlossenen Aufträge
        /// </summary>
        ErledigterAuftragListe Aufträge { get; }

        /// <summary>
        /// Alle Rechnungsposten des Kunden
        /// </summary>
        Kundenabrechnungsliste Rechnungen { get; set; }

        /// <summary>
        /// Saldo derzeit
        /// </summary>
        Money Saldo { get; }

        /// <summary>
        /// Der Standardtarif für die Anfahrt
        /// </summary>
        Money DefaultAnfahrtskosten { get; }

        /// <summary>
        /// Der Standardtarif für die Anfahrtserstattung
        /// </summary>
        Money DefaultAnfahrtserstattung_MA { get; }

        /// <summary>
        /// Notizfeld für weitere Bemerkungen
        /// </summary>
        string DiverseNotizen { get; }


        /// <summary>
        /// Liste an Wiedervorlagen
        /// </summary>
        List<SimpleCustomerReminder> Wiedervorlagen { get; }


        /// <summary>
        /// Telefonnummer zum Senden von SMS
        /// </summary>
        Telefonnummer Mobil_SMS { get; }

        /// <summary>
        /// DRATAVAN spezifische Eigenschaften
        /// </summary>
        CustomerDRATAVANExtension DRATAVAN { get; }

        /// <summary>
        /// Ist es ein DRATAVAN Kunde?
        /// </summary>
        bool IsDRATAVAN_Customer { get; }



        /// <summary>
        /// Ist der Kunde in diesem Büro?
        /// </summary>
        bool IsOwnOffice { get; }

        /// <summary>
        /// Ist der Kunde ein Bürokunde?
        /// </summary>
        bool IsOfficeCustomer { get; }

        /// <summary>
        /// Leitet von oder zu einem Bürokunden weiter
        /// </summary>
        int? RepresentingOfficeNumber { get; }
    }
}

using LORVAREL.Core.Materials.Assignments;
using LORVAREL.Core.Materials.Office;
using LORVAREL.Core.Materials.Phone;
using LORVAREL.Core.Values;
using LORVAREL.Core.Values.Address;
using LORVAREL.Core.Values.Employee;
using System;
using System.Collections.Generic;

namespace LORVAREL.Core.Materials.Customer
{
	/// <summary>
	/// The minimal customer view: number, names and form of address.
	/// </summary>
	public interface IKundeEinfach : IPerson, IEquatable<IKundeEinfach>
	{
		Kundennummer Kundennummer { get; }
		string Vorname { get; }
		string Nachname { get; }
		string Alias { get; }
		string Unternehmen { get; }
		AnredeEnum Anrede { get; }
		NameTuple Name { get; }
		string Name_Kurz { get; }
		string Name_Getrennt { get; }
		string Name_Anrede { get; }
	}

	/// <summary>
	/// Customer with a billing address. The isAutomatic flag marks how the address was obtained.
	/// </summary>
	public interface IKundeEinfachAdresseR : IKundeEinfach
	{
		Adresse Rechnungsadresse { get; }
		AdresseGPS Rechnungsadresse_GPS { get; }
		bool Rechnungsadresse_isAutomatic { get; }
	}

	/// <summary>
	/// Customer with a working address, following the same pattern as the billing address.
	/// </summary>
	public interface IKundeEinfachAdresseA : IKundeEinfach
	{
		Adresse Arbeitsadresse { get; }
		AdresseGPS Arbeitsadresse_GPS { get; }
		bool Arbeitsadresse_isAutomatic { get; }
	}

	/// <summary>
	/// The full customer, combining all address views.
	/// </summary>
	public interface IKunde
		: IKundeEinfachAdresseB, IKundeEinfachAdresseA, IKundeEinfach, IPerson, IKundeEinfachAdresseR, IEquatable<IKunde>
	{
	   string Kreditorennummer { get; }

		/// <summary>
		/// Deleted customers are flagged here.
		/// </summary>
		bool Gelöscht { get; }

		int ID { get; }

		// --------------------- Standort --------------------- //

		Standort Standort { get; }

		// --------------------- Kontaktdaten --------------------- //

		TelefonNotizCollection Telefon { get; }
		EMailNotizCollection Email { get; }

		// --------------------- Notizfelder --------------------- //

		string Notizen { get; }
		string Auftragsnotizen { get; }
		string Rechnungsnotizen { get; }
		string DiverseNotizen { get; }

		List<SimpleCustomerReminder> Wiedervorlagen { get; }

		// --------------------- Rabatte --------------------- //

		Rabattwert Juniorrabatt { get; }
		Rabattwert Seniorrabatt { get; }
		Rabattwert Profirabatt { get; }

		/// <summary>
		/// Price adjustments exist per tariff level. GetPriceAdjustments picks one of the three for
		/// the given tariff.
		/// </summary>
		LORVAREL.Core.Materials.Office.Arbeitsposten.ArbeitspostenPreisAdjustments PriceAdjustments_Junior { get; }
		LORVAREL.Core.Materials.Office.Arbeitsposten.ArbeitspostenPreisAdjustments PriceAdjustments_Senior { get; }
		LORVAREL.Core.Materials.Office.Arbeitsposten.ArbeitspostenPreisAdjustments PriceAdjustments_Profi { get; }

		LORVAREL.Core.Materials.Office.Arbeitsposten.ArbeitspostenPreisAdjustments GetPriceAdjustments( Tariff tariff );

		string AnredeString { get; }
		string[] AnredeAdresse { get; }
		string AnredeBrief { get; }
		string AngeworbenVon { get; }

		// --------------------- Kundeneigenschaften --------------------- //

		DateTime KundeSeit { get; }

		ErledigterAuftragListe Aufträge { get; }

		/// <summary>
		/// Rechnungen is settable, unlike the other collections here.
		/// </summary>
		Kundenabrechnungsliste Rechnungen { get; set; }

		Money Saldo { get; }

		Money DefaultAnfahrtskosten { get; }

		Money DefaultAnfahrtserstattung_MA { get; }

		Telefonnummer Mobil_SMS { get; }


		/// <summary>
		/// <para>Dieser Kunde wird als representativer Büro-Kunde für das entsprechende Arbeitsbüro verwendet. 
		/// Sein Name ist immer anderer Empfänger für Rechnungen von Arbeitsbüros auf Kundenseite.</para>
		/// </summary>
		CustomerDRATAVANExtension DRATAVAN { get; }

		/// <summary>
		/// <para>Ist Büro-Kunde, egal welchem.</para>
		/// </summary>
		bool IsDRATAVAN_Customer { get; }

		/// <summary>
		/// <para>Beschreibt das lokale Büro als Kunde.</para>
		/// </summary>
		bool IsOwnOffice { get; }

		/// <summary>
		/// Sofern Büro-Kunde, der Kunden des eigenen Büros als repräsentative Kunden.
		/// </summary>
		bool IsOfficeCustomer { get; }

		/// <summary>
		/// Liefert die Kundennummer des repräsentativen Büro-Kunden.
		/// </summary>
		Nullable<int> RepresentingOfficeNumber { get; }


		/// <summary>
		/// Updates the data of this customer from the given one.
		/// </summary>
		void KundendatenAktualisieren( Customer.IKunde kunde );
		/// <summary>
		/// Sets the ids after saving. The creditor number is optional and defaults to null.
		/// </summary>
		void KundendatenAktualisieren( int id, Kundennummer kundennummer, string creditorNumber = null );
		/// <summary>
		/// Adds the invoice and assignment lists to the customer's information.
		/// </summary>
		void KundenInfoErweitern( Kundenabrechnungsliste kal, ErledigterAuftragListe eal );

		/// <summary>
		/// Tests this customer against a search value.
		/// </summary>
		bool IsMatch( string val );
	}
}

/*
 * Customer interfaces built on IPerson: IKundeEinfach carries number, names, alias, company and
 * salutation; the R and A variants add a billing or work address with GPS and an automatic flag;
 * IKunde joins all of them with the letter address variant and adds update and search methods.
 */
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

	public interface IKundeEinfachAdresseR : IKundeEinfach
	{
		Adresse Rechnungsadresse { get; }
		AdresseGPS Rechnungsadresse_GPS { get; }
		bool Rechnungsadresse_isAutomatic { get; }
	}

	public interface IKundeEinfachAdresseA : IKundeEinfach
	{
		Adresse Arbeitsadresse { get; }
		AdresseGPS Arbeitsadresse_GPS { get; }
		bool Arbeitsadresse_isAutomatic { get; }
	}

	/// <summary>
	/// Customer with a letter (Brief) address: the address block and the salutation for printouts.
	/// </summary>
	public interface IKundeEinfachAdresseB : IKundeEinfach
	{
		string[] AnredeAdresse { get; }
		string AnredeBrief { get; }
	}

	public partial interface IKunde
		: IKundeEinfachAdresseB, IKundeEinfachAdresseA, IKundeEinfach, IPerson, IKundeEinfachAdresseR, IEquatable<IKunde>
	{
		void KundendatenAktualisieren( IKunde kunde );
		/// <summary>
		/// creditorNumber may be left out and then defaults to null.
		/// </summary>
		void KundendatenAktualisieren( int id, Kundennummer kundennummer, string creditorNumber = null );
		/// <summary>
		/// Extends the customer info from a billing list and a list of finished assignments.
		/// </summary>
		void KundenInfoErweitern( Kundenabrechnungsliste kal, ErledigterAuftragListe eal );

		/// <summary>
		/// Matches the customer against one string value.
		/// </summary>
		bool IsMatch( string val );
	}
}
